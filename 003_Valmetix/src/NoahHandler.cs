/*
 * Connects the application to NOAH as a client module and turns NOAH's patient and session data
 * into ValmetixPatient and ValmetixSession objects, delivered through the PatientSelected and
 * SessionSelected events. Connect runs first: it checks installation, connects (registering and
 * retrying once if needed), subscribes to NOAH notifications, syncs the current patient and reads
 * any session NOAH launched the module with. EventPublisherNotify keeps the patient in step
 * afterwards and exits the application when NOAH ends the connection. AddSession writes
 * measurements back as actions in NOAH's current session, stamped so that Connect can regroup
 * them. The lazily created ModuleApi, the connection flag and the patient are shared by all these
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valmetix.DataHandler.Noah.Properties;
using Valmetix.LocalDataStorage;
using Himsa.Noah.Modules;
using Action = Himsa.Noah.Modules.Action;
using DataType = Himsa.Noah.Modules.DataType;

namespace Valmetix
{
    /// <summary>
    ///     NOAH data handler. This class makes integration from audiogram to the NOAH client.
    /// </summary>
    public class NoahHandler : IDataHandler
    {
        /// <summary>
        /// Passed to every Connect call so NOAH's synchronous questions about switching patient or
        /// disconnecting are answered through the user's dialogs.
        /// </summary>
        private readonly NoahCallbackHandler noahCallbackHandler = new NoahCallbackHandler();
        /// <summary>
        /// Backing field for ModuleApi; it stays null until the property is first read.
        /// </summary>
        private ModuleAPI _moduleApi;

        /// <summary>
        /// Manufacturer id in the upper 16 bits, module id in the lower: 197 * 65536 + 1001 =
        /// 12911593. The arithmetic is done in int, so the short fields do not overflow.
        /// </summary>
        private int AudiogramModuleId => Noah.ManufacturerId * 65536 + Noah.ManufacturerModuleId;

        /// <summary>
        /// Set to true only in Connect, after a successful connection. SetPatient does nothing
        /// while this is false.
        /// </summary>
        private bool isNoahConnected;

        /// <summary>
        ///     Current patient.
        /// </summary>
        public ValmetixPatient patient { get; private set; }

        /// <summary>
        ///     NOAH api.
        /// </summary>
        public ModuleAPI ModuleApi
        {
            // Created on first access, so callers never see null through this getter; the setter
            // can replace the instance.
            get => _moduleApi ?? (_moduleApi = new ModuleAPI());
            set => _moduleApi = value;
        }

        /// <summary>
        ///     Is connected with NOAH.
        /// </summary>
        public bool IsConnected { get => isNoahConnected; }

        /// <summary>
        /// Raised by Connect, by patient notifications and by SetPatient, each time carrying the
        /// newly built patient.
        /// </summary>
        public event EventHandler<DataHandlerEventArgs> PatientSelected;

        /// <summary>
        /// Raised only from Connect, and only when NOAH launched the module with an action. It
        /// carries the rebuilt session and NOAH's print request flag.
        /// </summary>
        public event EventHandler<DataHandlerEventArgs> SessionSelected;

        /// <summary>
        ///     Connects or reconnects to NOAH client.
        /// </summary>
        /// <returns>Connection status.</returns>
        public bool Connect()
        {
            // Cleared first so an early return reports false. If an exception occurs after the
            // connection succeeded, the catch still returns true.
            isNoahConnected = false;

            // Check whether pre-requisites
            // If NOAH install was not there
            if (!Noah.IsNoahInstalled())
            {
                // No connection is attempted when neither registry location marks NOAH as
                // installed.
                return false;
            }

            try
            {
                // Connect
                switch (ModuleApi.Connect(AudiogramModuleId, noahCallbackHandler, false, true))
                {
                    // Connection success
                    case ConnectRes.Ok:

                        isNoahConnected = true;

                        // Listen (asynchronous) events from NOAH
                        ModuleApi.EventPublisher.Notify += EventPublisherNotify;

                        break;

                    // Client module not registered
                    case ConnectRes.NoRegInfoDisabled:

                        // Registers the module and retries the connection once. A registration
                        // exception goes to the outer catch below.
                        Noah.RegisterToNoah();

                        // Any result other than Ok on the retry leaves the flag false and shows
                        // the not-registered error.
                        if (ModuleApi.Connect(AudiogramModuleId, noahCallbackHandler, false, true) == ConnectRes.Ok)
                        {
                            isNoahConnected = true;
                            ModuleApi.EventPublisher.Notify += EventPublisherNotify;
                        }
                        else
                        {
                            MessageBox.Show(Resources.Error_ClientModuleForNoahNotRegistered,
                                            Resources.DialogWindow_TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification, false);
                        }
                        break;

                    // Category module not registered
                    case ConnectRes.NoRegInfo:
                        // The module's category is unknown to NOAH; the handler only reports this
                        // and stays disconnected.
                        MessageBox.Show(Resources.Error_CategoryModuleNotRegistered, Resources.DialogWindow_TitleError,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                        MessageBoxOptions.ServiceNotification, false);
                        break;

                    // Same client module type is running on the same client computer
                    case ConnectRes.ManyInstances:
                        // Another instance of this module type is already connected on this
                        // computer; it is shown as information, not as an error.
                        MessageBox.Show(Resources.Error_ClientTypeAlreadyRunning, Resources.DialogWindow_Title, MessageBoxButtons.OK,
                                        MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                                        MessageBoxOptions.ServiceNotification, false);
                        break;

                    // No error messages if the connection failed in this case. This is case where the user do not want to connect anymore
                    case ConnectRes.Denied:
                        break;
                }

                // Patient and launch data are read only after a successful connection, and events
                // are raised only then.
                if (isNoahConnected)
                {
                    if (ModuleApi.CurrentPatient == null)
                    {
                        // With no patient open in NOAH, SetPatient asks NOAH to choose one;
                        // PatientSelected is raised only if that succeeds.
                        SetPatient();
                    }
                    else
                    {
                        // Copies only name, birth date and Guid from NOAH's patient, the same
                        // mapping used in the notification handler and in SetPatient.
                        patient = new ValmetixPatient
                        {
                            Firstname = ModuleApi.CurrentPatient.FirstName,
                            Lastname = ModuleApi.CurrentPatient.LastName,
                            DateOfBirth = ModuleApi.CurrentPatient.BirthDate,
                            Id = ModuleApi.CurrentPatient.Guid
                        };
                        PatientSelected?.Invoke(this, new DataHandlerEventArgs { patient = patient });
                    }

                    // Check session selection from NOAH
                    var launchInfo = ModuleApi.GetLaunchInfo();

                    // Action is set when NOAH launched the module to show stored data; otherwise
                    // no session event is raised.
                    if (launchInfo.Action != null)
                    {
                        // Gathers every action in the same parent that shares the launched
                        // action's ActionGroup. AddSession stamps its left and right actions with
                        // one common group, so this brings a saved pair back together.
                        var actions = launchInfo.Action.Parent.Where(x => x.ActionGroup == launchInfo.Action.ActionGroup).ToArray();

                        // Get the data
                        var session = new ValmetixSession();
                        foreach (var action in actions)
                        {
                            // Compare returning 1 means strictly later, so the session ends with
                            // the latest modification time in the group.
                            if (DateTime.Compare(action.LastModifiedDate, session.Timestamp) == 1)
                            {
                                session.Timestamp = action.LastModifiedDate;
                            }

                            // Codes match those AddSession writes: 15 fills the left slots, 16 the
                            // right, and 1 (audio) uses the left slots. Other codes are ignored,
                            // and if a code appears twice the later action overwrites the earlier
                            // one.
                            switch (action.DataType.Code)
                            {
                                // nanoTymp
                                case 15:
                                    session.PublicDataL = action.GetPublicData();
                                    session.PrivateDataL = action.GetPrivateData();
                                    session.SessionType = (int)DataStorageType.Immittance;
                                    break;

                                case 16:
                                    session.PublicDataR = action.GetPublicData();
                                    session.PrivateDataR = action.GetPrivateData();
                                    session.SessionType = (int)DataStorageType.Immittance;
                                    break;

                                    // nanoAudio
                                case 1:
                                    session.PublicDataL = action.GetPublicData();
                                    session.PrivateDataL = action.GetPrivateData();
                                    session.SessionType = (int)DataStorageType.Audio;
                                    break;
                            }
                        }

                        // Activate the callback to an application
                        SessionSelected?.Invoke(this,
                                                new DataHandlerEventArgs { session = session, printRequested = launchInfo.Print });
                    }
                }

                // True only if the first attempt or the registration retry returned Ok.
                return isNoahConnected;
            }
            catch (Exception e)
            {
                // Failures from connecting, registering or reading launch data are shown here, not
                // thrown to the caller.
                MessageBox.Show(e.Message);
                return isNoahConnected;
            }
        }

        /// <summary>
        /// Unsubscribes from notifications and disposes the API. Exceptions are swallowed; if
        /// either call throws, the flag keeps its previous value.
        /// </summary>
        private void DisconnectFromNoah()
        {
            try
            {
                ModuleApi.EventPublisher.Notify -= EventPublisherNotify;
                ModuleApi.Dispose();
                isNoahConnected = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles NOAH's asynchronous notifications; arguments of any type other than
        /// NotifyEventArgs are ignored.
        /// </summary>
        private void EventPublisherNotify(object sender, EventArgs e)
        {
            try
            {
                var ev = e as NotifyEventArgs;

                if (ev != null)
                {
                    var notification = ev.Notification;
                    switch (notification)
                    {
                            // Patient switching
                        case NotificationType.SetPatient:
                        case NotificationType.PatientChanged:

                            // Both patient notifications rebuild the patient from NOAH's current
                            // patient and raise PatientSelected.
                            patient = new ValmetixPatient
                            {
                                Firstname = ModuleApi.CurrentPatient.FirstName,
                                Lastname = ModuleApi.CurrentPatient.LastName,
                                DateOfBirth = ModuleApi.CurrentPatient.BirthDate,
                                Id = ModuleApi.CurrentPatient.Guid
                            };

                            PatientSelected?.Invoke(this, new DataHandlerEventArgs { patient = patient });

                            break;


                            // Connection is disconnected, shut down the application
                        case NotificationType.ConnectionTerminated:
                        case NotificationType.ModuleDisableRequest:
                            // Losing the connection or being asked to disable ends the whole
                            // application, not just the NOAH link.
                            Application.Exit();
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions while handling a notification are shown, so they do not propagate
                // into NOAH's event publisher.
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Stores one measurement in NOAH's current session. For immittance, data1 becomes the left
        /// action (code 15) and data2 the right (code 16). For audio there is one action with code
        /// 1 and format 502. Returns true only when the data passed validation and was added.
        /// </summary>
        public bool AddSession(DataStorageType type, byte[] data1, byte[] data2, byte[] metadata)
        {
            // At least one data have to be provided
            if (data1 == null && data2 == null)
            {
                // With neither side provided there is nothing to save, so nothing is shown and
                // false is returned.
                return false;
            }

            // Audiogram data chose
            short code15 = 15; // Packages import manager Aud and Imm
            short code16 = 16; // Packages import manager Aud and Imm
            // Format for both immittance actions; the audio branch below replaces it.
            short dataFormat = 501; // Noah specs

            var description15 = "nanoTymp Immittance - Left"; // Name packages import manager
            var description16 = "nanoTymp Immittance - Right"; // Name packages import manager

            // If nanoAudio chosen
            if (type == DataStorageType.Audio)
            {
                // code16 and description16 are left alone because audio never creates a second
                // action.
                code15 = 1;
                dataFormat = 502;
                description15 = "nanoAudio";

                if (data1 == null)
                {
                    // Audio takes whichever array was given. For example, with data1 null and
                    // data2 present, data2 moves into data1 and is saved as the single code 1
                    // action.
                    data1 = data2;
                }
                // Dropped even when both were given, so audio saves only data1.
                data2 = null;
            }

            // Handle dxml validation result.
            var isValidDxml = true;

            try
            {
                // Saving needs an open NOAH session; without one the user is told and false is
                // returned.
                if (ModuleApi != null && ModuleApi.CurrentSession != null)
                {
                    var actions = new List<Action>();
                    // Both actions share this timestamp as their ActionGroup; Connect's group
                    // filter depends on it to pair them again.
                    var actionGroup = DateTime.Now;

                    // Add new actions to the final List of Actions
                    if (data1 != null)
                    {
                        // Create the objects
                        var left = new Action
                        {
                            ActionGroup = actionGroup,
                            DataType = new DataType
                            {
                                Code = code15,
                                Format = dataFormat,
                                FormatExt = 0
                            },
                            Description = description15,
                            DeviceType = 1
                        };

                        // Set the data
                        left.SetPublicData(data1);
                        // The same metadata is stored as private data on each action, and Connect
                        // reads it back into the matching side.
                        if (metadata != null)
                        {
                            left.SetPrivateData(metadata);
                        }

                        try
                        {
                            // ValidateData reports invalid data by throwing FormatException,
                            // handled below.
                            left.ValidateData();
                            actions.Add(left);
                        }
                        catch (FormatException)
                        {
                            // A failed validation leaves this action out and blocks saving the
                            // other one too, and the method returns false.
                            isValidDxml = false;
                            MessageBox.Show(Resources.Noah_XmlValidationFailure);
                        }
                    }

                    // Built the same way as the left action, with code 16 and the right-side
                    // description.
                    if (data2 != null)
                    {
                        // Create the objects
                        var right = new Action
                        {
                            ActionGroup = actionGroup,
                            DataType = new DataType
                            {
                                Code = code16,
                                Format = dataFormat,
                                FormatExt = 0
                            },
                            Description = description16,
                            DeviceType = 1
                        };

                        // Set the data
                        right.SetPublicData(data2);
                        if (metadata != null)
                        {
                            right.SetPrivateData(metadata);
                        }

                        try
                        {
                            right.ValidateData();
                            actions.Add(right);
                        }
                        catch (FormatException)
                        {
                            // As with the left side, a failed right validation keeps both actions
                            // out of the session.
                            isValidDxml = false;
                            MessageBox.Show(Resources.Noah_XmlValidationFailure);
                        }
                    }

                    // Save the data if the validations did not failed
                    if (isValidDxml)
                    {
                        // Add the action and save the session to NOAH
                        foreach (var action in actions)
                        {
                            // Actions are added to NOAH's current session only after every
                            // provided side has passed validation.
                            ModuleApi.CurrentSession.Actions.Add(action);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(Resources.ClientIsNotConnectedToNoahOrNoPatientSelected);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any other failure, such as while setting data or adding actions, is shown and
                // reported as false.
                MessageBox.Show(e.Message);
                return false;
            }   
            // False here means at least one side failed validation and nothing was added.
            return isValidDxml;
        }

        /// <summary>
        /// Asks NOAH to select a patient and, on success, maps it and raises PatientSelected. Other
        /// results leave the patient unchanged and show nothing.
        /// </summary>
        public void SetPatient()
        {
            if (!isNoahConnected)
            {
                return;
            }

            try
            {
                int nRes;
                // No match results are passed in; nRes and count are received but not used
                // afterwards.
                int[] matchRes = null;
                int count = 0;

                // SetPatient -> The application must be prepared to handle the NotificationType.PatientChanged in OnNotification(NotifyEventArgs args) event method.
                // SetPatientByInfo -> No prepare action for this needed.
                if (ModuleApi.SetPatientByInfo(matchRes, out nRes, out count) == SwitchPatientRes.Ok)
                {
                    patient = new ValmetixPatient
                    {
                        Firstname = ModuleApi.CurrentPatient.FirstName,
                        Lastname = ModuleApi.CurrentPatient.LastName,
                        DateOfBirth = ModuleApi.CurrentPatient.BirthDate,
                        Id = ModuleApi.CurrentPatient.Guid
                    };

                    PatientSelected?.Invoke(this, new DataHandlerEventArgs { patient = patient });
                }
            }
            catch (Exception e)
            {
                // Exceptions from the switch or from reading patient fields are shown here and not
                // thrown to the caller.
                MessageBox.Show(e.Message);
            }
        }
    }
}
