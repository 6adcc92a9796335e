namespace Valmetix.NoahDataFormat.Audiogram {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum AudioMetricMeasurementConditions_TypeStimulusSignalType {
        
        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoSignalApplied,
        
        /// <remarks/>
        PureTone,
        
        /// <remarks/>
        Warble,
        
        /// <remarks/>
        NarrowBandNoise,
        
        /// <remarks/>
        SpeechNoise,
        
        /// <remarks/>
        WhiteNoise,
        
        /// <remarks/>
        PinkNoise,
        
        /// <remarks/>
        AuxiliarySignal,
        
        /// <remarks/>
        Microphone,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum AudioMetricMeasurementConditions_TypeStimulusPresentationType {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoPresentationType,
        
        /// <remarks/>
        Continuous,
        
        /// <remarks/>
        PulsedPresentation,
        
        /// <remarks/>
        Alternating,
        
        /// <remarks/>
        AmplitudeModulated,
        
        /// <remarks/>
        StepwiseFrequencyModulated,
        
        /// <remarks/>
        Impulse,
        
        /// <remarks/>
        SiSiSignal,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum Transducer_Type {
        
        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoTransducerType,
        
        /// <remarks/>
        TDH39,
        
        /// <remarks/>
        HDA200,
        
        /// <remarks/>
        EARTONE3A,
        
        /// <remarks/>
        DT48,
        
        /// <remarks/>
        TDH49,
        
        /// <remarks/>
        B71,
        
        /// <remarks/>
        B72,
        
        /// <remarks/>
        Beoton,
        
        /// <remarks/>
        Holmberg,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
        
        /// <remarks/>
        EARTONE5A,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Eartone3A-ABR")]
        Eartone3AABR,
        
        /// <remarks/>
        TDH50,
        
        /// <remarks/>
        IP30,
        
        /// <remarks/>
        DD45,
        
        /// <remarks/>
        B81,
        
        /// <remarks/>
        DD65,
        
        /// <remarks/>
        Holmco_PD81,
        
        /// <remarks/>
        Holmco_PD95,
        
        /// <remarks/>
        HDA280,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum TransducerCalibrationStandard_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoTransducerCalibrationStandard,
        
        /// <remarks/>
        ISO389,
        
        /// <remarks/>
        ISO389_FFEQ,
        
        /// <remarks/>
        ISO7566,
        
        /// <remarks/>
        ISO7566_FFEQ,
        
        /// <remarks/>
        ISO8798,
        
        /// <remarks/>
        ISO8798_FFEQ,
        
        /// <remarks/>
        ISO226,
        
        /// <remarks/>
        ISO226_FFEQ,
        
        /// <remarks/>
        ANSIS36,
        
        /// <remarks/>
        ANSIS36_FFEQ,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum SignalOutput_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoSignalOutput,
        
        /// <remarks/>
        AirConductorLeft,
        
        /// <remarks/>
        AirConductorRight,
        
        /// <remarks/>
        AirConductorBinaural,
        
        /// <remarks/>
        BoneConductorLeft,
        
        /// <remarks/>
        BoneConductorRight,
        
        /// <remarks/>
        BoneConductorBinaural,
        
        /// <remarks/>
        FreeFieldLeft,
        
        /// <remarks/>
        FreeFieldRight,
        
        /// <remarks/>
        FreeFieldBinaural,
        
        /// <remarks/>
        InsertPhoneLeft,
        
        /// <remarks/>
        InsertPhoneRight,
        
        /// <remarks/>
        InsertPhoneBinaural,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum FrequenciesUsedForToneAverage_TypeLeftEar1 {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("125")]
        Item125,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("250")]
        Item250,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("500")]
        Item500,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("750")]
        Item750,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1000")]
        Item1000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1500")]
        Item1500,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2000")]
        Item2000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3000")]
        Item3000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4000")]
        Item4000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("6000")]
        Item6000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("8000")]
        Item8000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("12000")]
        Item12000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("16000")]
        Item16000,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum dBweighting_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NodBWeighting,
        
        /// <remarks/>
        HL,
        
        /// <remarks/>
        SPL,
        
        /// <remarks/>
        ABS,
        
        /// <remarks/>
        CSL,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum PointStatus_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        Normal,
        
        /// <remarks/>
        AlwaysResponse,
        
        /// <remarks/>
        NoResponse,
        
        /// <remarks/>
        NotMeasurable,
        
        /// <remarks/>
        DidNotTest,
        
        /// <remarks/>
        CouldNotTest,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum SpeechThreshold_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NotUsed,
        
        /// <remarks/>
        SRT,
        
        /// <remarks/>
        SDT,
        
        /// <remarks/>
        SAT,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum AudioMetricMeasurementConditions_TypeStimulusExposureType {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PartialExposureThirdOctaveBand ")]
        PartialExposureThirdOctaveBand,
        
        /// <remarks/>
        FullExposureBroadBand,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum HearingInstrumentCondition_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoCondition,
        
        /// <remarks/>
        UnAided,
        
        /// <remarks/>
        Aided1,
        
        /// <remarks/>
        Aided2,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum AidedSolutions_Type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("None ")]
        None,
        
        /// <remarks/>
        EarOccluded,
        
        /// <remarks/>
        AcousticHearingAid,
        
        /// <remarks/>
        BoneConductionHearingAid,
        
        /// <remarks/>
        BoneAnchoredHearingAid,
        
        /// <remarks/>
        CochlearImplant,
        
        /// <remarks/>
        ElectroacousticStimulation,
        
        /// <remarks/>
        MiddleEarImplant,
        
        /// <remarks/>
        AuditoryBrainstemImplant,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum EstimatedResultBy_Type {

        /// <remarks/>
        ASSR,

        /// <remarks/>
        ABR,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum WeberPointStatus_Type {

        /// <remarks/>
        Right,

        /// <remarks/>
        Left,
        
        /// <remarks/>
        Center,
        
        /// <remarks/>
        NoResponse,
        
        /// <remarks/>
        NotAudible,
        
        /// <remarks/>
        AudibleButCantTellWhichSide,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram/502")]
    public enum AuxiliaryParameter_Type {

        /// <remarks/>
        Unknown,

        /// <remarks/>
        NoAuxiliaryParameter,
        
        /// <remarks/>
        MonoSyllabicWords,
        
        /// <remarks/>
        MultiSyllabicWords,
        
        /// <remarks/>
        DichoticWords,
        
        /// <remarks/>
        Freiburger,
        
        /// <remarks/>
        Reim,
        
        /// <remarks/>
        Numerals,
        
        /// <remarks/>
        SpondaicWords,
        
        /// <remarks/>
        ConversationalSpeech,
        
        /// <remarks/>
        PhoneticallyBalanced,
        
        /// <remarks/>
        SentenceMaterial,
        
        /// <remarks/>
        BodyParts,
        
        /// <remarks/>
        User1,
        
        /// <remarks/>
        User2,
        
        /// <remarks/>
        User3,
    }
}
