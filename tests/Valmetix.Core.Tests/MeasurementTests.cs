/*
 * Checks the measurement logic on simulated and hand-built data: tympanogram peak finding and
 * reload, probe-tone settings, reflex detection, the reflex threshold table with its start-level
 * search, and TympHelper's classification and result texts. The tests build their input through
 * Sim or set ECV, peak, level and status fields directly, so each case depends only on the numbers
 * given.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Valmetix.Core.Tests
{
    public class TympanogramTests
    {
        [Fact]
        public void SweepFindsAndValidatesThePeak()
        {
            var t = Sim.Tymp(ecv: 1.0, peakMl: 0.7, peakDaPa: 0);
            Assert.Equal(1.0, t.ECV, 3);
            Assert.Equal(0, t.PeakdaPa);
            // Peakml is stored as an absolute value: a 0.7 ml peak above a 1.0 ml ECV gives 1.7.
            Assert.Equal(1.7, t.Peakml, 3);
            Assert.True(t.isStatusSet(TympStateType.PeakValid));
            Assert.Equal(t.TracedaPa.Count, t.TraceY.Count);
            // After the sweep, the current pressure sits at -200 daPa, the low end of the
            // -200...200 range.
            Assert.Equal(-200, t.currentPressure);
        }

        [Fact]
        public void PeakBelowTheMarginIsNotValid()
        {
            var t = Sim.Tymp(peakMl: 0.1);
            // A 0.1 ml peak is below the validity margin, and a tympanogram with an invalid peak
            // is classed as B.
            Assert.False(t.isStatusSet(TympStateType.PeakValid));
            Assert.Equal("B", TympHelper.GetTympType(t));
        }

        [Fact]
        public void ReloadedTracesRebuildPeakAndRange()
        {
            var stored = Sim.Tymp(peakDaPa: -50);
            var t = new Tympanogram(TympType.TympR) { ECV = stored.ECV };
            // Every pressure sample is shifted by 12 daPa while G and B stay unchanged.
            t.TracedaPa.AddRange(stored.TracedaPa.Select(p => p + 12));
            t.TraceG.AddRange(stored.TraceG);
            t.TraceB.AddRange(stored.TraceB);
            t.calculateReloadedTraces();
            Assert.Equal(stored.TraceY, t.TraceY);
            // Rebuilding recomputes TraceY from G and B and moves the peak with the shift, -50 +
            // 12 = -38, while the pressure range stays -200 to 200.
            Assert.Equal(-38, t.PeakdaPa);
            Assert.Equal(200, t.settings.pressureMax);
            Assert.Equal(-200, t.settings.pressureMin);
        }

        [Fact]
        public void ProtocolSettingsPickTheProbeToneColumn()
        {
            var t = new Tympanogram(TympType.TympL, new ProtocolSettings { TympProbeTone = 1000, ReflexThresHi = true });
            // For a tympanogram, a 1000 Hz probe tone selects column 3 and ReflexThresHi sets a
            // 0.03 reflex threshold; a reflex recording with the same tone uses column 0.
            Assert.Equal(3, t.mfidx);
            Assert.Equal(0.03, t.settings.reflex_thres);
            Assert.Equal(0, new Tympanogram(TympType.ReflexL, new ProtocolSettings { TympProbeTone = 1000 }).mfidx);
        }
    }

    public class ReflexTests
    {
        [Fact]
        public void DetectsADropThatRecovers()
        {
            var r = Sim.Reflex(0.05);
            Assert.True(r.detectReflex());
            Assert.True(r.isStatusSet(TympStateType.ReflexDetected));
            // The simulated 0.05 drop is detected and measured as a deflection between 0.04 and
            // 0.06.
            Assert.InRange(r.deflection, 0.04, 0.06);
        }

        [Theory]
        [InlineData(0.01, 1.0)]   // below the threshold
        [InlineData(0.05, 0.0)]   // no recovery after the stimulus
        public void RejectsSmallOrUnrecoveredResponses(double drop, double recover)
        {
            var r = Sim.Reflex(drop, recover: recover);
            Assert.False(r.detectReflex());
            Assert.False(r.isStatusSet(TympStateType.ReflexDetected));
        }

        [Fact]
        public void RejectsATraceTooShortForTheWindows()
        {
            var r = new Tympanogram(TympType.ReflexL);
            // Sixty samples, with the stimulus on after index 40, are too few for the windows that
            // detection uses.
            for (int i = 0; i < 60; i++) r.addPoint(Sim.Report(0, 1.0, (uint)i, i > 40));
            Assert.False(r.detectReflex());
        }

        /// <summary>
        /// Builds a reflex result that carries only a level and the detected flag, for the
        /// threshold-table tests.
        /// </summary>
        static Tympanogram Result(int level, bool detected)
        {
            var t = new Tympanogram(TympType.ReflexL) { level = level };
            t.setStatus(TympStateType.ReflexDetected, detected);
            return t;
        }

        [Fact]
        public void ThresholdTableKeepsTheLowestDetectedLevel()
        {
            var row = new ReflexTableRow(1);
            var changed = new List<string>();
            row.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            row.UpdateThreshold(2, Result(95, false));
            Assert.Equal("95 (NR)", row.freq2);
            row.UpdateThreshold(2, Result(100, true));
            var best = Result(90, true);
            row.UpdateThreshold(2, best);
            row.UpdateThreshold(2, Result(105, false));
            // An undetected 95 shows as "95 (NR)"; detected results at 100 and then 90 leave the
            // lower 90, and a later undetected 105 does not replace it.
            Assert.Equal("90", row.FormattedGetter(2));
            // GetTrace returns the very result object that set the threshold.
            Assert.Same(best, row.GetTrace(2));
            Assert.Equal("--", row.freq0);
            // A column never filled and an unknown column both read "--".
            Assert.Equal("--", row.FormattedGetter(99));
            // Column 2 raises its change notifications under the name freq2.
            Assert.Equal("freq2", changed.Last());
            Assert.Equal("Right", row.earText);
        }

        [Fact]
        public void RedoThresholdReplaysOnlyTheGivenList()
        {
            var row = new ReflexTableRow();
            row.UpdateThreshold(0, Result(80, true));
            row.RedoThreshold(0, new List<Tympanogram> { Result(100, false), Result(105, false) });
            // RedoThreshold drops the earlier detected 80 and replays only the two undetected
            // results, so the last one, 105, is shown as no response.
            Assert.Equal("105 (NR)", row.freq0);
            row.Clear();
            Assert.Null(row.GetTrace(0));
        }

        [Fact]
        public void StartLevelStepsUpUntilStopOrDetection()
        {
            var row = new ReflexTableRow();
            Assert.True(row.DetermineStartLevel(0, 70, 100, 5, out int level));
            // With no results yet, the search starts at the start level of 70.
            Assert.Equal(70, level);
            row.UpdateThreshold(0, Result(98, false));
            Assert.True(row.DetermineStartLevel(0, 70, 100, 5, out level));
            // After an undetected 98, the next step, 98 + 5 = 103, is past the stop level of 100,
            // so the level is capped at 100.
            Assert.Equal(100, level);
            row.UpdateThreshold(0, Result(100, false));
            // An undetected result already at the stop level ends the search.
            Assert.False(row.DetermineStartLevel(0, 70, 100, 5, out level));
            row.UpdateThreshold(1, Result(85, true));
            Assert.False(row.DetermineStartLevel(1, 70, 100, 5, out level));
            // A detected result also ends the search, and level then reads the start level, 70.
            Assert.Equal(70, level);
        }
    }

    public class TympHelperTests
    {
        [Theory]
        [InlineData(1.0, 0.7, 0, "A")]
        [InlineData(1.0, 0.25, 0, "As")]
        [InlineData(1.0, 2.5, 0, "Ad")]
        [InlineData(1.0, 0.7, -150, "C")]
        [InlineData(1.0, 0.7, 100, "")]
        [InlineData(0.2, 0.7, 0, "ECV?")]
        public void ClassifiesByEcvPeakPressureAndCompliance(double ecv, double peak, int peakDaPa, string expected)
        {
            // Peakml is set to ECV plus the peak height, as sweeps store it, and both validity
            // flags are set directly, so only the numbers decide the type.
            var t = new Tympanogram(TympType.TympL) { ECV = ecv, Peakml = ecv + peak, PeakdaPa = peakDaPa };
            t.status = TympStateType.EcvValid | TympStateType.PeakValid;
            Assert.Equal(expected, TympHelper.GetTympType(t));
        }

        [Fact]
        public void OtherProbeTonesAndInvalidEcvGiveNoType()
        {
            var t = Sim.Tymp();
            t.settings.tone_freq = 1000;
            // A 1000 Hz probe tone gives no type, and the ECV text is given in mmho instead of ml.
            Assert.Equal(string.Empty, TympHelper.GetTympType(t));
            Assert.Equal("1.0 mmho", TympHelper.GetEcvText(t));
            t.status &= ~TympStateType.EcvValid;
            // Clearing EcvValid blanks both the type and the ECV text.
            Assert.Equal(string.Empty, TympHelper.GetTympType(t));
            Assert.Equal(string.Empty, TympHelper.GetEcvText(t));
            Assert.Equal(string.Empty, TympHelper.GetProbetoneText(null));
        }

        [Fact]
        public void ResultTexts()
        {
            var t = Sim.Tymp();
            Assert.Equal("1.0 ml", TympHelper.GetEcvText(t));
            Assert.Equal("0.70 ml / 0 daPa  -  A", TympHelper.GetPeakText(t));
            Assert.Equal("226 Hz", TympHelper.GetProbetoneText(t));
            Assert.Equal("-200...200 daPa at 100 daPa/s", TympHelper.GetPressureText(t));
            t.settings.daPa_per_sec = 32000;
            // This rate is written as "afap" rather than as a number.
            Assert.Equal("-200...200 daPa afap", TympHelper.GetPressureText(t));
            t.status &= ~TympStateType.PeakValid;
            // An invalid peak is still shown, but in parentheses.
            Assert.StartsWith("(0.70 ml / 0 daPa)", TympHelper.GetPeakText(t));
        }
    }
}
