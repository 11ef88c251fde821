/*
 * Exercises the engine end to end on the sample library: finding .cpl files, loading libraries
 * while skipping unloadable ones, reading applet names, descriptions and icons, selecting and
 * opening applets, freeing, and constructor failures. Each test instance gets its own temporary
 * folder and a trace listener writing into a StringWriter, so assertions can read what the engine
 * traced. Dispose removes the listener and deletes the folder. LoadSample loads Sample.cpl from
 * the test output folder and demands exactly one library back. Every test that loads a library
 * disposes it itself.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace AppletEngine.Tests
{
    /// <summary>
    /// The jobs of AppletEngine on the sample applet library (Sample.cpl, beside the tests), under a 1280 wide screen.
    /// </summary>
    public class AppletEngineTests : IDisposable
    {
        #region Fixture

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets a fresh, randomly named folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.cpl");
        private readonly StringWriter _trace = new StringWriter();
        /// <summary>
        /// Trace.Listeners is process-wide; this listener captures engine messages into _trace
        /// until Dispose removes it.
        /// </summary>
        private readonly TextWriterTraceListener _listener;

        public AppletEngineTests()
        {
            Directory.CreateDirectory(_folder);
            _listener = new TextWriterTraceListener(_trace);
            Trace.Listeners.Add(_listener);
        }

        public void Dispose()
        {
            // Removed before the folder is deleted, so later tests' traces no longer reach this
            // writer.
            Trace.Listeners.Remove(_listener);
            Directory.Delete(_folder, true);
        }

        private AppletLibrary LoadSample()
        {
            ArrayList libraries = new AppletEngine().CreateApplets(new[] { new FileInfo(_sample) }, Applet.GetDesktopWindow());
            // Assert.Single fails unless exactly one library was returned, and gives it back for
            // the cast.
            return (AppletLibrary)Assert.Single(libraries);
        }

        #endregion

        #region Jobs

        [Fact]
        public void FindAppletLibrariesGivesOnlyTheCplFiles()
        {
            foreach (string name in new[] { "One.cpl", "Two.cpl", "Other.dll" })
            {
                // Empty contents suffice, since the result is checked only by file name.
                File.WriteAllText(Path.Combine(_folder, name), "");
            }

            FileInfo[] files = new AppletEngine().FindAppletLibraries(_folder);

            // Sorted because the order in which files are found is not relied on.
            Assert.Equal(new[] { "One.cpl", "Two.cpl" }, files.Select(file => file.Name).OrderBy(name => name));
        }

        [Fact]
        public void CreateAppletsLoadsEachLibraryAndSkipsAFileThatIsNoLibrary()
        {
            string bad = Path.Combine(_folder, "Bad.cpl");
            // Text content makes a .cpl that cannot load; the engine must trace and skip it rather
            // than throw.
            File.WriteAllText(bad, "no library");
            IntPtr hWnd = Applet.GetDesktopWindow();

            ArrayList libraries = new AppletEngine().CreateApplets(new[] { new FileInfo(_sample), new FileInfo(bad) }, hWnd);

            Assert.NotEqual(IntPtr.Zero, hWnd);
            AppletLibrary library = (AppletLibrary)Assert.Single(libraries);
            // The sample library holds two applets, index 0 and index 1.
            Assert.Equal(2, library.Applets.Count);
            Assert.Contains("Failed to load the library '" + bad + "'", _trace.ToString());
            library.Dispose();
        }

        [Fact]
        public void AppletsAreDescribedFromResourcesOrFromNewInquire()
        {
            AppletLibrary library = LoadSample();
            Applet fromResources = (Applet)library.Applets[0];
            Applet dynamic = (Applet)library.Applets[1];
            StringBuilder text = new StringBuilder(260);

            Assert.Equal("Sample.cpl, 0", fromResources.ToString());
            Assert.Equal("Sample", fromResources.Name);
            Assert.Equal("An applet described by its resources", fromResources.Description);
            Assert.Equal(new Size(16, 16), fromResources.SmallImage.Size);
            Assert.Equal(new Size(32, 32), fromResources.LargeImage.Size);
            Assert.Equal("Dynamic sample", dynamic.Name);
            Assert.Equal("An applet described by CPL_NEWINQUIRE", dynamic.Description);
            Assert.Equal(new Size(32, 32), dynamic.SmallImage.Size);
            Assert.Equal(new Size(32, 32), dynamic.LargeImage.Size);

            // LoadString returns the characters copied: "Sample" has 6.
            Assert.Equal(6, Applet.LoadString(library.LibraryHandle, 1, text, text.Capacity));
            Assert.Equal("Sample", text.ToString());
            Assert.Equal(new Size(32, 32), Icon.FromHandle(Applet.LoadAppletIcon(library.LibraryHandle, 3)).Size);
            Assert.Equal(new Size(64, 64), Icon.FromHandle(Applet.LoadAppletImage(library.LibraryHandle, 3, 64, 64)).Size);
            // Resource 1 is the string read above, so loading it as an image gives a zero handle.
            Assert.Equal(IntPtr.Zero, Applet.LoadAppletImage(library.LibraryHandle, 1, 16, 16));
            library.Dispose();
        }

        [Fact]
        public void SelectAndOpenReachEachAppletWithNoFailureTraced()
        {
            AppletLibrary library = LoadSample();

            for (int i = 0; i < library.Applets.Count; ++i)
            {
                // Select answers 0 for every index from 0 to Count - 1.
                Assert.Equal(0, library.CPlApplet(AppletMessages.Select, new IntPtr(i), IntPtr.Zero));
                ((Applet)library.Applets[i]).Open();
            }

            // Open failures traced rather than thrown would still fail here through their
            // exception text.
            Assert.DoesNotContain("Win32Exception", _trace.ToString());
            library.Dispose();
        }

        [Fact]
        public void DisposeFreesTheLibrary()
        {
            AppletLibrary library = LoadSample();

            library.Dispose();

            // Dispose resets LibraryHandle to zero, and a successful free traces nothing.
            Assert.Equal(IntPtr.Zero, library.LibraryHandle);
            Assert.DoesNotContain("Failed to free", _trace.ToString());
        }

        #endregion

        #region Error Paths

        [Fact]
        public void AppletLibraryThrowsForAMissingFileAndForALibraryWithNoCPlApplet()
        {
            IntPtr hWnd = Applet.GetDesktopWindow();
            string noApplet = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libcoredll.so");

            Assert.Throws<FileNotFoundException>(() => new AppletLibrary(Path.Combine(_folder, "Missing.cpl"), hWnd));
            // Assert.Throws<Exception> needs exactly Exception, not a subclass, so the message
            // check also pins the type.
            Exception exc = Assert.Throws<Exception>(() => new AppletLibrary(noApplet, hWnd));
            Assert.Equal("Failed to load CPlApplet proc for the library '" + noApplet + "'", exc.Message);
        }

        #endregion
    }
}
