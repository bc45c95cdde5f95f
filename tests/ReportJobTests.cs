using PublicIpAddressC_;
using Xunit;

public class ReportJobTests
{
    [Fact]
    public void ReportsThePublicAddressToThePosBackEnd()
    {
        using var addressService = new StandIn(PosApp.CheckIpPort);
        using var posBackEnd = new StandIn(PosApp.PosPort);
        using Form1 form = PosApp.Open();
        PosApp.PumpUntil(() => PosApp.Log(form).Contains("Server Response:"));
        string log = PosApp.Log(form);
        string pipadd = $"127.0.0.1:{PosApp.PortNo}";

        Assert.Matches($@"Intranet IP: .+, Public IP: {pipadd}", log);
        Assert.Contains($"API URL: http://127.0.0.1:{PosApp.PosPort}/sam/controller/getfunctionmgmt.php?AjaxRequest=62", log);
        Assert.Contains($"POST Data: {{\"pipadd\":\"{pipadd}\",\"fps\":\"{PosApp.WebId}\"}}", log);
        Assert.Contains($"Server Response: {{\"status\": \"ok\", \"fps\": \"{PosApp.WebId}\", \"pipadd\": \"{pipadd}\"}}", log);
    }

    [Fact]
    public void UnreachableServicesAreLogged()
    {
        using (var addressService = new StandIn(PosApp.CheckIpPort))
        using (Form1 form = PosApp.Open())
        {
            // Only the address service runs, so the post fails and its error becomes the server
            // response.
            PosApp.PumpUntil(() => PosApp.Log(form).Contains("Server Response:"));

            Assert.Matches("(?m)^API Error: ", PosApp.Log(form));
            Assert.Contains("Server Response: API Error: ", PosApp.Log(form));
        }
        using (var posBackEnd = new StandIn(PosApp.PosPort))
        using (Form1 form = PosApp.Open())
        {
            PosApp.PumpUntil(() => PosApp.Log(form).Contains("Error:"));

            // With no address service, Form1 logs an error and must not go on to post.
            Assert.DoesNotContain("API URL", PosApp.Log(form));
        }
    }
}
