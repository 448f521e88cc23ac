/*
 * Screen tests run on the shared UI thread. They check that DlgReg marks each field Green or Red
 * as it is typed and refuses OK until all are valid. DlgTemplate must combine its colour and
 * industry filters, refuse OK without a choice and keep the chosen image. UCStyleLib edits must be
 * written under Res and read back by WordStyleManager, and the activation window must open the pay
 * page for the signed-in phone.
 */
using Newtonsoft.Json;
using Office.Common;
using Sunny.UI;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriLia.Common;
using VelriLia.Common.Utils;
using VelriLia.Office;
using VelriLia.Office.UI;
using Xunit;

namespace VelriLia.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void RegistrationFieldsTurnGreenWhenValidAndRedWhenNotAndOkNeedsThemAll()
        {
            Ui.Run(() =>
            {
                using (var dlg = new DlgReg())
                {
                    dlg.Show();
                    // Sets an invalid then a valid value; the style must flip at once, with no
                    // pumping, and the border must take the Green theme colour.
                    void Check(string field, string bad, string good)
                    {
                        var box = Ui.Field<UITextBox>(dlg, field);
                        box.Text = bad;
                        Assert.Equal(UIStyle.Red, box.Style);
                        box.Text = good;
                        Assert.Equal(UIStyle.Green, box.Style);
                        Assert.Equal(UIStyles.Color(UIStyle.Green), box.RectColor);
                    }
                    // The invalid values are a blank name, a mobile starting with 12, a password
                    // with no digits, and a confirmation that differs from the password.
                    Check("txtUserName", " ", "张三");
                    Check("txtMobile", "12800000000", "13800000000");
                    Check("txtPassword", "abcdefgh", "abcd1234");
                    Check("txtPassword1", "abcd123", "abcd1234");
                    var agree = Ui.Field<UICheckBox>(dlg, "uiCheckBox1");
                    agree.Checked = true;
                    Assert.Equal(UIStyle.Green, agree.Style);
                    agree.Checked = false;
                    Assert.Equal(UIStyle.Red, agree.Style);
                    var ok = Ui.Field<UIButton>(dlg, "btnOK");
                    ok.PerformClick();
                    // With the agreement box unchecked, OK leaves DialogResult at None and the
                    // dialog stays open.
                    Assert.Equal(DialogResult.None, dlg.DialogResult);
                    agree.Checked = true;
                    ok.PerformClick();
                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                }
            });
        }

        [Fact]
        public void TemplatePickerFiltersChoosesAndRefusesOkWithoutChoice()
        {
            Ui.Run(() =>
            {
                // Watch before building the dialog, so any box shown while it loads is caught.
                Ui.Watch();
                using (var dlg = new DlgTemplate())
                {
                    dlg.Show();
                    var grid = Ui.Field<HighlightDataGridView>(dlg, "uiDataGridView1");
                    Ui.Pump(() => grid.Rows.Count > 0, 3000);
                    // Each DataTable row holds three templates, with ids in columns 1, 3 and 5;
                    // "EMPTY" fills unused cells and is skipped here.
                    string[] Shown() => ((DataTable)grid.DataSource).Rows.Cast<DataRow>().SelectMany(r => new[] { r[1], r[3], r[5] }).Select(t => (string)t).Where(t => t != "EMPTY").ToArray();
                    Assert.Equal(new[] { "全部", "教育", "科技", "医疗" }, Ui.Field<UIComboBox>(dlg, "cbxIndustry").Items.Cast<string>());
                    // Five templates at three per row give 2 grid rows.
                    Assert.Equal(2, grid.Rows.Count);
                    Assert.Equal(new[] { "t001", "t002", "t003", "t004", "t005" }, Shown());
                    Ui.Field<UIComboBox>(dlg, "cbxColor").SelectedItem = "蓝色";
                    Assert.Equal(new[] { "t001", "t003" }, Shown());
                    Ui.Field<UIComboBox>(dlg, "cbxIndustry").SelectedItem = "科技";
                    // The filters combine: blue alone leaves t001 and t003, and adding the
                    // industry leaves only t003.
                    Assert.Equal(new[] { "t003" }, Shown());
                    var ok = Ui.Field<UIButton>(dlg, "uiButton1");
                    ok.PerformClick();
                    Ui.Pump(() => Ui.Boxes.Count > 0, 3000);
                    Assert.Equal(new[] { "错误" }, Ui.Boxes);
                    // OK without a selection shows an error box and the dialog stays open.
                    Assert.True(dlg.Visible);
                    // The click handler is private; clicking row 0, column 0 picks t003, the only
                    // template still shown.
                    typeof(DlgTemplate).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(dlg, new object[] { grid, new DataGridViewCellEventArgs(0, 0) });
                    Assert.Equal("t003", dlg.TemplateId);
                    var chosen = dlg.TemplateImage;
                    Ui.Field<UIComboBox>(dlg, "cbxIndustry").SelectedItem = "全部";
                    // The image is read before the filter changes, and its width after, so the
                    // chosen image must stay usable when the grid reloads.
                    Assert.Equal(160, chosen.Width);
                }
            });
        }

        [Fact]
        public void StyleLibraryEditsAreSavedToResAndReadBackByWordStyleManager()
        {
            Ui.Run(() =>
            {
                // Starts from the shipped StyleLib.json, with a new LibId so saving writes a
                // separate Res/test-lib file.
                var lib = JsonConvert.DeserializeObject<StyleLib>(File.ReadAllText(Path.Combine(Static.GetRootPath(), "Res", "StyleLib.json")));
                lib.LibId = "test-lib";
                Ui.Watch();
                using (var form = new Form())
                using (var editor = new UCStyleLib(lib) { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(editor);
                    form.Show();
                    var level2 = Ui.Field<UcStyle>(editor, "ucLevel2");
                    // Heading level 2 becomes 18 pt, not bold, with the "（1）" numbering; the body
                    // text gets a line spacing of 2.
                    Ui.Field<NumericUpDown>(level2, "numSize").Value = 18;
                    Ui.Field<CheckBox>(level2, "chkBold").Checked = false;
                    var numbers = Ui.Field<ComboBox>(level2, "cbxNumber");
                    numbers.SelectedItem = numbers.Items.Cast<DisplayStyle>().Single(d => d.Name == "（1）");
                    Ui.Field<NumericUpDown>(Ui.Field<UcStyle>(editor, "ucText"), "numLineSpacing").Value = 2;
                    Ui.Field<UIButton>(editor, "btnOK").PerformClick();
                    Ui.Pump(() => Ui.Boxes.Count > 0, 3000);
                }
                var path = Path.Combine(Static.GetRootPath(), "Res", "test-lib");
                var libs = new WordStyleManager().GetStyleConfig();
                // The file is deleted before any assert, so Res is restored even if an assertion
                // fails.
                File.Delete(path);
                var saved = libs.Single(l => l.LibId == "test-lib");
                // The default library must still be listed with its own name beside the new one.
                Assert.Equal("自定义", libs.Single(l => l.LibId == "default").LibName);
                var heading2 = saved.Styles[1].WordStyles;
                Assert.Equal((18, false, "黑体"), (heading2.Font.Size, heading2.Font.Bold, heading2.Font.Name));
                // Numbering level index 1 carries the chosen display name, the "（%2）" format and
                // NumberStyle 0.
                Assert.Equal(("（1）", "（%2）", 0), (saved.ListTemplate.Levels[1].DisplayName, saved.ListTemplate.Levels[1].NumberFormat, saved.ListTemplate.Levels[1].NumberStyle));
                // Styles[4] holds the line spacing that was set on ucText.
                Assert.Equal(2.0, saved.Styles[4].WordStyles.ParagraphFormat.LineSpacing);
                // The level 3 numbering, which was not edited, keeps its "1.1.1" name.
                Assert.Equal("1.1.1", saved.ListTemplate.Levels[2].DisplayName);
            });
        }

        [Fact]
        public void ActivationWindowOpensAtThePayAddress()
        {
            Ui.Run(() =>
            {
                StandIn.Reset();
                // A saved sign-in supplies the phone number that goes into the pay address.
                StandIn.SignedIn();
                Ui.Watch();
                // ShowActiveForm runs from a timer tick so that it starts inside the Pump loop
                // below, where the watcher can close its window.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) => { timer.Stop(); UIUtils.ShowActiveForm(Static.License, UIStyle.Blue); };
                timer.Start();
                Ui.Pump(() => Ui.Boxes.Count > 0, 5000);
                Assert.Equal(new[] { "激活" }, Ui.Boxes);
                // The page address carries the phone and the licence as query values.
                Assert.Equal(new[] { $"{StandIn.Url}pay?phone=13800000000&license={Static.License}" }, Ui.Pages);
                // Releases the form instance UIUtils keeps.
                UIUtils.DisposeInstance();
            });
        }
    }
}
