// STAND-IN for the device's USB driver layer (Dorvera.CommunicationLayer): the report types
// and the admittance conversion that the core and PumpCheck use. No real device is involved.
using System;
using System.Numerics;

namespace Dorvera.CommunicationLayer
{
    /// <summary>One measurement report: four probe-tone columns (226, 678, 800, 1000 Hz).</summary>
    public class TympHIDReport
    {
        public uint tick;
        public int pressure;
        public int status;
        public bool reflex_on;
        public int[] probetone_re = new int[4];
        public int[] probetone_im = new int[4];
    }

    public enum LicensedFeatures : uint
    {
        UF1kHz = 0x01,
    }

    /// <summary>The device's configuration report.</summary>
    public class HIDReportConfig
    {
        public uint serial;
        public int build;
        public short p_scale, i_scale, d_scale;
        public int gain;
        public uint licenses;
        public DateTime lastcaldate;

        public bool IsLicenseSet(uint feature)
        {
            return (licenses & feature) == feature;
        }
    }

    /// <summary>Conversion of raw probe-tone values.</summary>
    public static class coco
    {
        /// <summary>Raw units per column: ml at 226 Hz, mmho at the higher tones.</summary>
        public static readonly double[] Scale = { 0.001, 0.002, 0.002, 0.004 };

        public static Complex calcAdmittance(int re, int im, int column)
        {
            return new Complex(re * Scale[column], im * Scale[column]);
        }
    }
}
