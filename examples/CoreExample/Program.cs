/*
 * Reads a tympanometry XML export as the left ear and prints its values. It then writes an
 * immittance report into the output folder, and also an audiogram report when one is given. Last,
 * it writes a GDT file that carries the immittance report's file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Valmetix;
using Valmetix.DataHandler.GDT;
using Valmetix.DataStructures;

// Usage: CoreExample <immittance.xml> [audiogram.xml] <output folder>
// The immittance file is read as the left ear.
if (args.Length < 2)
{
    Console.WriteLine("usage: CoreExample <immittance.xml> [audiogram.xml] <output folder>");
    return 1;
}
// The output folder is always the last argument, so with two arguments no audiogram is read;
// CreateDirectory also accepts a folder that already exists.
string output = Directory.CreateDirectory(args[^1]).FullName;
var settings = new CommonSettings { UseGDT = true, GDTFileExchangePath = output };

var left = NoahTympXmlSerializationService.Import(File.ReadAllBytes(args[0]), new SessionMetaData(), true, out var reflexes);
Console.WriteLine($"ECV:        {TympHelper.GetEcvText(left)}");
Console.WriteLine($"Peak:       {TympHelper.GetPeakText(left)}");
Console.WriteLine($"Type:       {TympHelper.GetTympType(left)}");
Console.WriteLine($"Probe tone: {TympHelper.GetProbetoneText(left)}");
Console.WriteLine($"Pressure:   {TympHelper.GetPressureText(left)}");

var reflexRows = new List<ReflexTableRow> { new ReflexTableRow(0), new ReflexTableRow(1) };
foreach (var reflex in reflexes ?? new List<Tympanogram>())
{
    // Reflexes at frequencies not in Global.reflexFrequencies get -1 and are skipped; e.g. 4000 Hz
    // goes to column 3, and broadband noise, 32000, goes to column 4.
    int index = Array.IndexOf(Global.reflexFrequencies, reflex.frequency);
    if (index >= 0) reflexRows[0].UpdateThreshold(index, reflex);
}
// The right ear is an empty TympR tympanogram, so the report still gets a tympanogram for each
// ear.
var report = ReportPDF.GenerateImmittanceReport(new[] { left, new Tympanogram(TympType.TympR) }, reflexRows, null, DateTime.Now, settings, null);
Console.WriteLine($"Immittance report: {report}");

if (args.Length > 2)
{
    var audio = new List<AudioTableRow> { new AudioTableRow(0), new AudioTableRow(1) };
    NoahAudioXmlSerializationService.Import(File.ReadAllBytes(args[1]), null, audio);
    Console.WriteLine($"Audiogram report: {ReportPDF.GenerateAudiogramReport(audio, null, DateTime.Now, settings, null)}");
}

new GDTDataSet().Export(output, Path.GetFileName(report), settings.GDTMethodField);
Console.WriteLine($"GDT result: {Path.Combine(output, "EDV0" + GDTListener.ourID + ".GDT")}");
return 0;
