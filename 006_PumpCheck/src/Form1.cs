/*
 * Runs a pump check against a USB HID device. The constructor attaches the device event handlers
 * and then connects; each connect requests a config report, which is stored in deviceInfo and
 * fills the device label and the P/I/D/gain boxes. The test button sets measurement to the first
 * phase, and each later data report moves a three-phase state machine forward: it records a
 * pressure trace into curve, redraws the chart and finally sets the result text. Preset or typed
 * PID values all go through setPIDG, which needs deviceInfo and then asks for the config again so
 * the form shows what the device now holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dorvera.CommunicationLayer;
using Valmetix;

namespace PumpCheck
{
    public partial class Form1 : Form
    {
        // The USB HID device
        DorveraDevice Device;

        /// <summary>
        /// Each array is {P, I, D} and is matched against the config report in that order. The
        /// first element also names the mode, so standard becomes "P8" and optimized "P12"; two
        /// presets with the same P value would get the same name.
        /// </summary>
        short[] pid_standard = new short[3] { 8, 32, 16 };
        short[] pid_optimized = new short[3] { 12, 25, 50 };
        short[] pid_failsafe = new short[3] { 4, 32, 0 };

        #region Device Initiating Code
        // Connect to first HID device found with the correct VID and PID
        // Register handler that will be called when a report has received.
        // Start actively polling data from the device
        public Form1()
        {
            // The handlers write to the labels, so the controls must exist before any device event
            // can run.
            InitializeComponent();
            Device = new DorveraDevice(0x0483, 0xA2B4);
            Device.ConfigReportReceived += Device_ConfigReportReceived;
            Device.ReportReceived += Device_ReportReceived;
            Device.Connected += Device_Connected;
            Device.DisConnected += Device_DisConnected;
            // Every handler is attached before connecting, so any event raised by the connect
            // already reaches it.
            Device.ConnectAndReTry();

            name_standard = "P" + pid_standard[0];
            name_optimized = "P" + pid_optimized[0];
            name_failsafe = "P" + pid_failsafe[0];

            btnOptimized.Text = "Mode " + name_optimized;
            btnStandard.Text = "Mode " + name_standard;
            btnFailsafe.Text = "Mode " + name_failsafe;

            // A null trace draws only the empty axes; see the length == 0 branch in
            // DrawPumpunitTestChart.
            DrawPumpunitTestChart(chart1, null);
        }

        private void Device_DisConnected()
        {
            lblResult.Text = string.Empty;
            lblDevice.Text = string.Empty;
            // With deviceInfo cleared, setPIDG refuses to send until a new config report arrives
            // after reconnecting.
            deviceInfo = null;
        }

        private void Device_Connected()
        {
            // The reply comes back through Device_ConfigReportReceived, which sets deviceInfo and
            // lblDevice.
            Device.SendCommand(0xD0); // get device info
            lblResult.Text = string.Empty;
            lblDevice.Text = string.Empty;
        }
        #endregion

        #region Busines Logic Functions to:

        /// <summary>
        /// curve holds the trace of the running test. measurement selects how the next data report
        /// is handled, and a phase with no case in the switch, such as Phase.None, ignores reports.
        /// </summary>
        Tympanogram curve;
        Phase measurement;

        // Record the pressure trace of the pump unit test and update the chart and result
        private void Device_ReportReceived(TympHIDReport report)
        {
            switch (measurement)
            {
                // The first report only fixes the time origin and is not added to the trace; after
                // that the pressure command is sent.
                case Phase.PumpUnitTest1:
                    curve = new Tympanogram();

                    curve.tick_initial = report.tick;
                    Device.sendPressureCommand(200, 50);
                    measurement = Phase.PumpUnitTest2;
                    break;
                case Phase.PumpUnitTest2:
                    curve.addPoint(report);

                    DrawPumpunitTestChart(chart1, curve);
                    // For example, with tick_initial 1000 a report at tick 7001 is 6001 ticks in.
                    // A copy of the report with pressure 9999 is then appended as a marker, and
                    // DrawPumpunitTestChart starts a second series after it.
                    if (report.tick - curve.tick_initial > 6000)
                    {
                        report.pressure = 9999;
                        curve.addPoint(report);
                        measurement = Phase.PumpUnitTest3;
                        Device.SendCommand(0x78);
                    }

                    // A status other than 79 also ends phase 2, but without the marker or the
                    // command, and phase 3 judges the next report.
                    if (report.status != 79)
                            measurement = Phase.PumpUnitTest3;
                    break;
                case Phase.PumpUnitTest3:
                    curve.addPoint(report);
                    DrawPumpunitTestChart(chart1, curve);

                    // The test ends at the first failing report, or after 12000 ticks from the
                    // same tick_initial. "Test OK" is shown only when that limit is reached on a
                    // report with pressure of at least 100 and status 79.
                    bool fail = report.pressure < 100 || report.status != 79;
                    if (report.tick - curve.tick_initial > 12000 | fail)
                    {
                        lblResult.Text = fail ? "Test Failed/Leaky" : "Test OK";
                        measurement = Phase.None;
                        Device.SendCommand(0x69);
                    }
                    break;
            }
        }

        HIDReportConfig deviceInfo;
        private string name_standard;
        private string name_optimized;
        private string name_failsafe;

        // Process the HIDReportConfig info received from the device and update UI with configurations
        private void Device_ConfigReportReceived(HIDReportConfig report)
        {
            // Kept so that setPIDG can check the firmware build and reuse the current gain.
            deviceInfo = report;

            string PIDMode = "Custom";
            string probe_tone = "226";

            // The three triples differ, so at most one matches; gain is not compared, and anything
            // else shows as "Custom".
            if (report.p_scale == pid_optimized[0] && report.i_scale == pid_optimized[1] && report.d_scale == pid_optimized[2])
                PIDMode = name_optimized;
            else if (report.p_scale == pid_standard[0] && report.i_scale == pid_standard[1] && report.d_scale == pid_standard[2])
                PIDMode = name_standard;
            else if (report.p_scale == pid_failsafe[0] && report.i_scale == pid_failsafe[1] && report.d_scale == pid_failsafe[2])
                PIDMode = name_failsafe;

            tb_P.Text = report.p_scale.ToString();
            tb_I.Text = report.i_scale.ToString();
            tb_D.Text = report.d_scale.ToString();
            tb_G.Text = report.gain.ToString();

            // With that feature bit set the line reads "226 1000 Hz".
            if (report.IsLicenseSet((uint)LicensedFeatures.UF1kHz))
                probe_tone += " 1000";

            lblDevice.Text =
                    "Serial: " + report.serial + Environment.NewLine +
                    "Firmware: " + report.build + Environment.NewLine +
                    "Probe tone: " + probe_tone + " Hz" + Environment.NewLine +
                    "Pump mode: " + PIDMode + "  " + report.gain + Environment.NewLine;
        }

        #endregion

        /// <summary>
        /// Static and callable with a null trace. It adds the "puChartArea" area once, then
        /// rebuilds both series from the whole trace on every call. X is ticks since the series
        /// origin divided by 1000, and Y is the pressure value.
        /// </summary>
        public static void DrawPumpunitTestChart(System.Windows.Forms.DataVisualization.Charting.Chart chart, Tympanogram testInformation)
        {
            string pumpUnitChartArea = "puChartArea";
            if (chart == null)
                return;

            double Y_Max = 300;
            double Y_Min = -5;

            // create a new chartArea for the pump unit test
            var puChartArea = chart.ChartAreas.FindByName(pumpUnitChartArea);
            if (puChartArea == null)
            {
                puChartArea = new System.Windows.Forms.DataVisualization.Charting.ChartArea(pumpUnitChartArea);
                puChartArea.AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
                puChartArea.AxisX.IsLogarithmic = false;
                puChartArea.AxisX.IsLabelAutoFit = true;
                puChartArea.AxisX.LabelAutoFitStyle = System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.None;
                // 6.0 fits one 6000-tick phase after the division by 1000.
                puChartArea.AxisX.Maximum = 6.0;
                puChartArea.AxisX.Minimum = 0;
                puChartArea.AxisX.TitleAlignment = StringAlignment.Far;
                puChartArea.AxisX.MajorTickMark.Enabled = true;
                puChartArea.AxisX.MajorTickMark.Interval = 1.0;
                puChartArea.AxisX.MinorTickMark.Enabled = false;
                puChartArea.AxisX.MajorGrid.Interval = puChartArea.AxisX.MajorTickMark.Interval;
                puChartArea.AxisX.MajorGrid.IntervalOffset = puChartArea.AxisX.MajorTickMark.IntervalOffset;
                puChartArea.AxisX.MajorGrid.Enabled = true;
                puChartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
                puChartArea.AxisX.LabelStyle.Enabled = true;
                puChartArea.AxisX.LabelStyle.Interval = puChartArea.AxisX.MajorTickMark.Interval;
                puChartArea.AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
                puChartArea.AxisY.IsLogarithmic = false;
                puChartArea.AxisY.IsMarginVisible = true;
                puChartArea.AxisY.IsReversed = false;
                puChartArea.AxisY.ScaleView.Zoomable = true;
                puChartArea.AxisY.Maximum = Y_Max;
                puChartArea.AxisY.Minimum = Y_Min;
                puChartArea.AxisY.Crossing = 0;
                puChartArea.AxisY.MajorTickMark.Enabled = true;
                puChartArea.AxisY.MajorTickMark.Interval = 100;
                // With a minimum of -5, an offset of 5 puts ticks, grid lines and labels at 0,
                // 100, 200 and 300 instead of -5, 95 and so on.
                puChartArea.AxisY.MajorTickMark.IntervalOffset = -puChartArea.AxisY.Minimum;
                puChartArea.AxisY.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.InsideArea;
                puChartArea.AxisY.MinorTickMark.Enabled = false;
                puChartArea.AxisY.MajorGrid.Interval = puChartArea.AxisY.MajorTickMark.Interval;
                puChartArea.AxisY.MajorGrid.IntervalOffset = puChartArea.AxisY.MajorTickMark.IntervalOffset;
                puChartArea.AxisY.MajorGrid.Enabled = true;
                puChartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
                puChartArea.AxisY.LabelStyle.Enabled = true;
                puChartArea.AxisY.LabelStyle.Interval = puChartArea.AxisY.MajorTickMark.Interval;
                puChartArea.AxisY.LabelStyle.IntervalOffset = puChartArea.AxisY.MajorTickMark.IntervalOffset;
                puChartArea.AxisY.LabelStyle.Font = new Font("Arial", 7);
                puChartArea.AxisY.IsLabelAutoFit = true;
                puChartArea.AxisY.LabelAutoFitStyle = System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.DecreaseFont | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90;

                chart.ChartAreas.Add(puChartArea);
            }
            // remove any old series
            chart.Series.Clear();

            // Create new series
            int length = testInformation != null ? testInformation.TracedaPa.Count : 0;
            var series = new System.Windows.Forms.DataVisualization.Charting.Series() { ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line, BorderWidth = 2, Color = System.Drawing.Color.Blue };
            var series2 = new System.Windows.Forms.DataVisualization.Charting.Series() { ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line, BorderWidth = 2, Color = System.Drawing.Color.Blue };
            uint tick_initial2 = (uint)(testInformation != null ? testInformation.tick_initial : 0);
            int i;
            for (i = 0; i < length; i++)
            {
                // Points before the marker go into series, timed from tick_initial. At the marker,
                // i moves past it and the next point's tick becomes the origin of series2. For a
                // marker at index 40, series2 starts at index 41 with x = 0.
                if (testInformation.TracedaPa[i] != 9999)
                    series.Points.Add(new System.Windows.Forms.DataVisualization.Charting.DataPoint((testInformation.TraceTick[i] - testInformation.tick_initial) / 1000.0, (double)testInformation.TracedaPa[i]));
                else
                {
                    i++;
                    tick_initial2 = testInformation.TraceTick[i];
                    break;
                }
            }

            for (; i < length; i++)
                series2.Points.Add(new System.Windows.Forms.DataVisualization.Charting.DataPoint((testInformation.TraceTick[i] - tick_initial2) / 1000.0, (double)testInformation.TracedaPa[i]));

            // With no data, one empty point keeps the series from being empty.
            if (length == 0)
            {
                series.Points.Add(new System.Windows.Forms.DataVisualization.Charting.DataPoint());
            }

            chart.Series.Add(series);
            chart.Series.Add(series2);
        }

        private void btnPumpUnitTest_Click(object sender, EventArgs e)
        {
            Device.initPump();
            lblResult.Text = string.Empty;
            // The next data report then sets the time origin and starts the pressure command.
            measurement = Phase.PumpUnitTest1;

        }

        /// <summary>
        /// Consent is asked at most until the user answers Yes once in this run; after a No it is
        /// asked again on the next attempt.
        /// </summary>
        bool consentForPID = false;
        private bool getConsent()
        {
            if (!consentForPID)
                consentForPID = DialogResult.Yes == MessageBox.Show(
                    "Changing pump parameters can influence instrument performance. Please modifiy pump unit mode only when instructed to by an authorized service partner.\n\nDo you want to continue?",
                    "Service Activity", MessageBoxButtons.YesNo);

            return consentForPID;
        }

        private void btnStandard_Click(object sender, EventArgs e)
        {
            if (getConsent())
                setPIDG(pid_standard);
        }

        private void btnOptimized_Click(object sender, EventArgs e)
        {
            if (getConsent())
                setPIDG(pid_optimized);
        }

        /// <summary>
        /// The first six clicks show the three mode buttons. The count then restarts at -5, so
        /// eleven more clicks show the PID panel, and further rounds of eleven keep it visible.
        /// </summary>
        int secretClickCount = 0;

        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            secretClickCount++;
            if (secretClickCount > 5)
            {
                if (btnStandard.Visible)
                {
                    toolspanel.Visible = true;
                }
                else
                {
                    btnStandard.Visible = btnOptimized.Visible = btnFailsafe.Visible = true;
                }
                secretClickCount = -5;
            }
        }

        private void btnFailsafe_Click(object sender, EventArgs e)
        {
            if(getConsent())
                setPIDG(pid_failsafe);
        }

        private void btnSetLicense_Click(object sender, EventArgs e)
        {
            // The length is counted after ASCII encoding, so exactly 16 bytes are required.
            byte[] licenseKey = System.Text.Encoding.ASCII.GetBytes(tbLicense.Text);
            if (licenseKey.Length != 16)
            {
                MessageBox.Show("Invalid length of license key");
                return;
            }

            // When no device is connected nothing is sent and no message is shown.
            if (Device.IsDeviceConnected)
            {
                byte[] Bytes = new byte[5];
                // The key is sent in four 4-byte chunks, each led by its index; index 2 carries
                // key bytes 8–11. The sleeps block the UI thread for about 800 ms in total.
                for (byte index=0; index<4; index++)
                {
                    Bytes[0] = index;
                    Bytes[1] = licenseKey[index * 4];
                    Bytes[2] = licenseKey[index * 4 + 1];
                    Bytes[3] = licenseKey[index * 4 + 2];
                    Bytes[4] = licenseKey[index * 4 + 3];
                    Device.SendCommand(0xD4, Bytes);
                    System.Threading.Thread.Sleep(200);
                }

                // Asking for the config again refreshes the probe tone line from the device's
                // license bits.
                Device.SendCommand(0xD0);
            }
        }

        private void btnSetAll_Click(object sender, EventArgs e)
        {
            if (!getConsent())
                return;


            // A field that does not parse falls back to the standard preset, and the gain falls
            // back to 135. A typed gain of 0 parses, but setPIDG then replaces it with the
            // device's current gain.
            if (!Int16.TryParse(tb_P.Text, out Int16 ivP))
                ivP = pid_standard[0];
            if (!Int16.TryParse(tb_I.Text, out Int16 ivI))
                ivI = pid_standard[1];
            if (!Int16.TryParse(tb_D.Text, out Int16 ivD))
                ivD = pid_standard[2];
            if (!byte.TryParse(tb_G.Text, out byte ivG))
                ivG = 135;

            Int16[] pid = new Int16[3] { ivP, ivI, ivD };

            setPIDG(pid, ivG);
        }

        /// <summary>
        /// Needs a config report from firmware build 750 or later. A gain of 0, the default used by
        /// the preset buttons, means keep the device's current gain. After a 100 ms pause it asks
        /// for the config again, so the boxes and mode label show the applied values.
        /// </summary>
        private void setPIDG(Int16[] pid,byte gain=0)
        {
            if (deviceInfo ==null ||deviceInfo.build<750)
            {
                MessageBox.Show("No device connected or firmware too old. Please Update Firmware first.");
                return;
            }

            if (gain == 0)
                gain = (byte)deviceInfo.gain;

            Device.sendPIDGCommand(pid[0], pid[1], pid[2], gain, true);
            System.Threading.Thread.Sleep(100);
            Device.SendCommand(0xD0);
        }
    }
}
