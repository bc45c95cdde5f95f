/*
 * Polls on a timer for this machine's LAN IPv4 address and its public address, posts the public
 * address with a configured port to a server endpoint, and keeps a running log in the rich text
 * box. Settings come from per-user registry values read once when the type initializes. Load
 * starts the timer and one immediate check. Each tick stops the timer, awaits a check, then
 * restarts it, and _checking tells the save handler whether a tick will do the restart. Saving
 * writes the log to a text file; closing stops polling, saves and exits.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PublicIpAddressC_
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Missing keys or values fall back to an empty string, except the public-address service
        /// URL, which has a default.
        /// </summary>
        private static readonly string _WebId = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("WebId")?.ToString() ?? string.Empty;
        private static readonly string _ComId = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("Rest_Id")?.ToString() ?? string.Empty;
        private static readonly string URL_Link = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("Url_Link")?.ToString() ?? string.Empty;
        private static readonly string LogPath = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("LogPath")?.ToString() ?? string.Empty;
        private static readonly string PortNo = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("PortNo")?.ToString() ?? string.Empty;
        private static readonly string CheckIpUrl = Registry.CurrentUser.OpenSubKey("SOFTWARE")?.OpenSubKey("POSAPP")?.GetValue("CheckIpUrl")?.ToString() ?? "https://checkip.amazonaws.com";
        /// <summary>
        /// URL_Link is joined without a separator, so it must end with a slash for the path to be
        /// well formed.
        /// </summary>
        private static readonly string finalurl = URL_Link + "sam/controller/getfunctionmgmt.php?";
        /// <summary>
        /// True only while a tick's check is being awaited; read by the save handler.
        /// </summary>
        private bool _checking;


        public Form1()
        {
            InitializeComponent();
        }

        private void BtnClose_Click_1(object sender, EventArgs e)
        {
            timer1.Stop();
            // Saves the log, with its message box, before the application exits.
            btnSave_Click(sender, e);
            Application.Exit();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // A blank LogPath setting saves into the current working directory; the file is
                // overwritten on each save.
                string folderPath = string.IsNullOrWhiteSpace(LogPath) ? Environment.CurrentDirectory : LogPath;
                string filePath = System.IO.Path.Combine(folderPath, "publicIp.txt");
                System.IO.Directory.CreateDirectory(folderPath);
                System.IO.File.WriteAllText(filePath, richTextBox1.Text, System.Text.Encoding.UTF8);
                MessageBox.Show($"Log saved to: {filePath}", "Save Log", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Restarts polling, unless a tick's check is still running: that tick restarts it.
                if (!_checking) timer1.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error saving log: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            timer1.Tick += Timer1_Tick;
            timer1.Start();
            // Runs one check at once instead of waiting for the first 5-second tick. The task is
            // not awaited; its errors are logged inside it.
            _ = CheckAndUpdateIPs();
        }

        private async void Timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop(); // Stop the timer to prevent multiple concurrent executions

            _checking = true;
            await CheckAndUpdateIPs();
            _checking = false;

            timer1.Start(); // Restart the timer
        }

        private async Task CheckAndUpdateIPs()
        {
            try
            {

                string intranetIP = GetIntranetIP();
                string publicIP = await GetPublicIPAsync();
                publicIP = publicIP.Replace("\n", "").Trim();


                AppendLog($"{DateTime.Now}: Intranet IP: {intranetIP}, Public IP: {publicIP}"+ ":" + PortNo);
                string response = await UpdateServerAsync(intranetIP, publicIP + ":" + PortNo);
                // Server call failures come back as an "API Error" string rather than an
                // exception, so they are logged here as a response; only lookup failures reach the
                // catch.
                AppendLog($"{DateTime.Now}: Server Response: {response}");
            }
            catch (Exception ex)
            {
                AppendLog($"{DateTime.Now}: Error: {ex.Message}");
            }
        }

        private void AppendLog(string message)
        {
            // Marshals the append onto the UI thread when called from another thread; calls
            // already on the UI thread take the direct path.
            if (richTextBox1.InvokeRequired)
            {
                richTextBox1.Invoke(new Action(() => richTextBox1.AppendText($"{message}{Environment.NewLine}")));
            }
            else
            {
                richTextBox1.AppendText($"{message}{Environment.NewLine}");
            }
        }
        /// <summary>
        /// Returns the first IPv4 address of the first up, non-loopback interface in enumeration
        /// order, or "Not Found" when none qualifies.
        /// </summary>
        private static string GetIntranetIP()
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    foreach (UnicastIPAddressInformation ip in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            return ip.Address.ToString();
                        }
                    }
                }
            }
            return "Not Found";
        }

        private static async Task<string> GetPublicIPAsync()
        {
            using HttpClient client = new HttpClient();
            // Uses a new client per call; a non-success status throws here and is caught and
            // logged by CheckAndUpdateIPs.
            return await client.GetStringAsync(CheckIpUrl);
        }

        private static async Task<string> UpdateServerAsync(string intranetIP, string publicIP)
        {
            using HttpClient client = new HttpClient();
            string apiUrl = finalurl + "AjaxRequest=62";

            // Sends the public address with its port as pipadd and the WebId setting as fps.
            string jsonContent = JsonConvert.SerializeObject(new { pipadd = publicIP, fps = _WebId });
            var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

            // Log API Params
            string logMessage = $"API URL: {apiUrl}{Environment.NewLine}_WebId: {_WebId}, ComId: {_ComId}{Environment.NewLine}POST Data: {jsonContent}";
            (Application.OpenForms[0] as Form1)?.AppendLog(logMessage);

            try
            {
                // PostAsync does not throw for error status codes, so any response body is
                // returned as is; network failures land in the catch.
                HttpResponseMessage response = await client.PostAsync(apiUrl, content);
                string responseString = await response.Content.ReadAsStringAsync();

                // Log API Response
                (Application.OpenForms[0] as Form1)?.AppendLog($"API Response: {responseString}");

                return responseString;
            }
            catch (Exception ex)
            {
                // Log API Errors
                (Application.OpenForms[0] as Form1)?.AppendLog($"API Error: {ex.Message}");
                return $"API Error: {ex.Message}";
            }
        }
    }
}
