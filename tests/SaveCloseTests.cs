using PublicIpAddressC_;
using Xunit;

public class SaveCloseTests
{
    readonly string logFile = Path.Combine(PosApp.LogPath, "publicIp.txt");

    [Fact]
    public void SaveWritesTheLogToLogPath()
    {
        using Form1 form = PosApp.Open();
        PosApp.PumpUntil(() => PosApp.Log(form).Contains("Error:"));

        Assert.Equal($"Log saved to: {logFile}", PosApp.ClickAndAnswer(form, "btnSave"));
        Assert.Equal(PosApp.Log(form), File.ReadAllText(logFile));
    }

    [Fact]
    public void CloseSavesTheLogAndClosesTheForm()
    {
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
            Directory.Delete(logFile);
        }
    }
}
