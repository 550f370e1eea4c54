using System;
using System.Drawing;
using System.Windows.Forms;

namespace YellowFrog
{
    /// <summary>
    /// The main window: connects to the detector and shows its set-up.
    /// </summary>
    public class Main : System.Windows.Forms.Form
    {
        private USB Usb = new USB();

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, System.EventArgs e)
        {
            bool connected = Usb.Connect();

            Portal port = new Portal( Usb );
            YellowFrog.SetPortalReference( ref port );

            if( connected == false )
            {
                lblStatus.Text = "No detector found";
                MessageBox.Show( "No detector was found.", "YellowFrog" );
                return;
            }

            // ProcessRecord routes the two table replies to the frequency range while
            // InitialSetup is true.
            YellowFrog.InitialSetup = true;
            YellowFrog.GetFirmwareVersion();
            AwaitReply( YellowFrog.cmdGetFirmwareVersion );
            YellowFrog.GetSerialNumber();
            AwaitReply( YellowFrog.cmdGetSerialNumber );
            YellowFrog.ReadCalFlags();
            AwaitReply( YellowFrog.cmdCalReadFlags );
            YellowFrog.ReadNumTables();
            AwaitReply( YellowFrog.cmdCalReadNumTables );
            YellowFrog.CalReadCount = 0;
            YellowFrog.ReadCalTable( 0 );
            AwaitReply( YellowFrog.cmdCalReadTable );
            YellowFrog.CalReadCount = 1;
            YellowFrog.ReadCalTable( 1 );
            AwaitReply( YellowFrog.cmdCalReadTable );
            YellowFrog.InitialSetup = false;
            YellowFrog.ReadCurrentTable();
            AwaitReply( YellowFrog.cmdCalReadCurrentTable );

            lblFirmware.Text = "Firmware: " + YellowFrog.FirmwareVersion;
            lblSerial.Text = "Serial number: " + YellowFrog.SerialNumber;
            lblStatus.Text = YellowFrog.ItsAlive ? "Detector answering" : "Detector not answering";
            lblRange.Text = String.Format( "Range: {0}-{1} MHz, step {2} MHz, {3} bins",
                YellowFrog.MinFrequency, YellowFrog.MaxFrequency, YellowFrog.StepFrequency, YellowFrog.NumberOfBins );
            ShowCurrent();
        }

        /// <summary>
        /// Polls the detector until the reply with this id has been handled, a second at most.
        /// </summary>
        private bool AwaitReply( int id )
        {
            DateTime end = DateTime.Now.AddSeconds( 1 );
            while( DateTime.Now < end )
            {
                if( YellowFrog.Port.Poll() == id )
                    return true;
            }
            return false;
        }

        private void ShowCurrent()
        {
            lblCurrent.Text = String.Format( "Frequency: {0} MHz, offset: {1} (0.1 dB)",
                YellowFrog.CurrentFrequency, YellowFrog.CurrentOffset );
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            Usb.Close();
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.GroupBox grpDetector;
        private System.Windows.Forms.Label lblFirmware;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblCurrent;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpDetector = new System.Windows.Forms.GroupBox();
            this.lblFirmware = new System.Windows.Forms.Label();
            this.lblSerial = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblRange = new System.Windows.Forms.Label();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.grpDetector.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDetector
            // 
            this.grpDetector.Controls.Add(this.lblFirmware);
            this.grpDetector.Controls.Add(this.lblSerial);
            this.grpDetector.Controls.Add(this.lblStatus);
            this.grpDetector.Controls.Add(this.lblRange);
            this.grpDetector.Controls.Add(this.lblCurrent);
            this.grpDetector.Location = new System.Drawing.Point(12, 12);
            this.grpDetector.Name = "grpDetector";
            this.grpDetector.Size = new System.Drawing.Size(600, 90);
            this.grpDetector.Text = "Detector";
            // 
            // lblFirmware
            // 
            this.lblFirmware.Location = new System.Drawing.Point(10, 20);
            this.lblFirmware.Name = "lblFirmware";
            this.lblFirmware.Size = new System.Drawing.Size(280, 20);
            this.lblFirmware.Text = "Firmware:";
            // 
            // lblSerial
            // 
            this.lblSerial.Location = new System.Drawing.Point(10, 40);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(280, 20);
            this.lblSerial.Text = "Serial number:";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(10, 60);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(280, 20);
            this.lblStatus.Text = "";
            // 
            // lblRange
            // 
            this.lblRange.Location = new System.Drawing.Point(300, 20);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(290, 20);
            this.lblRange.Text = "Range:";
            // 
            // lblCurrent
            // 
            this.lblCurrent.Location = new System.Drawing.Point(300, 40);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(290, 20);
            this.lblCurrent.Text = "Frequency:";
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 114);
            this.Controls.Add(this.grpDetector);
            this.Name = "Main";
            this.Text = "YellowFrog";
            this.Load += new System.EventHandler(this.Main_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Main_FormClosed);
            this.grpDetector.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
