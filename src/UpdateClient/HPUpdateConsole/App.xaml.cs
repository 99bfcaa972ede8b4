/*
 * Runs an update controller on a background task and ends the process with its return code. The
 * arguments and the result are recorded through ControllerFactory.SetArgsKey. A null controller or
 * any exception falls through to exit code -1. An assembly-load handler checks each loaded
 * assembly whose name contains either library name against an expected install path and a
 * signature check, and exits with 13826 on failure.
 */
using IXVEVO.UpdateClient;
using IXVEVO.UpdateClient.Controllers;
using IXVEVO.UpdateClient.Utils;
using System;
using System.Windows;
using IXVEVO.SUDFClient.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace HPUpdateConsole
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        string[] _args;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Subscribing before the task starts means assemblies loaded by ControllerFactory and
            // the controller are checked too.
            AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    _args = e.Args;
                    ControllerFactory.RemoveAllArgskey();
                    ControllerFactory.SetArgsKey(_args, "");
                    IController hpUpdater = ControllerFactory.Create(e.Args);
                    if (null != hpUpdater)
                    {
                        int nRetCode = hpUpdater.Excute();
                        if (LogUtil.IsDebug)
                        {
                            LogUtil.LogDebugMessage($"Exit code: {nRetCode}", LogUtil.IndentType.None);
                        }
                        ControllerFactory.SetArgsKey(_args, nRetCode.ToString());
                        // Environment.Exit does not return, so the code after the try block runs
                        // only after an exception or a null controller.
                        Environment.Exit(nRetCode);
                    }
                }
                catch (Exception ex)
                {
                    if (LogUtil.IsDebug)
                    {
                        LogUtil.LogDebugMessage(ex.Message, LogUtil.IndentType.None);
                        LogUtil.LogDebugMessage(ex.StackTrace, LogUtil.IndentType.None);
                    }
                }
                if (LogUtil.IsDebug)
                {
                    LogUtil.LogDebugMessage("Exit code: -1", LogUtil.IndentType.None);
                }
                ControllerFactory.SetArgsKey(_args, "-1");
                Environment.Exit(-1);
            });
        }

        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // Both checks feed one flag, so an assembly whose name contains both strings must pass
            // both.
            var importFlag = true;

            if (args.LoadedAssembly.FullName.Contains("IXVEVO.SUDFClient"))
            {
                if (!VerifyAssembly(args.LoadedAssembly.Location, "IXVEVO.SUDFClient.dll"))
                {
                    importFlag = false;
                }
            }

            if (args.LoadedAssembly.FullName.Contains("IXVEVO.UpdateClient"))
            {
                if (!VerifyAssembly(args.LoadedAssembly.Location, "IXVEVO.UpdateClient.dll"))
                {
                    importFlag = false;
                }
            }

            if (!importFlag)
            {
                ControllerFactory.SetArgsKey(_args, "13826");
                Environment.Exit(13826);
            }
        }

        private bool VerifyAssembly(string location, string name)
        {
            // A 32-bit process (IntPtr.Size 4) gets the x86 folder from ProgramFiles, and a 64-bit
            // one asks for ProgramFilesX86, so both resolve to the same folder.
            var path = Path.Combine(IntPtr.Size == 4 ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), $@"IXVEVO\HPX Support\Resources\HPUpdate", name);
            if (string.Compare(path, location, true) != 0)
            {
                // The doubled braces are interpolation escapes that leave the regex quantifier
                // {0,3}.
                string storePath = $@"^C:\\Program Files\\WindowsApps\\[Aa][Dd]2[Ff]1837\.my[Hh][Pp]_\d+(\.\d+){{0,3}}_(x64|x86|arm64)__v10z8vjag6ke6\\IXVEVO\.Support\.Engine\\HPSFCopy\\Resources\\HPUpdate\\{name}$";
                string diskRoot = Path.GetPathRoot(Environment.SystemDirectory);
                // A root such as "D:\" becomes "D", so the pattern follows the system drive
                // instead of C.
                diskRoot = diskRoot.Substring(0, 1);
                storePath = storePath.Replace("^C", "^" + diskRoot);
                if (!Regex.IsMatch(location, storePath, RegexOptions.IgnoreCase))
                {
                    return false;
                }
            }

            // A file in an accepted location must still pass the signature check.
            if (!FileValidator.VerifyHPSignature(location))
            {
                return false;
            }

            return true;
        }
    }
}
