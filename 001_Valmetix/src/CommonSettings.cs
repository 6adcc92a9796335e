using System;
using System.IO;
using System.Xml.Serialization;

namespace Valmetix
{
    public class CommonSettings
    {
        #region constructors

        /// <summary>
        /// XmlSerializer requires this public parameterless constructor. It runs before
        /// deserialization, so elements absent from an older settings.xml keep these defaults
        /// instead of becoming null.
        /// </summary>
        public CommonSettings()
        {
            this.ReflexPolarity = 0;
            this.LanguageIdentifier = "English";
            // This fixed early date keeps the calibration reminder already overdue until a real
            // date is stored.
            this.LastCalibrationReminder = new DateTime(2000, 1, 1);
            this.UseLocalDataStorage = false;
            this.UseGDT = false;
            this.GDTMethodField = "AUDI00";
            this.GDTOutputFormat = "PDF";
            this.GDTExitAfterExport = true;
            this.GDTFileExchangePath = String.Empty;
            this.CustomerReportLogoPath = String.Empty;
            this.CustomerReportAddress = String.Empty;
            this.CustomerReportFooter = String.Empty;
            this.CustomerReportTitle = String.Empty;
            this.UIOption = "PATH";
            
        }

        #endregion constructors

        #region public properties
            public int ReflexPolarity { get; set; }

            public string LanguageIdentifier { get; set; }
            public DateTime LastCalibrationReminder { get; set; }
            public bool UseLocalDataStorage { get; set; } // user config: if true the measured and backed up patient data is saved in program-subfolder "settings" instead of "Valmetix/Utilities/" 
            public bool UseGDT { get; set; } // user config: if true the measurement values will be exported as GDT File after each measurement
            public bool GDTExitAfterExport { get; set; } // user config: if true the gdt export will also close the Valmetix
            public string GDTFileExchangePath { get; set; } // user config: common location which will be queried by the GDT program
            public string GDTMethodField { get; set; } // user config: defines the header of ouput file to open specific method page
            public string GDTOutputFormat { get; set; } // user config: defines the output format of the GDT measurement
            public string CustomerReportLogoPath { get; set; } // user config: defines logo file of the static part of the PDF results for 'Kunden Bericht/Pupillometrie'
            public string CustomerReportAddress { get; set; } // user config: defines address lines the static part of the PDF results for 'Kunden Bericht/Pupillometrie'
            public string CustomerReportFooter { get; set; } // user config: defines footer lines the static part of the PDF results for 'Kunden Bericht/Pupillometrie'
            public string CustomerReportTitle { get; set; } // user config: defines title of the static part of the PDF results for 'Kunden Bericht/Pupillometrie'
            public string UIOption { get; set; } // user config: defines if the measurement should be PATH or HEALTHY
        #endregion public properties

        #region public methods

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer( typeof( CommonSettings ) );
            // StreamWriter truncates the existing file, so an exception during Serialize can leave
            // settings.xml partial; Load then falls back to defaults.
            using ( StreamWriter writer = new StreamWriter( StorageHelper.GetFilePath( "settings.xml" ) ) )
            {
                serializer.Serialize( writer, this );
            }
        }

        /// <summary>
        /// This never returns null; the caller always gets either the stored values or a fresh
        /// default instance.
        /// </summary>
        public static CommonSettings Load()
        {
            CommonSettings settings;
            try
            {
                XmlSerializer serializer = new XmlSerializer( typeof( CommonSettings ) );
                using ( FileStream fs = new FileStream( StorageHelper.GetFilePath( "settings.xml" ), FileMode.Open ) )
                {
                    settings = (CommonSettings)serializer.Deserialize( fs );
                }
            }
            catch
            {
                // Any failure, whether a missing file, a locked file or malformed XML, silently
                // yields the defaults, so a broken settings.xml never blocks startup; it is
                // overwritten on the next Save.
                settings = new CommonSettings();
            }

            // XmlSerializer reads line breaks inside element text back as "\n" alone, so
            // multi-line address and footer text is widened to the platform newline here. On
            // Windows, "A\nB" becomes "A\r\nB". Text that already holds "\r\n" would gain a second
            // "\r".
            settings.CustomerReportAddress = settings.CustomerReportAddress.Replace("\n", Environment.NewLine);
            settings.CustomerReportFooter = settings.CustomerReportFooter.Replace("\n", Environment.NewLine);
            return settings;
        }
        #endregion public methods

    }
}
