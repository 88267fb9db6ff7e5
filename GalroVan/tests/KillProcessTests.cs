using System;
using System.Diagnostics;
using System.IO;
using GalroVan;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace GalroVan.Tests
{
    // Throwaway processes named SwipeMonitor and BioControl: copies of /bin/sleep under those names.
    public class KillProcessTests
    {
        static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "galrovan-tests")).FullName;

        static Process Start(string name, string asUser = null)
        {
            string exe = Path.Combine(dir, name);
            if (!File.Exists(exe))
                File.Copy("/bin/sleep", exe);
            var psi = asUser == null
                ? new ProcessStartInfo(exe, "300")
                : new ProcessStartInfo("setpriv", $"--reuid={asUser} --regid={asUser} --clear-groups {exe} 300");
            Process p = Process.Start(psi);
            // setpriv replaces itself with the program, so the pid is the named process once it runs.
            for (int i = 0; i < 100 && p.ProcessName != name; i++) { System.Threading.Thread.Sleep(20); p.Refresh(); }
            return p;
        }

        // Calls an action with a stand-in session; returns its result and what it logged.
        static ActionResult Run(Func<Session, ActionResult> action, out string log)
        {
            var output = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                return action(new Session());
            }
            finally
            {
                Console.SetOut(stdout);
                log = output.ToString();
            }
        }

        [Fact]
        public void CustomAction1_LogsAndSucceeds()
        {
            Assert.Equal(ActionResult.Success, Run(CustomActions.CustomAction1, out string log));
            Assert.Contains("Begin CustomAction to Terminate Processes", log);
        }

        [Fact]
        public void KillProcess_EndsSwipeMonitorAndBioControl_AndLogs()
        {
            Process swipe = Start("SwipeMonitor");
            Process bio = Start("BioControl");

            Assert.Equal(ActionResult.Success, Run(CustomActions.KillProcess, out string log));
            Assert.True(swipe.WaitForExit(5000));
            Assert.True(bio.WaitForExit(5000));
            Assert.Contains("Begin Terminate Processes", log);
        }

        [Fact]
        public void KillProcess_GoesOnPastAProcessItCannotEnd()
        {
            // Run as a user that may not end the first SwipeMonitor (root's), the action must still
            // end the SwipeMonitor and BioControl that belong to that user.
            Process guarded = Start("SwipeMonitor");
            Process swipe = Start("SwipeMonitor", "65534");
            Process bio = Start("BioControl", "65534");
            try
            {
                // The example does the installer's part; it is copied where that user may read it.
                foreach (string file in new[] { "example.dll", "example.runtimeconfig.json", "example.deps.json", "GalroVan.dll", "Microsoft.Deployment.WindowsInstaller.dll" })
                    File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(dir, file), true);
                var host = Process.Start(new ProcessStartInfo("setpriv", $"--reuid=65534 --regid=65534 --clear-groups dotnet {dir}/example.dll")
                {
                    RedirectStandardOutput = true
                });
                string printed = host.StandardOutput.ReadToEnd();
                host.WaitForExit();

                Assert.Contains("KillProcess: Success", printed);
                Assert.True(swipe.WaitForExit(5000));
                Assert.True(bio.WaitForExit(5000));
                Assert.False(guarded.HasExited);
            }
            finally
            {
                guarded.Kill();
                swipe.Kill();
                bio.Kill();
            }
        }
    }
}
