// STAND-IN for the NOAH host program and its module API (Himsa.Noah.Modules). The host is not
// rebuilt: this is a plain in-process stand-in with the members the NOAH data handler (003)
// calls. What the host itself does (a patient selected, a launch on a saved session, a
// notification sent, the user opening another patient, NOAH closing) is done by the caller
// through NoahHost.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;

namespace Himsa.Noah.Modules
{
    /// <summary>The host's side, set by the caller.</summary>
    public static class NoahHost
    {
        internal static readonly List<RegistrationData> Modules = new List<RegistrationData>();
        internal static readonly List<ModuleAPI> Connected = new List<ModuleAPI>();

        /// <summary>The patient open in NOAH, null until one is selected.</summary>
        public static Patient CurrentPatient { get; private set; }
        /// <summary>The open session of the current patient.</summary>
        public static Session CurrentSession { get; private set; }
        /// <summary>The patient the user picks when a module asks NOAH to select one; null cancels.</summary>
        public static Patient PatientChoice { get; set; }
        /// <summary>What the next module start is launched on.</summary>
        public static LaunchInfo Launch { get; set; } = new LaunchInfo();

        public static IEnumerable<RegistrationData> RegisteredModules => Modules;
        /// <summary>When set, the host records no registration (registration disabled in NOAH).</summary>
        public static bool RegistrationDisabled { get; set; }

        /// <summary>Opens a patient with a new session.</summary>
        public static void SelectPatient(Patient patient)
        {
            CurrentPatient = patient;
            CurrentSession = patient == null ? null : new Session();
        }

        /// <summary>Sends a notification to every connected module.</summary>
        public static void Send(NotificationType notification)
        {
            foreach (var api in Connected.ToList())
                api.EventPublisher.Raise(new NotifyEventArgs { Notification = notification });
        }

        /// <summary>The user opens another patient: each connected module is asked first, and one
        /// that says no keeps the current patient. Returns whether the patient was opened.</summary>
        public static bool OpenPatient(Patient patient)
        {
            if (!Connected.ToList().All(api => api.CallbackHandler.CanSwitchPatient()))
                return false;
            SelectPatient(patient);
            Send(NotificationType.PatientChanged);
            return true;
        }

        /// <summary>NOAH closes: each connected module is asked, and one that accepts is told that
        /// its connection is terminated.</summary>
        public static void Close()
        {
            foreach (var api in Connected.ToList())
                if (api.CallbackHandler.AcceptToDisconnect())
                    api.EventPublisher.Raise(new NotifyEventArgs { Notification = NotificationType.ConnectionTerminated });
        }

        /// <summary>Back to a host with no modules, patient or launch.</summary>
        public static void Reset()
        {
            Modules.Clear();
            Connected.Clear();
            SelectPatient(null);
            PatientChoice = null;
            RegistrationDisabled = false;
            Launch = new LaunchInfo();
        }
    }

    public class Patient
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime BirthDate { get; set; }
        public Guid Guid { get; set; } = Guid.NewGuid();
    }

    public class Session
    {
        public ActionCollection Actions { get; } = new ActionCollection();
    }

    /// <summary>The actions of one session; an added action is saved.</summary>
    public class ActionCollection : Collection<Action>
    {
        protected override void InsertItem(int index, Action item)
        {
            item.Parent = this;
            item.LastModifiedDate = DateTime.Now;
            base.InsertItem(index, item);
        }
    }

    public class DataType
    {
        public int Code { get; set; }
        public int Format { get; set; }
        public int FormatExt { get; set; }
    }

    public class Action
    {
        private byte[] publicData;
        private byte[] privateData;

        public DateTime ActionGroup { get; set; }
        public DataType DataType { get; set; }
        public string Description { get; set; }
        public int DeviceType { get; set; }
        public DateTime LastModifiedDate { get; internal set; }
        public IEnumerable<Action> Parent { get; internal set; } = Enumerable.Empty<Action>();

        public void SetPublicData(byte[] data) => publicData = data;
        public byte[] GetPublicData() => publicData;
        public void SetPrivateData(byte[] data) => privateData = data;
        public byte[] GetPrivateData() => privateData;

        /// <summary>Throws FormatException when the public data is not well-formed XML.</summary>
        public void ValidateData()
        {
            try
            {
                new XmlDocument().Load(new MemoryStream(publicData ?? new byte[0]));
            }
            catch (XmlException e)
            {
                throw new FormatException(e.Message, e);
            }
        }
    }

    public class LaunchInfo
    {
        public Action Action { get; set; }
        public bool Print { get; set; }
    }

    public interface ICallbackHandler
    {
        bool CanSwitchPatient();
        bool AcceptToDisconnect();
    }

    public enum ConnectRes { Ok, NoRegInfo, NoRegInfoDisabled, ManyInstances, Denied }

    public enum SwitchPatientRes { Ok, Cancelled }

    public enum NotificationType { SetPatient, PatientChanged, ConnectionTerminated, ModuleDisableRequest }

    public class NotifyEventArgs : EventArgs
    {
        public NotificationType Notification { get; set; }
    }

    public class EventPublisher
    {
        public event EventHandler Notify;
        internal void Raise(NotifyEventArgs args) => Notify?.Invoke(this, args);
    }

    public class ModuleAPI : IDisposable
    {
        public EventPublisher EventPublisher { get; } = new EventPublisher();
        public Patient CurrentPatient => NoahHost.CurrentPatient;
        public Session CurrentSession => NoahHost.CurrentSession;
        internal ICallbackHandler CallbackHandler { get; private set; }

        /// <summary>Connects a registered module; moduleId is ManufacturerId * 65536 + ModuleId.</summary>
        public ConnectRes Connect(int moduleId, ICallbackHandler callbackHandler, bool b1, bool b2)
        {
            if (!NoahHost.Modules.Any(m => m.ManufacturerId * 65536 + m.ManufacturerModuleId == moduleId))
                return ConnectRes.NoRegInfoDisabled;
            if (!NoahHost.Connected.Contains(this))
                NoahHost.Connected.Add(this);
            CallbackHandler = callbackHandler;
            return ConnectRes.Ok;
        }

        public LaunchInfo GetLaunchInfo() => NoahHost.Launch;

        /// <summary>NOAH lets the user pick a patient: NoahHost.PatientChoice, or a cancel.</summary>
        public SwitchPatientRes SetPatientByInfo(int[] matches, out int result, out int count)
        {
            result = 0;
            count = NoahHost.PatientChoice == null ? 0 : 1;
            if (NoahHost.PatientChoice == null)
                return SwitchPatientRes.Cancelled;
            NoahHost.SelectPatient(NoahHost.PatientChoice);
            return SwitchPatientRes.Ok;
        }

        public void Dispose() => NoahHost.Connected.Remove(this);
    }

    public class RegistrationData : IDisposable
    {
        public string ModuleName { get; set; }
        public string Version { get; set; }
        public int ModuleCategory { get; set; }
        public string ButtonDLLPath { get; set; }
        public string ExePath { get; set; }
        public string PrintHandler { get; set; }
        public int ManufacturerId { get; set; }
        public int ManufacturerModuleId { get; set; }
        public string HelpPath { get; set; }
        public bool Show { get; set; }
        public List<Registration.DataType> ActionMake { get; set; }
        public List<Registration.DataType> ActionShow { get; set; }
        public List<object> Protocols { get; set; }
        public List<Registration.ModuleAlias> ModuleAlias { get; set; }
        public string UninstallCmd { get; set; }
        public string IMCServer { get; set; }
        public void Dispose() { }
    }

    public class Registration : IDisposable
    {
        public class DataType
        {
            public int DataTypeCode { get; set; }
            public int DataFmtStd { get; set; }
        }

        public class ModuleAlias
        {
            public int ManufacturerId { get; set; }
            public int ModuleId { get; set; }
        }

        /// <summary>Records the module, replacing an earlier registration of the same id.</summary>
        public void RegisterModule(RegistrationData data)
        {
            UnRegisterModule(data.ManufacturerId, data.ManufacturerModuleId);
            if (!NoahHost.RegistrationDisabled)
                NoahHost.Modules.Add(data);
        }

        public void UnRegisterModule(int manufacturerId, int moduleId)
        {
            NoahHost.Modules.RemoveAll(m => m.ManufacturerId == manufacturerId && m.ManufacturerModuleId == moduleId);
        }

        public void Dispose() { }
    }
}
