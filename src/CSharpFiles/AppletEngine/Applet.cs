/*
 * Wraps one applet inside a loaded control panel library. The constructor sends Inquire through
 * the owning AppletLibrary and reads a CPLINFO back from unmanaged memory. When none of its three
 * resource ids is zero, the name, description and icons are loaded from the library's string and
 * image resources. When any id is zero, NewInquire is sent and the same values are read from a
 * NEWCPLINFO instead. The AppletDefinedData from whichever structure was filled is handed back on
 * DoubleClick and Stop, and Dispose frees both unmanaged buffers.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppletEngine
{
    /// <summary>
    /// Layout the applet fills in on Inquire; the three ids index resources in the applet's
    /// library, and a zero in any of them switches the applet to NewInquire.
    /// </summary>
    public struct CPLINFO
    {
        public int IconResourceId;
        public int NameResourceId;
        public int InformationResourceId;
        public IntPtr AppletDefinedData;

        /// <summary>
        /// Formats all four fields for tracing, with the data pointer in hexadecimal; for example,
        /// ids 1, 2, 3 with pointer 0x1F0 give "IconResourceId: 1, NameResourceId: 2,
        /// InformationResourceId: 3, AppletDefinedData: 1F0".
        /// </summary>
        public override string ToString()
        {
            return
                String.Format(
                                "IconResourceId: {0}, NameResourceId: {1}, InformationResourceId: {2}, AppletDefinedData: {3}",
                                this.IconResourceId.ToString(),
                                this.NameResourceId.ToString(),
                                this.InformationResourceId.ToString(),
                                this.AppletDefinedData.ToInt32().ToString("X"));
        }
    }

    public enum BOOL
    {
        FALSE,
        TRUE
    }

    /// <summary>
    /// Unicode layout for NewInquire; the strings are inline fixed-size character arrays of 32, 64
    /// and 128 characters, so the marshaler cuts longer text, and Size must be set before the
    /// structure is sent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    public struct NEWCPLINFO
    {
        public int  Size;
        public int  Flags;
        public int  HelpContext;
        public IntPtr AppletDefinedData;
        public IntPtr hIcon;
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst=32)]
        public string NameCharArray;
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst=64)]
        public string InfoCharArray;
        [MarshalAs (UnmanagedType.ByValTStr, SizeConst=128)]
        public string HelpFileCharArray;
    };

    public class Applet : DisposableObject
    {
        #region Constants

        /// <summary>
        /// Resource id value that marks a CPLINFO field as not coming from resources; see
        /// IsUsingDynamicResources.
        /// </summary>
        public const int DynamicResource = 0;

        #endregion

        #region Private Members

        /// <summary>
        /// Icons, name and description are filled by Inquire or NewInquire, and each stays null
        /// when the applet supplies nothing for it.
        /// </summary>
        Icon _smallImage;
        Icon _largeImage;
        string _name;
        string _description;
        AppletLibrary _appletLibrary;
        int _appletIndex;
        /// <summary>
        /// _info and _dynInfo are managed copies read back from the unmanaged buffers _infoPtr and
        /// _dynInfoPtr, which this object holds until Dispose.
        /// </summary>
        CPLINFO _info;
        IntPtr _infoPtr;
        NEWCPLINFO _dynInfo;
        IntPtr _dynInfoPtr;
        #endregion

        #region Native Methods

        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [ DllImport( "User32.dll" ) ]
        public static extern int LoadString(IntPtr hLib, uint uID, StringBuilder sb, int sbSize );

        [ DllImport( "AppletProxy.dll" ) ]
        public static extern IntPtr LoadAppletIcon( IntPtr hLib, int resId );

        [ DllImport( "AppletProxy.dll" ) ]
        public static extern IntPtr LoadAppletImage( IntPtr hLib, int resId, int width, int height );

        #endregion

        #region Protected Methods
        /// <summary>
        /// Frees each unmanaged buffer and resets its pointer to zero, so a second call finds both
        /// pointers null and frees nothing.
        /// </summary>
        public override void Dispose( bool disposing )
		{
            base.Dispose( disposing );

            if(!IsNullPtr(_infoPtr))
            {
                Marshal.FreeHGlobal(_infoPtr);
                _infoPtr = IntPtr.Zero;
            }
            if(!IsNullPtr(_dynInfoPtr))
            {
                Marshal.FreeHGlobal(_dynInfoPtr);
                _dynInfoPtr = IntPtr.Zero;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Inquire runs during construction, so Name, Description and the images are ready as soon
        /// as the constructor returns.
        /// </summary>
        public Applet( AppletLibrary appletLibrary, int appletIndex )
		{
            _appletLibrary = appletLibrary;
            _appletIndex =  appletIndex;
            this.Inquire();
        }
        #endregion
    
        #region Public Methods

        /// <summary>
        /// The buffer is sized from CPLINFO and set from an empty instance, then the applet fills
        /// it in place through lParam2; the result is copied back before IsUsingDynamicResources
        /// reads the ids.
        /// </summary>
        public unsafe void Inquire()
        {
            _info = new CPLINFO();
            _infoPtr = Marshal.AllocHGlobal(sizeof(CPLINFO));

            Marshal.StructureToPtr(_info, _infoPtr, true);

            if (!IsNullPtr(_infoPtr))
            {
                _appletLibrary.CPlApplet(AppletMessages.Inquire, new IntPtr(_appletIndex), _infoPtr);

                _info = (CPLINFO)Marshal.PtrToStructure(_infoPtr, typeof(CPLINFO));

                if(!this.IsUsingDynamicResources)
                {
                    // Get the name from the resources
                    ExtractNameFromResources();
                    // Get the information from the resources
                    ExtractDescriptionFromResources();
                    // Get the icon from the resources
                    ExtractIconFromResources();
                }
                else
                {
                    // At least one id is zero, so the values come from the Unicode NEWCPLINFO
                    // instead.
                    NewInquire();
                }
            }
        }

        /// <summary>
        /// Size is written into the structure before it is copied to unmanaged memory, so the
        /// applet sees the byte count of the layout it is given.
        /// </summary>
        public void NewInquire()
        {
            _dynInfo = new NEWCPLINFO();
            _dynInfo.Size = Marshal.SizeOf(_dynInfo);
            _dynInfoPtr = Marshal.AllocHGlobal(_dynInfo.Size);

            Marshal.StructureToPtr(_dynInfo, _dynInfoPtr, true);

            if (!IsNullPtr(_dynInfoPtr))
            {
                _appletLibrary.CPlApplet(AppletMessages.NewInquire, new IntPtr(_appletIndex), _dynInfoPtr);

                _dynInfo = (NEWCPLINFO)Marshal.PtrToStructure(_dynInfoPtr, typeof(NEWCPLINFO));

                // Both images are cloned from the same icon handle; a failure here is ignored, so
                // the name and description below are still read.
                try
                {
                    _smallImage = (Icon)Icon.FromHandle(_dynInfo.hIcon).Clone();
                    _largeImage = (Icon)Icon.FromHandle(_dynInfo.hIcon).Clone();
                }
                catch {}
                
                _name = _dynInfo.NameCharArray;
                _description = _dynInfo.InfoCharArray;
            }
        }
        #endregion

        #region Private Methods

        private void ExtractNameFromResources()
        {
            try
            {
                // The buffer holds 260 characters; LoadString returns the number it copied, and a
                // result of zero leaves _name unchanged (null after construction).
                int appNameSize = 260;
                StringBuilder appName = new StringBuilder( appNameSize );
                int chars = LoadString(_appletLibrary.LibraryHandle, (uint)_info.NameResourceId, appName, appNameSize);
        
                // If resource was discovered save it otherwise go on
                if (chars > 0)
                {
                    _name = appName.ToString();
                }
            }
            catch ( Exception exc)
            {
                System.Diagnostics.Trace.WriteLine( exc );
            }
        }

        private void ExtractDescriptionFromResources()
        {
            try
            {
                // Same approach as for the name, using InformationResourceId and writing to
                // _description.
                int descriptionSize = 260;
                StringBuilder description = new StringBuilder( descriptionSize );
                int chars = LoadString(_appletLibrary.LibraryHandle, (uint)_info.InformationResourceId, description, descriptionSize);
        
                // If resource was discovered save it otherwise go on
                if (chars > 0)
                {
                    _description = description.ToString();
                }
            }
            catch( Exception exc )
            {
                System.Diagnostics.Trace.WriteLine( exc );
            }
        }

        private void ExtractIconFromResources()
        {
            try
            {
                // Icon sizes depend on the primary screen width: a width of 480 or 640 loads 32x32
                // and 64x64, while a width such as 240 loads 16x16 and 32x32; a zero handle leaves
                // that image null.
                IntPtr hSmallImage;
                IntPtr hLargeImage;
             
                // Differentiate large and small images depedning on the current resolution for VGA X, Y inverts, E,G, VGA Landscape 640x480 is 32x32 small and 64x64 large
                if( Screen.PrimaryScreen.Bounds.Width == 480 || Screen.PrimaryScreen.Bounds.Width == 640)   
                {
                    hSmallImage = LoadAppletImage(_appletLibrary.LibraryHandle, _info.IconResourceId, 32, 32);
                    hLargeImage = LoadAppletImage(_appletLibrary.LibraryHandle, _info.IconResourceId, 64, 64);
                }
                else
                {
                    hSmallImage = LoadAppletImage(_appletLibrary.LibraryHandle, _info.IconResourceId, 16, 16);
                    hLargeImage = LoadAppletImage(_appletLibrary.LibraryHandle, _info.IconResourceId, 32, 32);
                }

                if (!IsNullPtr(hSmallImage))
                {
                    _smallImage = (Icon)Icon.FromHandle(hSmallImage).Clone();
                }

                if (!IsNullPtr(hLargeImage))
                {
                    _largeImage = (Icon)Icon.FromHandle(hLargeImage).Clone();
                }
            }
            catch( Exception exc )
            {
                System.Diagnostics.Trace.WriteLine( exc );
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// True when any one of the three ids equals DynamicResource; for example, ids 0, 5, 6
        /// select NewInquire even though the name and description have real resource ids.
        /// </summary>
        public bool IsUsingDynamicResources
        {
            get { return (_info.IconResourceId == Applet.DynamicResource) || (_info.NameResourceId == Applet.DynamicResource) || (_info.InformationResourceId == Applet.DynamicResource); }
        }

        public Icon SmallImage
        {
            get { return _smallImage; }
        }

        public Icon LargeImage
        {
            get { return _largeImage; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Sends DoubleClick with the applet's AppletDefinedData from whichever inquiry was used; a
        /// nonzero reply is only traced, as a Win32Exception built from the last Win32 error code,
        /// and nothing is thrown.
        /// </summary>
        public void Open()
        {
            IntPtr ptr = this.IsUsingDynamicResources ? _dynInfo.AppletDefinedData : _info.AppletDefinedData;

            int rc =  _appletLibrary.CPlApplet( AppletMessages.DoubleClick, new IntPtr(_appletIndex), ptr );
            if ( rc != 0 )
            {
                Win32Exception exc = new Win32Exception();
                System.Diagnostics.Trace.WriteLine( exc );
            }
        }

        /// <summary>
        /// Sends Stop with the same data as Open; AppletLibrary.Dispose calls this for every applet
        /// before it sends Exit.
        /// </summary>
        public void Close()
        {
            IntPtr ptr = this.IsUsingDynamicResources ? _dynInfo.AppletDefinedData : _info.AppletDefinedData;
            _appletLibrary.CPlApplet( AppletMessages.Stop, new IntPtr(_appletIndex), ptr );
        }

        /// <summary>
        /// Identifies the applet by its library file name and index, for example "sample.cpl, 2".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}, {1}",Path.GetFileName(_appletLibrary.Path), _appletIndex);            
        }

        #endregion
    }
}
