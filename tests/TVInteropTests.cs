using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace TVM.Tests
{
    public class TVInteropTests
    {
        private static readonly string dir = Path.GetDirectoryName(typeof(TVInterop).Assembly.Location);
        private static readonly string prdIni = Path.Combine(dir, "PRD.INI");

        /// <summary>
        /// Runs call and returns what it added to the log, found through the code's own path.
        /// </summary>
        private static string Logged(Action call)
        {
            string appDataDir = (string)typeof(TVInterop).GetField("appDataDir", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string log = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + appDataDir + @"\ErrorLog\tvm.log";
            int before = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            call();
            return File.ReadAllText(log).Substring(before);
        }

        [Fact]
        public void CreateSignsPrdIniAndObtainHoldsUntilTheFileChanges()
        {
            File.WriteAllText(prdIni, "[PRD]");
            string logged = Logged(() => Assert.Equal(1, TVInterop.CreateLockingMechanism("PRD.INI", 1)));
            Assert.Contains("CLM: p=PRD.INI; ls=1", logged);
            Assert.True(File.Exists(prdIni + ".signature"));
            Assert.True(TVInterop.ObtainLockingMechanism("PRD.INI"));

            File.WriteAllText(prdIni, "[PRD] edited");
            Assert.False(TVInterop.ObtainLockingMechanism("PRD.INI"));
        }

        [Fact]
        public void CreateWithoutPrdIniReturns2()
        {
            File.Delete(prdIni);
            Assert.Equal(2, TVInterop.CreateLockingMechanism("PRD.INI", 1));
        }

        [Fact]
        public void ObtainOfAFileWithoutSignatureIsFalse()
        {
            File.WriteAllText(Path.Combine(dir, "unsigned.ini"), "[PRD]");
            Assert.False(TVInterop.ObtainLockingMechanism("unsigned.ini"));
        }

        [Fact]
        public void UninstallOnlyLogs()
        {
            Assert.Contains("ULM: ", Logged(() => TVInterop.UninstallLockingMechanism("PRD.INI")));
        }
    }
}
