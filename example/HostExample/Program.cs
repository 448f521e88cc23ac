// The host's part, as Office does it: load the add-in for the program named on the command line
// (word, excel or powerpoint) with a stand-in Application, and show the pane it returns in a window.
using System;
using System.Windows.Forms;
using VelriLia.Office;

namespace HostExample
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var program = args.Length > 0 ? args[0] : "word";
            Environment.SetEnvironmentVariable("VELRILIA_SERVICE_URL", args.Length > 1 ? args[1] : "http://127.0.0.1:5080/");
            object application = program == "excel" ? new Microsoft.Office.Interop.Excel.ApplicationClass()
                : program == "powerpoint" ? new Microsoft.Office.Interop.PowerPoint.ApplicationClass()
                : (object)new Microsoft.Office.Interop.Word.ApplicationClass();
            var window = new Form { Text = "AI助手 - " + program, Width = 480, Height = 800 };
            window.Load += async (s, e) =>
            {
                try
                {
                    var pane = await AddIn.StartAsync(application);
                    if (pane == null)
                    {
                        window.Close();
                        return;
                    }
                    pane.Dock = DockStyle.Fill;
                    window.Controls.Add(pane);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("The pane could not be created: " + ex.Message);
                    window.Close();
                }
            };
            Application.Run(window);
        }
    }
}
