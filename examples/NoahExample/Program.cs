/*
 * Runs a NoahHandler against the in-process NOAH host. It marks NOAH as installed in the registry,
 * opens a patient, connects, saves the immittance XML named on the command line as a session, and
 * then connects a second time with the launch pointing at the saved action. Connect wires the
 * handler's events to console output before it calls handler.Connect, so any patient or session
 * event that either connection raises is printed.
 */
using System;
using System.IO;
using Himsa.Noah.Modules;
using Microsoft.Win32;
using Valmetix;
using Valmetix.DataStructures;
using Valmetix.LocalDataStorage;

// Usage: mono NoahExample.exe <immittance.xml>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: NoahExample.exe <immittance.xml>");
            return 1;
        }
        // NOAH's part: installed, a patient open
        using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\HIMSA\Installationinfo\Noah\v4"))
            key.SetValue("Installed", 1);
        NoahHost.SelectPatient(new Patient { FirstName = "Ann", LastName = "Lee", BirthDate = new DateTime(1980, 1, 2) });

        var handler = Connect();
        var metadata = new SessionMetaData { settings = new ProtocolSettings(), sessionComment = "example" }.Serialize();
        Console.WriteLine("Saved: " + handler.AddSession(DataStorageType.Immittance, File.ReadAllBytes(args[0]), null, metadata));

        // NOAH relaunches the module on the saved session
        NoahHost.Launch = new LaunchInfo { Action = NoahHost.CurrentSession.Actions[0] };
        Connect();
        return 0;
    }

    static NoahHandler Connect()
    {
        var handler = new NoahHandler();
        handler.PatientSelected += (s, e) => Console.WriteLine($"PatientSelected: {e.patient.Firstname} {e.patient.Lastname}, {e.patient.DateOfBirth:d}, {e.patient.Id}");
        handler.SessionSelected += (s, e) =>
        {
            // Only the left ear is imported; the null-conditional count prints 0 when no reflex
            // list comes back.
            var left = NoahTympXmlSerializationService.Import(e.session.PublicDataL, SessionMetaData.Deserialize(e.session.PrivateDataL), true, out var reflexes);
            Console.WriteLine($"SessionSelected: type {(DataStorageType)e.session.SessionType}, {e.session.Timestamp}, left {e.session.LeftEar}, right {e.session.RightEar}");
            Console.WriteLine($"  left ear: ECV {TympHelper.GetEcvText(left)}, peak {TympHelper.GetPeakText(left)}, {reflexes?.Count ?? 0} reflexes");
            Console.WriteLine($"  comment: {SessionMetaData.Deserialize(e.session.PrivateDataL).sessionComment}");
        };
        Console.WriteLine("Connected: " + handler.Connect());
        return handler;
    }
}
