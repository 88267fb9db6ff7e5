/*
 * Provides Windows Installer custom actions: one only writes a log line, and the other ends every
 * running SwipeMonitor and BioControl process and waits for each to exit.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;
using System.Diagnostics;

namespace GalroVan
{
    public class CustomActions
    {
        /// <summary>
        /// Writes a single line to the installer log and returns Success without touching any
        /// process.
        /// </summary>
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
            // Both arrays are snapshots taken before any kill, so a process that starts after this
            // call is not ended.
            Process[] swipeMonitorProc = Process.GetProcessesByName("SwipeMonitor");
            Process[] bioCntrlProc = Process.GetProcessesByName("BioControl");

            // Each process has its own try, so a failure on one process does not skip the ones
            // after it; the error is dropped and setup still succeeds.
            foreach (Process proc in swipeMonitorProc)
            {
                try
                {
                    if (!proc.HasExited)
                    {
                        // WaitForExit has no timeout, so the action blocks until the process is
                        // gone and later setup steps do not see it running.
                        proc.Kill();
                        proc.WaitForExit();
                    }
                }
                catch (Exception)
                {

                }
            }

            // Runs only after every SwipeMonitor process has been waited on.
            foreach (Process bioProc in bioCntrlProc)
            {
                try
                {
                    if (!bioProc.HasExited)
                    {
                        bioProc.Kill();
                        bioProc.WaitForExit();
                    }
                }
                catch (Exception)
                {

                }
            }

            return ActionResult.Success;
        }
    }
}
