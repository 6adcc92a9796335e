/*
 * Tests the NOAH data handler against the in-process NoahHost and the HKLM install keys: whether
 * NOAH counts as installed, connecting, saving sessions, relaunching from a saved action, patient
 * changes and host prompts. Every test starts from a reset host with the 64-bit install key set,
 * and Dispose deletes both keys afterwards. Handler() records each PatientSelected and
 * SessionSelected event in the two lists, and the assertions check those lists. Host dialogs are
 * answered through Answer, whose return value is compared with the expected caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Himsa.Noah.Modules;
using Microsoft.Win32;
using Valmetix.LocalDataStorage;
using Xunit;
using static Valmetix.Tests.MessageBoxes;

namespace Valmetix.DataHandler.Noah.Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel. That matters here because they share
    /// the static NoahHost state, the machine-wide registry keys and the static
    /// ManufacturerModuleId.
    /// </summary>
    [Collection("NOAH host")]
    public class NoahTests : IDisposable
    {
        /// <summary>
        /// The native install key. Key32 is the same path under the 32-bit view, so both registry
        /// views are covered.
        /// </summary>
        const string Key = @"SOFTWARE\HIMSA\Installationinfo\Noah\v4";
        const string Key32 = @"SOFTWARE\WOW6432Node\HIMSA\Installationinfo\Noah\v4";
        static readonly byte[] Xml = Encoding.UTF8.GetBytes("<AcousticImmittanceAssessment/>");
        readonly Patient ann = new Patient { FirstName = "Ann", LastName = "Lee", BirthDate = new DateTime(1980, 1, 2) };
        readonly List<DataHandlerEventArgs> patients = new List<DataHandlerEventArgs>();
        readonly List<DataHandlerEventArgs> sessions = new List<DataHandlerEventArgs>();

        /// <summary>
        /// Resets the host before each test and marks NOAH as installed through the native key.
        /// Tests that need another install state change this themselves.
        /// </summary>
        public NoahTests()
        {
            NoahHost.Reset();
            SetInstalled(Key, 1);
        }

        public void Dispose()
        {
            // Passing false means a missing key is ignored, so teardown and SetInstalled work
            // whichever key exists.
            Registry.LocalMachine.DeleteSubKeyTree(Key, false);
            Registry.LocalMachine.DeleteSubKeyTree(Key32, false);
        }

        void SetInstalled(string key, object value)
        {
            // Removes both keys before writing, so exactly one install key exists after each call.
            Dispose();
            using (var k = Registry.LocalMachine.CreateSubKey(key))
                k.SetValue("Installed", value);
        }

        NoahHandler Handler()
        {
            var handler = new NoahHandler();
            handler.PatientSelected += (s, e) => patients.Add(e);
            handler.SessionSelected += (s, e) => sessions.Add(e);
            return handler;
        }

        [Fact]
        public void InstalledUnderEitherRegistryView()
        {
            // Four states in turn: native key with 1 and 32-bit key with 1 count as installed. A
            // 32-bit key with 0 does not, and neither does a native key holding the string "1", so
            // the value has to be the integer 1.
            Assert.True(Valmetix.Noah.IsNoahInstalled());
            SetInstalled(Key32, 1);
            Assert.True(Valmetix.Noah.IsNoahInstalled());
            SetInstalled(Key32, 0);
            Assert.False(Valmetix.Noah.IsNoahInstalled());
            SetInstalled(Key, "1");
            Assert.False(Valmetix.Noah.IsNoahInstalled());
        }

        [Fact]
        public void NotInstalledDoesNotConnect()
        {
            // With both keys gone, Connect fails before anything is registered with the host.
            Dispose();
            Assert.False(Handler().Connect());
            Assert.Empty(NoahHost.RegisteredModules);
        }

        [Fact]
        public void ConnectRegistersAndAnnouncesTheCurrentPatient()
        {
            NoahHost.SelectPatient(ann);
            var handler = Handler();
            Assert.True(handler.Connect());
            Assert.True(handler.IsConnected);
            var module = Assert.Single(NoahHost.RegisteredModules);
            // A connected module registers one make action for data type 15 and one for 16, the
            // type codes later used for the two immittance ears.
            Assert.Equal(new[] { 15, 16 }, module.ActionMake.Select(d => d.DataTypeCode));
            Assert.Equal((ann.Guid, "Ann", "Lee"), (handler.patient.Id, patients.Single().patient.Firstname, handler.patient.Lastname));
            // Connecting with no launch action selects a patient but no session.
            Assert.Empty(sessions);
        }

        [Fact]
        public void SecondConnectFailingShowsAnError()
        {
            // The host refuses registration, so Connect returns false and shows an error dialog,
            // which is dismissed with OK.
            NoahHost.RegistrationDisabled = true;
            var handler = Handler();
            bool connected = true;
            var caption = Answer(DialogResult.OK, () => connected = handler.Connect());
            Assert.False(connected);
            Assert.Equal("Possible error in communication.", caption);
        }

        [Fact]
        public void SavedImmittanceSessionIsSelectedOnLaunch()
        {
            NoahHost.SelectPatient(ann);
            var saver = Handler();
            saver.Connect();
            var meta = Encoding.UTF8.GetBytes("<SessionMetaData/>");
            // Two ears produce two actions with format 501, one per ear code. The metadata is
            // stored as private data on both.
            Assert.True(saver.AddSession(DataStorageType.Immittance, Xml, Encoding.UTF8.GetBytes("<R/>"), meta));
            var actions = NoahHost.CurrentSession.Actions;
            Assert.Equal(new[] { (15, 501), (16, 501) }, actions.Select(a => (a.DataType.Code, a.DataType.Format)));
            Assert.All(actions, a => Assert.Equal(meta, a.GetPrivateData()));

            // The relaunch starts from the second action, the ear-16 one, yet the session event
            // rebuilds both ears. Its timestamp is the latest modification time of the two
            // actions, and the print flag is passed through.
            NoahHost.Launch = new LaunchInfo { Action = actions[1], Print = true };
            var relaunched = Handler();
            Assert.True(relaunched.Connect());
            var e = sessions.Single();
            Assert.Equal(Xml, e.session.PublicDataL);
            Assert.Equal("<R/>", Encoding.UTF8.GetString(e.session.PublicDataR));
            Assert.Equal(meta, e.session.PrivateDataR);
            Assert.Equal((int)DataStorageType.Immittance, e.session.SessionType);
            Assert.Equal(actions.Max(a => a.LastModifiedDate), e.session.Timestamp);
            Assert.True(e.printRequested);
        }

        [Fact]
        public void OneEarOnlyAndAudiometrySaveOneAction()
        {
            NoahHost.SelectPatient(ann);
            var handler = Handler();
            handler.Connect();
            // Only the right ear is given, so only the ear-16 action is written. Audiometry gives
            // a single code-1 action with format 502, and audiometry with no data saves nothing
            // and returns false.
            Assert.True(handler.AddSession(DataStorageType.Immittance, null, Xml, null));
            Assert.True(handler.AddSession(DataStorageType.Audio, null, Xml, null));
            Assert.False(handler.AddSession(DataStorageType.Audio, null, null, null));
            var actions = NoahHost.CurrentSession.Actions;
            Assert.Equal(new[] { (16, 501), (1, 502) }, actions.Select(a => (a.DataType.Code, a.DataType.Format)));
            Assert.Equal(Xml, actions[1].GetPublicData());

            NoahHost.Launch = new LaunchInfo { Action = actions[1] };
            Handler().Connect();
            Assert.Equal((int)DataStorageType.Audio, sessions.Single().session.SessionType);
            // A relaunched audiometry session reports the Audio type, and its right-ear data is
            // null.
            Assert.Null(sessions.Single().session.PublicDataR);
        }

        [Fact]
        public void InvalidXmlSavesNeitherEar()
        {
            NoahHost.SelectPatient(ann);
            var handler = Handler();
            handler.Connect();
            bool saved = true;
            // The left ear is valid, but the broken right-ear XML still leaves the session with no
            // actions. The save is all-or-nothing, and a dialog is shown.
            Answer(DialogResult.OK, () => saved = handler.AddSession(DataStorageType.Immittance, Xml, Encoding.UTF8.GetBytes("<broken"), null));
            Assert.Empty(NoahHost.CurrentSession.Actions);
            Assert.False(saved);
        }

        [Fact]
        public void NoSessionGivesFalse()
        {
            // This handler never connects, so there is no current session to save into.
            var handler = Handler();
            bool saved = true;
            Answer(DialogResult.OK, () => saved = handler.AddSession(DataStorageType.Immittance, Xml, null, null));
            Assert.False(saved);
        }

        [Fact]
        public void SetPatientAndNotificationsUpdateThePatient()
        {
            var handler = Handler();
            // Before Connect, SetPatient raises no event. After Connect with no patient open in
            // the host, patient stays null.
            handler.SetPatient();
            Assert.Empty(patients);
            Assert.True(handler.Connect());
            Assert.Null(handler.patient);

            NoahHost.PatientChoice = ann;
            handler.SetPatient();
            Assert.Equal(ann.Guid, handler.patient.Id);

            var bob = new Patient { FirstName = "Bob", LastName = "Ray" };
            NoahHost.SelectPatient(bob);
            // A PatientChanged notification makes the handler re-read the host's current patient,
            // which adds a second event.
            NoahHost.Send(NotificationType.PatientChanged);
            Assert.Equal(new[] { "Ann", "Bob" }, patients.Select(p => p.patient.Firstname));
            Assert.Equal(bob.Guid, handler.patient.Id);
        }

        [Fact]
        public void RegisterAndUnregister()
        {
            Valmetix.Noah.ManufacturerModuleId = 1002;
            try
            {
                Valmetix.Noah.RegisterToNoah();
                var module = Assert.Single(NoahHost.RegisteredModules);
                Assert.Equal(("nanoAudio", 197, 1002, 502), (module.ModuleName, module.ManufacturerId, module.ManufacturerModuleId, module.ActionShow.Single().DataFmtStd));
                Valmetix.Noah.UnRegisterFromNoah();
                Assert.Empty(NoahHost.RegisteredModules);
            }
            finally
            {
                // The id is static, so it is restored for the other tests in the collection.
                Valmetix.Noah.ManufacturerModuleId = 1001;
            }
        }

        [Theory]
        [InlineData(DialogResult.Yes, "Bob")]
        [InlineData(DialogResult.No, "Ann")]
        public void OpeningAnotherPatientInNoahAsksTheModule(DialogResult answer, string selected)
        {
            NoahHost.SelectPatient(ann);
            var handler = Handler();
            handler.Connect();
            var bob = new Patient { FirstName = "Bob", LastName = "Ray" };
            // The module is asked through a dialog. Yes switches both the module and the host to
            // Bob, and No keeps Ann in both.
            Assert.Equal("Message from NOAH.", Answer(answer, () => NoahHost.OpenPatient(bob)));
            Assert.Equal(selected, patients.Last().patient.Firstname);
            Assert.Equal(selected, NoahHost.CurrentPatient.FirstName);
        }

        [Theory]
        [InlineData(DialogResult.Yes, false)]
        [InlineData(DialogResult.No, true)]
        public void ClosingNoahAsksTheModuleToDisconnect(DialogResult answer, bool keepsRunning)
        {
            Handler().Connect();
            bool running = false;
            // WinForms timers tick only while a message loop runs, so Application.Run drives the
            // test. The first timer closes the host and answers its prompt, then starts a 500 ms
            // fallback.
            using (var close = new Timer { Interval = 10 })
            using (var after = new Timer { Interval = 500 })
            {
                close.Tick += (s, e) => { close.Stop(); Answer(answer, NoahHost.Close); after.Start(); };
                after.Tick += (s, e) => { after.Stop(); running = true; Application.ExitThread(); };
                close.Start();
                Application.Run();
            }
            // With Yes the loop must end before the fallback fires, so running stays false. With
            // No, only the fallback ends the loop, and it sets running first.
            Assert.Equal(keepsRunning, running);
        }
    }
}
