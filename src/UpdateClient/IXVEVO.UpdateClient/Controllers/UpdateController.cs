/*
 * Runs one program with a fixed argument string and reports its exit code.
 */
using System.Diagnostics;

namespace IXVEVO.UpdateClient.Controllers
{
    public class UpdateController : IController
    {
        private readonly string _package;
        private readonly string _arguments;

        public UpdateController(string package, string arguments)
        {
            _package = package;
            _arguments = arguments;
        }

        public int Excute()
        {
            // With UseShellExecute false the file is started directly as an executable. The call
            // blocks until the child exits.
            using (var process = Process.Start(new ProcessStartInfo(_package, _arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
