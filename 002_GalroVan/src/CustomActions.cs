using System;
using Microsoft.Deployment.WindowsInstaller;
using System.Diagnostics;

namespace GalroVan
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult CustomAction1(Session session)
        {
            session.Log("Begin CustomAction to Terminate Processes");
            return ActionResult.Success;
        }
        [CustomAction]
        public static ActionResult KillProcess(Session session)
        {
            session.Log("Begin Terminate Processes");
            // Names carry no ".exe" suffix; no match yields an empty array.
            Process[] myProc = Process.GetProcessesByName("SwipeMonitor");
            Process[] bioCntrlProc = Process.GetProcessesByName("BioControl");

            // One try covers both loops, so a failure on any process skips every process after it,
            // including all BioControl ones; the error is dropped and setup still succeeds.
            try
            {


                foreach (Process proc in myProc)
                {
                    if (!proc.HasExited)
                    {
                        proc.Kill();
                        // Waiting until exit means the process has let go of its files before
                        // later steps touch them.
                        proc.WaitForExit();
                    }
                }

                foreach (Process bioProc in bioCntrlProc)
                {
                    if (!bioProc.HasExited)
                    {
                        bioProc.Kill();
                        bioProc.WaitForExit();
                    }
                }
            }
            catch (Exception)
            {

            }

            return ActionResult.Success;
        }
    }
}
