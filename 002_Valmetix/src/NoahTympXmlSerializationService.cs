/*
 * Converts tympanogram and acoustic reflex measurements between Tympanogram objects and the
 * AcousticImmittanceAssessment XML model. Import deserializes the bytes and fills one tympanogram
 * from the first TympanogramTest and one reflex Tympanogram per ReflexTest, all tagged left or
 * right by the caller. ConvertToNoah builds the object graph from an optional tympanogram and an
 * array of reflex lists. Serialize calls ConvertToNoah and writes the result as XML bytes, passing
 * on its null. Export and Import share conventions: reflex Y values are stored as deltas from ECV,
 * a broadband-noise reflex is carried as frequency 32000, and stimOnMarkerTick encodes the
 * stimulus-on flag inside each point's Time.
 */
using Valmetix.DataStructures;
using Valmetix.Strings;
using Valmetix.NoahDataFormat.Impedance;

#region System
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dorvera.CommunicationLayer;

#endregion

namespace Valmetix
{
    /// <summary>
    /// Class for managing Serialization/Deserialization of tympanogram data in NOAH format
    /// </summary>
	public class NoahTympXmlSerializationService 
    {
        /// <summary>
        /// Seconds added to a reflex point's Time on export when the stimulus was on at that point.
        /// It lies below the millisecond resolution of Time, so Import can tell it apart.
        /// </summary>
        public static decimal stimOnMarkerTick = (decimal)0.0004;

        public static Tympanogram Import(byte[] data, SessionMetaData metaData, bool isLeft, out List<Tympanogram> reflexes)
        {
            // reflexes stays null unless the file has at least one ReflexTest, so callers must
            // handle a null list as well as a null tympanogram.
            reflexes = null;
            if (data == null)
            {
                return null;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(AcousticImmittanceAssessment));
            MemoryStream compare = new MemoryStream(data);
            object nObject = serializer.Deserialize(compare);

            AcousticImmittanceAssessment noah = nObject as AcousticImmittanceAssessment;

            Tympanogram tympRes = null;

            if (noah.TympanogramTest != null && noah.TympanogramTest.Count() > 0)
            {
                // The side comes from isLeft, not from anything in the file, and the tympanogram
                // is created as soon as a TympanogramTest exists, even if its contents are later
                // rejected.
                tympRes = (isLeft) ? new Tympanogram(TympType.TympL, metaData.settings) : new Tympanogram(TympType.TympR, metaData.settings);

                // Only the first TympanogramTest is read. The null-conditional access plus the as
                // casts yield null for a missing element and also for the other choice variants, a
                // measured canal volume or a calculated curve.
                Admittance_TypeCalculated canalvolume = noah.TympanogramTest[0].CanalVolume?.Item as Admittance_TypeCalculated;
                AdmittanceCurve_TypeMeasured admCurve = noah.TympanogramTest[0].AdmittanceCurve?.Item as AdmittanceCurve_TypeMeasured;

                // Trace, ECV and the EcvValid flag are set only when both the measured
                // curve and the calculated canal volume are present. Otherwise an empty
                // tympanogram is returned.
                if (admCurve != null && canalvolume != null)
                {
                    tympRes.ECV = (double)canalvolume.AdmittanceValueCalculated.Y;

                    tympRes.status |= TympStateType.EcvValid;

                    foreach (AdmittanceValuePointMeasured_Type admPoint in admCurve.MeasuredAdmittancePoints)
                    {
                        int pressure = 0;

                        // When parsing fails, TryParse leaves pressure at 0, so an unreadable
                        // sample is still added at 0 daPa and the three trace lists stay the same
                        // length.
                        int.TryParse(admPoint.Pressure, out pressure);

                        tympRes.TracedaPa.Add(pressure);
                        tympRes.TraceG.Add((double)admPoint.G);
                        tympRes.TraceB.Add((double)admPoint.B);
                    }

                    // Called only after TracedaPa, TraceG and TraceB are fully loaded from the
                    // file.
                    tympRes.calculateReloadedTraces();

                    AdmittanceValueCalculated_Type staticAdmittance = noah.TympanogramTest[0].StaticAdmittance?.StaticAdmittanceValue?.Item as AdmittanceValueCalculated_Type;

                    int peakdaPa;

                    // Peak values are copied only when the pressure parses and a calculated static
                    // admittance exists; otherwise Peakml and PeakdaPa keep whatever the
                    // Tympanogram constructor set.
                    if (int.TryParse(noah.TympanogramTest[0].Pressure, out peakdaPa) && staticAdmittance != null)
                    {
                        tympRes.Peakml = (double)staticAdmittance.Y;
                        tympRes.PeakdaPa = peakdaPa;
                    }

                    int toneFreq;

                    // The probe frequency is accepted only when it is held as a string item that
                    // parses, and it then overwrites tone_freq on the tympanogram's settings.
                    if (int.TryParse(noah.TympanogramTest[0].MeasurementCondition?.ProbeFrequency?.Item as string, out toneFreq))
                    {
                        tympRes.settings.tone_freq = toneFreq;
                    }
                }
            }

            if (noah.ReflexTest != null && noah.ReflexTest.Count() > 0)
            {
                reflexes = new List<Tympanogram>();
                foreach (ReflexTest_Type reflexTest in noah.ReflexTest)
                {
                    // Each ReflexTest becomes its own Tympanogram, tagged with the same side as
                    // the tympanogram.
                    Tympanogram reflexRes = (isLeft) ? new Tympanogram(TympType.ReflexL, metaData.settings) : new Tympanogram(TympType.ReflexR, metaData.settings);

                    var canalvolumeR = reflexTest.AdmittanceMeasurementCondition.CanalVolume?.Item as Admittance_TypeCalculated;
                    // ECV is rounded to three decimals; a missing or non-calculated canal volume
                    // falls back to 1.0.
                    reflexRes.ECV = canalvolumeR != null ? (double)Math.Round(canalvolumeR.AdmittanceValueCalculated.Y, 3) : 1.0;

                    // On a failed parse, TryParse writes 0 into frequency. A broadband-noise
                    // signal then replaces it with 32000, the value GetReflexSignalType and
                    // ConvertToNoah use for broadband noise; any other signal type keeps 0.
                    if (!int.TryParse(reflexTest.AdmittanceMeasurementCondition.Frequency, out reflexRes.frequency))
                    {
                        if (reflexTest.AdmittanceMeasurementCondition.SignalType == SignalType_Type.BroadBandNoise)
                            reflexRes.frequency = 32000;
                    }
                    // The level is used only when the item is a decimal, and the int cast drops
                    // any fraction; otherwise level keeps its prior value.
                    decimal? peakPressure = reflexTest.AdmittanceMeasurementCondition.SignalLevel.Item as decimal?;

                    if (peakPressure.HasValue)
                        reflexRes.level = (int)peakPressure.Value;

                    // Times in the file are already relative to the start of the curve, so the
                    // initial tick is 0.
                    reflexRes.tick_initial = 0;

                    ReflexCurve_TypeNumericDelta reflexCurveN = reflexTest.ReflexCurve.Item as ReflexCurve_TypeNumericDelta;

                    if (reflexCurveN != null)
                    {
                        bool onPointPresent = false;
                        foreach (ReflexValuePointCalculated_Type calcReflex in reflexCurveN.NumericDeltaYPoints)
                        {
                            // Adds ECV back to the stored delta, reversing the subtraction made on
                            // export.
                            reflexRes.TraceY.Add((double)calcReflex.NumericDeltaY + reflexRes.ECV);
                            // Seconds become millisecond ticks. For example, a Time of 1.2344
                            // gives 1234.4, which rounds to tick 1234, so the marker does not
                            // shift the tick.
                            UInt32 tickMeasured = (UInt32)Math.Round(1000 * calcReflex.Time);
                            reflexRes.TraceTick.Add(tickMeasured);
                            // try to retreive if stim is on or off
                            bool isStimOn = calcReflex.Time - Math.Round(calcReflex.Time, 3) > (decimal)0.9 * stimOnMarkerTick;
                            onPointPresent |= isStimOn;
                            reflexRes.TraceIsStimOn.Add(isStimOn);
                        }

                        // If no point carried the marker, indices 39 through 99 are marked on,
                        // capped by the trace length. For example, 80 points mark indices 39 to
                        // 79.
                        if (!onPointPresent)
                        {
                            for (int i = 39; i < Math.Min(100, reflexRes.TraceIsStimOn.Count); i++)
                                reflexRes.TraceIsStimOn[i] = true;
                        }
                    }

                    reflexRes.detectReflex();
                    // Status is cleared after detectReflex, so ReflexDetected ends up set only from
                    // the file's own result.
                    reflexRes.status = 0;

                    // ReflexDetected is set only when the result choice is the ReflexDetected
                    // element and its boolean item is true; a false value or any other choice
                    // leaves status at 0.
                    if (reflexTest.ResultOfReflexTest.ItemElementName == ItemChoiceType.ReflexDetected)
                    {
                        bool? result = reflexTest.ResultOfReflexTest.Item as bool?;
                        if (result == true)
                        {
                            reflexRes.status |= TympStateType.ReflexDetected;
                        }
                    }

                    reflexes.Add(reflexRes);
                }
            }

            return tympRes;
        }

        public static AcousticImmittanceAssessment ConvertToNoah(Tympanogram tympData, List<Tympanogram>[] reflexData, HIDReportConfig instrumentData = null)
        {
            // Holds at most one tympanogram, and only one that carries EcvValid.
            List<Tympanogram> tympanograms = new List<Tympanogram>();
            // A tympanogram is exported only if it carries the EcvValid flag. A null
            // tympanogram counts as absent.
            if (tympData?.isStatusSet(TympStateType.EcvValid) ?? false)
                tympanograms.Add(tympData);

            List<Tympanogram> ipsiReflexes = new List<Tympanogram>();

            // Flattens the array of reflex lists in order, skipping null lists; the result is
            // named ipsi because every reflex is exported with ipsilateral output.
            if (reflexData != null)
            {
                foreach (var reflexes in reflexData)
                {
                    if (reflexes != null)
                        ipsiReflexes.AddRange(reflexes);
                }
            }
            

            AcousticImmittanceAssessment res = new AcousticImmittanceAssessment();

            #region tymps

            // The array has length 0 or 1, matching the tympanogram list.
            res.TympanogramTest = new TympanogramTest_Type[tympanograms.Count];

            for (int i = 0; i < tympanograms.Count; i++)
            {
                res.TympanogramTest[i] = new TympanogramTest_Type();

                // Admittance values use YTYMP_Unit for probe tones above 226 Hz and MilliLiter
                // otherwise, while the canal volume is always written in MilliLiter.
                var tympUnit = (tympanograms[i].settings.tone_freq > 226) ? Unit_Type.YTYMP_Unit : Unit_Type.MilliLiter;

                res.TympanogramTest[i].CanalVolume = new Admittance_Type()
                {
                    Item = new Admittance_TypeCalculated()
                    {
                        AdmittanceValueCalculated = new AdmittanceValueCalculated_Type()
                        {
                            Y = (decimal)tympanograms[i].ECV,
                        },
                        CalculatedAdmittanceUnit = new AdmittanceUnitCalculated_Type()
                        {
                            YUnit = Unit_Type.MilliLiter,
                        }
                    },
                };

                res.TympanogramTest[i].Pressure = tympanograms[i].PeakdaPa.ToString();

                res.TympanogramTest[i].StaticAdmittance = new StaticAdmittance_Type()
                {
                    StaticAdmittanceValue = new AdmittanceValue_Type()
                    {
                        Item = new AdmittanceValueCalculated_Type()
                        {
                            Y = (decimal)tympanograms[i].Peakml,
                        }
                    },
                    StaticAdmittanceUnit = new AdmittanceUnit_Type()
                    {
                        Item = new AdmittanceUnitCalculated_Type()
                        {
                            YUnit = tympUnit,
                        }
                    }
                };

                // The maximum admittance point is the trace sample whose pressure is nearest to
                // PeakdaPa, which a file's peak pressure need not match exactly.
                int peakIndex = tympanograms[i].TracedaPa.IndexOf(tympanograms[i].TracedaPa.OrderBy(p => Math.Abs(p - tympanograms[i].PeakdaPa)).First());

                // peakIndex, found just above, indexes TraceB and TraceG, and First needs at least
                // one trace sample. Ties go to the earlier sample: for TracedaPa {-20, -10, 0, 10}
                // and PeakdaPa -5, the values -10 and 0 both lie 5 away, and -10 comes first,
                // giving index 1.
                res.TympanogramTest[i].MaximumAdmittance = new Admittance_Type()
                {
                    Item = new Admittance_TypeMeasured()
                    {
                        AdmittancePointMeasured = new AdmittanceValueMeasured_Type()
                        {
                            B = (decimal)tympanograms[i].TraceB[peakIndex],
                            G = (decimal)tympanograms[i].TraceG[peakIndex],
                        },
                        AdmittanceUnitMeasured = new AdmittanceUnitMeasured_Type()
                        {
                            BUnit = tympUnit,
                            GUnit = tympUnit,
                        }
                    }
                };

                // The gradient is written only when the TwValid flag is set, with TympTw in daPa.
                if (tympanograms[i].isStatusSet(TympStateType.TwValid))
                {
                    res.TympanogramTest[i].Gradient = new Gradient_Type()
                    {
                        GradientValue = new AdmittanceValue_Type()
                        {
                            Item = new AdmittanceValueCalculated_Type()
                            {
                                Y = (decimal)tympanograms[i].TympTw,
                            },
                        },
                        GradientUnit = new AdmittanceUnit_Type()
                        {
                            Item = new AdmittanceUnitCalculated_Type()
                            {
                                YUnit = Unit_Type.DekaPascal,
                            },
                        },
                    };
                }

                string tympType = TympHelper.GetTympType(tympanograms[i]);
                // Result is emitted only for a non-empty type at a 226 Hz probe. Otherwise the
                // enum set by the switch is left out of the XML.
                res.TympanogramTest[i].ResultSpecified = !string.IsNullOrEmpty(tympType) && tympanograms[i].settings.tone_freq == 226;

                // Maps the helper's type strings to the schema enum; an unmatched string leaves
                // Result unchanged.
                switch (tympType)
                {
                    case "A":
                        res.TympanogramTest[i].Result = TympanogramResult_Type.A;
                        break;
                    case "As":
                        res.TympanogramTest[i].Result = TympanogramResult_Type.AS;
                        break;
                    case "Ad":
                        res.TympanogramTest[i].Result = TympanogramResult_Type.AD;
                        break;
                    case "B":
                        res.TympanogramTest[i].Result = TympanogramResult_Type.B;
                        break;
                    case "C":
                        res.TympanogramTest[i].Result = TympanogramResult_Type.C;
                        break;
                    default:
                        break;
                }

                // A sweep speed of 32000 is written as 600; any other value is written as it is.
                res.TympanogramTest[i].MeasurementCondition = new TympanogramMeasurementConditions_Type()
                {
                    SweepSpeed = tympanograms[i].settings.daPa_per_sec == 32000 ? (600).ToString() : tympanograms[i].settings.daPa_per_sec.ToString(),
                    RecordMode = RecordingMode_Type.NonCompensated,
                    ProbeFrequency = new TympanogramMeasurementConditions_TypeProbeFrequency()
                    {
                        Item = tympanograms[i].settings.tone_freq.ToString(),
                    },
                };

                // One curve point per pressure sample, with TracedaPa, TraceB and TraceG read at
                // the same index, so TraceB and TraceG must be at least as long as TracedaPa.
                AdmittanceValuePointMeasured_Type[] curvePoints = new AdmittanceValuePointMeasured_Type[tympanograms[i].TracedaPa.Count];

                for (int j = 0; j < tympanograms[i].TracedaPa.Count; j++)
                {
                    curvePoints[j] = new AdmittanceValuePointMeasured_Type()
                    {
                        B = (decimal)tympanograms[i].TraceB[j],
                        G = (decimal)tympanograms[i].TraceG[j],
                        Pressure = tympanograms[i].TracedaPa[j].ToString(),
                    };
                }

                res.TympanogramTest[i].AdmittanceCurve = new AdmittanceCurve_Type()
                {
                    Item = new AdmittanceCurve_TypeMeasured()
                    {
                        MeasuredAdmittanceUnit = new AdmittanceUnitMeasured_Type()
                        {
                            BUnit = tympUnit,
                            GUnit = tympUnit,
                        },
                        MeasuredAdmittancePoints = curvePoints,
                    }
                };
            }

            #endregion

            #region reflexes

            // The array is sized for every reflex, but reflexes with an empty trace are skipped
            // below without advancing indexReflex, so their slots remain null at the end of the
            // array.
            int nbReflexes = ipsiReflexes.Count();

            res.ReflexTest = new ReflexTest_Type[nbReflexes];

            int indexReflex = 0;

            foreach (Tympanogram reflex in ipsiReflexes)
            {
                int nbReflexPoints = reflex.TraceY.Count();

                if (nbReflexPoints == 0)
                    continue;

                decimal time;
                time = 0;

                ReflexValuePointCalculated_Type[] reflexPoints = new ReflexValuePointCalculated_Type[nbReflexPoints];

                for (int i = 0; i < nbReflexPoints; i++)
                {
                    // Ticks are taken relative to tick_initial; Import reads them back with
                    // tick_initial set to 0.
                    var ticks = reflex.TraceTick[i] - reflex.tick_initial;
                    // convert to seconds
                    time = (decimal)Math.Round(ticks / 1000.0, 3);
                    // Stimulus-on points are shifted by stimOnMarkerTick. For example, 1.234 s
                    // becomes 1.2344 s.
                    if (reflex.TraceIsStimOn[i])
                        time += stimOnMarkerTick;


                    // Stores Y as a delta from ECV, which Import adds back to rebuild TraceY.
                    reflexPoints[i] = new ReflexValuePointCalculated_Type()
                    {
                        NumericDeltaYSpecified = true,
                        NumericDeltaY = (decimal)(reflex.TraceY[i] - reflex.ECV),
                        Time = time,
                    };

                }

                // The boolean ReflexDetected choice is the form Import checks for, and a 32000
                // frequency is written as no Frequency plus a broadband-noise signal type, which
                // Import maps back to 32000.
                res.ReflexTest[indexReflex] = new ReflexTest_Type()
                {
                    ReflexCurve = new ReflexCurve_Type()
                    {
                        Item = new ReflexCurve_TypeNumericDelta()
                        {
                            NumericDeltaYPoints = reflexPoints,
                            CalculatedAdmittanceUnit = new AdmittanceUnitCalculated_Type()
                            {
                                YUnit = Unit_Type.MilliLiter,
                            }
                        }
                    },
                    ResultOfReflexTest = new ResultOfReflexTest_Type()
                    {
                        ItemElementName = ItemChoiceType.ReflexDetected,
                        Item = reflex.isStatusSet(TympStateType.ReflexDetected),
                    },
                    AdmittanceMeasurementCondition = new AdmittanceMeasurementCondition_Type()
                    {
                        SignalLevel = new SignalLevel_Type()
                        {
                            Item = (decimal)reflex.level,
                        },
                        SignalOutput = SignalOutput_Type.Ipsilateral,
                        Frequency = reflex.frequency == 32000 ? null : reflex.frequency.ToString(),
                        SignalType = GetReflexSignalType(reflex.frequency),
                        Pressure = reflex.currentPressure.ToString(),
                        TestType = ReflexTestType_Type.Reflex,
                        ProbeFrequency = (226).ToString(),
                        CanalVolume = new Admittance_Type()
                        {
                            Item = new Admittance_TypeCalculated()
                            {
                                AdmittanceValueCalculated = new AdmittanceValueCalculated_Type()
                                {
                                    Y = (decimal)Math.Round(reflex.ECV, 3) + (decimal)reflex.deflection / 10000,
                                },
                                CalculatedAdmittanceUnit = new AdmittanceUnitCalculated_Type()
                                {
                                    YUnit= Unit_Type.MilliLiter,
                                },
                            }
                        },
                    },
                };
                // Advanced only for reflexes actually written, so the written entries stay packed
                // at the front of the array.
                indexReflex++;
            }
            #endregion

            #region notes
            // Instrument notes are added only when configuration data is supplied; the make and
            // model are a fixed string, and the calibration date is always marked as specified.
            if (instrumentData != null)
            {
                res.Notes = new MeasurementNotes_Type
                {
                    TympanometerMakeModel = "nanoTymp",
                    TympanometerSerialNumber = instrumentData.serial.ToString(),
                    TympanometerLastCalibration = instrumentData.lastcaldate,
                    TympanometerLastCalibrationSpecified = true,
                    IsDeafSpecified = false,
                };
            }
            #endregion

            // failed or no tymps were taken
            if ((tympanograms.Count() + ipsiReflexes.Count()) == 0)
                return null;

            // Also reached when only empty-trace reflexes were collected, in which case ReflexTest
            // holds only null slots.
            return res;
        }

        public static byte[] Serialize(Tympanogram tympData, List<Tympanogram>[] reflexData, HIDReportConfig instrumentData = null)
        {
            // A null result from ConvertToNoah, meaning nothing to export, is passed straight back
            // without writing any XML.
            var ins = ConvertToNoah(tympData, reflexData, instrumentData);

            if (ins == null)
                return null;
            
            XmlSerializer serialized = new XmlSerializer(typeof(AcousticImmittanceAssessment));
            MemoryStream outputStream = new MemoryStream();
            TextWriter tw = new StreamWriter(outputStream);
            serialized.Serialize(tw, ins);
            return outputStream.ToArray();

        }

        /// <summary>
        /// Only 32000 maps to broadband noise; every other frequency, including 0, is reported as a
        /// pure tone.
        /// </summary>
        private static SignalType_Type GetReflexSignalType(int frequency)
        {
            switch (frequency)
            {
                case 32000:
                    return SignalType_Type.BroadBandNoise;
            }
            return SignalType_Type.PureTone;
        }
    }
}
