/*
 * Declares the data-handler contract that LocalDataHandler implements and the kinds of measurement
 * it stores.
 */
namespace Valmetix.LocalDataStorage
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using SQLite;
    using Valmetix.Strings.Core;
    using Valmetix.DialogInterfaces;

    /// <summary>
    /// Stored as its int value in ValmetixSession.SessionType, so Immittance is 0 and Audio is 1;
    /// reordering the members changes the meaning of stored rows.
    /// </summary>
    public enum DataStorageType
    {
        Immittance,
        Audio
    }

    public interface IDataHandler
    {
        event EventHandler<DataHandlerEventArgs> PatientSelected;
        event EventHandler<DataHandlerEventArgs> SessionSelected;

        bool Connect();
        bool IsConnected { get; }

        void SetPatient();
        ValmetixPatient patient { get; }

        bool AddSession(DataStorageType type, byte[] dataL, byte[] dataR, byte[] metadata);

    }
}
