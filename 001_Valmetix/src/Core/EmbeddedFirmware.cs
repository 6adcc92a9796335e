using System;
using System.Reflection;

namespace Valmetix.Core
{
    /// <summary>
    /// Provides Access to the embedded Firmware-.bin-File
    /// </summary>
    internal class EmbeddedFirmware
    {
        /// <summary>
        /// Returns null when no firmware resource matches the mode. A single Read call is assumed
        /// to fill the whole buffer.
        /// </summary>
        public static byte[] GetFirmware()
        {
            //find the right file
            string res = FindResourceName();
            if (string.IsNullOrWhiteSpace(res)) return null;
            var assembly = Assembly.GetExecutingAssembly();
            var dStream = assembly.GetManifestResourceStream(res);
            byte[] fwdata = new byte[dStream.Length];
            dStream.Read(fwdata, 0, fwdata.Length);
            dStream.Dispose();
            return fwdata;
        }

        /// <summary>
        /// Takes the number after the last underscore, before the extension, so
        /// "x_firmware_tymp_123.bin" gives 123; if no number can be parsed, it returns 0.
        /// </summary>
        public static int Build
        {
            get
            {
                //find the right file
                string res = FindResourceName();
                if (string.IsNullOrWhiteSpace(res)) return 0;
                //remove .bin file extension
                var verStr = res.Remove(res.LastIndexOf('.'));
                //read build nr
                verStr = verStr.Substring(res.LastIndexOf('_') + 1);
                //parse and return int
                int build = 0;
                int.TryParse(verStr, out build);
                return build;
            }
        }

        /// <summary>
        /// Returns the first resource whose name contains "firmware" and the mode, ignoring case,
        /// or an empty string when none does.
        /// </summary>
        private static string FindResourceName()
        {
            //check which files we have and find the one that matches our ApplicationMode
            string mode = Global.ApplicationMode == ApplicationMode.nanoAudio ? "audio" : "tymp";
            var assembly = Assembly.GetExecutingAssembly();
            foreach (var r in assembly.GetManifestResourceNames())
            {
                var l = r.ToLower();
                if (l.Contains("firmware") && l.Contains(mode))
                {
                    return r;
                }

            }
            return string.Empty;
        }
    }
}
