/*
 * Loads one control panel library, resolves its CPlApplet entry point and sends every message to
 * it through ForwardCallToApplet together with the owning window handle. Construction runs
 * Initialize, which creates an Applet for each index the library reports. Dispose sends Stop to
 * each applet, then Exit, then frees the applets' buffers and unloads the library. That order
 * matters because every message goes through a pointer into the loaded library.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace AppletEngine
{
	public class AppletLibrary : DisposableObject
	{
        private IntPtr _library;
        private IntPtr _appletProc;
        private string _path;
        private ArrayList _applets;
        private IntPtr _hWndCpl;

        #region Native Methods

        [ DllImport( "coredll.dll" ) ]
		public static extern IntPtr LoadLibrary( string path );
        
        [ DllImport( "coredll.dll" ) ]
		public static extern bool FreeLibrary( IntPtr hModule );
        
        [ DllImport( "coredll.dll" ) ]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [ DllImport( "AppletProxy" ) ]
        public static extern int ForwardCallToApplet(IntPtr appletProc, IntPtr hWndCpl, AppletMessages message, IntPtr lParam1, IntPtr lParam2);
        #endregion
    
        #region Protected Methods

        /// <summary>
        /// Runs only while a library is loaded, and zeroes both handles afterwards, so a repeated
        /// Dispose does nothing; a failure to unload is traced, not thrown.
        /// </summary>
        public override void Dispose( bool disposing )
		{
            base.Dispose( disposing );
            if ( !IsNullPtr( _library ))
			{
                foreach (Applet applet in _applets)
                {
                    applet.Close();
                }

                CPlApplet(AppletMessages.Exit);
                
                foreach (Applet applet in _applets)
                {
                    applet.Dispose(disposing);
                }

                if ( !FreeLibrary( _library ))
                {
                    System.Diagnostics.Trace.WriteLine( "Failed to free the library '" + _path + "'" );
                }
                _library = IntPtr.Zero;
                _appletProc = IntPtr.Zero;
			}
		}

        #endregion
    
        #region Constructors

        /// <summary>
        /// Throws FileNotFoundException when the file is missing, and Exception when loading fails
        /// or the library has no CPlApplet export.
        /// </summary>
        public AppletLibrary( string path, IntPtr hWndCpl )
		{
            _path = path;
            _hWndCpl = hWndCpl;
            _applets = new ArrayList();

            if ( !File.Exists( path ))
                throw new FileNotFoundException( "No applet could be found in the specified path.");

            _library = LoadLibrary( path );
            if ( IsNullPtr(_library ))
                throw new Exception( "Failed to load the library '" + _path + "'" );

            _appletProc = GetProcAddress( _library, "CPlApplet" );   
            if ( IsNullPtr( _appletProc ))  
                throw new Exception( "Failed to load CPlApplet proc for the library '" + _path + "'" );

            this.Initialize();
        }

        #endregion
    
        #region Properties

        public IntPtr LibraryHandle
        {
            get { return _library; }
        }

        public string Path
        {
            get { return _path; }
        }

        public ArrayList Applets
        {
            get { return _applets; }
        }
        #endregion
    
        #region Public Methods

        /// <summary>
        /// Both overloads pass the message through the resolved entry point together with _hWndCpl,
        /// and return the applet's own reply unchanged.
        /// </summary>
        public int CPlApplet( AppletMessages message, IntPtr lParam1, IntPtr lParam2 )
        {
            return(ForwardCallToApplet( _appletProc, _hWndCpl, message, lParam1, lParam2 ) );
        }

        public int CPlApplet( AppletMessages message )
        {
            return( ForwardCallToApplet( _appletProc, _hWndCpl, message, IntPtr.Zero, IntPtr.Zero ) );
        }
        /// <summary>
        /// Only a reply of 1 to Initialize counts as success; any other value leaves Applets empty.
        /// Each index from 0 to GetCount minus 1 gets an Applet, which inquires its own details in
        /// its constructor, so a count of 3 creates applets 0, 1 and 2.
        /// </summary>
        public void Initialize()
        {
            int rc = this.CPlApplet( AppletMessages.Initialize, IntPtr.Zero, IntPtr.Zero );
            if ( rc == 1 )
            {
                int appletCount = this.CPlApplet( AppletMessages.GetCount, IntPtr.Zero, IntPtr.Zero );
                for ( int i = 0; i < appletCount; ++i )
                {
                    Applet applet = new Applet( this, i );
                    System.Diagnostics.Trace.WriteLine( applet.ToString() );
                    _applets.Add( applet );
                }
            }
        }

        #endregion
    }
}
