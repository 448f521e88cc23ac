/*
 * Drives DlgUnifiedLogin on the shared UI thread through Ui.Run. The tests pass true to the
 * constructor for account sign-in and false for the custom model settings. Open clears saved state
 * and starts the box watcher before showing the dialog, and SignIn fills the fields by reflection
 * and clicks OK. The tests then check what Static wrote to the login and config files and reads
 * back, which boxes and page dialogs opened, and whether the model test reached the StandIn chat
 * endpoint.
 */
using Sunny.UI;
using System.IO;
using System.Windows.Forms;
using VelriLia.Common;
using VelriLia.Common.Utils;
using VelriLia.Office;
using Xunit;

namespace VelriLia.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Reset runs before the dialog is built so it loads with no saved sign-in or model; Watch
        /// then clears Boxes and Pages.
        /// </summary>
        private static DlgUnifiedLogin Open(bool account)
        {
            StandIn.Reset();
            Ui.Watch();
            var dlg = new DlgUnifiedLogin(account);
            dlg.Show();
            Ui.Pump(() => dlg.Visible, 2000);
            return dlg;
        }

        private static void SignIn(DlgUnifiedLogin dlg, string password)
        {
            Ui.Field<UITextBox>(dlg, "txtPhone").Text = "13800000000";
            Ui.Field<UITextBox>(dlg, "txtPassword").Text = password;
            Ui.Field<UIButton>(dlg, "btnOK").PerformClick();
            // Stops on success or on any box, since a failed sign-in shows a message instead of
            // closing; otherwise it gives up after the default 15 seconds.
            Ui.Pump(() => dlg.DialogResult == DialogResult.OK || Ui.Boxes.Count > 0);
        }

        [Fact]
        public void SignInSavesTheLoginThatStaticReadsBack()
        {
            Ui.Run(() =>
            {
                using (var dlg = Open(true))
                {
                    SignIn(dlg, "demo1234");
                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                }
                Assert.True(File.Exists(Static.LoginFilePath));
                // Clearing LocalData makes the next read load the login file, so the asserts check
                // what was saved rather than the in-memory copy.
                Static.LocalData = null;
                Assert.Equal(("1001", "测试用户", "13800000000", "1"), (Static.LocalData.UserId, Static.LocalData.UserName, Static.LocalData.PhoneNO, Static.LocalData.IsLogin));
                Assert.Equal(32, Static.LocalData.Token.Length);
                // SN must be the 32-character MD5 of the typed password, and an account sign-in
                // leaves ServerType at 0.
                Assert.Equal(Zip.GetMD5_32("demo1234", System.Text.Encoding.Default), Static.LocalData.SN);
                Assert.Equal(0, Static.GetAIModelConfig(true).ServerType);
            });
        }

        [Fact]
        public void WrongPasswordFailsAndSavesNothing()
        {
            Ui.Run(() =>
            {
                using (var dlg = Open(true))
                {
                    SignIn(dlg, "wrong");
                    Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
                }
                // Exactly one box, the failure message, and neither the login file nor LocalData
                // may exist afterwards.
                Assert.Equal(new[] { "登录失败，请确保网络连接正常" }, Ui.Boxes);
                Assert.False(File.Exists(Static.LoginFilePath));
                Assert.Null(Static.LocalData);
            });
        }

        [Fact]
        public void RegisterAndResetPasswordOpenTheirPages()
        {
            Ui.Run(() =>
            {
                using (var dlg = Open(true))
                {
                    foreach (var link in new[] { "linkLabelForgetPwd_LinkClicked", "linkLabelRegister_LinkClicked" })
                    {
                        // The link handlers are private, so they are called by reflection with
                        // null sender and arguments; each opens a box and a page dialog.
                        typeof(DlgUnifiedLogin).GetMethod(link, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(dlg, new object[] { null, null });
                        // A condition that never holds just pumps for 300 ms, long enough for the
                        // 100 ms watcher to close what opened.
                        Ui.Pump(() => false, 300);
                    }
                }
                Assert.Equal(new[] { "重置密码", "注册-注册失败可联系我们，微信：demo_helpdesk" }, Ui.Boxes);
                // Both pages use the StandIn base address, because VELRILIA_SERVICE_URL points
                // there.
                Assert.Equal(new[] { StandIn.Url, StandIn.Url }, Ui.Pages);
            });
        }

        [Fact]
        public void CustomModelIsSavedAndReadBackAndProviderFillsItsAddress()
        {
            Ui.Run(() =>
            {
                using (var dlg = Open(false))
                {
                    var url = Ui.Field<UIComboBox>(dlg, "txtAPIUrl");
                    // Choosing a provider fills the address text with that provider's API root.
                    url.SelectedItem = "智谱";
                    Assert.Equal("https://open.bigmodel.cn/api/paas/v4", url.Text);
                    Ui.Field<UITextBox>(dlg, "txtModelID").Text = "glm-4";
                    Ui.Field<UITextBox>(dlg, "txtAPIKey").Text = "key-1";
                    Ui.Field<UIButton>(dlg, "btnOK").PerformClick();
                    Ui.Pump(() => Ui.Boxes.Count > 0);
                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                }
                Assert.Equal(new[] { "成功" }, Ui.Boxes);
                var config = Static.GetAIModelConfig(true);
                // A custom model is saved with ServerType 1, unlike the 0 of an account sign-in.
                Assert.Equal(("glm-4", "key-1", "https://open.bigmodel.cn/api/paas/v4", 1), (config.ModelID, config.APIKey, config.APIUrl, config.ServerType));
                // A fresh dialog must show the saved model id and select the provider whose
                // address matches the stored one.
                using (var next = new DlgUnifiedLogin(false))
                {
                    next.Show();
                    Ui.Pump(() => next.Visible, 2000);
                    Assert.Equal("glm-4", Ui.Field<UITextBox>(next, "txtModelID").Text);
                    Assert.Equal("智谱", Ui.Field<UIComboBox>(next, "txtAPIUrl").SelectedItem);
                }
            });
        }

        [Fact]
        public void ModelTestStreamsFromTheModelOrWarnsWithoutModelId()
        {
            Ui.Run(() =>
            {
                using (var dlg = Open(false))
                {
                    Ui.Field<UIComboBox>(dlg, "txtAPIUrl").Text = StandIn.Url + "v1/";
                    Ui.Field<UITextBox>(dlg, "txtAPIKey").Text = "key-1";
                    // Request count taken before clicking, so the asserts can compare against it.
                    var sent = StandInService.Program.ChatRequests;
                    Ui.Field<UIButton>(dlg, "btnTest").PerformClick();
                    Ui.Pump(() => Ui.Boxes.Count > 0);
                    Assert.Equal(new[] { "警告" }, Ui.Boxes);
                    // With no model id the dialog only warns and sends nothing to the service.
                    Assert.Equal(sent, StandInService.Program.ChatRequests);
                    // Watch again to clear Boxes, so the next pump waits for a new box instead of
                    // returning at once.
                    Ui.Watch();
                    Ui.Field<UITextBox>(dlg, "txtModelID").Text = "stand-in-model";
                    Ui.Field<UIButton>(dlg, "btnTest").PerformClick();
                    Ui.Pump(() => Ui.Boxes.Count > 0);
                    Assert.Equal(new[] { "成功" }, Ui.Boxes);
                    // Exactly one chat request reaches the service for a successful test.
                    Assert.Equal(sent + 1, StandInService.Program.ChatRequests);
                }
            });
        }
    }
}
