namespace PublicIpAddressC_
{
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
#if NET
            // Set before any window is created, so the form scales with system DPI.
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
        }
    }
}
