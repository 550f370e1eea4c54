/*
 * Connects to the detector on load and reads its set-up through a fixed chain of requests, each
 * followed by a blocking wait for its matching reply. It then shows the results and lets buttons
 * send further commands the same way. All detector state lives in YellowFrog's static members, and
 * the form only reads them after a reply has been handled. A 100 ms timer handles whatever records
 * arrive between user actions and shows every new power report on the labels, the chart and the
 * optional log. The order of the setup reads matters because InitialSetup and CalReadCount decide
 * where ProcessRecord puts each table reply.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace YellowFrog
{
    /// <summary>
    /// The main window: connects to the detector, shows its set-up and its live power readings,
    /// charts them and logs them, sets the frequency and offset of its calibration and its modes.
    /// </summary>
    public class Main : System.Windows.Forms.Form
    {
        /// <summary>
        /// The form owns this connection for its whole life and closes it in Main_FormClosed.
        /// </summary>
        private USB Usb = new USB();
        private Temporal Chart;
        /// <summary>
        /// Null means logging is off; ShowReport writes a row only while this is set.
        /// </summary>
        private Log PowerLog = null;
        /// <summary>
        /// Tracks only which command btnReport_Click sent last; nothing from the detector updates
        /// it.
        /// </summary>
        private bool Reporting = false;

        public Main()
        {
            InitializeComponent();

            Chart = new Temporal( this, 1, 0 );
            // Fills the gap between the Power group, which ends at 108 + 60 = 168, and the
            // Calibration group at 440: 174 + 260 = 434.
            Chart.Bounds = new Rectangle( 12, 174, 736, 260 );
            Chart.TopLegend = "Power";
            Chart.LeftLegend = "Power (dBm)";
            Chart.SetYRange( 50, 15 );
            Chart.ClearWatermarks();
        }

        private void Main_Load(object sender, System.EventArgs e)
        {
            bool connected = Usb.Connect();

            // The portal is created and the timer started before the connection result is checked,
            // so both happen even when no detector was found.
            Portal port = new Portal( Usb );
            YellowFrog.SetPortalReference( ref port );
            // A Forms timer ticks only while the UI thread pumps messages, so it cannot run during
            // the busy-waiting setup chain below; only AwaitReply consumes those replies.
            timerPoll.Enabled = true;

            if( connected == false )
            {
                lblStatus.Text = "No detector found";
                MessageBox.Show( "No detector was found.", "YellowFrog" );
                return;
            }

            // ProcessRecord routes the two table replies to the frequency range while
            // InitialSetup is true.
            YellowFrog.InitialSetup = true;
            // AwaitReply gives up after a second either way, so a missing reply does not stop the
            // chain and the labels then show whatever values are held.
            YellowFrog.GetFirmwareVersion();
            AwaitReply( YellowFrog.cmdGetFirmwareVersion );
            YellowFrog.GetSerialNumber();
            AwaitReply( YellowFrog.cmdGetSerialNumber );
            YellowFrog.ReadCalFlags();
            AwaitReply( YellowFrog.cmdCalReadFlags );
            YellowFrog.ReadNumTables();
            AwaitReply( YellowFrog.cmdCalReadNumTables );
            // CalReadCount is set before each table read because ProcessRecord uses it to choose
            // where that table's reply goes.
            YellowFrog.CalReadCount = 0;
            YellowFrog.ReadCalTable( 0 );
            AwaitReply( YellowFrog.cmdCalReadTable );
            YellowFrog.CalReadCount = 1;
            YellowFrog.ReadCalTable( 1 );
            AwaitReply( YellowFrog.cmdCalReadTable );
            // Cleared before any later table read, so the reads btnSet_Click makes go to the
            // tables rather than the range.
            YellowFrog.InitialSetup = false;
            YellowFrog.ReadCurrentTable();
            AwaitReply( YellowFrog.cmdCalReadCurrentTable );

            lblFirmware.Text = "Firmware: " + YellowFrog.FirmwareVersion;
            lblSerial.Text = "Serial number: " + YellowFrog.SerialNumber;
            lblStatus.Text = YellowFrog.ItsAlive ? "Detector answering" : "Detector not answering";
            lblRange.Text = String.Format( "Range: {0}-{1} MHz, step {2} MHz, {3} bins",
                YellowFrog.MinFrequency, YellowFrog.MaxFrequency, YellowFrog.StepFrequency, YellowFrog.NumberOfBins );
            ShowCurrent();
            ShowModes();
        }

        /// <summary>
        /// Polls the detector until the reply with this id has been handled, a second at most.
        /// </summary>
        private void AwaitReply( int id )
        {
            // The deadline uses wall-clock time; the loop spins without sleeping, so the window is
            // frozen for up to a second.
            DateTime end = DateTime.Now.AddSeconds( 1 );
            while( DateTime.Now < end )
            {
                // Records with other ids, such as power reports, are handled and passed over. A
                // report handled here leaves NewReport set, so the next timer tick shows it.
                if( YellowFrog.Port.Poll() == id )
                    return;
            }
        }

        private void ShowCurrent()
        {
            // The offset is shown raw in tenths of a dB, so 15 means 1.5 dB.
            lblCurrent.Text = String.Format( "Frequency: {0} MHz, offset: {1} (0.1 dB)",
                YellowFrog.CurrentFrequency, YellowFrog.CurrentOffset );
        }

        private void timerPoll_Tick(object sender, System.EventArgs e)
        {
            // Every record that has arrived is handled, so the readings keep up with the
            // detector's ten reports a second.
            int id;
            do
            {
                // Poll returns -1 once nothing is left, which ends the loop. NewReport is checked
                // after every record, so each report handled in this tick is shown, not just the
                // last one.
                id = YellowFrog.Port.Poll();
                if( YellowFrog.NewReport )
                {
                    YellowFrog.NewReport = false;
                    ShowReport();
                }
            } while( id != -1 );
        }

        private void ShowReport()
        {
            lblDbm.Text = YellowFrog.CurrentDbm.ToString( "F1" ) + " dBm";
            lblWatts.Text = YellowFrog.CurrentWatts.ToString( "F3" ) + " W";
            // Overflow is tested first, so it wins when both flags are set.
            lblFlow.Text = YellowFrog.Overflow ? "Overflow" : YellowFrog.Underflow ? "Underflow" : "";
            // The cast truncates toward zero, so 31.5 dBm is charted as 31.
            Chart.SetPoint( 0, (short) YellowFrog.CurrentDbm );
            if( PowerLog != null )
                PowerLog.Write( YellowFrog.CurrentFrequency, YellowFrog.CurrentDbm, YellowFrog.CurrentWatts,
                                YellowFrog.Overflow, YellowFrog.Underflow );
        }

        private void btnReport_Click(object sender, System.EventArgs e)
        {
            // Toggles without waiting for a reply; the button text follows this flag, not the
            // detector.
            Reporting = !Reporting;
            if( Reporting )
                YellowFrog.StartReporting();
            else
                YellowFrog.StopReporting();
            btnReport.Text = Reporting ? "Stop reporting" : "Start reporting";
        }

        private void btnClearWatermarks_Click(object sender, System.EventArgs e)
        {
            Chart.ClearWatermarks();
        }

        private void chkLog_CheckedChanged(object sender, System.EventArgs e)
        {
            // Cancelling the dialog unchecks the box, which runs this handler again with Checked
            // false and leaves PowerLog null.
            if( chkLog.Checked == false )
                PowerLog = null;
            else if( dlgLog.ShowDialog( this ) == DialogResult.OK )
                PowerLog = new Log( dlgLog.FileName );
            else
                chkLog.Checked = false;
        }

        private void btnSet_Click(object sender, System.EventArgs e)
        {
            // SetFrequency clamps the frequency and asks for the bin below it, into LowTable.
            YellowFrog.SetFrequency( (ushort) numFrequency.Value );
            // SetFrequency leaves the clamped value in CurrentFrequency, which is later used to
            // build and show the table.
            AwaitReply( YellowFrog.cmdCalReadTable );
            // The bin above goes to HighTable, as ProcessRecord asks of the sender.
            YellowFrog.CalReadCount = 1;
            // The bin after CalReadIndex is the one above the frequency; at the top of the range
            // it is an empty slot.
            YellowFrog.ReadCalTable( (ushort) ( YellowFrog.CalReadIndex + 1 ) );
            AwaitReply( YellowFrog.cmdCalReadTable );

            // The offset is set before the table is built and written, so the written table
            // carries it.
            YellowFrog.SetOffset( (short) numOffset.Value );
            YellowFrog.LoadCurrentTable( YellowFrog.CurrentFrequency );
            YellowFrog.WriteCurrentTable();
            AwaitReply( YellowFrog.cmdCalWriteCurrentTable );
            YellowFrog.CalReload();
            AwaitReply( YellowFrog.cmdCalReload );
            // Shows the values held in YellowFrog; the table is not read back from the detector
            // here.
            ShowCurrent();
        }

        private void btnReadTable_Click(object sender, System.EventArgs e)
        {
            // The reply replaces CurrentFrequency and CurrentOffset with what the detector holds,
            // so the label then shows the detector's table.
            YellowFrog.ReadCurrentTable();
            AwaitReply( YellowFrog.cmdCalReadCurrentTable );
            ShowCurrent();
        }

        private void btnSetModes_Click(object sender, System.EventArgs e)
        {
            // Auto is chosen whenever neither Max nor Average is checked.
            byte mode = radMax.Checked ? YellowFrog.YF_MAX : radAverage.Checked ? YellowFrog.YF_AVG : YellowFrog.YF_AUTO;
            byte units = radWatts.Checked ? YellowFrog.YF_WATTS : YellowFrog.YF_DBM;
            byte flash = chkFlash.Checked ? YellowFrog.YF_FLASH : (byte) 0;

            YellowFrog.SetFlags( (byte) ( mode | units | flash ) );
            AwaitReply( YellowFrog.cmdCalWriteFlags );
            // The flags are read back so that ShowModes reflects what the detector kept, not the
            // radio buttons.
            YellowFrog.ReadCalFlags();
            AwaitReply( YellowFrog.cmdCalReadFlags );
            ShowModes();
        }

        private void ShowModes()
        {
            radAuto.Checked = Flags.CalcType == Flags.CT_AUTO;
            radAverage.Checked = Flags.CalcType == Flags.CT_MANUAL && Flags.PowerType == Flags.PT_AVERAGE;
            radMax.Checked = Flags.CalcType == Flags.CT_MANUAL && Flags.PowerType == Flags.PT_MAX;
            radDbm.Checked = Flags.UnitType == Flags.UT_DBM;
            radWatts.Checked = Flags.UnitType == Flags.UT_WATTS;
            chkFlash.Checked = Flags.FlashType == Flags.FT_ON;
        }

        private void Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Sent even when reporting was never started, and before the connection is closed.
            YellowFrog.StopReporting();
            Usb.Close();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.GroupBox grpDetector;
        private System.Windows.Forms.Label lblFirmware;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblCurrent;
        private System.Windows.Forms.GroupBox grpPower;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.Label lblDbm;
        private System.Windows.Forms.Label lblWatts;
        private System.Windows.Forms.Label lblFlow;
        private System.Windows.Forms.Button btnClearWatermarks;
        private System.Windows.Forms.CheckBox chkLog;
        private System.Windows.Forms.SaveFileDialog dlgLog;
        /// <summary>
        /// The 100 ms interval is set in InitializeComponent; the timer starts only in Main_Load.
        /// </summary>
        private System.Windows.Forms.Timer timerPoll;
        private System.Windows.Forms.GroupBox grpCalibration;
        private System.Windows.Forms.Label lblFrequency;
        /// <summary>
        /// 0 to 65535 keeps the value inside the ushort that btnSet_Click casts it to.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numFrequency;
        private System.Windows.Forms.Label lblOffset;
        /// <summary>
        /// -32768 to 32767 matches the short that btnSet_Click casts the offset to.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numOffset;
        private System.Windows.Forms.Button btnSet;
        private System.Windows.Forms.Button btnReadTable;
        private System.Windows.Forms.GroupBox grpModes;
        private System.Windows.Forms.GroupBox grpCalc;
        private System.Windows.Forms.RadioButton radAuto;
        private System.Windows.Forms.RadioButton radAverage;
        private System.Windows.Forms.RadioButton radMax;
        private System.Windows.Forms.GroupBox grpUnits;
        private System.Windows.Forms.RadioButton radDbm;
        private System.Windows.Forms.RadioButton radWatts;
        private System.Windows.Forms.CheckBox chkFlash;
        private System.Windows.Forms.Button btnSetModes;
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.grpPower = new System.Windows.Forms.GroupBox();
            this.btnReport = new System.Windows.Forms.Button();
            this.lblDbm = new System.Windows.Forms.Label();
            this.lblWatts = new System.Windows.Forms.Label();
            this.lblFlow = new System.Windows.Forms.Label();
            this.btnClearWatermarks = new System.Windows.Forms.Button();
            this.chkLog = new System.Windows.Forms.CheckBox();
            this.dlgLog = new System.Windows.Forms.SaveFileDialog();
            this.timerPoll = new System.Windows.Forms.Timer(this.components);
            this.grpCalibration = new System.Windows.Forms.GroupBox();
            this.lblFrequency = new System.Windows.Forms.Label();
            this.numFrequency = new System.Windows.Forms.NumericUpDown();
            this.lblOffset = new System.Windows.Forms.Label();
            this.numOffset = new System.Windows.Forms.NumericUpDown();
            this.btnSet = new System.Windows.Forms.Button();
            this.btnReadTable = new System.Windows.Forms.Button();
            this.grpModes = new System.Windows.Forms.GroupBox();
            this.grpCalc = new System.Windows.Forms.GroupBox();
            this.radAuto = new System.Windows.Forms.RadioButton();
            this.radAverage = new System.Windows.Forms.RadioButton();
            this.radMax = new System.Windows.Forms.RadioButton();
            this.grpUnits = new System.Windows.Forms.GroupBox();
            this.radDbm = new System.Windows.Forms.RadioButton();
            this.radWatts = new System.Windows.Forms.RadioButton();
            this.chkFlash = new System.Windows.Forms.CheckBox();
            this.btnSetModes = new System.Windows.Forms.Button();
            this.grpDetector.SuspendLayout();
            this.grpPower.SuspendLayout();
            this.grpCalibration.SuspendLayout();
            this.grpModes.SuspendLayout();
            this.grpCalc.SuspendLayout();
            this.grpUnits.SuspendLayout();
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
            this.grpDetector.Size = new System.Drawing.Size(736, 90);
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
            // grpPower
            // 
            this.grpPower.Controls.Add(this.btnReport);
            this.grpPower.Controls.Add(this.lblDbm);
            this.grpPower.Controls.Add(this.lblWatts);
            this.grpPower.Controls.Add(this.lblFlow);
            this.grpPower.Controls.Add(this.btnClearWatermarks);
            this.grpPower.Controls.Add(this.chkLog);
            this.grpPower.Location = new System.Drawing.Point(12, 108);
            this.grpPower.Name = "grpPower";
            this.grpPower.Size = new System.Drawing.Size(736, 60);
            this.grpPower.Text = "Power";
            // 
            // btnReport
            // 
            this.btnReport.Location = new System.Drawing.Point(10, 22);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(120, 26);
            this.btnReport.Text = "Start reporting";
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // lblDbm
            // 
            this.lblDbm.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
            this.lblDbm.Location = new System.Drawing.Point(145, 24);
            this.lblDbm.Name = "lblDbm";
            this.lblDbm.Size = new System.Drawing.Size(130, 24);
            this.lblDbm.Text = "-- dBm";
            // 
            // lblWatts
            // 
            this.lblWatts.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12F, System.Drawing.FontStyle.Bold);
            this.lblWatts.Location = new System.Drawing.Point(280, 24);
            this.lblWatts.Name = "lblWatts";
            this.lblWatts.Size = new System.Drawing.Size(130, 24);
            this.lblWatts.Text = "-- W";
            // 
            // lblFlow
            // 
            this.lblFlow.Location = new System.Drawing.Point(415, 28);
            this.lblFlow.Name = "lblFlow";
            this.lblFlow.Size = new System.Drawing.Size(80, 20);
            this.lblFlow.Text = "";
            // 
            // btnClearWatermarks
            // 
            this.btnClearWatermarks.Location = new System.Drawing.Point(500, 22);
            this.btnClearWatermarks.Name = "btnClearWatermarks";
            this.btnClearWatermarks.Size = new System.Drawing.Size(120, 26);
            this.btnClearWatermarks.Text = "Clear watermarks";
            this.btnClearWatermarks.Click += new System.EventHandler(this.btnClearWatermarks_Click);
            // 
            // chkLog
            // 
            this.chkLog.Location = new System.Drawing.Point(630, 24);
            this.chkLog.Name = "chkLog";
            this.chkLog.Size = new System.Drawing.Size(100, 24);
            this.chkLog.Text = "Log to file";
            this.chkLog.CheckedChanged += new System.EventHandler(this.chkLog_CheckedChanged);
            // 
            // dlgLog
            // 
            this.dlgLog.DefaultExt = "csv";
            this.dlgLog.Filter = "CSV files (*.csv)|*.csv";
            this.dlgLog.Title = "Log to file";
            // 
            // timerPoll
            // 
            this.timerPoll.Interval = 100;
            this.timerPoll.Tick += new System.EventHandler(this.timerPoll_Tick);
            // 
            // grpCalibration
            // 
            this.grpCalibration.Controls.Add(this.lblFrequency);
            this.grpCalibration.Controls.Add(this.numFrequency);
            this.grpCalibration.Controls.Add(this.lblOffset);
            this.grpCalibration.Controls.Add(this.numOffset);
            this.grpCalibration.Controls.Add(this.btnSet);
            this.grpCalibration.Controls.Add(this.btnReadTable);
            this.grpCalibration.Location = new System.Drawing.Point(12, 440);
            this.grpCalibration.Name = "grpCalibration";
            this.grpCalibration.Size = new System.Drawing.Size(360, 100);
            this.grpCalibration.Text = "Calibration";
            // 
            // lblFrequency
            // 
            this.lblFrequency.Location = new System.Drawing.Point(10, 26);
            this.lblFrequency.Name = "lblFrequency";
            this.lblFrequency.Size = new System.Drawing.Size(105, 20);
            this.lblFrequency.Text = "Frequency (MHz):";
            // 
            // numFrequency
            // 
            this.numFrequency.Location = new System.Drawing.Point(120, 24);
            this.numFrequency.Maximum = new decimal(65535);
            this.numFrequency.Name = "numFrequency";
            this.numFrequency.Size = new System.Drawing.Size(80, 20);
            this.numFrequency.Value = new decimal(100);
            // 
            // lblOffset
            // 
            this.lblOffset.Location = new System.Drawing.Point(10, 60);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(105, 20);
            this.lblOffset.Text = "Offset (0.1 dB):";
            // 
            // numOffset
            // 
            this.numOffset.Location = new System.Drawing.Point(120, 58);
            this.numOffset.Maximum = new decimal(32767);
            this.numOffset.Minimum = new decimal(-32768);
            this.numOffset.Name = "numOffset";
            this.numOffset.Size = new System.Drawing.Size(80, 20);
            // 
            // btnSet
            // 
            this.btnSet.Location = new System.Drawing.Point(215, 20);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(135, 26);
            this.btnSet.Text = "Set";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // btnReadTable
            // 
            this.btnReadTable.Location = new System.Drawing.Point(215, 54);
            this.btnReadTable.Name = "btnReadTable";
            this.btnReadTable.Size = new System.Drawing.Size(135, 26);
            this.btnReadTable.Text = "Read current table";
            this.btnReadTable.Click += new System.EventHandler(this.btnReadTable_Click);
            // 
            // grpModes
            // 
            this.grpModes.Controls.Add(this.grpCalc);
            this.grpModes.Controls.Add(this.grpUnits);
            this.grpModes.Controls.Add(this.chkFlash);
            this.grpModes.Controls.Add(this.btnSetModes);
            this.grpModes.Location = new System.Drawing.Point(380, 440);
            this.grpModes.Name = "grpModes";
            this.grpModes.Size = new System.Drawing.Size(368, 100);
            this.grpModes.Text = "Modes";
            // 
            // grpCalc
            // 
            this.grpCalc.Controls.Add(this.radAuto);
            this.grpCalc.Controls.Add(this.radAverage);
            this.grpCalc.Controls.Add(this.radMax);
            this.grpCalc.Location = new System.Drawing.Point(10, 16);
            this.grpCalc.Name = "grpCalc";
            this.grpCalc.Size = new System.Drawing.Size(120, 78);
            this.grpCalc.Text = "Calculation";
            // 
            // radAuto
            // 
            this.radAuto.Location = new System.Drawing.Point(10, 16);
            this.radAuto.Name = "radAuto";
            this.radAuto.Size = new System.Drawing.Size(100, 20);
            this.radAuto.Text = "Auto";
            // 
            // radAverage
            // 
            this.radAverage.Location = new System.Drawing.Point(10, 35);
            this.radAverage.Name = "radAverage";
            this.radAverage.Size = new System.Drawing.Size(100, 20);
            this.radAverage.Text = "Average";
            // 
            // radMax
            // 
            this.radMax.Location = new System.Drawing.Point(10, 54);
            this.radMax.Name = "radMax";
            this.radMax.Size = new System.Drawing.Size(100, 20);
            this.radMax.Text = "Max";
            // 
            // grpUnits
            // 
            this.grpUnits.Controls.Add(this.radDbm);
            this.grpUnits.Controls.Add(this.radWatts);
            this.grpUnits.Location = new System.Drawing.Point(140, 16);
            this.grpUnits.Name = "grpUnits";
            this.grpUnits.Size = new System.Drawing.Size(90, 78);
            this.grpUnits.Text = "Units";
            // 
            // radDbm
            // 
            this.radDbm.Location = new System.Drawing.Point(10, 16);
            this.radDbm.Name = "radDbm";
            this.radDbm.Size = new System.Drawing.Size(70, 20);
            this.radDbm.Text = "dBm";
            // 
            // radWatts
            // 
            this.radWatts.Location = new System.Drawing.Point(10, 35);
            this.radWatts.Name = "radWatts";
            this.radWatts.Size = new System.Drawing.Size(70, 20);
            this.radWatts.Text = "Watts";
            // 
            // chkFlash
            // 
            this.chkFlash.Location = new System.Drawing.Point(245, 22);
            this.chkFlash.Name = "chkFlash";
            this.chkFlash.Size = new System.Drawing.Size(100, 24);
            this.chkFlash.Text = "Flash";
            // 
            // btnSetModes
            // 
            this.btnSetModes.Location = new System.Drawing.Point(245, 54);
            this.btnSetModes.Name = "btnSetModes";
            this.btnSetModes.Size = new System.Drawing.Size(110, 26);
            this.btnSetModes.Text = "Set modes";
            this.btnSetModes.Click += new System.EventHandler(this.btnSetModes_Click);
            // 
            // Main
            // 
            this.ClientSize = new System.Drawing.Size(760, 552);
            this.Controls.Add(this.grpDetector);
            this.Controls.Add(this.grpPower);
            this.Controls.Add(this.grpCalibration);
            this.Controls.Add(this.grpModes);
            this.Name = "Main";
            this.Text = "YellowFrog";
            this.Load += new System.EventHandler(this.Main_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Main_FormClosed);
            this.grpDetector.ResumeLayout(false);
            this.grpPower.ResumeLayout(false);
            this.grpCalibration.ResumeLayout(false);
            this.grpModes.ResumeLayout(false);
            this.grpCalc.ResumeLayout(false);
            this.grpUnits.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
