/*
 * Checks AddIn start-up. Without a sign-in or model, StartAsync shows the sign-in prompt and
 * returns no pane. FetchAsync loads commands and knowledge hubs from the StandIn service, and
 * returns empty lists while the service is stopped.
 */
using System.Linq;
using VelriLia.Office;
using Xunit;

namespace VelriLia.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutSignInOrModelTheStartOpensTheSignInDialog()
        {
            Ui.Run(() =>
            {
                StandIn.Reset();
                Ui.Watch();
                var pane = AddIn.StartAsync(new Microsoft.Office.Interop.Word.ApplicationClass()).Result;
                // No pane is returned, and the only box is the prompt to sign in or set a custom
                // model.
                Assert.Null(pane);
                Assert.Equal(new[] { "选择登录使用账号或免登录使用自定义模型" }, Ui.Boxes);
            });
        }

        [Fact]
        public void StartFetchesCommandsAndHubsOrEmptyListsWhenTheServiceIsDown()
        {
            StandIn.Reset();
            StandIn.SignedIn();
            var (cmds, khubs) = AddIn.FetchAsync("ExcelGpt").Result;
            Assert.Equal(new[] { "/公式" }, cmds.Select(c => c.Label));
            Assert.Equal(new[] { "产品手册", "论文资料" }, khubs.Select(h => h.ProjectName));
            // Down stops the listener and restarts it afterwards; fetching must then yield empty
            // lists rather than throw.
            StandIn.Down(() =>
            {
                var (noCmds, noHubs) = AddIn.FetchAsync("ExcelGpt").Result;
                Assert.Empty(noCmds);
                Assert.Empty(noHubs);
            });
        }
    }
}
