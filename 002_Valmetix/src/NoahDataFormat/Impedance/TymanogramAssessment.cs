namespace Valmetix.NoahDataFormat.Impedance {
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501", IsNullable=false)]
    public partial class AcousticImmittanceAssessment {
        
        private TympanogramTest_Type[] tympanogramTestField;
        
        private ReflexTest_Type[] reflexTestField;
        
        private EustachianTubeFunctionIntactEarDrumTest eustachianTubeFunctionIntactEarDrumTestField;
        
        private EustachianTubeFunctionPerforatedEarDrumTest eustachianTubeFunctionPerforatedEarDrumTestField;
        
        private AcousticImmittanceAssessmentSupplementaryData supplementaryDataField;
        
        private MeasurementNotes_Type notesField;
        
        private string versionField;
        
        private bool validatedByNOAHField;
        
        private bool validatedByNOAHFieldSpecified;
        
        private string convertedFromDataStandardField;
        
        public AcousticImmittanceAssessment() {
            this.versionField = "501";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TympanogramTest")]
        public TympanogramTest_Type[] TympanogramTest {
            get {
                return this.tympanogramTestField;
            }
            set {
                this.tympanogramTestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReflexTest")]
        public ReflexTest_Type[] ReflexTest {
            get {
                return this.reflexTestField;
            }
            set {
                this.reflexTestField = value;
            }
        }
        
        /// <remarks/>
        public EustachianTubeFunctionIntactEarDrumTest EustachianTubeFunctionIntactEarDrumTest {
            get {
                return this.eustachianTubeFunctionIntactEarDrumTestField;
            }
            set {
                this.eustachianTubeFunctionIntactEarDrumTestField = value;
            }
        }
        
        /// <remarks/>
        public EustachianTubeFunctionPerforatedEarDrumTest EustachianTubeFunctionPerforatedEarDrumTest {
            get {
                return this.eustachianTubeFunctionPerforatedEarDrumTestField;
            }
            set {
                this.eustachianTubeFunctionPerforatedEarDrumTestField = value;
            }
        }
        
        /// <remarks/>
        public AcousticImmittanceAssessmentSupplementaryData SupplementaryData {
            get {
                return this.supplementaryDataField;
            }
            set {
                this.supplementaryDataField = value;
            }
        }
        
        /// <remarks/>
        public MeasurementNotes_Type Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ValidatedByNOAH {
            get {
                return this.validatedByNOAHField;
            }
            set {
                this.validatedByNOAHField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidatedByNOAHSpecified {
            get {
                return this.validatedByNOAHFieldSpecified;
            }
            set {
                this.validatedByNOAHFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ConvertedFromDataStandard {
            get {
                return this.convertedFromDataStandardField;
            }
            set {
                this.convertedFromDataStandardField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class TympanogramTest_Type {
        
        private AdmittanceCurve_Type admittanceCurveField;
        
        private Admittance_Type maximumAdmittanceField;
        
        private Admittance_Type canalVolumeField;
        
        private Gradient_Type gradientField;
        
        private string pressureField;
        
        private string resonanceFrequencyField;
        
        private TympanogramResult_Type resultField;
        
        private bool resultFieldSpecified;
        
        private TympanogramMeasurementConditions_Type measurementConditionField;
        
        private StaticAdmittance_Type staticAdmittanceField;
        
        /// <remarks/>
        public AdmittanceCurve_Type AdmittanceCurve {
            get {
                return this.admittanceCurveField;
            }
            set {
                this.admittanceCurveField = value;
            }
        }
        
        /// <remarks/>
        public Admittance_Type MaximumAdmittance {
            get {
                return this.maximumAdmittanceField;
            }
            set {
                this.maximumAdmittanceField = value;
            }
        }
        
        /// <remarks/>
        public Admittance_Type CanalVolume {
            get {
                return this.canalVolumeField;
            }
            set {
                this.canalVolumeField = value;
            }
        }
        
        /// <remarks/>
        public Gradient_Type Gradient {
            get {
                return this.gradientField;
            }
            set {
                this.gradientField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Pressure {
            get {
                return this.pressureField;
            }
            set {
                this.pressureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ResonanceFrequency {
            get {
                return this.resonanceFrequencyField;
            }
            set {
                this.resonanceFrequencyField = value;
            }
        }
        
        /// <remarks/>
        public TympanogramResult_Type Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResultSpecified {
            get {
                return this.resultFieldSpecified;
            }
            set {
                this.resultFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TympanogramMeasurementConditions_Type MeasurementCondition {
            get {
                return this.measurementConditionField;
            }
            set {
                this.measurementConditionField = value;
            }
        }
        
        /// <remarks/>
        public StaticAdmittance_Type StaticAdmittance {
            get {
                return this.staticAdmittanceField;
            }
            set {
                this.staticAdmittanceField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AdmittanceCurve_TypeCalculated))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AdmittanceCurve_TypeMeasured))]
    public partial class AdmittanceCurve_Type {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Calculated", typeof(AdmittanceCurve_TypeCalculated))]
        [System.Xml.Serialization.XmlElementAttribute("Measured", typeof(AdmittanceCurve_TypeMeasured))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public partial class AdmittanceCurve_TypeCalculated {
        
        private AdmittanceValuePointCalculated_Type[] calculatedAdmittancePointsField;
        
        private AdmittanceUnitCalculated_Type calculatedAdmittanceUnitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Pt", IsNullable=false)]
        public AdmittanceValuePointCalculated_Type[] CalculatedAdmittancePoints {
            get {
                return this.calculatedAdmittancePointsField;
            }
            set {
                this.calculatedAdmittancePointsField = value;
            }
        }
        
        /// <remarks/>
        public AdmittanceUnitCalculated_Type CalculatedAdmittanceUnit {
            get {
                return this.calculatedAdmittanceUnitField;
            }
            set {
                this.calculatedAdmittanceUnitField = value;
            }
        }
    }
}
