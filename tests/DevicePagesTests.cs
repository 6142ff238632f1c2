/*
 * Drives the tab pages of a simulated LAN logger inside the running program, clicking buttons and
 * setting fields as a user does. Each test makes a SimDevice on its own loopback address. OnPage
 * starts the program through ModbusDeviceTests.Run, selects one page and runs the test's actions,
 * while a loop closes every message box and keeps its text. Click waits after each button until
 * the page is enabled again, and the tests take that as the end of the device call. The tests then
 * check the page's controls, the simulated device, or the list of message texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceSim;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.View;
using RMSCONFIG.View.Controls;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.MeasurementDefinition;
using wDevicePortable.Driver.Properties;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// The pages of a LAN logger's tab in the main window, clicked as a
    /// user clicks them, against a simulated device over TCP.
    /// </summary>
    public class DevicePagesTests
    {
        static int _NextAddress;

        public DevicePagesTests() { TestSetup.Init(); }

        /// <summary>
        /// Searches all nested controls by name; Single throws when the name is missing or found
        /// more than once, so a renamed or duplicated control fails the test at once.
        /// </summary>
        static T Find<T>(Control c, string name) where T : Control { return (T)c.Controls.Find(name, true).Single(); }

        /// <summary>
        /// Runs the program with the simulated LAN logger in its tab, selects the page and hands its
        /// page control to the action; a device call is done when the page takes input again.
        /// Returns the texts of the message boxes the page showed meanwhile, each closed.
        /// </summary>
        static List<string> OnPage(SimDevice sim, string page, Action<Control> act)
        {
            string ip = sim.Net.IP.ToString();
            var reported = new List<string>();
            ModbusDeviceTests.Run(sim, ip, TestSetup.NewSettingsFile(), (form, dev) =>
            {
                // done is set when the action has finished, and ended once the closing loop has
                // seen done and stopped; the finally block waits for ended, so the loop is over
                // before Run goes on.
                bool done = false, ended = false;
                TestSetup.Until(() =>
                {
                    // This runs again and again while the page is in use, so the message box of
                    // any call is closed and its text is kept in the order shown.
                    string text = TestSetup.CloseMessageBox();
                    if (text != null)
                        reported.Add(text);
                    return ended = done;
                });
                // The simulated logger is the only device, so its DeviceControl is the first
                // control on the first tab of tcMainDevices.
                var device = (DeviceControl)((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabPages[0].Controls[0];
                var tabs = Find<TabControl>(device, "tcMain");
                // The page's tab can appear after the tab control exists, so the wait is for its
                // key before selecting it.
                TestSetup.Wait(() => tabs.TabPages.ContainsKey(page));
                tabs.SelectedTab = tabs.TabPages[page];
                // the page control loads when it is first shown
                Control control = tabs.SelectedTab.Controls[0];
                TestSetup.Wait(() => control.Created);
                // If the action throws, the finally block still stops the loop before the
                // exception leaves OnPage.
                try { act(control); }
                finally
                {
                    done = true;
                    TestSetup.Wait(() => ended);
                }
            });
            return reported;
        }

        static SimDevice Lan(uint serial)
        {
            return SimDevice.LanLogger(serial, "127.0.4." + Interlocked.Increment(ref _NextAddress));
        }

        static void Click(Control page, string button)
        {
            Find<Button>(page, button).PerformClick();
            // The page is taken to be disabled while it talks to the device, so an enabled page
            // means the call and its display have finished.
            TestSetup.Wait(() => page.Enabled);
        }

        [Fact]
        public void InfoShowsTheIdentifyAndReadsTheEventLog()
        {
            // An empty result means the page showed no message box during the whole test.
            Assert.Empty(OnPage(Lan(4100001), "tpInfo", page =>
            {
                var info = Find<ListView>(page, "lvInfo").Items;
                // The serial given to Lan appears in the info list only after the device has been
                // identified, so this wait marks that the page has loaded its data.
                TestSetup.Wait(() => info.Cast<ListViewItem>().Any(i => i.SubItems[1].Text == "4100001"));
                Assert.Contains(info.Cast<ListViewItem>(), i => i.SubItems[1].Text == "LAN logger");

                var events = Find<ListView>(page, "lvEvents").Items;
                Click(page, "btReadEvents");
                // The simulated device logs ProbeOK when it powers on, so reading the events has
                // to show that name in the second column.
                Assert.Contains(events.Cast<ListViewItem>(), i => i.SubItems[1].Text == LanguageData.GetText("AuditTrailNames.ProbeOK"));
            }));
        }

        [Fact]
        public void SettingsAreWrittenReadBackAndRefusedUnderWriteProtection()
        {
            var sim = Lan(4100002);
            var reported = OnPage(sim, "tpSettings", page =>
            {
                var grid = Find<PropertyGrid>(page, "pgProperties");
                Click(page, "btRead");
                TestSetup.Wait(() => grid.SelectedObject != null);
                var edited = (PropertiesData)grid.SelectedObject;
                edited.Name = "Cold room";
                Click(page, "btWrite");
                // Clearing the name in the local object makes the next assertion prove that the
                // name came back from the device.
                edited.Name = "";
                Click(page, "btRead");
                Assert.Equal("Cold room", ((PropertiesData)grid.SelectedObject).Name);

                Click(page, "btWriteProtectionOn");
                Assert.True(sim.WriteProtected);
                // Under write protection this write has to be refused; the assertion below expects
                // its message to be the only one, so the first write showed none.
                Click(page, "btWrite");
            });
            Assert.Equal(new[] { LanguageData.GetText("Errors.IsWriteProtected") }, reported);
        }

        [Fact]
        public void LogDownloadShowsTheRangeInTheLogDialogAndAbortShowsNothing()
        {
            Assert.Empty(OnPage(Lan(4100003), "tpLogData", page =>
            {
                // A one-hour range five hours back lies inside the three days of log that the
                // simulated device already holds.
                DateTime from = DateTime.Now.AddHours(-5), to = DateTime.Now.AddHours(-4);
                Find<DateTimePicker>(page, "dtpFrom").Value = from;
                Find<DateTimePicker>(page, "dtpTo").Value = to;
                var download = Find<Button>(page, "btDownload");
                ILogData_Base shown = null;
                bool aborting = false, aborted = false;
                // reads and closes each log dialog until the aborted download has ended
                TestSetup.Until(() =>
                {
                    var dialog = Application.OpenForms.OfType<LogDataDialog>().FirstOrDefault();
                    if (dialog != null)
                    {
                        // The dialog keeps the downloaded data in its private field _Data, read
                        // here by reflection before the dialog is closed.
                        shown = (ILogData_Base)typeof(LogDataDialog).GetField("_Data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                        dialog.Close();
                    }
                    // The loop ends only after the abort has been requested and the download
                    // button is enabled again.
                    return aborted = aborting && download.Enabled;
                });
                download.PerformClick();
                TestSetup.Wait(() => shown != null);
                // an entry a minute for one hour, in local time
                Assert.InRange(shown.Data.Count, 60, 61);
                // DateTime comparison ignores Kind, so this holds only when the shown timestamps
                // are local like from and to; the simulated device answers with whole pages of 32
                // entries, so the program has to drop those outside the range.
                Assert.All(shown.Data, e => Assert.InRange(e.Timestamp, from, to));

                shown = null;
                aborting = true;
                download.PerformClick();
                // The abort is clicked right after the download starts, so shown stays null only
                // if the aborted download opens no dialog.
                Find<Button>(page, "btAbort").PerformClick();
                TestSetup.Wait(() => aborted);
                Assert.Null(shown);
            }));
        }

        [Fact]
        public void AdjustAcquiresTwoPointsAndShowsTheUserAdjustment()
        {
            Assert.Empty(OnPage(Lan(4100004), "tpAdjust", page =>
            {
                var points = Find<DataGridView>(page, "dgvPoints");
                var reference = Find<TextBox>(page, "tbReference");
                var type = Find<ComboBox>(page, "cbType");
                // The value type box is filled after the page has read the device, and Temperature
                // has to be selected before acquiring.
                TestSetup.Wait(() => type.Text == LanguageData.GetValueTypeName(wDevicePortable.Driver.Enums.MeasurePointType.Temperature));
                // The reference values 20 and 30 become the reference values of two points, each
                // paired by the device with a measured value.
                reference.Text = "20";
                Click(page, "btAcquire");
                TestSetup.Wait(() => points.RowCount == 1);
                reference.Text = "30";
                Click(page, "btAcquire");
                TestSetup.Wait(() => points.RowCount == 2);

                var state = Find<Label>(page, "lblAdjustState");
                Click(page, "btAdjust");
                // The sentence is formatted with the adjustment's values, so only its text before
                // the first placeholder is compared.
                string adjusted = LanguageData.GetText("Sentences.UserAdjustment").Split('{')[0];
                TestSetup.Wait(() => state.Text.StartsWith(adjusted));
                // without KeepAcquiredForAdjust in its config the device drops the points it adjusted with
                Assert.Equal(0, points.RowCount);
            }));
        }

        [Fact]
        public void MeasurementDefinitionIsReadAndWrittenWithTheDebugFlag()
        {
            // the debug flag is set in the test host's App.config
            Assert.True(AppStart.DBG_FLAG);
            Assert.Empty(OnPage(Lan(4100005), "tpMeasDef", page =>
            {
                var grid = Find<PropertyGrid>(page, "pgDefinition");
                Click(page, "btRead");
                TestSetup.Wait(() => grid.SelectedObject != null);
                var definition = (MeasurementDefinitionData)grid.SelectedObject;
                // The simulated device starts with Averaging 4, so reading back 16 shows that the
                // write took effect.
                definition.Averaging = 16;
                Click(page, "btWrite");
                definition.Averaging = 0;
                Click(page, "btRead");
                // Unlike the settings test, this checks the object kept from the first read, so
                // the read has to refill the instance the grid already shows.
                Assert.Equal(16, definition.Averaging);
            }));
        }
    }
}
