// STAND-IN for the device (nanoTymp / nanoAudio) behind its USB driver layer. A device is not
// rebuilt: this simulates one connected device in-process, with the members PumpCheck calls.
// Environment: DORVERA_SIM_LEAK (daPa/s the pressure falls while the pump holds off, default 0),
// DORVERA_SIM_FIRMWARE (the firmware build it reports, default 750).
using System;
using System.Diagnostics;
using System.Threading;

namespace Dorvera.CommunicationLayer
{
    public class DorveraDevice
    {
        public event Action<HIDReportConfig> ConfigReportReceived;
        public event Action<TympHIDReport> ReportReceived;
        public event Action Connected;
        public event Action DisConnected;

        public bool IsDeviceConnected { get; private set; }

        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly Stopwatch clock = new Stopwatch();
        private readonly object sync = new object();
        private Timer timer;
        private double pressure, target, rate, lastSeconds;
        private bool pumping;
        private short p = 8, i = 32, d = 16;
        private byte gain = 135;

        public DorveraDevice(int vid, int pid)
        {
        }

        /// <summary>The simulated device is found at once and starts streaming reports.</summary>
        public void ConnectAndReTry()
        {
            if (IsDeviceConnected) return;
            IsDeviceConnected = true;
            clock.Restart();
            Raise(() => Connected?.Invoke());
            timer = new Timer(_ => Report(), null, 20, 20);
        }

        public void initPump()
        {
            lock (sync) pumping = false;
        }

        /// <summary>Pressure moves toward target at rate daPa/s and holds there.</summary>
        public void sendPressureCommand(int target, int rate)
        {
            lock (sync)
            {
                this.target = target;
                this.rate = rate;
                pumping = true;
            }
        }

        public void sendPIDGCommand(short p, short i, short d, byte gain, bool store)
        {
            lock (sync)
            {
                this.p = p;
                this.i = i;
                this.d = d;
                this.gain = gain;
            }
        }

        /// <summary>0x78 stops pumping, 0x69 releases the pressure, 0xD0 asks for the config
        /// report, 0xD4 takes a licence-key packet (every key is refused).</summary>
        public void SendCommand(byte command, byte[] data = null)
        {
            switch (command)
            {
                case 0x78:
                    lock (sync) pumping = false;
                    break;
                case 0x69:
                    lock (sync) { pumping = false; pressure = 0; }
                    break;
                case 0xD0:
                    HIDReportConfig config;
                    lock (sync)
                        config = new HIDReportConfig
                        {
                            serial = 100001,
                            build = EnvironmentValue("DORVERA_SIM_FIRMWARE", 750),
                            p_scale = p, i_scale = i, d_scale = d, gain = gain,
                            licenses = 0,
                            lastcaldate = new DateTime(2026, 1, 15),
                        };
                    Raise(() => ConfigReportReceived?.Invoke(config));
                    break;
            }
        }

        private static int EnvironmentValue(string name, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out int value) ? value : fallback;
        }

        private void Report()
        {
            var report = new TympHIDReport { tick = (uint)clock.ElapsedMilliseconds, status = 79 };
            lock (sync)
            {
                double seconds = clock.Elapsed.TotalSeconds, dt = seconds - lastSeconds;
                lastSeconds = seconds;
                if (pumping)
                    pressure += Math.Max(-rate * dt, Math.Min(rate * dt, target - pressure));
                else
                    pressure = Math.Max(0, pressure - EnvironmentValue("DORVERA_SIM_LEAK", 0) * dt);
                report.pressure = (int)Math.Round(pressure);
            }
            Raise(() => ReportReceived?.Invoke(report));
        }

        /// <summary>Events reach the thread that created the device, as the driver delivers them.</summary>
        private void Raise(Action raise)
        {
            if (context != null) context.Post(_ => raise(), null);
            else raise();
        }
    }
}
