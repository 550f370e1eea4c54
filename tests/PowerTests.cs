/*
 * Feeds detector readings to the main window through the DETECTOR_INPUT environment variable, then
 * checks the power labels and the CSV log. Each test clears the variable at its end, and the log
 * test restores the culture it switched to.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace YellowFrog.Tests
{
    public class PowerTests
    {
        [Fact]
        public void ReportsShowPowerAndItsLimits()
        {
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "20");
            Main main = Window.Open();
            Window.Click(main, "btnReport");
            Assert.True(Window.Until(() => Window.Text(main, "lblDbm") == "20.0 dBm"));
            // 20 dBm is 10^2 mW, or 100 mW, shown as 0.100 W; a reading inside the limits leaves
            // lblFlow empty.
            Assert.Equal("0.100 W", Window.Text(main, "lblWatts"));
            Assert.Equal("", Window.Text(main, "lblFlow"));

            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "60");
            // No second click is made, so reports must keep arriving after a single btnReport
            // click and pick up the new variable.
            Assert.True(Window.Until(() => Window.Text(main, "lblDbm") == "60.0 dBm"));
            Assert.Equal("Overflow", Window.Text(main, "lblFlow"));

            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "10");
            Assert.True(Window.Until(() => Window.Text(main, "lblDbm") == "10.0 dBm"));
            Assert.Equal("Underflow", Window.Text(main, "lblFlow"));
            main.Close();
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", null);
        }

        [Fact]
        public void LogHoldsOneRowPerReading()
        {
            string path = Path.Combine(Path.GetTempPath(), "yellowfrog-test.csv");
            File.Delete(path);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");   // a decimal comma
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "20,35.5,48,60,10");
            Main main = Window.Open();
            CheckBox log = Window.Get<CheckBox>(main, "chkLog");

            Window.AnswerFileDialog(null);
            log.Checked = true;
            // A cancelled file dialog undoes the check, so no log is started.
            Assert.False(log.Checked);

            Window.AnswerFileDialog(path);
            log.Checked = true;
            Assert.True(log.Checked);
            Window.Click(main, "btnReport");
            // Three header lines, of which lines[2] holds the column names, plus one row for each
            // of the five readings.
            Assert.True(Window.Until(() => File.ReadAllLines(path).Length >= 8));
            log.Checked = false;
            main.Close();
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", null);
            Thread.CurrentThread.CurrentCulture = culture;

            string[] lines = File.ReadAllLines(path);
            Assert.Equal("Date,Time,Frequency,Power (dBm),Power (Watts),Overflow/Underflow", lines[2]);
            // The date and time columns change from run to run, so each row is compared from the
            // frequency onward.
            string[] rows = lines.Skip(3).Take(5).Select(l => string.Join(",", l.Split(',').Skip(2))).ToArray();
            // Watts are 10^(dBm/10) mW: 35.5 gives 3548 mW, written 3.55, with a decimal point
            // even under de-DE. Only 60 and 10 are flagged, so the limits lie between 48 and 60
            // and between 10 and 20.
            Assert.Equal(new[] { "100.0000,20.00,0.10", "100.0000,35.50,3.55", "100.0000,48.00,63.10",
                                 "100.0000,60.00,1000.00,Overflow", "100.0000,10.00,0.01,Underflow" }, rows);
        }
    }
}
