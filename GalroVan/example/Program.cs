// Does the Windows Installer host's part for the custom actions: makes a session (the stand-in
// in stubs/), calls each action and prints its result.
using System;
using GalroVan;
using Microsoft.Deployment.WindowsInstaller;

Session session = new Session();
Console.WriteLine("CustomAction1: " + CustomActions.CustomAction1(session));
Console.WriteLine("KillProcess: " + CustomActions.KillProcess(session));
