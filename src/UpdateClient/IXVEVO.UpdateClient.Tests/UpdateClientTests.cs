/*
 * Exercises the update client against a fresh temporary data folder. It runs a shell script
 * through ControllerFactory and checks the exit code. It checks that the args-key file keeps one
 * line per key and can be deleted, and that debug logging appends to HPUpdate.log.
 */
using System;
using System.IO;
using IXVEVO.UpdateClient.Controllers;
using IXVEVO.UpdateClient.Utils;
using Xunit;

namespace IXVEVO.UpdateClient.Tests
{
    public class UpdateClientTests
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public UpdateClientTests()
        {
            // On Unix, .NET resolves LocalApplicationData from XDG_DATA_HOME, so
            // LogUtil.DataFolder lands under this new folder. xUnit builds a new instance for each
            // test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
        }

        [Fact]
        public void CreateRunsThePackageAndReturnsItsExitCode()
        {
            string script = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sh");
            File.WriteAllText(script, "exit $1\n");
            // /bin/sh becomes the program and "script 3" its arguments, so the script exits with
            // 3.
            Assert.Equal(3, ControllerFactory.Create(new[] { "/bin/sh", script, "3" }).Excute());
            Assert.Null(ControllerFactory.Create(new string[0]));
        }

        [Fact]
        public void SetArgsKeyKeepsOneLineAKeyAndRemoveAllArgskeyDeletesThem()
        {
            string file = Path.Combine(_folder, "IXVEVO", "HPUpdate", "ArgsKey.txt");
            ControllerFactory.RemoveAllArgskey();
            ControllerFactory.SetArgsKey(new[] { "a", "b" }, "");
            // This call drops the "a b=" line written just before, leaving only "a b=3".
            ControllerFactory.SetArgsKey(new[] { "a", "b" }, "3");
            Assert.Equal(new[] { "a b=3" }, File.ReadAllLines(file));
            ControllerFactory.RemoveAllArgskey();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void LogDebugMessageEndsTheLogWhenDebugIsOn()
        {
            Environment.SetEnvironmentVariable("HPUPDATE_DEBUG", "1");
            Assert.True(LogUtil.IsDebug);
            LogUtil.LogDebugMessage("Exit code: 3", LogUtil.IndentType.None);
            string[] lines = File.ReadAllLines(Path.Combine(_folder, "IXVEVO", "HPUpdate", "HPUpdate.log"));
            Assert.EndsWith(" Exit code: 3", lines[lines.Length - 1]);
        }
    }
}
