/*
 * Drive the main window through Window's helpers against the simulated detector, which reads its
 * input power in dBm from DETECTOR_INPUT. The tests cover setting a frequency and offset,
 * clamping, reading back the current table, and the modes and watts readings. Where possible,
 * results are checked on the labels and in the detector's raw 24-byte current table.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace YellowFrog.Tests
{
    public class CalibrationTests
    {
        /// <summary>
        /// The layout is the frequency at byte 0, then five (ADC, power) ushort pairs from byte 2,
        /// then the signed offset at bytes 22-23.
        /// </summary>
        static readonly ushort[] PowerPoints = { 150, 200, 300, 400, 500 };

        static void Set(Main main, int frequency, int offset)
        {
            Window.Get<NumericUpDown>(main, "numFrequency").Value = frequency;
            Window.Get<NumericUpDown>(main, "numOffset").Value = offset;
            Window.Click(main, "btnSet");
        }

        /// <summary>
        /// The detector's tables hold ADC = 6 * power + 1000 - frequency, so a table
        /// interpolated at f holds the same.
        /// </summary>
        static void AssertDetectorTable(ushort frequency, short offset)
        {
            byte[] table = Detector.CurrentTable;
            Assert.Equal(frequency, BitConverter.ToUInt16(table, 0));
            for (int i = 0; i < 5; i++)
            {
                // For example, power 150 at 125 MHz gives 6 * 150 + 1000 - 125 = 1775.
                Assert.Equal(6 * PowerPoints[i] + 1000 - frequency, BitConverter.ToUInt16(table, 2 + 4 * i));
                Assert.Equal(PowerPoints[i], BitConverter.ToUInt16(table, 4 + 4 * i));
            }
            Assert.Equal(offset, BitConverter.ToInt16(table, 22));
        }

        [Fact]
        public void SettingFrequencyAndOffsetInterpolatesAndRaisesReadings()
        {
            // Set before the window opens. It is cleared at the end so later tests see the default
            // input.
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "30");
            Main main = Window.Open();
            Set(main, 125, 15);
            Assert.Equal("Frequency: 125 MHz, offset: 15 (0.1 dB)", Window.Text(main, "lblCurrent"));
            AssertDetectorTable(125, 15);

            Window.Click(main, "btnReport");
            // The 15-tenths offset raises the 30 dBm input to 30 + 1.5 = 31.5.
            Assert.True(Window.Until(() => Window.Text(main, "lblDbm") == "31.5 dBm"));
            main.Close();
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", null);
        }

        /// <summary>
        /// Together these cases show the range runs from 100 to 550 MHz.
        /// </summary>
        [Theory]
        [InlineData(700, 550)]      // above the range; the bin above the top one is an empty slot
        [InlineData(50, 100)]       // below the range
        public void FrequencyIsClampedToTheDetectorsRange(int asked, int set)
        {
            Main main = Window.Open();
            Set(main, asked, -5);
            Assert.Equal("Frequency: " + set + " MHz, offset: -5 (0.1 dB)", Window.Text(main, "lblCurrent"));
            AssertDetectorTable((ushort)set, -5);
            main.Close();
        }

        [Fact]
        public void ReadingTheCurrentTableShowsItsFrequencyAndOffset()
        {
            Main main = Window.Open();
            // All other bytes stay zero; only the frequency and offset fields matter to the label.
            byte[] table = new byte[24];
            BitConverter.GetBytes((ushort)300).CopyTo(table, 0);
            BitConverter.GetBytes((short)-20).CopyTo(table, 22);
            Detector.CurrentTable = table;
            Window.Click(main, "btnReadTable");
            Assert.Equal("Frequency: 300 MHz, offset: -20 (0.1 dB)", Window.Text(main, "lblCurrent"));
            main.Close();
        }

        /// <summary>
        /// Chooses the modes, sets them and checks that they read back as chosen.
        /// </summary>
        static void SetModes(Main main, string calculation, string units, bool flash)
        {
            Window.Get<RadioButton>(main, calculation).Checked = true;
            Window.Get<RadioButton>(main, units).Checked = true;
            Window.Get<CheckBox>(main, "chkFlash").Checked = flash;
            Window.Click(main, "btnSetModes");
            Assert.True(Window.Get<RadioButton>(main, calculation).Checked);
            Assert.True(Window.Get<RadioButton>(main, units).Checked);
            Assert.Equal(flash, Window.Get<CheckBox>(main, "chkFlash").Checked);
        }

        [Fact]
        public void ModesReadBackAsSetAndWattsReadingsAreConverted()
        {
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", "35.5");
            Main main = Window.Open();
            // A freshly powered detector starts in Auto and dBm.
            Assert.True(Window.Get<RadioButton>(main, "radAuto").Checked);
            Assert.True(Window.Get<RadioButton>(main, "radDbm").Checked);
            SetModes(main, "radMax", "radWatts", true);

            // 35.5 dBm is 3.548 W, reported in tenths of a watt.
            Window.Click(main, "btnReport");
            // 35.5 dBm is 3.548 W, which becomes 3.5 W in tenths of a watt, and F3 formats it as
            // 3.500.
            Assert.True(Window.Until(() => Window.Text(main, "lblWatts") == "3.500 W"));
            // 10 * log10(3500 mW) = 35.44, so the dBm shown follows the rounded watts figure.
            Assert.Equal("35.4 dBm", Window.Text(main, "lblDbm"));

            // Switching back and forth checks that each combination reads back, including Flash
            // off.
            SetModes(main, "radAverage", "radDbm", false);
            SetModes(main, "radAuto", "radDbm", true);
            main.Close();
            Environment.SetEnvironmentVariable("DETECTOR_INPUT", null);
        }
    }
}
