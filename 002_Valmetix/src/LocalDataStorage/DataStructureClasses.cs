/*
 * Stores patients and measurement sessions in a local SQLite database through sqlite-net and
 * tracks which patient is active. LocalDataHandler.Connect must succeed first, because the query
 * and insert methods use the connection without checking it. Selection takes two steps:
 * GetSessionsForPatient fills sessionList and remembers a previewed patient, then
 * SelectExistingPatient or LoadSessionByIndex makes that patient active and raises
 * PatientSelected. AddPatient activates a new patient directly. AddSession then stores
 * measurements under the active patient, and ObservableBindingList lets the session list be bound
 * as an IBindingList.
 */
using System;
using Valmetix.Strings.Core;
using Valmetix.DataStructures;
using SQLite;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Valmetix.DialogInterfaces;

namespace Valmetix.LocalDataStorage
{
    public class ValmetixPatient
    {
        [PrimaryKey, AutoIncrement]
        public Guid Id { get; set; }
        public string PatientId { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public DateTime DateOfBirth { get; set; }
        public int Gender { get; set; }

        [Ignore()]
        public string GenderText
        {
            get
            {
                // 1, 2 and 3 map to Texts.GenderF, GenderM and GenderD; 0 and any other value give
                // an empty string. The Ignore attribute keeps this text out of the table.
                switch (Gender)
                {
                    case 1: return Texts.GenderF;
                    case 2: return Texts.GenderM;
                    case 3: return Texts.GenderD;
                    default: return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// One stored measurement. ValmetixPatientId holds the owning patient's Id, and SessionType
    /// holds a DataStorageType as an int. Each ear's public data is null when that ear was not
    /// stored.
    /// </summary>
    public class ValmetixSession
    {
        [PrimaryKey, AutoIncrement]
        public Guid Id { get; set; }
        public Guid ValmetixPatientId { get; set; }
        public DateTime Timestamp { get; set; }
        public byte[] PublicDataL { get; set; }
        public byte[] PrivateDataL { get; set; }
        public byte[] PublicDataR { get; set; }
        public byte[] PrivateDataR { get; set; }

        public int SessionType { get; set; }

        /// <summary>
        /// Derived from the stored data rather than stored itself, so a session saved with only
        /// dataL reports LeftEar true and RightEar false.
        /// </summary>
        [Ignore()]
        public bool LeftEar { get { return PublicDataL != null; } }
        [Ignore()]
        public bool RightEar { get { return PublicDataR != null; } }
    }

    /// <summary>
    /// PatientSelected fills patient and SessionSelected fills session; the other property stays
    /// null.
    /// </summary>
    public class DataHandlerEventArgs : EventArgs
    {
        public ValmetixSession session { get; set; }
        public ValmetixPatient patient { get; set; }

        public bool printRequested { get; set; } = false;
    }

    public class LocalDataHandler : IDataHandler
    {
        private ValmetixPatient activePatient;
        private ValmetixPatient previewedPatient;

        public event EventHandler<DataHandlerEventArgs> PatientSelected;
        public event EventHandler<DataHandlerEventArgs> SessionSelected;
        public List<ValmetixPatient> patientList { get; set; } = new List<ValmetixPatient>();
        public ObservableBindingList<ValmetixSession> sessionList { get; set; } =
        new ObservableBindingList<ValmetixSession>();

        /// <summary>
        /// Clears and refills the existing list rather than replacing it, so bindings to
        /// sessionList stay attached. Results come newest first, and each Add raises a Reset list
        /// change.
        /// </summary>
        public void GetSessionsForPatient(ValmetixPatient patient)
        {
            sessionList.Clear();
            var result = db.Table<ValmetixSession>().Where(s => s.ValmetixPatientId == patient.Id).OrderByDescending(s => s.Timestamp);
            foreach (var item in result)
                sessionList.Add(item);

            // The patient is only previewed here; the active patient changes when
            // SelectExistingPatient or LoadSessionByIndex is called.
            previewedPatient = patient;
        }


        /// <summary>
        /// index refers to sessionList as last filled by GetSessionsForPatient. PatientSelected is
        /// raised before SessionSelected, so handlers see the patient first; an out-of-range index
        /// throws ArgumentOutOfRangeException after PatientSelected has already fired.
        /// </summary>
        public void LoadSessionByIndex(int index)
        {
            activePatient = previewedPatient;
            PatientSelected?.Invoke(this, new DataHandlerEventArgs() { patient = activePatient });
            SessionSelected?.Invoke(this, new DataHandlerEventArgs() { session = sessionList[index] });
        }

        /// <summary>
        /// The patient becomes active and PatientSelected is raised even when a row with the same
        /// Id already exists; in that case only the insert is skipped.
        /// </summary>
        public void AddPatient(ValmetixPatient newPatient)
        {
            activePatient = newPatient;
            if (!db.Table<ValmetixPatient>().Where(p => p.Id == activePatient.Id).ToList().Any())
            {
                db.Insert(activePatient);
            }

            PatientSelected?.Invoke(this, new DataHandlerEventArgs() { patient = activePatient });
        }

        public void SelectExistingPatient()
        {
            activePatient = previewedPatient;
            PatientSelected?.Invoke(this, new DataHandlerEventArgs() { patient = activePatient });
        }

        /// <summary>
        /// Returns false without writing when both ears are null, or when no patient is active. In
        /// the second case a message is shown, but only if a message box is registered. The same
        /// metadata array goes into both private columns.
        /// </summary>
        public bool AddSession(DataStorageType type, byte[] dataL, byte[] dataR, byte[] metadata)
        {
            if (dataL == null && dataR == null) return false;
            if(activePatient == null)
            {
                UIDialogs.messageBox?.Show( "No patient selected. Please select or create a patient first","Store data");
                return false;
            }

            var session = new ValmetixSession()
            {
                Timestamp = DateTime.Now,
                PublicDataL = dataL,
                PublicDataR = dataR,
                PrivateDataL = metadata,
                PrivateDataR = metadata,
                ValmetixPatientId = activePatient.Id,
                SessionType = (int)type
            };

            db.Insert(session);

            return true;
        }

        private SQLiteConnection db;

        /// <summary>
        /// Opens or creates database.db at the path StorageHelper.GetFilePath gives and runs
        /// CreateTable for both types on every call. Any exception leaves db null, so IsConnected
        /// reports false.
        /// </summary>
        public bool Connect()
        {
            try
            {
                var dbPath = StorageHelper.GetFilePath("database.db");
                db = new SQLiteConnection(dbPath);
                db.CreateTable<ValmetixPatient>();
                db.CreateTable<ValmetixSession>();
                return true;
            }
            catch
            {
                db = null;
                return false;
            }
        }

        public bool IsConnected { get { return db != null; } }

        public ValmetixPatient patient { get => activePatient; }

        /// <summary>
        /// Does nothing when no patient dialog is registered. Otherwise it reloads patientList
        /// sorted by last name, so the dialog shows current rows; the dialog's result is ignored.
        /// </summary>
        public void SetPatient()
        {
            if (UIDialogs.patDialog == null) return;
            patientList = db.Table<ValmetixPatient>().OrderBy(p => p.Lastname).ToList();
            UIDialogs.patDialog.ShowPatientBrowserUI(this);
        }
    }

    /// <summary>
    /// Implementation of an IBindingList over an ObservableCollection.
    /// </summary>
    /// <typeparam name="T">Type of item contained within the collection.</typeparam>
    public class ObservableBindingList<T> : ObservableCollection<T>, IBindingList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableBindingList{T}"/> class.
        /// </summary>
        public ObservableBindingList() =>
            CollectionChanged += ObservableBindingList_CollectionChanged;

        /// <summary>
        /// Handles the CollectionChanged event of the ObservableBindingList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ObservableBindingList_CollectionChanged(
            object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
            ListChanged?.Invoke(sender, new ListChangedEventArgs(ListChangedType.Reset, 0));

        /// <summary>
        /// Gets a value indicating whether you can add items to the list using AddNew.
        /// </summary>
        public bool AllowNew => throw new NotImplementedException();

        /// <summary>
        /// Gets a value indicating whether you can update items in the list.
        /// </summary>
        public bool AllowEdit => false;

        /// <summary>
        /// Gets a value indicating whether you can remove items from the list, using
        /// Remove or RemoveAt.
        /// </summary>
        public bool AllowRemove => throw new NotImplementedException();

        /// <summary>
        /// Gets a value indicating whether the list supports change notifications.
        /// </summary>
        public bool SupportsChangeNotification => true;

        public bool SupportsSearching => throw new NotImplementedException();

        /// <summary>
        /// Items keep their insertion order, which for sessionList is newest first.
        /// </summary>
        public bool SupportsSorting => false;

        public bool IsSorted => throw new NotImplementedException();

        public PropertyDescriptor SortProperty => throw new NotImplementedException();

        public ListSortDirection SortDirection => throw new NotImplementedException();

        /// <summary>
        /// Occurs when the list changes or an item in the list changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        public void AddIndex(System.ComponentModel.PropertyDescriptor property) => throw new NotImplementedException();

        public object AddNew() => throw new NotImplementedException();

        public void ApplySort(System.ComponentModel.PropertyDescriptor property,
            System.ComponentModel.ListSortDirection direction) => throw new NotImplementedException();

        public int Find(System.ComponentModel.PropertyDescriptor property, object key) => throw new NotImplementedException();

        public void RemoveIndex(System.ComponentModel.PropertyDescriptor property) => throw new NotImplementedException();

        public void RemoveSort() => throw new NotImplementedException();
    }
}
