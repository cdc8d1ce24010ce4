using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives the programs' forms as a user does: private handlers and fields by reflection, and
    /// each message box answered and its text recorded.
    /// </summary>
    static class Ui
    {
        private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// The number of boxes that Boxes has answered so far.
        /// </summary>
        public static int Shown;

        public static T Get<T>(object aOwner, string aName)
        {
            return (T)aOwner.GetType().GetField(aName, ANY).GetValue(aOwner);
        }

        public static void Set(object aOwner, string aName, object aValue)
        {
            aOwner.GetType().GetField(aName, ANY).SetValue(aOwner, aValue);
        }

        public static object Call(object aOwner, string aName, params object[] aArgs)
        {
            return aOwner.GetType().GetMethod(aName, ANY).Invoke(aOwner, aArgs);
        }

        public static void Click(object aForm, string aHandler)
        {
            Call(aForm, aHandler, aForm, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the action, answers every message box that it opens with aAnswer, and returns the
        /// boxes' texts in the order they came.
        /// </summary>
        public static List<string> Boxes(DialogResult aAnswer, Action aAction)
        {
            List<string> lTexts = new List<string>();
            Shown = 0;
            WithTimer(50, lTimer =>
            {
                foreach (Form lBox in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    lTexts.Add(string.Join(" ", lBox.GetType().GetFields(ANY).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(lBox))));
                    lBox.DialogResult = aAnswer;
                    Shown++;
                }
            }, aAction);
            return lTexts;
        }

        /// <summary>
        /// Runs the action and, in the open or save dialog that it opens, types the path and presses
        /// the dialog's accept button (Open or Save).
        /// </summary>
        public static void ChooseFile(string aPath, Action aAction)
        {
            WithTimer(100, lTimer =>
            {
                foreach (Form lDialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm").ToList())
                {
                    lTimer.Stop();
                    Controls(lDialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = aPath;
                    lDialog.AcceptButton.PerformClick();
                }
            }, aAction);
        }

        /// <summary>
        /// Runs the action while a UI timer calls aTick every aInterval milliseconds, so the tick can
        /// answer the modal windows that the action opens.
        /// </summary>
        private static void WithTimer(int aInterval, Action<Timer> aTick, Action aAction)
        {
            using (Timer lTimer = new Timer { Interval = aInterval })
            {
                lTimer.Tick += delegate { aTick(lTimer); };
                lTimer.Start();
                aAction();
            }
        }

        private static IEnumerable<Control> Controls(Control aParent)
        {
            return aParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        /// <summary>
        /// Pumps the UI thread's messages, so callbacks from the reader's thread get through, until
        /// the condition holds or ten seconds have passed.
        /// </summary>
        public static bool Until(Func<bool> aCondition)
        {
            Stopwatch lWatch = Stopwatch.StartNew();
            while (!aCondition() && lWatch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return aCondition();
        }

        /// <summary>
        /// A new folder that plays the reader's glass, set as the stand-in's setting.
        /// </summary>
        public static string Glass()
        {
            string lDir = Path.Combine(Path.GetTempPath(), "glass-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lDir);
            Environment.SetEnvironmentVariable("READER_GLASS", lDir);
            return lDir;
        }

        /// <summary>
        /// A light grey card with the given dark grey scratches drawn on it, in 24 bits a pixel as a
        /// scan is saved.
        /// </summary>
        public static Bitmap Card(int aWidth, int aHeight, params Rectangle[] aScratches)
        {
            Bitmap lCard = new Bitmap(aWidth, aHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(lCard))
            {
                g.Clear(Color.FromArgb(240, 240, 240));
                foreach (Rectangle lScratch in aScratches)
                {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(140, 140, 140)), lScratch);
                }
            }
            return lCard;
        }
    }
}
