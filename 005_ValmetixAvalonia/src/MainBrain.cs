/*
 * Holds the main window's shared state: settings loaded once and saved on exit, two built-in
 * protocols of which one is active, the reflex table rows, the unsaved-results flag, and the
 * device state whose measurement phase the calibrate calls switch.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Valmetix.Avalonia
{
    /// <summary>
    /// What the main window binds to and calls: the settings, the protocols and the device state.
    /// </summary>
    public class MainBrain : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public CommonSettings Settings { get; } = CommonSettings.Load();

        /// <summary>
        /// The two protocols differ only in probe tone, 226 or 1000 Hz; all their other values are
        /// the ProtocolSettings defaults.
        /// </summary>
        public List<ProtocolSettings> Protocols { get; } = new List<ProtocolSettings>
        {
            new ProtocolSettings { TympProbeTone = 226 },
            new ProtocolSettings { TympProbeTone = 1000 },
        };

        /// <summary>
        /// After construction, only ActivateProtocol changes this, and it is the only member shown
        /// here that raises PropertyChanged.
        /// </summary>
        public ProtocolSettings Protocol { get; private set; }

        public List<ReflexTableRow> ReflexTableRows { get; } = new List<ReflexTableRow> { new ReflexTableRow(0), new ReflexTableRow(1) };

        /// <summary>True while results are unsaved.</summary>
        public NotifyProperty<bool> StoreButtonEnable { get; } = new NotifyProperty<bool>(false);

        public StateVariables State;

        public MainBrain()
        {
            Protocol = Protocols[0];
        }

        public void ActivateProtocol(int index)
        {
            // An index outside 0..1 makes the list indexer throw before Protocol changes, so no
            // notification is sent.
            Protocol = Protocols[index];
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Protocol)));
        }

        public void PrepareExit()
        {
            Settings.Save();
        }

        public void PrepareCalibrate()
        {
            State.measurement = Phase.CalCheck;
        }

        public void EndCalibrate()
        {
            State.measurement = Phase.FreshConnect;
        }
    }

    public enum InternalTabIndex
    {
        tymp,
        testDTT,
    }

    public enum SidebarTabIndex
    {
        test,
    }
}
