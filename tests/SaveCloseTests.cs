/*
 * Checks the Save and Close buttons of a running Form1. Each test clicks through PosApp and
 * compares the message box text and publicIp.txt under LogPath with the form's log. No address
 * service answers here, so every check ends in an error or hangs.
 */
using System.Net;
using System.Net.Sockets;
using PublicIpAddressC_;
using Xunit;

public class SaveCloseTests
{
    readonly string logFile = Path.Combine(PosApp.LogPath, "publicIp.txt");

    [Fact]
    public void SaveWritesTheLogToLogPath()
    {
        using Form1 form = PosApp.Open();
        // The check fails with no service running, and waiting for its error line gives a settled
        // log to compare.
        PosApp.PumpUntil(() => PosApp.Log(form).Contains("Error:"));

        Assert.Equal($"Log saved to: {logFile}", PosApp.ClickAndAnswer(form, "btnSave"));
        Assert.Equal(PosApp.Log(form), File.ReadAllText(logFile));
    }

    [Fact]
    public void CloseSavesTheLogAndClosesTheForm()
    {
        // There is no using here because Close must dispose the form itself. The log is read
        // before the click for the same reason.
        Form1 form = PosApp.Open();
        PosApp.PumpUntil(() => PosApp.Log(form).Contains("Error:"));
        string log = PosApp.Log(form);

        Assert.Equal($"Log saved to: {logFile}", PosApp.ClickAndAnswer(form, "BtnClose"));
        Assert.Equal(log, File.ReadAllText(logFile));
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void SaveThatCannotWriteShowsTheErrorAndGoesOn()
    {
        // A directory with the log file's name makes the save fail. Any file an earlier test left
        // is removed first.
        File.Delete(logFile);
        Directory.CreateDirectory(logFile);
        try
        {
            using Form1 form = PosApp.Open();

            Assert.StartsWith("Error saving log: ", PosApp.ClickAndAnswer(form, "btnSave"));
            Assert.False(form.IsDisposed);
            PosApp.PumpUntil(() => PosApp.Log(form).Contains("Error:"));
        }
        finally
        {
            // Lets later tests write the log file again.
            Directory.Delete(logFile);
        }
    }

    [Fact]
    public void SaveDuringATicksCheckStartsNoSecondCheck()
    {
        // An address service that takes each request and never answers keeps every check waiting.
        var silent = new TcpListener(IPAddress.Loopback, PosApp.CheckIpPort);
        silent.Start();
        var requests = new List<TcpClient>();
        // Accepts waiting connections without answering them and counts all requests so far.
        Func<int> count = () => { while (silent.Pending()) requests.Add(silent.AcceptTcpClient()); return requests.Count; };
        try
        {
            using Form1 form = PosApp.Open();
            PosApp.PumpUntil(() => count() == 2); // the load's check and the first tick's

            PosApp.ClickAndAnswer(form, "btnSave");
            DateTime nextTick = DateTime.Now.AddSeconds(7);
            // Only the time limit should end this wait.
            PosApp.PumpUntil(() => count() > 2 || DateTime.Now > nextTick);
            Assert.Equal(2, count());
        }
        finally
        {
            requests.ForEach(request => request.Close());
            silent.Stop();
        }
    }
}
