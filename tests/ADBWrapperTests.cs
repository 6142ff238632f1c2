/*
 * Checks ADBWrapper against a script in the test output folder that answers like adb. The
 * constructor points the static ADB_PATH at that script. The first test compares each wrapper
 * result with what the script prints or returns. The second test has the script record every
 * command it receives in a temporary file, and expects only the call whose arguments hold no
 * semicolon to arrive there.
 */
using System;
using System.IO;
using wDeviceWin.Tools;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// ADBWrapper drives the adb program named in ADB_PATH (here a script that answers like adb).
    /// </summary>
    public class ADBWrapperTests
    {
        public ADBWrapperTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test; the
            // script has to sit next to the test assembly, because its path is built from the base
            // directory.
            ADBWrapper.ADB_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adb-fake.sh");
        }

        [Fact]
        public void ListsDevicesAndRunsPackageCommands()
        {
            var devices = ADBWrapper.ListDevices();
            Assert.Equal(2, devices.Count);
            Assert.Equal("emulator-5554", devices[0].Serial);
            Assert.Equal("offline", devices[1].Description);

            // Which package names succeed is decided by the script's answers; the wrapper only
            // turns each answer into true or false.
            Assert.True(ADBWrapper.ClearPackage("com.example.app"));
            Assert.False(ADBWrapper.UninstallPackage("com.other.app"));
            Assert.True(ADBWrapper.InstallPackage("/tmp/app.apk"));
            Assert.Equal("9774d56d682e549c", ADBWrapper.GetAndroidId());
            Assert.True(ADBWrapper.SetMarketAppsOnly(true));
            Assert.False(ADBWrapper.SetMarketAppsOnly(false));
            // The script is expected to echo its arguments after "args", so this shows that the
            // filter string reaches adb as given.
            Assert.Contains("args -s MyTag", ADBWrapper.GetLogcat("-s MyTag"));
        }

        [Fact]
        public void UnsafeNamesNeverReachTheShell()
        {
            string log = Path.GetTempFileName();
            // The variable is set for the whole process, so the script the wrapper starts sees it;
            // the file from GetTempFileName starts empty, so every command that reaches the script
            // shows up in it.
            Environment.SetEnvironmentVariable("ADB_FAKE_LOG", log);
            // A package name holding a semicolon gives false, and the final assertion shows that
            // the script never ran for it.
            Assert.False(ADBWrapper.ClearPackage("com.example.app; reboot"));
            ADBWrapper.StartActivity("pkg/.Main; reboot");
            ADBWrapper.StartActivity("com.example.app/.Main", Tuple.Create("mode", "test; reboot"));
            ADBWrapper.StartActivity("com.example.app/.Main", Tuple.Create("mode", "test"));
            // Only the last call, whose activity and extra hold no semicolon, reaches the script,
            // so the log holds exactly its one command line.
            Assert.Equal("shell am start -n com.example.app/.Main -e mode test", File.ReadAllText(log).Trim());
        }
    }
}
