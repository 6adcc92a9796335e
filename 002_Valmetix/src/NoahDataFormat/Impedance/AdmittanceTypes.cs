/*
 * XML-serializable classes for admittance measurements: reflex tests with their curve, result and
 * stimulus conditions, and the value, unit and condition types that tympanogram data is built
 * from. Where one property can hold several element kinds, it is typed object and carries one
 * XmlElement per kind. The serializer picks the element name from the value's runtime type on
 * write, and the type from the element name on read. Whole-number values such as frequencies and
 * pressures are strings marked with the XML integer data type.
 */
namespace Valmetix.NoahDataFormat.Impedance {
    using System.Xml.Serialization;

    // The NOAH admittance (501) types that TympanogramTest_Type, AcousticImmittanceAssessment and
    // NoahTympXmlSerializationService use, with the members they read and write.

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class ReflexTest_Type {
        /// <summary>
        /// A reflex test groups three parts: the measured delta curve over time, the test's
        /// outcome, and the stimulus and probe conditions it ran under.
        /// </summary>
        public ReflexCurve_Type ReflexCurve { get; set; }
        public ResultOfReflexTest_Type ResultOfReflexTest { get; set; }
        public AdmittanceMeasurementCondition_Type AdmittanceMeasurementCondition { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class ReflexCurve_Type {
        /// <summary>
        /// Only the NumericDelta element is mapped, so a read Item holds a
        /// ReflexCurve_TypeNumericDelta.
        /// </summary>
        [XmlElement("NumericDelta", typeof(ReflexCurve_TypeNumericDelta))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class ReflexCurve_TypeNumericDelta {
        /// <summary>
        /// The points are written inside a NumericDeltaYPoints element with one Pt element per
        /// point; IsNullable=false means null entries are not written as nil elements.
        /// </summary>
        [XmlArrayItem("Pt", IsNullable=false)]
        public ReflexValuePointCalculated_Type[] NumericDeltaYPoints { get; set; }
        public AdmittanceUnitCalculated_Type CalculatedAdmittanceUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class ReflexValuePointCalculated_Type {
        public decimal NumericDeltaY { get; set; }
        /// <summary>
        /// XmlSerializer writes NumericDeltaY only when this is true, and sets it to true when the
        /// element is read, so a point built in code must set it or its delta value is dropped.
        /// </summary>
        [XmlIgnore]
        public bool NumericDeltaYSpecified { get; set; }
        public decimal Time { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class ResultOfReflexTest_Type {
        /// <summary>
        /// DecayBasicResult and ReflexDetected are both bool, so the runtime type can't tell them
        /// apart; ItemElementName picks the element name instead, e.g. a bool true with
        /// ItemElementName naming ReflexDetected is written as a ReflexDetected element.
        /// </summary>
        [XmlElement("DecayBasicResult", typeof(bool))]
        [XmlElement("DecayPercent", typeof(decimal))]
        [XmlElement("LatencyTime", typeof(decimal))]
        [XmlElement("ReflexDetected", typeof(bool))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }
        /// <summary>
        /// Not written as an element itself; on write it has to name an element that fits Item's
        /// type, and on read it is set from the element that was found.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceMeasurementCondition_Type {
        public SignalLevel_Type SignalLevel { get; set; }
        public SignalOutput_Type SignalOutput { get; set; }
        /// <summary>
        /// Frequency, Pressure and ProbeFrequency are text written as XML integers, so they must
        /// hold whole-number text such as "1000" or "-50".
        /// </summary>
        [XmlElement(DataType="integer")]
        public string Frequency { get; set; }
        public SignalType_Type SignalType { get; set; }
        [XmlElement(DataType="integer")]
        public string Pressure { get; set; }
        public ReflexTestType_Type TestType { get; set; }
        [XmlElement(DataType="integer")]
        public string ProbeFrequency { get; set; }
        /// <summary>
        /// Canal volume reuses Admittance_Type, so it holds either a calculated or a measured
        /// value.
        /// </summary>
        public Admittance_Type CanalVolume { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class SignalLevel_Type {
        /// <summary>
        /// Level is the only mapped kind, so a read Item holds a decimal.
        /// </summary>
        [XmlElement("Level", typeof(decimal))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum SignalOutput_Type { Ipsilateral, Contralateral }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum SignalType_Type { PureTone, BroadBandNoise }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum ReflexTestType_Type { Reflex }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum Unit_Type { MilliLiter, YTYMP_Unit, DekaPascal }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum TympanogramResult_Type { A, AS, AD, B, C }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class Admittance_Type {
        /// <summary>
        /// Item is either an Admittance_TypeCalculated, written as a Calculated element, or an
        /// Admittance_TypeMeasured, written as Measured; its runtime type decides which.
        /// </summary>
        [XmlElement("Calculated", typeof(Admittance_TypeCalculated))]
        [XmlElement("Measured", typeof(Admittance_TypeMeasured))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class Admittance_TypeCalculated {
        public AdmittanceValueCalculated_Type AdmittanceValueCalculated { get; set; }
        public AdmittanceUnitCalculated_Type CalculatedAdmittanceUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class Admittance_TypeMeasured {
        /// <summary>
        /// A measured admittance gives B and G components, and their units come from
        /// AdmittanceUnitMeasured_Type, one unit for each.
        /// </summary>
        public AdmittanceValueMeasured_Type AdmittancePointMeasured { get; set; }
        public AdmittanceUnitMeasured_Type AdmittanceUnitMeasured { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceCurve_TypeMeasured {
        /// <summary>
        /// The measured curve's points go inside a MeasuredAdmittancePoints element with one Pt per
        /// point, each holding B, G and its pressure.
        /// </summary>
        [XmlArrayItem("Pt", IsNullable=false)]
        public AdmittanceValuePointMeasured_Type[] MeasuredAdmittancePoints { get; set; }
        public AdmittanceUnitMeasured_Type MeasuredAdmittanceUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceValueCalculated_Type {
        public decimal Y { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceValueMeasured_Type {
        public decimal B { get; set; }
        public decimal G { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceValuePointCalculated_Type : AdmittanceValueCalculated_Type {
        /// <summary>
        /// A calculated curve point is a Y value plus its pressure as integer text; the measured
        /// point below adds the same pressure to B and G.
        /// </summary>
        [XmlElement(DataType="integer")]
        public string Pressure { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceValuePointMeasured_Type : AdmittanceValueMeasured_Type {
        [XmlElement(DataType="integer")]
        public string Pressure { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceUnitCalculated_Type {
        /// <summary>
        /// The unit is written as the member name of Unit_Type, e.g. "MilliLiter".
        /// </summary>
        public Unit_Type YUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceUnitMeasured_Type {
        public Unit_Type BUnit { get; set; }
        public Unit_Type GUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceValue_Type {
        /// <summary>
        /// Unlike Admittance_Type, this choice holds the bare value types:
        /// AdmittanceValueCalculated_Type as Calculated, or AdmittanceValueMeasured_Type as
        /// Measured.
        /// </summary>
        [XmlElement("Calculated", typeof(AdmittanceValueCalculated_Type))]
        [XmlElement("Measured", typeof(AdmittanceValueMeasured_Type))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceUnit_Type {
        [XmlElement("Calculated", typeof(AdmittanceUnitCalculated_Type))]
        [XmlElement("Measured", typeof(AdmittanceUnitMeasured_Type))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class Gradient_Type {
        /// <summary>
        /// A gradient and a static admittance each pair one value choice with one unit choice.
        /// </summary>
        public AdmittanceValue_Type GradientValue { get; set; }
        public AdmittanceUnit_Type GradientUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class StaticAdmittance_Type {
        public AdmittanceValue_Type StaticAdmittanceValue { get; set; }
        public AdmittanceUnit_Type StaticAdmittanceUnit { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class TympanogramMeasurementConditions_Type {
        [XmlElement(DataType="integer")]
        public string SweepSpeed { get; set; }
        public RecordingMode_Type RecordMode { get; set; }
        public TympanogramMeasurementConditions_TypeProbeFrequency ProbeFrequency { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class TympanogramMeasurementConditions_TypeProbeFrequency {
        /// <summary>
        /// The probe frequency is either a Frequency element with integer text, held as a string,
        /// or an Other element of FrequencyOther_Type; a string Item is written as Frequency.
        /// </summary>
        [XmlElement("Frequency", typeof(string), DataType="integer")]
        [XmlElement("Other", typeof(FrequencyOther_Type))]
        public object Item { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class MeasurementNotes_Type {
        public string TympanometerMakeModel { get; set; }
        public string TympanometerSerialNumber { get; set; }
        /// <summary>
        /// Written as an XML date, so only the date part of the DateTime is kept.
        /// </summary>
        [XmlElement(DataType="date")]
        public System.DateTime TympanometerLastCalibration { get; set; }
        /// <summary>
        /// The calibration date is written only when this is true; when it is false, the DateTime
        /// value is ignored on write.
        /// </summary>
        [XmlIgnore]
        public bool TympanometerLastCalibrationSpecified { get; set; }
        public bool IsDeaf { get; set; }
        /// <summary>
        /// The same rule applies to IsDeaf: false is written only when IsDeafSpecified is true, so
        /// an unset flag and an explicit false stay distinct.
        /// </summary>
        [XmlIgnore]
        public bool IsDeafSpecified { get; set; }
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class EustachianTubeFunctionIntactEarDrumTest {
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class EustachianTubeFunctionPerforatedEarDrumTest {
    }

    /// <remarks/>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AcousticImmittanceAssessmentSupplementaryData {
    }
}
