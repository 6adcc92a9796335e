/*
 * Converts pure-tone threshold audiograms between a two-entry list of AudioTableRow objects and
 * HIMSAAudiometricStandard XML. Import deserializes a byte array and writes every tone point into
 * entry 0 for left air conduction, or into entry 1 for any other output. Serialize builds one
 * ToneThresholdAudiogram per non-empty entry through GenerateAudiogram and returns the XML bytes.
 * It returns null when both entries are empty. Entry 0 is always treated as the left ear and entry
 * 1 as the right.
 */
using Valmetix.DataStructures;
using Valmetix.Strings;
using Valmetix.NoahDataFormat.Audiogram;

#region System
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
#endregion

namespace Valmetix
{
    /// <summary>
    /// Class for managing Serialization/Deserialization of audiogram data in NOAH format
    /// </summary>
	public class NoahAudioXmlSerializationService 
    {
        private const int ValidLimit = -11;
        private const int MaxOccurenceAudio = 18;
        private const int MaxOccurenceUcl = 6;
        public static void Import(byte[] data, SessionMetaData metaData, IList<AudioTableRow> audiograms)
        {
            if (data == null)
                return;
            // Both rows are cleared only after the null check, so null data leaves existing
            // thresholds untouched. The list must hold at least two rows.
            audiograms[0].Clear();
            audiograms[1].Clear();
            XmlSerializer serialize = new XmlSerializer(typeof(HIMSAAudiometricStandard));
            MemoryStream inputStream = new MemoryStream(data);
            HIMSAAudiometricStandard ins = serialize.Deserialize(inputStream) as HIMSAAudiometricStandard;
            // read tonethresholds
            foreach (HIMSAAudiometricStandardToneThresholdAudiogram audiogram in ins.ToneThresholdAudiogram)
            {
                // Only AirConductorLeft maps to row 0; every other output, not just right air
                // conduction, lands in row 1.
                int indextableout = audiogram.AudMeasurementConditions.StimulusSignalOutput == SignalOutput_Type.AirConductorLeft ? 0 : 1;
                foreach (TonePoints_Type threshold in audiogram.TonePoints)
                {
                    // int.Parse throws if a frequency string is not an integer. A later point with
                    // the same frequency is passed to SetThreshold again for that row.
                    audiograms[indextableout].SetThreshold(int.Parse(threshold.StimulusFrequency), (int)threshold.StimulusLevel);
                }
            }
        }

        public static byte[] Serialize(IList<AudioTableRow> audioTables)
        {
            HIMSAAudiometricStandard ins = new HIMSAAudiometricStandard();
            // Keys and Values are read as two separate arrays, so index i pairs a frequency with
            // its threshold only because both enumerate the same points collection in the same
            // order.
            HIMSAAudiometricStandardToneThresholdAudiogram leftThresholdPoints = GenerateAudiogram(audioTables[0].points.Keys.ToArray(), audioTables[0].points.Values.ToArray(), 0);

            HIMSAAudiometricStandardToneThresholdAudiogram rightThresholdPoints = GenerateAudiogram(audioTables[1].points.Keys.ToArray(), audioTables[1].points.Values.ToArray(), 1);

            HIMSAAudiometricStandardToneThresholdAudiogram[] thresholdsAudiograms = new HIMSAAudiometricStandardToneThresholdAudiogram[2];
            int nbAudiogram = 0;
            // Left goes first when present. If only the right ear has points, it takes slot 0.
            if (leftThresholdPoints != null)
            {
                thresholdsAudiograms[nbAudiogram] = leftThresholdPoints;
                nbAudiogram++;
            }
            if (rightThresholdPoints != null)
            {
                thresholdsAudiograms[nbAudiogram] = rightThresholdPoints;
                nbAudiogram++;                
            }
            if (nbAudiogram==0)
                return null;                

            // Trims the array to the audiograms actually built; for example, with only the right
            // ear present the length becomes 1.
            Array.Resize(ref thresholdsAudiograms, nbAudiogram);

            ins.ToneThresholdAudiogram = thresholdsAudiograms;

            XmlSerializer serialized = new XmlSerializer(typeof(HIMSAAudiometricStandard));
            MemoryStream outputStream = new MemoryStream();
            TextWriter tw = new StreamWriter(outputStream);
            serialized.Serialize(tw, ins);
            return outputStream.ToArray();
        }
        /// <summary>
        /// Builds one pure-tone, HL-weighted air-conduction audiogram; ear 1 means right and any
        /// other value means left. It returns null when there are no frequencies, which Serialize
        /// uses to omit that ear. frequencies and thresholds are read by the same index, so
        /// thresholds must be at least as long.
        /// </summary>
        private static HIMSAAudiometricStandardToneThresholdAudiogram GenerateAudiogram(int[] frequencies, int[] thresholds, int ear)
        {
            if (frequencies.Length == 0)
                return null;
            HIMSAAudiometricStandardToneThresholdAudiogram audiogram = new HIMSAAudiometricStandardToneThresholdAudiogram();
            // conditions
            audiogram.AudMeasurementConditions = new AudioMetricMeasurementConditions_Type
            {
                StimulusSignalType = AudioMetricMeasurementConditions_TypeStimulusSignalType.PureTone,
                StimulusSignalOutput = ear == 1 ? SignalOutput_Type.AirConductorRight : SignalOutput_Type.AirConductorLeft,
                StimulusdBWeighting = dBweighting_Type.HL
            };

            audiogram.TonePoints = new TonePoints_Type[frequencies.Length];
            for (int i = 0; i < frequencies.Length; i++)
            {
                // The frequency is written as its integer string, the form Import parses back with
                // int.Parse. Every point is marked Normal.
                audiogram.TonePoints[i] = new TonePoints_Type()
                {
                    StimulusFrequency = frequencies[i].ToString(),
                    StimulusLevel = thresholds[i],
                    TonePointStatus = PointStatus_Type.Normal
                };
            }

            return audiogram;
        }
    }
}
