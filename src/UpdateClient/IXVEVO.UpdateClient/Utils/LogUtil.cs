/*
 * Locates the HPUpdate data folder under local application data and appends timestamped lines to
 * HPUpdate.log there.
 */
using System;
using System.IO;

namespace IXVEVO.UpdateClient.Utils
{
    public static class LogUtil
    {
        public enum IndentType
        {
            None
        }

        /// <summary>
        /// DoNotVerify returns the path even when the folder does not exist, so writers create it
        /// first.
        /// </summary>
        internal static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "IXVEVO", "HPUpdate");

        public static bool IsDebug => Environment.GetEnvironmentVariable("HPUPDATE_DEBUG") == "1";

        public static void LogDebugMessage(string message, IndentType indentType)
        {
            Directory.CreateDirectory(DataFolder);
            // Writes a line whatever IsDebug says, formatted as local time "yyyy-MM-dd HH:mm:ss"
            // followed by the message.
            File.AppendAllText(Path.Combine(DataFolder, "HPUpdate.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
        }
    }
}
