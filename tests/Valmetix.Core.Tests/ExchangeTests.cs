/*
 * Checks the data-exchange paths around a measurement: charts drawn into OxyPlot models, PDF
 * reports, Noah XML export and import for immittance and audiogram data, GDT request pickup and
 * answer files, the local patient and session store, and saved settings. Sim supplies simulated
 * tympanograms and reflexes to the chart, report and XML tests. Classes in the "data folder"
 * collection derive from DataFolder, whose static constructor points XDG_CONFIG_HOME at one
 * temporary folder for the whole run; sharing the collection stops xUnit from running them in
 * parallel against that folder. GdtTests instead gets a temporary folder of its own for each test
 * and deletes it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using Valmetix.DataHandler.GDT;
using Valmetix.DataStructures;
using Valmetix.LocalDataStorage;
using Xunit;

namespace Valmetix.Core.Tests
{
    public class ChartTests
    {
        [Fact]
        public void TympChartDrawsTraceEcvAndChildArrow()
        {
            var t = Sim.Tymp();
            // Child mode is what adds the arrow image checked at the end.
            t.settings.childmode = true;
            t.TracedaPa[3] = short.MaxValue;
            var model = new PlotModel();
            Valmetix.Charting.DrawTympChart(model, t, Phase.RampDown);
            var trace = model.Series.OfType<LineSeries>().Last();
            Assert.Equal(t.TraceY.Count, trace.Points.Count);
            // the sample that cannot be plotted breaks the line instead of joining it to the origin
            Assert.False(trace.Points[3].IsDefined());
            // With the default simulation (1.0 ml ECV and a 0.70 ml peak, per ResultTexts) the
            // highest plotted value is 0.7, so the trace is drawn relative to the ECV rather than
            // at the absolute 1.7 ml peak.
            Assert.Equal(0.7, trace.Points.Max(p => p.Y), 3);
            Assert.Equal(3.5, model.Axes[1].Maximum);
            // Exactly one annotation is expected, the non-clipping image annotation, and it must
            // carry an image.
            var arrow = Assert.IsType<Valmetix.Core.Charting.ImageAnnotationNoClip>(model.Annotations.Single());
            Assert.NotNull(arrow.ImageSource);
        }

        [Fact]
        public void TympChartMarksAProbeProblem()
        {
            var t = Sim.Tymp();
            t.tick_initial = 100;
            // A start tick together with the Blocked flag must give a single text annotation that
            // names the problem.
            t.status |= TympStateType.Blocked;
            var model = new PlotModel();
            Valmetix.Charting.DrawTympChart(model, t);
            Assert.Equal("Probe blocked", Assert.IsType<TextAnnotation>(model.Annotations.Single()).Text);
        }

        [Fact]
        public void AudiogramChartStartsANewTraceAfterAGap()
        {
            var model = new PlotModel();
            var th = new SortedDictionary<int, int> { { 500, 20 }, { 1000, 25 }, { 4000, 40 } };
            // With no 2000 Hz value between 1000 and 4000, the line is expected to split into a
            // two-point trace for 500 and 1000 and a one-point trace for 4000.
            Valmetix.Charting.DrawAudiogramChart(model, 1, true, 1000, 30, th);
            var traces = model.Series.OfType<Valmetix.Core.Charting.AudiogramLineSeries>().ToList();
            Assert.Equal(new[] { 2, 1 }, traces.Select(s => s.Points.Count));
            // Ear 1, which the reflex table labels Right, is drawn with circle markers.
            Assert.Equal(Valmetix.Core.Charting.AudioMarkerType.Circle, traces[0].AudioMarkerType);
            Assert.Equal(2, model.Annotations.Count);
        }

        [Fact]
        public void ReflexChartsDrawStimulusAndResponse()
        {
            var r = Sim.Reflex(0.05);
            r.detectReflex();
            var model = new PlotModel();
            Valmetix.Charting.DrawReflexChart(model, new List<Tympanogram> { r, Sim.Reflex(0.0) });
            // Two series plus two for each reflex in the list: 2 + 2 * 2 = 6 for the two reflexes
            // here.
            Assert.Equal(2 + 2 * 2, model.Series.Count);
            Assert.Equal(60, ((LineSeries)model.Series[2]).Points.Count);
            Assert.Contains(model.Annotations, a => a is RectangleAnnotation);
            var simple = new PlotModel();
            Valmetix.Charting.DrawSimpleReflex(simple, r);
            // Drawing the same reflex a second time into one model must still leave exactly two
            // axes, so a redraw does not add another pair.
            Valmetix.Charting.DrawSimpleReflex(simple, r);
            Assert.Equal(150, ((LineSeries)simple.Series.Last()).Points.Count);
            Assert.Equal(2, simple.Axes.Count);
        }
    }

    [Collection("data folder")]
    public class ReportTests : DataFolder
    {
        [Fact]
        public void ImmittanceReportIsAOnePagePdf()
        {
            var rows = new List<ReflexTableRow> { new ReflexTableRow(0), new ReflexTableRow(1) };
            var r = Sim.Reflex(0.05);
            r.detectReflex();
            rows[0].UpdateThreshold(1, r);
            var settings = new CommonSettings { CustomerReportAddress = "Street 1\nTown", CustomerReportFooter = "Footer" };
            var patient = new ValmetixPatient { Firstname = "Ann", Lastname = "Lee", DateOfBirth = new DateTime(1980, 1, 2) };
            // The report file is named by last name, then first name, each followed by an
            // underscore, and is written under Valmetix/Reports in the data folder.
            var file = ReportPDF.GenerateImmittanceReport(new[] { Sim.Tymp(), Sim.Tymp(type: TympType.TympR) }, rows, patient, DateTime.Now, settings, "note");
            AssertPdf(file, "Lee_Ann_");
            // a second report on the same day does not overwrite the first
            Assert.EndsWith("_01.pdf", ReportPDF.GetFullReportFileNameWithPath(patient, settings));
        }

        [Fact]
        public void AudiogramReportIsAOnePagePdf()
        {
            var rows = new List<AudioTableRow> { new AudioTableRow(0), new AudioTableRow(1) };
            rows[0].SetThreshold(1000, 20);
            var file = ReportPDF.GenerateAudiogramReport(rows, null, DateTime.Now, new CommonSettings(), "note");
            // With no patient, the file name starts with UNKNOWN_SESSION_ instead.
            AssertPdf(file, "UNKNOWN_SESSION_");
        }

        [Fact]
        public void FileWithReflexesOnlyGivesEmptyTextsAndAReport()
        {
            var reflex = Sim.Reflex(0.05, level: 90, frequency: 1000);
            reflex.detectReflex();
            // The serialized tympanogram is unmeasured, so the file carries only the reflex;
            // importing it gives no tympanogram and returns one reflex through the out parameter.
            var xml = NoahTympXmlSerializationService.Serialize(new Tympanogram(TympType.TympL), new[] { new List<Tympanogram> { reflex } });
            var left = NoahTympXmlSerializationService.Import(xml, new SessionMetaData(), true, out var reflexes);
            Assert.Null(left);
            // Each result text is an empty string for a missing tympanogram.
            Assert.Equal(new[] { "", "", "" }, new[] { TympHelper.GetEcvText(left), TympHelper.GetPeakText(left), TympHelper.GetTympType(left) });
            var rows = new List<ReflexTableRow> { new ReflexTableRow(0), new ReflexTableRow(1) };
            rows[0].UpdateThreshold(1, Assert.Single(reflexes));
            // A report with both tympanogram slots null, no patient and no note must still be a
            // one-page PDF.
            AssertPdf(ReportPDF.GenerateImmittanceReport(new[] { left, null }, rows, null, DateTime.Now, new CommonSettings(), null), "UNKNOWN_SESSION_");
        }

        static void AssertPdf(string file, string namePrefix)
        {
            Assert.StartsWith(Path.Combine(Folder, "Valmetix", "Reports", namePrefix), file);
            var bytes = File.ReadAllBytes(file);
            // ASCII decoding turns every byte into exactly one character, so a character index in
            // text is also a byte offset into bytes, which the stream search relies on.
            var text = Encoding.ASCII.GetString(bytes);
            Assert.StartsWith("%PDF", text);
            // /Count 1 in the PDF page tree means the document has exactly one page.
            Assert.Contains("/Count 1", text);
            // the title's words are drawn left-aligned as one run, not spread word by word across its box
            var page = string.Concat(System.Text.RegularExpressions.Regex.Matches(text, "stream\r?\n").Select(m => Inflate(bytes, m.Index + m.Length)));
            // Tf selects a font and size, so " 20 Tf" marks where the 20-point title text starts.
            var title = page.Substring(page.IndexOf(" 20 Tf"));
            // The next Tf is searched for from index 6, just past the six characters of " 20 Tf",
            // and exactly one Tj, the operator that shows one string, must lie between the two.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(title.Substring(0, title.IndexOf(" Tf", 6)), " Tj"));
        }

        /// <summary>
        /// Inflates the zlib data starting at start; data that is not valid zlib is read as an
        /// empty string, so such a stream does not fail the scan.
        /// </summary>
        static string Inflate(byte[] pdf, int start)
        {
            try
            {
                using var z = new System.IO.Compression.ZLibStream(new MemoryStream(pdf, start, pdf.Length - start), System.IO.Compression.CompressionMode.Decompress);
                using var r = new StreamReader(z, Encoding.ASCII);
                return r.ReadToEnd();
            }
            catch (InvalidDataException) { return string.Empty; }
        }
    }

    public class NoahXmlTests
    {
        [Fact]
        public void ImmittanceRoundTripKeepsTympanogramAndReflexes()
        {
            var tymp = Sim.Tymp(peakDaPa: -50);
            var reflex = Sim.Reflex(0.05, level: 95, frequency: 32000);
            reflex.detectReflex();
            // The reflex lists come as an array whose second entry is null, and Serialize must
            // accept that.
            var xml = NoahTympXmlSerializationService.Serialize(tymp, new[] { new List<Tympanogram> { reflex }, null });
            var meta = new SessionMetaData { settings = new ProtocolSettings() };
            var back = NoahTympXmlSerializationService.Import(xml, meta, false, out var reflexes);

            Assert.Equal(TympType.TympR, back.tymp_type);
            // ECV, compliance peak and pressure trace survive the round trip, the doubles to six
            // decimal places.
            Assert.Equal(tymp.ECV, back.ECV, 6);
            Assert.Equal(-50, back.PeakdaPa);
            Assert.Equal(tymp.Peakml, back.Peakml, 6);
            Assert.Equal(tymp.TracedaPa, back.TracedaPa);
            Assert.Equal(226, back.settings.tone_freq);
            var r = Assert.Single(reflexes);
            // The reflex keeps its level and frequency, comes back as a right-ear reflex, and
            // still has its detection flag, stimulus flags and ticks.
            Assert.Equal((95, 32000, TympType.ReflexR), (r.level, r.frequency, r.tymp_type));
            Assert.True(r.isStatusSet(TympStateType.ReflexDetected));
            Assert.Equal(reflex.TraceIsStimOn, r.TraceIsStimOn);
            Assert.Equal(reflex.TraceTick, r.TraceTick);

            // a file's peak pressure that is no trace sample is exported at the nearest sample
            back.PeakdaPa = -52;
            Assert.NotNull(NoahTympXmlSerializationService.Serialize(back, null));
        }

        [Fact]
        public void NothingToExportGivesNull()
        {
            var notMeasured = new Tympanogram(TympType.TympL);
            // A tympanogram that was never measured yields no XML, and importing null yields no
            // tympanogram.
            Assert.Null(NoahTympXmlSerializationService.Serialize(notMeasured, null));
            Assert.Null(NoahTympXmlSerializationService.Import(null, null, true, out var reflexes));
        }

        [Fact]
        public void AudiogramRoundTripFillsBothEars()
        {
            var rows = new List<AudioTableRow> { new AudioTableRow(0), new AudioTableRow(1) };
            rows[0].SetThreshold(1000, 20);
            rows[0].SetThreshold(250, 10);
            rows[1].SetThreshold(4000, 55);
            var xml = NoahAudioXmlSerializationService.Serialize(rows);
            var back = new List<AudioTableRow> { new AudioTableRow(0), new AudioTableRow(1) };
            back[0].SetThreshold(8000, 90);
            // The target row already holds an 8000 Hz value; after import that frequency reads
            // "--", so import replaces the row's points instead of merging them.
            NoahAudioXmlSerializationService.Import(xml, null, back);
            Assert.Equal(rows[0].points, back[0].points);
            Assert.Equal(rows[1].points, back[1].points);
            Assert.Equal("--", back[0].FormattedGetter(8000));
            // Rows with no thresholds at all give no XML.
            Assert.Null(NoahAudioXmlSerializationService.Serialize(new[] { new AudioTableRow(), new AudioTableRow(1) }));
        }
    }

    public class GdtTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose removes with its contents.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("gdt").FullName;
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Takes code page 1252 straight from the code-pages provider, with no global registration
        /// of the provider.
        /// </summary>
        static readonly Encoding Cp1252 = CodePagesEncodingProvider.Instance.GetEncoding(1252);

        /// <summary>
        /// Writes a patient request in code page 1252; each line begins with its total length in
        /// three digits, two more than its visible characters: "0153101Müller" has 13, so it starts
        /// with 015. The first test reads the birth date 02031975 as 2 March 1975.
        /// </summary>
        void WriteRequest(string name, string receiver)
        {
            var lines = new List<string> { "01380006301", "0123000P42", "0153101Müller", "0123102Jan", "017310302031975", "0138316PRAX" };
            // Receiver record length is 9 plus the receiver's length (three length digits, four
            // field digits and two for the line end), so "NANO" gives 013; with a null receiver
            // the record is left out.
            if (receiver != null) lines.Add($"{9 + receiver.Length:000}8315{receiver}");
            File.WriteAllLines(Path.Combine(dir, name), lines, Cp1252);
        }

        GDTListener Listen(TaskCompletionSource<DataHandlerEventArgs> received)
        {
            // Installs a plain SynchronizationContext on the test thread before the listener is
            // built; that context runs posted callbacks on the thread pool, so nothing here needs
            // a UI loop.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var listener = new GDTListener(dir);
            // TrySetResult ignores repeated events, so only the first patient is recorded.
            listener.GdtPatientReceived += (s, e) => received.TrySetResult(e);
            return listener;
        }

        [Fact]
        public async Task RequestForUsIsPickedUpAndAnswered()
        {
            WriteRequest("NANOPRAX.GDT", "NANO");
            var received = new TaskCompletionSource<DataHandlerEventArgs>();
            var listener = Listen(received);
            // The wait is capped at ten seconds, so a listener that never fires fails the test
            // instead of hanging it.
            var e = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(("Jan", "Müller", new DateTime(1975, 3, 2)), (e.patient.Firstname, e.patient.Lastname, e.patient.DateOfBirth));
            // A request meant for this receiver is removed once it has been read.
            Assert.False(File.Exists(Path.Combine(dir, "NANOPRAX.GDT")));

            listener.Export(dir, "report.pdf", "AUDI00");
            // The answer file name swaps the two four-letter halves of the request name: NANOPRAX
            // becomes PRAXNANO.
            var bytes = File.ReadAllBytes(Path.Combine(dir, "PRAXNANO.GDT"));
            var lines = Cp1252.GetString(bytes).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("0153101Müller", lines);
            Assert.Contains(bytes, b => b == 0xFC); // ü in code page 1252
            // Every answer line's three-digit prefix must equal its length plus the two characters
            // of the CR LF it was split on.
            Assert.All(lines, l => Assert.Equal(int.Parse(l.Substring(0, 3)), l.Length + 2));
            Assert.Equal("01380006310", lines[0]);
            // The second line states the byte length of the whole file; its prefix 012 is 3 + 4 +
            // 3 digits + 2, so the file is expected to be under 1000 bytes.
            Assert.Equal($"0128100{bytes.Length}", lines[1]);
            Assert.Contains("0158402AUDI00", lines);
            // Exporting answers the pending request and clears it.
            Assert.Null(listener.pendingRequest);
        }

        [Fact]
        public async Task RequestForAnotherReceiverIsLeftAlone()
        {
            WriteRequest("NANOPRAX.GDT", "OTHER");
            var received = new TaskCompletionSource<DataHandlerEventArgs>();
            Listen(received);
            // After a fixed wait, a request for another receiver must still be in place and no
            // patient event may have been raised.
            await Task.Delay(2500);
            Assert.False(received.Task.IsCompleted);
            Assert.True(File.Exists(Path.Combine(dir, "NANOPRAX.GDT")));
        }

        [Fact]
        public async Task LockedRequestIsPickedUpOnceReleased()
        {
            WriteRequest("NANOPRAX.GDT", "NANO");
            var received = new TaskCompletionSource<DataHandlerEventArgs>();
            // The file is held open with FileShare.None for the first 1.5 seconds of listening;
            // the listener must still pick the request up once the lock is released.
            using (new FileStream(Path.Combine(dir, "NANOPRAX.GDT"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Listen(received);
                await Task.Delay(1500);
            }
            var e = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal("Jan", e.patient.Firstname);
        }

        [Fact]
        public void SentenceLengthIsCorrectedForAFourDigitTotal()
        {
            // with this name the first pass, with the three-digit placeholder, counts exactly 1000
            var set = new GDTDataSet { PatientName = new string('x', 811) };
            set.Export(dir, "r.pdf", "AUDI00");
            var bytes = File.ReadAllBytes(Path.Combine(dir, "EDV0NANO.GDT"));
            var lines = Cp1252.GetString(bytes).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            // The total has four digits here, so the length line grows to 013, and the count it
            // states must still equal the final file size.
            Assert.Equal($"0138100{bytes.Length}", lines[1]);
            // A sender ID that holds a relative path is refused with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => new GDTDataSet { SenderGDTID = "../x" }.Export(dir, "r.pdf", "AUDI00"));
        }
    }

    [Collection("data folder")]
    public class LocalDatabaseTests : DataFolder
    {
        [Fact]
        public void PatientsAndSessionsAreStoredAndLoaded()
        {
            var db = new LocalDataHandler();
            Assert.True(db.Connect());
            var patients = new List<ValmetixPatient>();
            var sessions = new List<ValmetixSession>();
            db.PatientSelected += (s, e) => patients.Add(e.patient);
            db.SessionSelected += (s, e) => sessions.Add(e.session);

            var ann = new ValmetixPatient { Id = Guid.NewGuid(), Firstname = "Ann", Lastname = "Lee", Gender = 1 };
            // AddPatient makes ann the current patient, which the sessions below need; without
            // one, AddSession is refused, as the next test shows.
            db.AddPatient(ann);
            Assert.True(db.AddSession(DataStorageType.Audio, new byte[] { 1 }, null, new byte[] { 2 }));
            // The pause keeps the two sessions apart in time; index 1 below is expected to be the
            // earlier audio session.
            Thread.Sleep(20);
            Assert.True(db.AddSession(DataStorageType.Immittance, new byte[] { 3 }, new byte[] { 4 }, null));
            // A session with no data at all is refused.
            Assert.False(db.AddSession(DataStorageType.Immittance, null, null, null));

            // A second handler on the same data folder must see what the first one stored.
            var other = new LocalDataHandler();
            Assert.True(other.Connect());
            other.PatientSelected += (s, e) => patients.Add(e.patient);
            other.SessionSelected += (s, e) => sessions.Add(e.session);
            other.GetSessionsForPatient(ann);
            Assert.Equal(2, other.sessionList.Count);
            // Loading index 1 raises SessionSelected with the audio session: the fourth argument's
            // bytes become PrivateDataL, and the session is marked as left ear only.
            other.LoadSessionByIndex(1);
            Assert.Same(ann, other.patient);
            var s1 = sessions.Last();
            Assert.Equal((int)DataStorageType.Audio, s1.SessionType);
            Assert.Equal(new byte[] { 2 }, s1.PrivateDataL);
            Assert.True(s1.LeftEar);
            Assert.False(s1.RightEar);
            // Gender 1 is shown as female.
            Assert.Equal("female", ann.GenderText);

            var third = new LocalDataHandler();
            third.Connect();
            third.GetSessionsForPatient(ann);
            // third has no handlers attached, so the two patients recorded came from db and other;
            // SelectExistingPatient must still make ann current.
            third.SelectExistingPatient();
            Assert.Same(ann, third.patient);
            Assert.Equal(2, patients.Count);
        }

        [Fact]
        public void SessionWithoutPatientIsRefused()
        {
            var db = new LocalDataHandler();
            db.Connect();
            string shown = null;
            // UIDialogs.messageBox is static, so the recorder is installed for this test only and
            // reset to null at its end.
            Valmetix.DialogInterfaces.UIDialogs.messageBox = new Message(t => shown = t);
            Assert.False(db.AddSession(DataStorageType.Audio, new byte[] { 1 }, null, null));
            Assert.StartsWith("No patient selected", shown);
            Valmetix.DialogInterfaces.UIDialogs.messageBox = null;
        }

        /// <summary>
        /// Adapts IMessageBox to a delegate that records the message text and ignores the caption.
        /// </summary>
        class Message : Valmetix.DialogInterfaces.IMessageBox
        {
            readonly Action<string> show;
            public Message(Action<string> show) => this.show = show;
            public void Show(string messageText, string captionText = null) => show(messageText);
        }
    }

    [Collection("data folder")]
    public class SettingsTests : DataFolder
    {
        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            new CommonSettings { ReflexPolarity = 1, LanguageIdentifier = "Deutsch", CustomerReportAddress = "A\nB" }.Save();
            var loaded = CommonSettings.Load();
            Assert.Equal((1, "Deutsch"), (loaded.ReflexPolarity, loaded.LanguageIdentifier));
            // A line break saved as "\n" comes back as Environment.NewLine.
            Assert.Equal("A" + Environment.NewLine + "B", loaded.CustomerReportAddress);
        }

        [Fact]
        public void MalformedSettingsFallBackToDefaults()
        {
            // The settings file is cut off mid-element; Load must fall back to defaults, with
            // English and AUDI00 checked.
            File.WriteAllText(StorageHelper.GetFilePath("settings.xml"), "<CommonSettings><ReflexPolarity>x");
            var loaded = CommonSettings.Load();
            Assert.Equal(("English", "AUDI00"), (loaded.LanguageIdentifier, loaded.GDTMethodField));
        }

        [Fact]
        public void SessionMetaDataRoundTripAndFallback()
        {
            var meta = new SessionMetaData { settings = new ProtocolSettings { TympProbeTone = 1000, ChildMode = true }, sessionComment = "a\nb" };
            var back = SessionMetaData.Deserialize(meta.Serialize());
            Assert.Equal((1000, true), (back.settings.TympProbeTone, back.settings.ChildMode));
            // Protocol settings and a comment with a line break round-trip through Serialize and
            // Deserialize, the break coming back as Environment.NewLine.
            Assert.Equal("a" + Environment.NewLine + "b", back.sessionComment);
            // Truncated XML gives a SessionMetaData without settings instead of an exception.
            var broken = SessionMetaData.Deserialize(Encoding.UTF8.GetBytes("<SessionMetaData>"));
            Assert.Null(broken.settings);
        }
    }

    /// <summary>Points the program's data folder at a fresh temporary folder.</summary>
    public abstract class DataFolder
    {
        /// <summary>
        /// Shared by every derived test class; AssertPdf also builds the expected report path from
        /// it.
        /// </summary>
        public static readonly string Folder = Directory.CreateTempSubdirectory("vxdata").FullName;
        /// <summary>
        /// The static field initializer runs before this body, so XDG_CONFIG_HOME receives the
        /// folder that was just created, once per run.
        /// </summary>
        static DataFolder() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
    }
}
