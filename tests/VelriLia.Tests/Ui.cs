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

        /// <summary>The address of each page dialog (DlgBrowser2) that was closed.</summary>
        public static readonly List<string> Pages = new List<string>();

        private static Timer closer;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Makes this thread a WinForms UI thread (awaits in handlers come back to it, as in the
        /// host), forgets the boxes seen so far and closes each modal box that opens from now on.
        /// </summary>
        public static void Watch()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Boxes.Clear();
            Pages.Clear();
            closer?.Dispose();
            closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                foreach (Form f in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    if (f.Modal)
                    {
                        Boxes.Add(f.Text);
                        if (f is VelriLia.Office.DlgBrowser2) Pages.Add((string)typeof(VelriLia.Office.DlgBrowser2).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                }
            };
            closer.Start();
        }

        private static readonly System.Collections.Concurrent.BlockingCollection<Action> Work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static Ui()
        {
            var thread = new System.Threading.Thread(() =>
            {
                foreach (var test in Work.GetConsumingEnumerable())
                {
                    test();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs a screen's test on the one UI thread all screens share, as in the host, so that
        /// awaits in their handlers come back to a thread that pumps messages.
        /// </summary>
        public static void Run(Action test)
        {
            Exception failure = null;
            var done = new System.Threading.ManualResetEventSlim();
            Work.Add(() =>
            {
                try
                {
                    test();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (failure != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            }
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
