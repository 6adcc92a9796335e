namespace Valmetix
{
    /// <summary>
    /// A measurement protocol; stored with each session in SessionMetaData.
    /// </summary>
    public class ProtocolSettings
    {
        public int MaxPressure { get; set; } = 200;
        public int MinPressure { get; set; } = -200;
        public int PressureRate { get; set; } = 100;
        public bool ChildMode { get; set; }
        public int TympProbeTone { get; set; } = 226;
        public bool ReflexThresHi { get; set; }
    }

    /// <summary>
    /// Audiometer settings stored with a session in SessionMetaData.
    /// </summary>
    public class AudiometerSettings
    {
    }
}
