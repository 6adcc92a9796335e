/*
 * Reads and writes GDT exchange files, a line-based text format where each line is a three-digit
 * length, a four-digit field number and a value. GDTListener polls a folder, hands matching files
 * to GDTDataSet.addlines, and for patient or test requests keeps the dataset as pendingRequest and
 * posts GdtPatientReceived with a patient built from it. GDTListener.Export then has that same
 * dataset write a result file through GDTDataSet.Export, clears pendingRequest and resumes
 * polling. Values move between lines and GDTDataSet fields by reflection on GDTFields member
 * names.
 */
using Valmetix.Strings.Core;
using Valmetix.DataStructures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Valmetix.DataHandler
{
    /// <summary>
    /// Holds one process-wide IDataHandler in a static field; nothing in this class assigns it.
    /// </summary>
    public class PlatformSpecificDataHandler
    {
        public static LocalDataStorage.IDataHandler dataHandler;
    }
}

namespace Valmetix.DataHandler.GDT
{
    /// <summary>
    /// Each value is a field number written in characters 3 to 6 of a line. getStrings and addlines
    /// look up the GDTDataSet field with the same name as the member, so a member and its field
    /// must be renamed together; a member without a matching field, such as PatientPrefix, is read
    /// and then dropped.
    /// </summary>
    enum GDTFields
    {
        PatientNumberOrLabel = 3000,
        PatientPrefix = 3100,
        PatientName = 3101,
        PatientFirstName = 3102,
        PatientDoB = 3103,
        SentenceID = 8000,
        MethodField = 8402,
        SentenceLength = 8100,
        SetEncodingType = 9206,
        ReceiverGDTID = 8315,
        SenderGDTID = 8316,
        ResultDate = 6200,
        ResultTime = 6201,

        FileAttributeFlag = 6302,
        FileFormat = 6303,
        FileContentInfo = 6304,
        FilePathReference = 6305,

        VersionGDT = 9218,
    }

    /// <summary>
    /// Cast from GDTDataSet.SentenceID; any sentence number not listed here reads as Unknown.
    /// </summary>
    public enum GDTRequestType
    {
        Unknown = 0,
        RootDataTransfer = 6301,
        NewTestRequest = 6302,
        TestData = 6310,
    }

    /// <summary>
    /// Holds one GDT record in public fields that reflection fills on read and reads on write, so
    /// only public fields of type DateTime, int or string take part.
    /// </summary>
    public class GDTDataSet
    {
        public int SentenceID;      // 8000
        public string PatientNumberOrLabel = "0";   // 3000
        public string PatientFirstName;     // 3102
        public string PatientName;          // 3101
        public DateTime PatientDoB;         // 3103  ddmmyyyy

        public int SentenceLength;   // 8100
        public string MethodField = "AUDI00";   // 8402
        public int SetEncodingType;   // 9206
        public string VersionGDT;
        public string SenderGDTID;
        public string ReceiverGDTID;

        public DateTime ResultDate;     // 6200
        public string ResultTime;       // 6201

        public int FileAttributeFlag;   // 6302
        public string FilePathReference;    // 6305
        public string FileFormat;           // 6303
        public string FileContentInfo;      // 6304

        /// <summary>
        /// Shared by read and write, so a birth date of 3 March 1950 is both parsed from and
        /// written as 03031950.
        /// </summary>
        private string dateformatstring = "ddMMyyyy";

        public GDTRequestType RequestType
        {
            get
            {
                // Enum.IsDefined guards the cast: SentenceID 6302 gives NewTestRequest, while 6311
                // gives Unknown.
                return (GDTRequestType)(Enum.IsDefined(typeof(GDTRequestType), SentenceID) ? SentenceID : 0);
            }
        }

        /// <summary>
        /// filename is the target folder; the file name is built below. The result fields are
        /// overwritten, while patient fields received by addlines are written back unchanged.
        /// </summary>
        public void Export(string filename, string reportname, string AUDI00orCustom)
        {
            ResultTime = DateTime.Now.ToString("HHmmss");
            ResultDate = DateTime.Now;
            FileAttributeFlag = 1;
            FilePathReference = reportname;
            // A report name ending in .xml, in any letter case, is tagged XML; every other name is
            // tagged PDF.
            FileFormat = reportname.ToLower().EndsWith(".xml")?"XML":"PDF";
            FileContentInfo = "nanoTymp Immittance Report";
            SentenceID = 6310;
            // A three-digit placeholder, so the first pass measures the 8100 line at the width it
            // has for final totals from 100 to 999.
            SentenceLength = 100;
            SetEncodingType = 3;
            MethodField = AUDI00orCustom;

            var senderid = string.IsNullOrWhiteSpace(SenderGDTID) ? "EDV0" : SenderGDTID;

            // With no sender ID received the name is EDV0 followed by ourID, for example
            // EDV0NANO.GDT.
            var exportName = senderid + GDTListener.ourID + ".GDT";
            // The sender ID comes from the incoming file and decides the output name, so a value
            // containing invalid characters or a directory part is refused with an exception
            // before anything is written.
            if (exportName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || exportName != Path.GetFileName(exportName))
            {
                throw new InvalidDataException("Invalid GDT sender ID: " + senderid);
            }

            filename = Path.Combine(filename, exportName);

            List<GDTFields> exportOrder
                = new List<GDTFields>() { GDTFields.SentenceID
                , GDTFields.SentenceLength
                , GDTFields.SetEncodingType
                , GDTFields.VersionGDT
                , GDTFields.PatientNumberOrLabel
                , GDTFields.PatientName
                , GDTFields.PatientFirstName
                , GDTFields.PatientDoB
                , GDTFields.MethodField
                , GDTFields.ResultDate, GDTFields.ResultTime
                , GDTFields.FileAttributeFlag, GDTFields.FileFormat, GDTFields.FileContentInfo, GDTFields.FilePathReference };

            var exportLines = getStrings(exportOrder);
            int totalLength = 0;
            foreach (var line in exportLines)
            {
                // The two extra characters count the CR LF written after every line; the length
                // prefixes count them as well.
                totalLength += (line.Length + 2);
                Console.WriteLine(line);
            }
            // The total was measured with a three-digit placeholder. A final value below 100
            // prints one digit shorter and one of 1000 or more one digit longer, so the total is
            // adjusted by that digit: a measured 450 stays 450, while a measured 99 becomes 98.
            if (totalLength < 100)
            {
                //digit error
                totalLength--;
            }
            if (totalLength >= 1000)
            {
                //digit error
                totalLength++;
            }

            SentenceLength = totalLength;
            // Rebuilt so the 8100 line carries the final total.
            exportLines = getStrings(exportOrder);

            if (File.Exists(filename))
                File.Delete(filename);
            using (FileStream file = new FileStream(filename, FileMode.Create))
            {
                // Code page 1252 is the same one parseGdtFile reads with.
                // CodePagesEncodingProvider supplies it on runtimes without built-in code pages.
                using (StreamWriter writer = new StreamWriter(file, System.Text.CodePagesEncodingProvider.Instance.GetEncoding(1252)))
                {
                    char[] chars = new char[2] { '\r', '\n' };
                    foreach (var line in exportLines)
                    {
                        writer.Write(line);
                        writer.Write(chars);
                    }
                }
            }
       }

        /// <summary>
        /// Builds one line per listed field, in list order. A field missing from the type or
        /// holding null, such as an unset VersionGDT, produces no line. The prefix is 9 plus the
        /// value length: 3 length digits, 4 field digits and 2 for CR LF. For example, SentenceID
        /// 6310 gives 01380006310, which is 11 characters plus CR LF, 13 in all.
        /// </summary>
        private List<string> getStrings(List<GDTFields> exportOrder)
        {
            var returnList = new List<string>();
            foreach (var item in exportOrder)
            {
                string value = String.Empty;
                var fieldname = Enum.GetName(typeof(GDTFields), item);
                var thisfield = GetType().GetField(fieldname);
                if (thisfield == null)
                {
                    continue;
                }

                if (thisfield.GetValue(this) == null)
                {
                    continue;
                }

                if (thisfield.FieldType == typeof(DateTime))
                {
                    value = ((DateTime?)thisfield.GetValue(this)).Value.ToString(dateformatstring);
                }
                else if (thisfield.FieldType == typeof(int))
                {
                    int? ival = thisfield.GetValue(this) as int?;
                    value = string.Format("{0}", ival);
                }
                else
                {
                    value = (thisfield.GetValue(this) as string);
                }

                var line = string.Format("{0:000}{1}{2}", 9 + value.Length, (int)item, value);
                returnList.Add(line);
            }
            return returnList;
        }

        /// <summary>
        /// Reads lines in the shape getStrings writes. Characters 3 to 6 choose the field and
        /// everything after character 6 is the value; the length prefix is not checked. Lines under
        /// 7 characters, and lines with non-numeric or unknown field numbers, are skipped. A date
        /// or number that fails to parse leaves the field as it was, and a repeated field keeps its
        /// last value. For example, 0143101ABCDE sets PatientName to ABCDE.
        /// </summary>
        public void addlines(string[] lines)
        {
            foreach (var line in lines)
            {
                if (line.Length < 7)
                {
                    continue;
                }
               
                var txtnumber = line.Substring(3, 4);
                int nr = 0;
                if(int.TryParse(txtnumber,out nr) )
                {
                    var fieldname = Enum.GetName(typeof(GDTFields), nr);
                    Console.WriteLine(string.Format("found field {0} is known as {1}", nr, fieldname));
                    if (string.IsNullOrWhiteSpace(fieldname))
                    {
                        continue;
                    }

                    var content = line.Remove(0, 7);
                    var thisfield = GetType().GetField(fieldname);

                    // When thisfield is null, neither type test matches, so it falls through to
                    // the last branch, where ?. makes the call do nothing.
                    if (thisfield?.FieldType == typeof(DateTime))
                    {
                        DateTime val = DateTime.Now;
                        if (DateTime.TryParseExact(content, dateformatstring, null, System.Globalization.DateTimeStyles.None, out val))
                        {
                            thisfield?.SetValue(this, val);
                        }
                    }
                    else if (thisfield?.FieldType == typeof(int))
                    {
                        int val = 0;
                        if (int.TryParse(content, out val))
                        {
                            thisfield?.SetValue(this, val);
                        }
                    }
                    else
                    {
                        thisfield?.SetValue(this, content);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls one folder for incoming GDT requests on a self-rescheduling delay chain. The most
    /// recently accepted request is kept in pendingRequest for Export to answer.
    /// </summary>
    public class GDTListener
    {
        string gdtdirectory;
        public static string ourID = "NANO";
        public event EventHandler<LocalDataStorage.DataHandlerEventArgs> GdtPatientReceived;
        /// <summary>
        /// Captured at construction; GdtPatientReceived is posted through it, so handlers run in
        /// the creator's context rather than on the polling task.
        /// </summary>
        SynchronizationContext sc;
        public GDTDataSet pendingRequest;
        /// <summary>
        /// Milliseconds between polling passes.
        /// </summary>
        int gdtcheckinterval = 1000;

        public GDTListener(string folder)
        {
            gdtdirectory = folder;
            sc = SynchronizationContext.Current;
            // Each pass schedules the next itself, so a single chain runs until a file is
            // accepted.
            Task.Delay(gdtcheckinterval).ContinueWith(t => checkfiles());
        }

        /// <summary>
        /// Needs a pending request: pendingRequest is null until parseGdtFile accepts one, and
        /// again after each export. Clearing it and calling checkfiles restarts the polling that
        /// stopped when the request was accepted.
        /// </summary>
        public void Export(string folder, string reportfile,string methodfield)
        {
            pendingRequest.Export(folder, reportfile,methodfield);
            pendingRequest = null;
            checkfiles();
        }

        private void checkfiles()
        {
            if (Directory.Exists(gdtdirectory))
            {
                var dinfo = new DirectoryInfo(gdtdirectory);
                var files = dinfo.GetFiles();
                Console.WriteLine(string.Format("checkfiles found {0} potential GDT files", files.Length));
                foreach (var file in files)
                {
                    // At most one file is handled per pass. After a successful parse the file is
                    // deleted and the method returns without rescheduling, so polling stops until
                    // Export calls checkfiles again. A file that cannot be read yet, still being
                    // written or locked by the other program, is tried again on the next pass.
                    try
                    {
                        if (parseGdtFile(file))
                        {
                            File.Delete(file.FullName);
                            return;
                        }
                    }
                    catch (IOException) { }
                }
            }
            Task.Delay(gdtcheckinterval).ContinueWith(t => checkfiles());
        }

        /// <summary>
        /// Returns true only for a file the caller should delete: a patient-data or new-test
        /// request addressed to us. Files over 10000 bytes are ignored without being read. So are
        /// files with no extension, with an extension that is neither .gdt nor a number such as
        /// .001, or whose name lacks ourID in any letter case. A rejected file stays in the folder
        /// and is checked again on every pass.
        /// </summary>
        private bool parseGdtFile(FileInfo fileInfo)
        {
            if (fileInfo.Length > 10000)
                return false;
            if (string.IsNullOrWhiteSpace(fileInfo.Extension))
                return false;
            var ext = fileInfo.Extension.ToLower();
            int filenumber;
            if (ext != ".gdt" && int.TryParse(ext.Remove(0, 1), out filenumber) == false)
            {
                return false;
            }

            // A result file that Export writes into the polled folder also contains ourID in its
            // name, but its sentence 6310 makes this method return false below.
            if (fileInfo.Name.ToLower().Contains(ourID.ToLower()) == false)
            {
                return false;
            }

            Console.WriteLine("--> assuming GDT file " + fileInfo.FullName);

            var dataset = new GDTDataSet();
            dataset.addlines(File.ReadAllLines(fileInfo.FullName, System.Text.CodePagesEncodingProvider.Instance.GetEncoding(1252)));

            // A missing receiver ID is accepted; a different one, compared without regard to
            // letter case, rejects the file.
            if (!string.IsNullOrWhiteSpace(dataset.ReceiverGDTID))
            {
                if (dataset.ReceiverGDTID.ToLower() != ourID.ToLower()) return false;
            }

            if (dataset.RequestType == GDTRequestType.RootDataTransfer
                || dataset.RequestType == GDTRequestType.NewTestRequest)
            {
                Console.WriteLine("---------------");
                Console.WriteLine(dataset.PatientFirstName);
                Console.WriteLine(dataset.PatientName);
                Console.WriteLine(dataset.PatientDoB);
                Console.WriteLine("---------------");

                var pat = new LocalDataStorage.ValmetixPatient()
                {
                    Lastname = dataset.PatientName,
                    Firstname = dataset.PatientFirstName,
                    DateOfBirth = dataset.PatientDoB,
                };

                // Replaces any earlier pending request. Post does not wait for the handlers.
                pendingRequest = dataset;
                sc.Post((o) =>
                {
                    GdtPatientReceived?.Invoke(this, new LocalDataStorage.DataHandlerEventArgs() { patient = pat });
                }, null);
                return true;
            }
            else return false;
        }
    }

    public class GDTXMLResult
    {
        public Valmetix.NoahDataFormat.Impedance.AcousticImmittanceAssessment LeftEarResult;
        public Valmetix.NoahDataFormat.Impedance.AcousticImmittanceAssessment RightEarResult;
        public SessionMetaData MetaInformation;
    }
}
