using System;
using System.IO;

namespace Valmetix
{
    public static class StorageHelper
    {
        /// <summary>
        /// The program's data folder in the user's application data, created when missing.
        /// </summary>
        private static string GetDataFolder(string subfolder = "")
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Valmetix", subfolder);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string GetFilePath(string name)
        {
            return Path.Combine(GetDataFolder(), name);
        }

        public static string GetReportFilePath(string name)
        {
            return Path.Combine(GetDataFolder("Reports"), name);
        }

        /// <summary>
        /// The software name after the application mode and its version; with fullVersion the
        /// build number is added, e.g. "nanoTymp 1.0.0" instead of "nanoTymp 1.0".
        /// </summary>
        public static string GetSoftwareNameVersion(bool fullVersion)
        {
            var version = typeof(StorageHelper).Assembly.GetName().Version;
            return $"{Global.ApplicationMode} {version.ToString(fullVersion ? 3 : 2)}";
        }
    }
}
