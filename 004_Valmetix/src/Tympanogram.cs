/*
 * Records one tympanometry or reflex measurement and derives admittance traces and results from
 * it. addPoint appends each report's pressure, tick, stimulus state and probe-tone components at
 * the selected frequency index, lets calculateTraces convert new samples into magnitude,
 * susceptance and conductance, then tracks the peak. The status flags are shared by peak tracking,
 * detectReflex and the TympHelper text methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Dorvera.CommunicationLayer;
using System.Globalization;

namespace Valmetix
{
    public enum TympType
    {
        /// <summary>
        /// Bit 0x01 marks the right ear and bit 0x02 a reflex measurement, so ReflexR is 3.
        /// </summary>
        TympL = 0x00,
        TympR = TympL | 0x01,
        ReflexL = 0x02,
        ReflexR = ReflexL | 0x01
    }

    public struct Params
    {
        public int pressureMin, pressureMax, daPa_per_sec;
        public int tone_freq;
        public bool childmode;
        public double reflex_thres;
    }

    /// <summary>
    /// isAnyStatusSet(ProbeState) is true if any of its four bits is set; isStatusSet(ProbeState)
    /// needs all four.
    /// </summary>
    [Flags]
    public enum TympStateType
    {
        None = 0x00,
        EcvValid = 0x01,
        PeakValid = 0x02,
        PressureReversal = 0x04,
        Aborted = 0x08,
        TwValid = 0x10,
        Leaky = 0x1000,
        Unstable = 0x2000,
        Blocked = 0x4000,
        Open = 0x8000,
        ReflexDetected = 0x10000,
        ProbeState = Leaky | Unstable | Blocked | Open,
    }

    public class Tympanogram
    {
        public static int ReflexOnsetTick = 800;
        public static int ReflexEndTick = 3000;
        public static int ReflexOnTicks = 1200 + 80;

        /// <summary>
        /// Sample counts used by detectReflex; being static, a change affects every instance.
        /// </summary>
        public static int OnsetDelay = 5;
        public static int OnsetBlank = 30;
        public static int OffsetBlank = 15;

        public static double StabilityRangeReflex = 0.02;
        public static double StabilityRange = 0.3;

        public static double VolumeOpenLimit = 7.0;
        public static double VolumeBlockedLimit = 0.2;

        public TympType tymp_type;
        public Params settings;

        public TympStateType status = TympStateType.None;
        public uint tick_initial;

        public int goodframes;
        public double ECV;
        public int PeakdaPa;
        public int currentPressure = 0;
        public double Peakml;
        public double TympTw;
        public int level;
        public int frequency;
        public double deflection = 0;

        public List<bool> TraceIsStimOn = new List<bool>();
        public List<int> TracedaPa = new List<int>();
        public List<int> TraceRe = new List<int>();
        public List<int> TraceIm = new List<int>();
        public List<uint> TraceTick = new List<uint>();
        public List<double> TraceY = new List<double>();
        public List<double> TraceB = new List<double>();
        public List<double> TraceG = new List<double>();

        public int mfidx = 0;
        List<int> tympFrequencies = new List<int> { 226, 678, 800, 1000 };

        private int peak_lifetime = 0;

        public Tympanogram(TympType tymp_Type = TympType.TympL, ProtocolSettings protocolSettings = null)
        {
            // Without protocol settings the defaults are -200…200 daPa at 100 daPa/s and 226 Hz.
            settings.pressureMax = protocolSettings?.MaxPressure ?? 200;
            settings.pressureMin = protocolSettings?.MinPressure ?? -200;
            settings.daPa_per_sec = protocolSettings?.PressureRate ?? 100;
            settings.childmode = protocolSettings?.ChildMode ?? false;

            settings.tone_freq = protocolSettings?.TympProbeTone ?? 226;
            settings.reflex_thres = 0.02;
            if (protocolSettings?.ReflexThresHi ?? false)
                settings.reflex_thres = 0.03;

            tymp_type = tymp_Type;
            mfidx = 0;
            // 1000 Hz gives index 3; a tone not in the list gives -1, clamped to 0. Reflex
            // measurements always use index 0.
            if (tymp_type == TympType.TympL || tymp_type == TympType.TympR)
                mfidx = Math.Max(0, tympFrequencies.IndexOf(settings.tone_freq));
        }

        public void addPoint(TympHIDReport dataset)
        {
            TraceIsStimOn.Add(dataset.reflex_on);
            TraceTick.Add(dataset.tick);
            TracedaPa.Add(dataset.pressure);
            TraceRe.Add(dataset.probetone_re[mfidx]);
            TraceIm.Add(dataset.probetone_im[mfidx]);
            // Must precede the peak step, since TraceY.Last() reads the value calculateTraces just
            // appended.
            calculateTraces();

            currentPressure = dataset.pressure;
            tymp_track_peak(TraceY.Last(), currentPressure);
        }

        public void setECV(TympHIDReport dataset)
        {
            // tymp_track_peak adds ECV to its confirmation limit, so its value at that time
            // decides whether a peak is confirmed.
            ECV = coco.calcAdmittance(dataset.probetone_re[mfidx], dataset.probetone_im[mfidx], mfidx).Magnitude;
        }

        public void calculateTraces()
        {
            // Derived lists longer than the raw ones are rebuilt from the start; otherwise only
            // new samples are converted.
            if (TraceY.Count > TraceRe.Count)
            {
                TraceY.Clear();
                TraceB.Clear();
                TraceG.Clear();
            }

            while (TraceY.Count < TraceRe.Count)
            {
                var Y = coco.calcAdmittance(TraceRe[TraceY.Count], TraceIm[TraceY.Count], mfidx);
                TraceY.Add(Y.Magnitude);
                TraceB.Add(Y.Imaginary);
                TraceG.Add(Y.Real);
            }
        }

        public void calculateReloadedTraces()
        {
            // Rebuilds magnitudes from stored conductance and susceptance and reruns peak
            // tracking; TracedaPa needs at least as many entries.
            int i = Math.Min(TraceB.Count(), TraceG.Count());
            for (int c = 0; c < i; c++)
            {
                var ml = new Complex(TraceG[c], TraceB[c]).Magnitude;
                TraceY.Add(ml);
                tymp_track_peak(ml, TracedaPa[c]);
            }

            // Rounds to the nearest 50 daPa: 187 becomes 200, and 225 gives 4.5, rounded to even
            // 4, so 200. Throws if TracedaPa is empty.
            settings.pressureMax = (int)Math.Round(TracedaPa.Max() / 50.0) * 50;
            settings.pressureMin = (int)Math.Round(TracedaPa.Min() / 50.0) * 50;
        }

        private void tymp_track_peak(double admittance, int pressure)
        {
            // Peakml starts at 0, so the first positive admittance becomes the peak; each new
            // maximum clears PeakValid and TwValid.
            if (admittance > Peakml)
            {
                peak_lifetime = 0;
                status &= ~(TympStateType.PeakValid | TympStateType.TwValid);
                Peakml = admittance;
                PeakdaPa = pressure;
                TympTw = 0;
            }
            else
            {
                peak_lifetime++;
                // Confirmation needs the peak above ECV plus 0.15·tone/226 (1.15 for ECV 1.0 at
                // 226 Hz) and either more than 20 later samples or over 25 daPa from the peak.
                double limit = (0.15 * settings.tone_freq / 226);
                limit += ECV;
                bool validate = peak_lifetime > 20;
                validate = validate || Math.Abs(pressure - PeakdaPa) > 25;
                if (Peakml > limit && validate)
                {
                    status |= TympStateType.PeakValid;
                }
            }
        }

        public bool isAnyStatusSet(TympStateType bit)
        {
            return (status & bit) > 0;
        }

        public bool isStatusSet(TympStateType bit)
        {
            return (status & bit) == bit;
        }

        public void setStatus(TympStateType bit, bool val)
        {
            if (val) status |= bit;
            else status &= ~bit;
        }

        public bool detectReflex()
        {
            int onsetfrom = 0, onsetend = 0;
            // If the stimulus never starts or never stops, onsetend stays 0 and the check below
            // returns false.
            for (int i = 0; i < TraceIsStimOn.Count(); i++)
            {
                if (TraceIsStimOn[i])
                {
                    onsetfrom = i;
                    break;
                }
            }
            for (int i = onsetfrom; i < TraceIsStimOn.Count(); i++)
            {
                if (!TraceIsStimOn[i])
                {
                    onsetend = i;
                    break;
                }
            }
            onsetfrom += OnsetDelay;
            var onset_tx = onsetfrom + OnsetBlank;
            var off_rx = onsetend + OffsetBlank;

            if (TraceY.Count <= off_rx || onset_tx >= onsetend)
                return false;

            // Drift is the mean of five samples ending one before the last, minus ECV, clamped to
            // ±0.1 and spread linearly: with 100 samples, sample i drops by i·0.001. TraceY is
            // changed in place, so each call corrects it again.
            int correct = 5;
            var end = TraceY.GetRange(TraceY.Count() - correct - 1, correct);
            double drift = end.Average() - ECV;

            if (Math.Abs(drift) > 0.1)
            {
                drift = 0.1 * Math.Sign(drift);
            }
            drift /= TraceY.Count;

            for (int i = 0; i < TraceY.Count; i++)
            {
                TraceY[i] = TraceY[i] - i * drift;
            }

            var range1 = TraceY.GetRange(0, onsetfrom);
            var range2 = TraceY.GetRange(onset_tx, onsetend - onset_tx);
            var range3 = TraceY.GetRange(off_rx, TraceY.Count() - off_rx);

            // Negated means make a fall in admittance a positive deflection, which is stored even
            // when rejected.
            var mean1 = -range1.Average();
            var stddev1 = range1.StdDev();
            var mean2 = -range2.Average();
            var stddev2 = range2.StdDev();
            var mean3 = -range3.Average();
            var stddev3 = range3.StdDev();

            deflection = mean2 - mean1;

            // Baseline 1.00, stimulus 0.96 and recovery 0.99 give deflection 0.04, above 0.02, and
            // recovery 0.03, above 0.7·0.04 = 0.028.
            if ((mean2 - mean1) < settings.reflex_thres)
            {
                return false;
            }

            if ((mean2 - mean3) < 0.7 * (mean2 - mean1))
            {
                return false;
            }

            // The deflection must exceed the stimulus-window spread plus half the other two
            // spreads.
            if ((mean2 - mean1) < stddev2 + (stddev1 + stddev3) * 0.5)
            {
                return false;
            }

            status |= TympStateType.ReflexDetected;

            return true;
        }

        // NOT USED
        private void consolize(List<double> list, string name)
        {
            Console.Write(name + " = [");
            foreach (double d in list)
                Console.Write(d.ToString(CultureInfo.CreateSpecificCulture("en-NZ")) + " ");
            Console.WriteLine("];");
        }
    }
}
