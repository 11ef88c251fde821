namespace AppletEngine
{
     /// <summary>
     /// Applet messages
     /// </summary>
     public enum AppletMessages
     {
        /// <summary>
        /// Called once per application startup
        /// </summary>
        Initialize = 1,
        /// <summary>
        /// Called to get the applet count
        /// </summary>
        GetCount,
        /// <summary>
        /// Before any icons are displayed, each applet is queried for icon, title, and description information,
        /// using this message. The index parameter is the applet number, and lParam2 must be filled in by
        /// the applet with the CPLINFO structure.
        /// </summary>
        Inquire,
        /// <summary>
        /// When an icon is single clicked, the Select message is sent to the applet. The index parameter gives
        /// the applet number, but there is currently no data in lParam2. The selected applet may take input
        /// focus, if desired. For example, an edit box icon may set focus to its edit control. 
        /// </summary>
        Select,
        /// <summary>
        /// When an applet is double clicked, the DblClk message is sent to the applet. The wParam gives the
        /// applet number, and lParam2 contains the CPLINFO lParam2 UserData from Inquire. The dialog box is
        /// usually invoked here.
        /// </summary>
        DoubleClick,
        /// <summary>
        /// When the Control Panel exits, Stop is called once for each applet that Inquired, passing the applet's
        /// UserData in lParam2. The applet must free any allocated memory. For example, the Inquire message
        /// may allocate storage for icons, text, and so forth.
        /// </summary>
        Stop,
        /// <summary>
        /// When all applets have been notified of Stop, a single Exit message is sent to the DLL. The index
        /// and lParam2 parameters are currently not defined. This call is a convenient time to unregister window
        /// classes and perform final per-application cleanup.
        /// </summary>
        Exit,
		/// <summary>
		/// Obtain a new style applet which understands Unicode strings
		/// </summary>
		NewInquire
    }
}
