/*
 * Applies visual and DPI settings, then runs the IP-polling form on an STA UI thread.
 */
namespace PublicIpAddressC_{
  internal static class Program    {
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new Form1());
        }
    }
}
