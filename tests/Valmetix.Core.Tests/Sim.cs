using System;
using System.Collections.Generic;
using Dorvera.CommunicationLayer;
using Valmetix;

namespace Valmetix.Core.Tests
{
    /// <summary>Builds device reports for the tests: a 226 Hz admittance in ml at column 0.</summary>
    static class Sim
    {
        public static TympHIDReport Report(int pressure, double ml, uint tick = 0, bool stimOn = false)
        {
            var r = new TympHIDReport { pressure = pressure, tick = tick, reflex_on = stimOn, status = 79 };
            r.probetone_re[0] = (int)Math.Round(ml / coco.Scale[0]);
            return r;
        }

        /// <summary>A sweep from 200 to -200 daPa with a peak of peakMl above ECV at peakDaPa.</summary>
        public static Tympanogram Tymp(double ecv = 1.0, double peakMl = 0.7, int peakDaPa = 0, TympType type = TympType.TympL)
        {
            var t = new Tympanogram(type);
            t.setECV(Report(200, ecv));
            uint tick = 0;
            for (int p = 200; p >= -200; p -= 5)
                t.addPoint(Report(p, ecv + peakMl * Math.Exp(-Math.Pow((p - peakDaPa) / 50.0, 2)), tick += 20));
            t.status |= TympStateType.EcvValid;
            return t;
        }

        /// <summary>A reflex trace of 150 samples, stimulus on at 40..99, admittance dropping by drop.</summary>
        public static Tympanogram Reflex(double drop, int level = 90, int frequency = 1000, double recover = 1.0)
        {
            var t = new Tympanogram(TympType.ReflexL) { level = level, frequency = frequency, ECV = 1.0 };
            for (int i = 0; i < 150; i++)
            {
                bool on = i >= 40 && i < 100;
                double y = 1.0 - (on ? drop : (i >= 100 ? drop * (1 - recover) : 0)) + 0.001 * (i % 3);
                t.addPoint(Report(0, y, (uint)(i * 20), on));
            }
            return t;
        }
    }
}
