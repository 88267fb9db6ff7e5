// Stand-in for the three Windows Installer (DTF) types that GalroVan/src/CustomActions.cs uses.
// Windows Installer, the host that creates a Session and calls a custom action, is not on these
// machines, and a real Session only exists inside a running installation. This stand-in lets the
// custom actions build and run here: a Session writes each log line to standard output, where the
// installer would write it to its log.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class Session
    {
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
