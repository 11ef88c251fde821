/*
 * Takes a folder path as its one required argument, finds the applet libraries in it and loads
 * them against the desktop window; for each applet it prints its text and icon sizes, selects it
 * by index and opens it, disposing each library after its applets are done.
 */
using System;
using System.Diagnostics;
using System.IO;
using AppletEngine;

namespace ControlPanel
{
    /// <summary>
    /// Lists, selects and opens the applets in the folder named on the command line, as a control panel would.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Sends trace output to the console, so anything the engine traces while loading
            // appears alongside the listing.
            Trace.Listeners.Add(new ConsoleTraceListener());

            AppletEngine.AppletEngine engine = new AppletEngine.AppletEngine();
            // With no argument, args[0] throws IndexOutOfRangeException before anything is loaded.
            FileInfo[] files = engine.FindAppletLibraries(args[0]);
            foreach (AppletLibrary library in engine.CreateApplets(files, Applet.GetDesktopWindow()))
            {
                for (int i = 0; i < library.Applets.Count; ++i)
                {
                    Applet applet = (Applet)library.Applets[i];
                    Console.WriteLine("{0}: {1} ({2}), icons {3} and {4}", applet, applet.Name, applet.Description,
                                      applet.SmallImage.Size, applet.LargeImage.Size);
                    // The loop index, the applet's position in library.Applets, goes as the first
                    // message parameter.
                    library.CPlApplet(AppletMessages.Select, new IntPtr(i), IntPtr.Zero);
                    applet.Open();
                }
                library.Dispose();
            }
        }
    }
}
