/*
 * Turns command-line arguments into an update controller and keeps a text file of "args=value"
 * lines in LogUtil's data folder, one line per argument set.
 */
using IXVEVO.UpdateClient.Utils;
using System.IO;
using System.Linq;

namespace IXVEVO.UpdateClient.Controllers
{
    public static class ControllerFactory
    {
        private static string ArgsKeyFile => Path.Combine(LogUtil.DataFolder, "ArgsKey.txt");

        public static IController Create(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return null;
            }
            // The first argument is the program and the rest are joined with single spaces, e.g.
            // {"/bin/sh", "x.sh", "3"} gives "x.sh 3".
            return new UpdateController(args[0], string.Join(" ", args.Skip(1)));
        }

        public static void SetArgsKey(string[] args, string value)
        {
            string prefix = string.Join(" ", args ?? new string[0]) + "=";
            Directory.CreateDirectory(LogUtil.DataFolder);
            var lines = File.Exists(ArgsKeyFile) ? File.ReadAllLines(ArgsKeyFile) : new string[0];
            // A line matches when its text up to its last '=' equals the prefix. A line with no
            // '=' yields "" and is kept. Matches are replaced by one new line at the end.
            lines = lines.Where(line => line.Substring(0, line.LastIndexOf('=') + 1) != prefix).Concat(new[] { prefix + value }).ToArray();
            File.WriteAllLines(ArgsKeyFile, lines);
        }

        public static void RemoveAllArgskey()
        {
            if (File.Exists(ArgsKeyFile))
            {
                File.Delete(ArgsKeyFile);
            }
        }
    }
}
