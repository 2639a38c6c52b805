using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Intuit.Ctg.Map;
using Intuit.Ctg.Map.Security;


namespace TVM
{
    /// <summary>
    /// Static entry points return status codes and swallow their own exceptions, so a failure never
    /// propagates to the calling program.
    /// </summary>
    public static class TVInterop
    {
        private static readonly string appDataDir = @"\Intuit\TurboTax\TY23";

        private static void Log(string text)
        {
            try
            {
                // Builds a path under the roaming application data folder; the directory is
                // created on every call because it may not exist yet.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + appDataDir + @"\ErrorLog";
                Directory.CreateDirectory(path);

                string filePath = path + @"\tvm.log";

                DateTime now = DateTime.Now;

                // Opens in append mode so each call adds a line instead of overwriting earlier
                // entries.
                using (StreamWriter writer = new StreamWriter(filePath, true))
                {
                    writer.WriteLine(now.ToString() + ": " + text);
                }

            }
            catch (Exception ex)
            {
                //Any errors come crash the TAX
            }
        }

        public static bool ObtainLockingMechanism(string p)
        {
            try
            {
                return ObtainLockingMechanismImpl(p);
            }
            catch (Exception ex)
            {
                //Any errors come crash the TAX
            }
            return false;
        }
        /// <summary>
        /// False covers both an invalid signature and any exception from the handler or path
        /// lookup.
        /// </summary>
        private static bool ObtainLockingMechanismImpl(string p)
        {
            bool retVar = false;
            try
            {
                FileSignatureHandler fsh = new FileSignatureHandler();
                string PRDINIFilePath = PathFinder.CombineWithAbsolutePathOfCallingAssembly(p);
                retVar = fsh.IsSignatureValid(PRDINIFilePath);
            }
            catch (Exception ex)
            {
                //Any errors come crash the TAX
            }
            return retVar;
        }

        public static int CreateLockingMechanism(string p, int ls)
        {
            try
            {
                Log(String.Format("CLM: p={0}; ls={1}", p, ls));
                int ret = CreateLockingMechanismImpl(p, ls);
                // Precompilation is queued only after a signature was created (1); a failed
                // signature (2) skips it.
                if (ret == 1)
                {
                    ngenTTax();
                }
                return ret;
            }
            catch (Exception ex)
            {
                Log("CLM: " + ex.Message);
                //Any errors come crash the TAX
            }
            // Reached only when an exception escapes the logging or ngen path; 2 matches the
            // failure code of the Impl method.
            return 2;
        }

        private static void ngenTTax()
        {
            try
            {
                string ngenPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");
                Process p = new Process();
                p.StartInfo.FileName = ngenPath;
                string ttaxDllPath = PathFinder.CombineWithAbsolutePathOfCallingAssembly("TTAX.DLL");
                // Passing /queue:1 defers native compilation to the background service, so Start
                // returns without waiting for ngen to finish.
                p.StartInfo.Arguments = "install " + "\"" + ttaxDllPath + "\" " + "/queue:1";
                p.StartInfo.WorkingDirectory = PathFinder.GetCompleteExecutingAssemblyDirectory();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.Dispose();
            }
            catch (Exception ex)
            {
                Log("CLM:NGEN: " + ex.Message);
            }
        }

        private static int CreateLockingMechanismImpl(string p, int ls)
        {
            string PRDINIFilePath = null;
            try
            {
                FileSignatureHandler fsh = new FileSignatureHandler();
                // The file name is fixed here, so the p argument and ls only reach the log, not
                // the file that gets signed.
                PRDINIFilePath = PathFinder.CombineWithAbsolutePathOfCallingAssembly("PRD.INI");
                fsh.GenerateSignatureFile(PRDINIFilePath);
            }
            catch (Exception ex)
            {
                Log("CLMI: " + ex.Message);
                return 2;
            }
            Log("CLMI: Successful");
            return 1;
        }

        /// <summary>
        /// Only records the call; nothing is removed.
        /// </summary>
        public static void UninstallLockingMechanism(string p)
        {
            Log("ULM: ");
        }
    }
}
