/*
 * Drives the PumpCheck Form1 against the simulated device in-process. Each test builds the form
 * and pumps the WinForms message loop until the device label shows a serial. It then clicks
 * buttons, fires chart mouse-downs or calls private members by reflection, and checks labels,
 * chart series and text boxes. The simulator posts its events to the synchronization context of
 * the thread that created it, so every wait goes through Pump, which runs Application.DoEvents
 * until a condition holds or a timeout passes. Dispose closes the form and clears the simulator
 * variables that some tests set before Start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Dorvera.CommunicationLayer;
using PumpCheck;
using Xunit;
using static Valmetix.Tests.MessageBoxes;

namespace PumpCheck.Tests
{
    public class Form1Tests : IDisposable
    {
        Form1 form;

        Form1 Start()
        {
            form = new Form1();
            form.Show();
            // This waits up to 5 s for the configuration report to reach the label.
            Pump(() => Label("lblDevice").Contains("Serial"));
            return form;
        }

        public void Dispose()
        {
            form?.Close();
            // The simulator reads these variables on every report and config request, so a value
            // left set would change later tests.
            Environment.SetEnvironmentVariable("DORVERA_SIM_LEAK", null);
            Environment.SetEnvironmentVariable("DORVERA_SIM_FIRMWARE", null);
        }

        /// <summary>
        /// Single throws when the name matches no control or several, so a renamed control fails
        /// the test at once.
        /// </summary>
        T Find<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();
        string Label(string name) => Find<Control>(name).Text;

        static void Pump(Func<bool> until, int seconds = 5)
        {
            var clock = Stopwatch.StartNew();
            // A timeout returns quietly; the caller's assertions then fail. Pump(() => false, 1)
            // just runs the loop for one full second.
            while (!until() && clock.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        void Click(string button)
        {
            // This waits up to 2 s for lblDevice to change after the click and then goes on either
            // way.
            var changed = Label("lblDevice");
            Find<Button>(button).PerformClick();
            Pump(() => Label("lblDevice") != changed, 2);
        }

        void ClickChart(int times)
        {
            // OnMouseDown is protected, so it is invoked by reflection at (5, 5) to stand in for a
            // left click on the chart.
            var onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < times; i++)
                onMouseDown.Invoke(Find<Chart>("chart1"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        void Consent() => typeof(Form1).GetField("consentForPID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);

        [Fact]
        public void DeviceLabelShowsTheConfiguration()
        {
            Start();
            // These are the simulator defaults: serial 100001, build 750, p = 8 and gain = 135.
            Assert.Equal(string.Join(Environment.NewLine, "Serial: 100001", "Firmware: 750", "Probe tone: 226 Hz", "Pump mode: P8  135", ""), Label("lblDevice"));
        }

        [Theory]
        [InlineData(0, "Test OK")]
        [InlineData(40, "Test Failed/Leaky")]
        public void PumpUnitTestDrawsPressurisingAndHold(int leak, string result)
        {
            // The simulator loses this many daPa/s only while not pumping. At 40 the pressure
            // falls 5 daPa, from 200 to 195, in 0.125 s, so the hold check at the end fails.
            Environment.SetEnvironmentVariable("DORVERA_SIM_LEAK", leak.ToString());
            Start();
            Find<Button>("btnPumpUnitTest").PerformClick();
            Pump(() => Label("lblResult") != string.Empty, 20);
            Assert.Equal(result, Label("lblResult"));
            var series = Find<Chart>("chart1").Series;
            Assert.Equal(200, series[0].Points.Max(p => p.YValue), 0);
            Assert.InRange(series[0].Points.Last().XValue, 5.9, 6.2);
            Assert.NotEmpty(series[1].Points);
            Assert.Equal(leak == 0, series[1].Points.All(p => p.YValue >= 195));
        }

        [Fact]
        public void StatusOtherThan79EndsPressurisingWithoutMarker()
        {
            Start();
            Find<Button>("btnPumpUnitTest").PerformClick();
            // No Pump runs between the click and the assertions, so the simulator's posted reports
            // stay queued and only these four injected reports reach the handler.
            var received = typeof(Form1).GetMethod("Device_ReportReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var (tick, pressure, status) in new[] { (1000u, 0, 79), (1100u, 20, 3), (1200u, 150, 79), (1300u, 150, 3) })
                received.Invoke(form, new object[] { new TympHIDReport { tick = tick, pressure = pressure, status = status } });
            Assert.Equal("Test Failed/Leaky", Label("lblResult"));
            var series = Find<Chart>("chart1").Series;
            Assert.Equal(3, series[0].Points.Count);
            Assert.Empty(series[1].Points);
        }

        [Fact]
        public void SecretClicksRevealModesThenParameters()
        {
            Start();
            // Five clicks leave the mode buttons hidden and the sixth shows them; ten more leave
            // toolspanel hidden and the seventeenth shows it, matching ClickChart(17) below.
            ClickChart(5);
            Assert.False(Find<Button>("btnStandard").Visible);
            ClickChart(1);
            Assert.True(new[] { "btnStandard", "btnOptimized", "btnFailsafe" }.All(b => Find<Button>(b).Visible));
            Assert.Equal("Mode P12", Find<Button>("btnOptimized").Text);
            ClickChart(10);
            Assert.False(Find<Panel>("toolspanel").Visible);
            ClickChart(1);
            Assert.True(Find<Panel>("toolspanel").Visible);
        }

        [Fact]
        public void ModesAndSetChangeTheDevice()
        {
            Start();
            ClickChart(17);
            Consent();
            Click("btnOptimized");
            Assert.Contains("Pump mode: P12  135", Label("lblDevice"));
            Click("btnFailsafe");
            Assert.Contains("Pump mode: P4  135", Label("lblDevice"));
            Find<TextBox>("tb_P").Text = "5";
            Find<TextBox>("tb_G").Text = "0";
            Click("btnSetAll");
            Assert.Contains("Pump mode: Custom  135", Label("lblDevice"));
            Find<TextBox>("tb_G").Text = "99";
            Click("btnSetAll");
            Assert.Contains("Pump mode: Custom  99", Label("lblDevice"));
            Assert.Equal(("5", "32", "0"), (Find<TextBox>("tb_P").Text, Find<TextBox>("tb_I").Text, Find<TextBox>("tb_D").Text));
        }

        [Fact]
        public void OldFirmwareIsNotChanged()
        {
            // Build 700 must make the mode button show a message box and keep the default P8 mode.
            Environment.SetEnvironmentVariable("DORVERA_SIM_FIRMWARE", "700");
            Start();
            ClickChart(6);
            Consent();
            // The form is passed as owner, so Answer treats the newest other open form as the box.
            Assert.NotNull(Answer(DialogResult.OK, () => Find<Button>("btnOptimized").PerformClick(), form));
            Pump(() => false, 1);
            Assert.Contains("Pump mode: P8  135", Label("lblDevice"));
        }

        [Fact]
        public void LicenseKeysAreCheckedAndRefused()
        {
            Start();
            Find<TextBox>("tbLicense").Text = "short";
            Assert.NotNull(Answer(DialogResult.OK, () => Find<Button>("btnSetLicense").PerformClick(), form));
            // A 16-character key shows no box; the simulator reports licenses 0 on every config
            // request, so the label still shows 226 Hz.
            Find<TextBox>("tbLicense").Text = "ABCDEFGHIJKLMNOP";
            Assert.Null(Answer(DialogResult.OK, () => Find<Button>("btnSetLicense").PerformClick(), form));
            Pump(() => false, 1);
            Assert.Contains("Probe tone: 226 Hz", Label("lblDevice"));
        }
    }
}
