/*
 * XML-serializable classes for reading and writing tone threshold audiograms. The root holds one
 * or more audiograms, and each audiogram holds its measurement conditions and a list of tone
 * points, each with a stimulus frequency and level. XmlSerializer maps each property to a child
 * element of the same name.
 */
namespace Valmetix.NoahDataFormat.Audiogram {
    using System.Xml.Serialization;

    // The NOAH audiogram (502) types that NoahAudioXmlSerializationService reads and writes.

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    [XmlRoot(Namespace="http://www.himsa.com/Measurement/Audiogram/502", IsNullable=false)]
    public partial class HIMSAAudiometricStandard {
        [XmlElement("ToneThresholdAudiogram")]
        public HIMSAAudiometricStandardToneThresholdAudiogram[] ToneThresholdAudiogram { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public partial class HIMSAAudiometricStandardToneThresholdAudiogram {
        public AudioMetricMeasurementConditions_Type AudMeasurementConditions { get; set; }
        /// <summary>
        /// Each array entry becomes its own TonePoints element directly under the audiogram, with
        /// no wrapping element.
        /// </summary>
        [XmlElement("TonePoints")]
        public TonePoints_Type[] TonePoints { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public partial class AudioMetricMeasurementConditions_Type {
        public AudioMetricMeasurementConditions_TypeStimulusSignalType StimulusSignalType { get; set; }
        public SignalOutput_Type StimulusSignalOutput { get; set; }
        public dBweighting_Type StimulusdBWeighting { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public partial class TonePoints_Type {
        /// <summary>
        /// The frequency is held as text but written and read as an XML integer, so it must be
        /// whole-number text such as "1000".
        /// </summary>
        [XmlElement(DataType="integer")]
        public string StimulusFrequency { get; set; }
        public decimal StimulusLevel { get; set; }
        public PointStatus_Type TonePointStatus { get; set; }
    }
}
