using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PublicIpAddressC_;
using Xunit;

// One Form1 at a time: the forms share Application.OpenForms and Form1 reads its settings once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Writes HKCU\SOFTWARE\POSAPP in this test process's own HOME before Form1 first reads it, and
/// drives a real Form1: shown, its messages pumped, its buttons clicked.
/// </summary>
static class PosApp
{
    public const string WebId = "WEB42", PortNo = "8080";
    public static readonly int CheckIpPort = FreePort(), PosPort = FreePort();
    public static readonly string LogPath = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", "log");

    static PosApp()
    {
        if (!LogPath.StartsWith(Path.GetTempPath()))
            throw new InvalidOperationException("The tests write HKCU\\SOFTWARE\\POSAPP: run them with a fresh HOME, as the README says.");
        using RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\POSAPP");
        key.SetValue("WebId", WebId);
        key.SetValue("Rest_Id", "7");
        key.SetValue("Url_Link", $"http://127.0.0.1:{PosPort}/");
        key.SetValue("LogPath", LogPath);
        key.SetValue("PortNo", PortNo);
        key.SetValue("CheckIpUrl", $"http://127.0.0.1:{CheckIpPort}/checkip");
    }

    public static Form1 Open()
    {
        var form = new Form1();
        form.Show();
        return form;
    }

    public static string Log(Form1 form) => form.Controls["richTextBox1"].Text;

    public static void PumpUntil(Func<bool> done)
    {
        DateTime deadline = DateTime.Now.AddSeconds(20);
        while (!done() && DateTime.Now < deadline)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(done(), "timed out");
    }

    /// <summary>Clicks the button, answers the message box it shows and returns that box's text.</summary>
    public static string ClickAndAnswer(Form1 form, string button)
    {
        string shown = null;
        using var answer = new System.Windows.Forms.Timer { Interval = 100 };
        answer.Tick += (sender, e) =>
        {
            // Under Mono the message box is a form of its own, its text in a private field.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is not Form1);
            if (box == null) return;
            shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        answer.Start();
        ((Button)form.Controls[button]).PerformClick();
        return shown;
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>stubs/pos_server.py serving on a port of this machine until disposed.</summary>
sealed class StandIn : IDisposable
{
    readonly Process process;

    public StandIn(int port)
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(root, "stubs", "pos_server.py")}\" {port}") { UseShellExecute = false });
        PosApp.PumpUntil(() =>
        {
            try { using var client = new TcpClient("127.0.0.1", port); return true; }
            catch (SocketException) { return false; }
        });
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
