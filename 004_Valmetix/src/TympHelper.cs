/*
 * Turns a Tympanogram's results into display strings and a classification label. Each text method
 * first requires a non-null record flagged EcvValid and otherwise yields empty text. The 226 Hz
 * probe tone is treated specially: only there are values shown in ml, the peak reduced by ECV, and
 * a type assigned. GetPeakText appends the label from GetTympType, which classifies through
 * IsWithinRange against the norm constants.
 */
using System;

namespace Valmetix
{
    public static class TympHelper
    {
        /// <summary>
        /// Normal ranges used by GetTympType: ECV and compensated peak in ml, peak pressure in
        /// daPa; both ends are inclusive.
        /// </summary>
        public const double TYMP_ECV_NORM_MIN = 0.4;
        public const double TYMP_ECV_NORM_MAX = 2.0;
        public const double TYMP_NORM_DAPA_MIN = -100;
        public const double TYMP_NORM_DAPA_MAX = 50;
        public const double TYMP_NORM_ML_MIN = 0.3;
        public const double TYMP_NORM_ML_MAX = 2.0;

        public static string GetEcvText(Tympanogram testInformation)
        {
            if (testInformation?.isStatusSet(TympStateType.EcvValid) != true)
            {
                return string.Empty;
            }

            // Any probe tone other than 226 Hz is labelled mmho.
            string units = testInformation.settings.tone_freq == 226 ? "ml" : "mmho";
            return $"{testInformation.ECV:0.0} {units}";
        }

        public static string GetPeakText(Tympanogram testInformation)
        {
            var typeStr = GetTympType(testInformation);
            if (testInformation?.isStatusSet(TympStateType.EcvValid) != true)
            {
                return typeStr;
            }

            // At 226 Hz the peak is shown relative to ECV, elsewhere as measured; Peakml 1.45, ECV
            // 0.95 and PeakdaPa -20 give "0.50 ml / -20 daPa  -  A".
            var ecv_comp = testInformation.settings.tone_freq == 226 ? testInformation.ECV : 0;
            var units = testInformation.settings.tone_freq == 226 ? "ml" : "mmho";

            var ret = $"{(testInformation.Peakml - ecv_comp).ToString("f2")} {units}" + $" / {testInformation.PeakdaPa} daPa";
            // An unconfirmed peak is still shown, but wrapped in parentheses.
            if (!testInformation.isStatusSet(TympStateType.PeakValid))
            {
                ret = $"({ret})";
            }

            if (!string.IsNullOrWhiteSpace(typeStr))
            {
                ret += $"  -  {typeStr}";
            }

            return ret;
        }

        public static string GetProbetoneText(Tympanogram testInformation)
        {
            if (testInformation?.isStatusSet(TympStateType.EcvValid) != true)
            {
                return string.Empty;
            }


            return $"{testInformation.settings.tone_freq} Hz";
        }

        public static string GetPressureText(Tympanogram testInformation)
        {
            if (testInformation?.isStatusSet(TympStateType.EcvValid) != true)
            {
                return string.Empty;
            }

            // A rate of exactly 32000 selects the wording without a rate, and string.Format then
            // ignores the third argument.
            string fmt = testInformation.settings.daPa_per_sec == 32000 ? "{0}...{1} daPa afap" : "{0}...{1} daPa at {2} daPa/s";
            return $"{string.Format(fmt, testInformation.settings.pressureMin, testInformation.settings.pressureMax, testInformation.settings.daPa_per_sec)}";
        }

        /// <summary>
        /// Returns -1 below, 1 above and 0 inside the inclusive range; digits other than -1 rounds
        /// first, so an ECV of 0.36 at one digit becomes 0.4 and counts as inside.
        /// </summary>
        public static int IsWithinRange(double rangeLowEnd, double rangeHighEnd, double value, int digits = -1)
        {
            double val = value;
            if (digits != -1)
            {
                val = Math.Round(value, digits);
            }

            if (val > rangeHighEnd)
                return 1;
            else if (val < rangeLowEnd)
                return -1;

            return 0;
        }

        public static string GetTympType(Tympanogram testInformation)
        {
            string tympType = string.Empty;

            // No label unless ECV is valid and the tone is 226 Hz.
            if (testInformation?.isStatusSet(TympStateType.EcvValid) != true || testInformation.settings.tone_freq != 226)
            {
                return tympType;
            }

            // ECV is gated first; outside 0.4–2.0 the label is "ECV?" whatever the peak.
            if (IsWithinRange(TYMP_ECV_NORM_MIN, TYMP_ECV_NORM_MAX, testInformation.ECV, 1) == 0)
            {
                if (testInformation.isStatusSet(TympStateType.PeakValid))
                {
                    // Peak pressure below -100 gives C and above 50 gives no label; inside, the
                    // compensated peak rounded to two digits picks As, A or Ad.
                    switch (IsWithinRange(TYMP_NORM_DAPA_MIN, TYMP_NORM_DAPA_MAX, testInformation.PeakdaPa))
                    {
                        case 0:
                            switch (IsWithinRange(TYMP_NORM_ML_MIN, TYMP_NORM_ML_MAX, testInformation.Peakml - testInformation.ECV, 2))
                            {
                                case 0:
                                    tympType = "A";
                                    break;
                                case -1:
                                    tympType = "As";
                                    break;
                                case 1:
                                    tympType = "Ad";
                                    break;
                            }
                            break;
                        case -1:
                            tympType = "C";
                            break;
                        default:
                            tympType = string.Empty;
                            break;
                    }
                }
                else
                {
                    // ECV is normal but no peak was confirmed.
                    tympType = "B";
                }
            }
            else
            {
                tympType = "ECV?";
            }

            return tympType;
        }
    }
}
