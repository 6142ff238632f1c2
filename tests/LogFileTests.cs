/*
 * Round-trips a log through CSV. LogDataDialog's private ExportToCSV writes three entries, the
 * header's columns are checked, and a second dialog reads the file back with SetDataFromFile.
 * Private fields are set and read by reflection. A file that holds no log must be refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RMSCONFIG.View;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Log;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// A log saved as .csv by the log dialog opens again with File > Open.
    /// </summary>
    public class LogFileTests
    {
        public LogFileTests() { TestSetup.Init(); }

        /// <summary>
        /// GetField returns null for an unknown name, so a renamed private field makes these
        /// helpers throw NullReferenceException.
        /// </summary>
        static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
        static void SetField(object o, string name, object v) { o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, v); }

        [Fact]
        public void SavedLogOpensAgainWithItsValues()
        {
            DateTime t0 = new DateTime(2026, 3, 1, 12, 0, 0);
            // Three entries one minute apart; entry i holds temperatures 20+i and 30+i, so entry 2
            // holds 22 and 32.
            var log = new LoadedLogData()
            {
                Data = Enumerable.Range(0, 3).Select(i => new LogDataEntry()
                {
                    Timestamp = t0.AddMinutes(i),
                    MeasureValues = new Dictionary<MeasurePointType, List<float>>()
                    {
                        // the first entry holds one temperature, the others two
                        { MeasurePointType.Temperature, i == 0 ? new List<float>() { 20f } : new List<float>() { 20f + i, 30f + i } },
                        // a missing value is written as "-.-"
                        { MeasurePointType.RH, new List<float>() { i == 1 ? float.NaN : 40.5f } },
                    },
                }).ToList(),
            };
            string file = Path.Combine(TestSetup.NewTempDir(), "log.csv");
            using (var dialog = new LogDataDialog())
            {
                SetField(dialog, "_Data", log);
                SetField(dialog, "_DeviceSerial", 4711u);
                SetField(dialog, "_ProbeSerial", 4712u);
                // The parameter types pick the ExportToCSV overload that takes a file path.
                typeof(LogDataDialog).GetMethod("ExportToCSV", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null).Invoke(dialog, new object[] { file });
            }
            // One column per value of a type, in the order the rows hold them.
            string header = File.ReadLines(file).Single(l => l.StartsWith(Model.LanguageData.GetText("Common.Timestamp") + ";"));
            Assert.Equal(new[] { MeasurePointType.Temperature, MeasurePointType.Temperature, MeasurePointType.RH }.Select(Model.LanguageData.GetValueTypeName),
                header.Split(';').Skip(1).Select(c => c.Substring(0, c.IndexOf(" ["))));

            using (var dialog = new LogDataDialog())
            {
                Assert.True(dialog.SetDataFromFile(file));
                // The device serial comes back from the file too.
                Assert.Equal(4711u, Field(dialog, "_DeviceSerial"));
                var read = ((ILogData_Base)Field(dialog, "_Data")).Data;
                Assert.Equal(3, read.Count);
                Assert.Equal(t0.AddMinutes(2), read[2].Timestamp);
                Assert.Equal(new List<float>() { 22f, 32f }, read[2].MeasureValues[MeasurePointType.Temperature]);
                Assert.True(float.IsNaN(read[1].MeasureValues[MeasurePointType.RH][0]));
                Assert.Equal(40.5f, read[0].MeasureValues[MeasurePointType.RH][0]);
                // Entry 0 had only one temperature, so its second temperature column reads back as
                // NaN.
                Assert.True(float.IsNaN(read[0].MeasureValues[MeasurePointType.Temperature][1]));
                // The dialog's title names the file it opened.
                Assert.Contains("log.csv", dialog.Text);
            }
        }

        [Fact]
        public void FileWithoutLogIsRefused()
        {
            string file = Path.Combine(TestSetup.NewTempDir(), "other.csv");
            // Semicolon-separated like a log but not one, so loading must return false.
            File.WriteAllText(file, "a;b;c\n1;2;3\n#Mnot-base64\n");
            using (var dialog = new LogDataDialog())
                Assert.False(dialog.SetDataFromFile(file));
        }
    }
}
