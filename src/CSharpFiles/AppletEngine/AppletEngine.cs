/*
 * Finds .cpl files in a directory and turns each one into an AppletLibrary, which loads the
 * library and creates its applets. A file that fails to load is traced and skipped.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace AppletEngine
{
	public class AppletEngine
	{
		public AppletEngine()
		{
			;// do nothing for now
		}

        #region Public Methods
 
        /// <summary>
        /// Searches only the given directory, not its subdirectories.
        /// </summary>
        public FileInfo[] FindAppletLibraries(string path)
		{
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            if(directoryInfo != null)
                return directoryInfo.GetFiles("*.cpl");
            return new FileInfo[0];
        }

        /// <summary>
        /// The returned list holds AppletLibrary objects rather than applets, at most one per file,
        /// and every library receives the same hWnd.
        /// </summary>
        public ArrayList CreateApplets(FileInfo[] files, IntPtr hWnd)
		{
            ArrayList applets = new ArrayList();
			AppletLibrary appletLibrary;
            foreach(FileInfo file in files)
            {
                try
                {
                    appletLibrary = new AppletLibrary(file.FullName, hWnd);
                    applets.Add(appletLibrary);
                }
                catch(Exception exc)
                {
                    System.Diagnostics.Trace.WriteLine(exc);
                }
            }
            return applets;
        }
        #endregion
    }
}
