namespace Valmetix.Strings.Core {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Texts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valmetix.Strings.Core.Texts", typeof(Texts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audiograms.
        /// </summary>
        public static string Audiograms {
            get {
                return ResourceManager.GetString("Audiograms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment.
        /// </summary>
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date of birth.
        /// </summary>
        public static string DoB {
            get {
                return ResourceManager.GetString("DoB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ECV.
        /// </summary>
        public static string ECV {
            get {
                return ResourceManager.GetString("ECV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ear.
        /// </summary>
        public static string Ear {
            get {
                return ResourceManager.GetString("Ear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to diverse.
        /// </summary>
        public static string GenderD {
            get {
                return ResourceManager.GetString("GenderD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to female.
        /// </summary>
        public static string GenderF {
            get {
                return ResourceManager.GetString("GenderF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to male.
        /// </summary>
        public static string GenderM {
            get {
                return ResourceManager.GetString("GenderM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left ear.
        /// </summary>
        public static string LeftEar {
            get {
                return ResourceManager.GetString("LeftEar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to nanoAudio Audiogram Report.
        /// </summary>
        public static string nanoAudioReport {
            get {
                return ResourceManager.GetString("nanoAudioReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to nanoTymp Immittance Report.
        /// </summary>
        public static string nanoTympImmittanceReport {
            get {
                return ResourceManager.GetString("nanoTympImmittanceReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patient.
        /// </summary>
        public static string Patient {
            get {
                return ResourceManager.GetString("Patient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peak.
        /// </summary>
        public static string Peak {
            get {
                return ResourceManager.GetString("Peak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure.
        /// </summary>
        public static string Pressure {
            get {
                return ResourceManager.GetString("Pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe blocked.
        /// </summary>
        public static string ProbeStateBlocked {
            get {
                return ResourceManager.GetString("ProbeStateBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe open.
        /// </summary>
        public static string ProbeStateOpen {
            get {
                return ResourceManager.GetString("ProbeStateOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe unstable.
        /// </summary>
        public static string ProbeStateUnstable {
            get {
                return ResourceManager.GetString("ProbeStateUnstable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe tone.
        /// </summary>
        public static string ProbeTone {
            get {
                return ResourceManager.GetString("ProbeTone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reflexes.
        /// </summary>
        public static string Reflexes {
            get {
                return ResourceManager.GetString("Reflexes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report date.
        /// </summary>
        public static string ReportDate {
            get {
                return ResourceManager.GetString("ReportDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right ear.
        /// </summary>
        public static string RightEar {
            get {
                return ResourceManager.GetString("RightEar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tympanograms.
        /// </summary>
        public static string Tympanograms {
            get {
                return ResourceManager.GetString("Tympanograms", resourceCulture);
            }
        }
    }
}
