/*
 * Checks the details the main window shows at start and that USB.Write sends only the requested
 * slice of its buffer.
 */
using Xunit;

namespace YellowFrog.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartShowsTheDetectorsSetup()
        {
            Main main = Window.Open();
            Assert.Equal("Firmware: 1.07", Window.Text(main, "lblFirmware"));
            Assert.Equal("Serial number: YF100042", Window.Text(main, "lblSerial"));
            Assert.Equal("Detector answering", Window.Text(main, "lblStatus"));
            // From 100 to 550 MHz in 50 MHz steps is 450/50 + 1 = 10 bins.
            Assert.Equal("Range: 100-550 MHz, step 50 MHz, 10 bins", Window.Text(main, "lblRange"));
            Assert.Equal("Frequency: 100 MHz, offset: 0 (0.1 dB)", Window.Text(main, "lblCurrent"));
            main.Close();
        }

        [Fact]
        public void WriteSendsTheSliceFromItsOffset()
        {
            USB usb = new USB();
            Assert.True(usb.Connect());
            // Offset 2 and count 2 send only the last two bytes; the reply's second byte must
            // equal the last byte sent.
            usb.Write(new byte[] { 0xff, 0xff, 1, 0x01 }, 2, 2);     // the firmware request
            byte[] reply;
            Assert.True(usb.Read(out reply, 0, 256) > 0);
            Assert.Equal(0x01, reply[1]);
            usb.Close();
        }
    }
}
