using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace VelriLia.Tests
{
    /// <summary>
    /// Drives WinForms screens under Xvfb: pumps messages until a condition holds, and closes every
    /// modal box that opens meanwhile, keeping its caption, so that no test hangs on one.
    /// </summary>
    public static class Ui
    {
        public static readonly List<string> Boxes = new List<string>();

        private static Timer closer;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Forgets the boxes seen so far and closes each modal box that opens from now on on this thread.</summary>
        public static void Watch()
        {
            Boxes.Clear();
            closer?.Dispose();
            closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    if (f.Modal)
                    {
                        Boxes.Add(f.Text);
                        f.Close();
                    }
                }
            };
            closer.Start();
        }

        public static void Pump(Func<bool> done, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
