using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// WinForms and the protocol state are static and single-threaded.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YellowFrog.Tests
{
    /// <summary>
    /// Drives the main window as a person would, through its controls' names.
    /// </summary>
    internal static class Window
    {
        /// <summary>
        /// Opens the main window as the program does and returns it once its start-up has run.
        /// </summary>
        public static Main Open()
        {
            Main main = new Main();
            main.Show();
            return main;
        }

        public static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static string Text(Form form, string name)
        {
            return Get<Control>(form, name).Text;
        }

        public static void Click(Form form, string name)
        {
            Get<Button>(form, name).PerformClick();
        }

        /// <summary>
        /// Runs the window's message loop until the condition holds, three seconds at most.
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(3);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }

        /// <summary>
        /// Answers the next file dialog: types the path and saves, or cancels when path is null.
        /// </summary>
        public static void AnswerFileDialog(string path)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Dispose();
                Control[] controls = dialog.Controls.Cast<Control>().ToArray();
                if (path != null)
                    controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().First(b => b.Text == (path != null ? "Save" : "Cancel")).PerformClick();
            };
            timer.Start();
        }
    }
}
