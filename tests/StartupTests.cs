using System.Windows.Forms;
using Xunit;

// WinForms and the protocol state are static and single-threaded.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YellowFrog.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// Opens the main window as the program does and returns it once its start-up has run.
        /// </summary>
        internal static Main Open()
        {
            Main main = new Main();
            main.Show();
            return main;
        }

        internal static string Text(Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void StartShowsTheDetectorsSetup()
        {
            Main main = Open();
            Assert.Equal("Firmware: 1.07", Text(main, "lblFirmware"));
            Assert.Equal("Serial number: YF100042", Text(main, "lblSerial"));
            Assert.Equal("Detector answering", Text(main, "lblStatus"));
            Assert.Equal("Range: 100-550 MHz, step 50 MHz, 10 bins", Text(main, "lblRange"));
            Assert.Equal("Frequency: 100 MHz, offset: 0 (0.1 dB)", Text(main, "lblCurrent"));
            main.Close();
        }
    }
}
