namespace Valmetix.NoahDataFormat.Impedance {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum Ear_Type {
        
        /// <remarks/>
        Right,
        
        /// <remarks/>
        Left,
        
        /// <remarks/>
        Binaural,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum RecordingMode_Type {

        /// <remarks/>
        Compensated,

        /// <remarks/>
        NonCompensated,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501")]
    public enum FrequencyOther_Type {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Other ")]
        Other,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Admittance/501", IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        /// <remarks/>
        DecayBasicResult,
        
        /// <remarks/>
        DecayPercent,
        
        /// <remarks/>
        LatencyTime,
        
        /// <remarks/>
        ReflexDetected,
    }
}
