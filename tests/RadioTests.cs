/*
 * Covers the wireless path: pairing through the program's menu and directly through
 * RfDeviceController, the device tab with its Measure and RSSI pages, and rebinding a saved device
 * on the next start. It also covers property read and write, firmware update with a wrong and a
 * right image, log download, adjustment, and recovery from the Settings menu. Controller calls run
 * on a UI thread, either inside RunProgram's main window or in WithController's own controller.
 * Pair relies on devices joining only while pairing is enabled. Every test ends with RemoveAll so
 * the simulated loggers are free for the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Controller;
using RMSCONFIG.Controller.Devices;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.Tools;
using RMSCONFIG.View;
using RMSCONFIG.View.Controls;
using wDevicePortable.Driver.Enums;
using Xunit;
using static RMSCONFIG.Tests.OptionsAndUpdateTests;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// Pairing, removal, recovery, properties, firmware update, log data, adjust and RSSI over radio, with the bench's dongle and its radio loggers (DeviceSim).
    /// Each test unpairs what it paired.
    /// </summary>
    public class RadioTests
    {
        public RadioTests() { TestSetup.Init(); }

        /// <summary>
        /// A null Measure makes the comparison null == 2, which is false, so a device that has not
        /// reported yet does not count as measured.
        /// </summary>
        static bool Measured(RfDevice dev) { return dev.Measure?.Values.Length == 2; }

        /// <summary>
        /// Pairs the next device that asks and waits for its first measurement.
        /// </summary>
        static RfDevice Pair(RfDeviceController rf)
        {
            // The count is taken before pairing opens, so the wait below ends only when this
            // pairing window has added a device.
            int before = rf.Devices.Count;
            rf.EnablePairing(true);
            TestSetup.Wait(() => rf.Devices.Count > before);
            rf.EnablePairing(false);
            // The newest device is taken as the last entry in the list.
            RfDevice dev = rf.Devices.Last();
            // Waiting for two values makes later property, log and removal steps start with a
            // device that is already answering.
            TestSetup.Wait(() => Measured(dev));
            return dev;
        }

        /// <summary>
        /// Removes every device once it has measured (a device is unpaired only when it was heard lately).
        /// Off the UI thread, as the radio removes it: Mono's TabControl throws when its last page goes
        /// while it has the focus, and in the program's message loop its handler takes that.
        /// </summary>
        static void RemoveAll(RfDeviceController rf)
        {
            foreach (RfDevice dev in rf.Devices.ToList())
            {
                // Waiting for a fresh measurement gives the condition the summary names for
                // unpairing: the device was heard lately.
                TestSetup.Wait(() => Measured(dev));
                // The 30-second bound turns a removal that never returns into a failure instead of
                // a hang.
                Assert.True(Task.Run(() => rf.RemoveDevice(dev.Id)).Wait(TimeSpan.FromSeconds(30)), "not removed");
            }
        }

        /// <summary>
        /// Runs the action with the program's radio controller on the UI thread, and stops it after.
        /// </summary>
        static void WithController(Action<RfDeviceController> act)
        {
            // Three minutes covers the longest actions: pairing, a full firmware transfer, and an
            // hour of log data.
            Assert.True(UiThread.Run(() =>
            {
                // Each call builds a new MainController and radio controller with no main window.
                // The finally block stops the controller even when an assertion throws.
                var rf = new RfDeviceController(new MainController());
                rf.CheckInit();
                try { act(rf); }
                finally { rf.Stop(); }
            }).Wait(TimeSpan.FromMinutes(3)), "the radio test did not end");
        }

        [Fact]
        public void PairingOpensATabThatFillsWithMeasurements()
        {
            TestSetup.NewSettingsFile();
            // Writing this USB product file changes which adapter the program sees as attached.
            string product = "/sys/bus/usb/devices/1-1/product";
            using (TestSetup.WithoutUpdateOffer())
                StartTests.RunProgram(form =>
                {
                    var main = (MainController)typeof(MainForm).GetField("_Main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    // The bench adapter allows pairing and another product name does not. The
                    // expected name is written back before the menu is used.
                    Assert.True(main.CanTryPairRfDevice());
                    File.WriteAllText(product, "USB-Serial\n");
                    Assert.False(main.CanTryPairRfDevice());
                    File.WriteAllText(product, "AMB8665-RO1\n");

                    // Search > Wireless: the dialog asks for the pair button and closes when a device paired.
                    string asked = null;
                    // The step is registered before the click that opens the modal search dialog.
                    // It returns true only after the dialog was seen and then closed, which
                    // happens once a device has paired.
                    TestSetup.Until(() =>
                    {
                        var dialog = Application.OpenForms.OfType<RfDeviceSearchDialog>().FirstOrDefault();
                        if (dialog != null)
                            asked = Find<Label>(dialog, "lblPairText").Text;
                        return dialog == null && asked != null;
                    });
                    TestSetup.ClickMenu(form, "xWirelessToolStripMenuItem");
                    TestSetup.ThrowStepFailure();
                    Assert.Equal("Press the pair button of the device. This window closes when the device has paired.", asked);

                    RfDevice dev = Assert.Single(main.RfDeviceController.Devices);
                    var tabs = Find<TabControl>(form, "tcMainDevices");
                    // The tab title joins the device kind with its serial in brackets. The wait
                    // also requires the Measure page to exist before it is selected.
                    TestSetup.Wait(() => tabs.TabCount == 1 && tabs.TabPages[0].Text == "Wireless mini logger [" + dev.Id + "]" && form.Controls.Find("tpMeasure", true).Any());
                    // its Measure page shows a tile per value
                    Find<TabControl>(form, "tcMain").SelectedTab = Find<TabPage>(form, "tpMeasure");
                    // Two tiles, matching the two values Measured waits for.
                    TestSetup.Wait(() => Find<FlowLayoutPanel>(form, "flpMeasureItems").Controls.OfType<DeviceControlMeasureItem>().Count() == 2);
                    // Once a device has paired, pairing is no longer offered.
                    Assert.False(main.CanTryPairRfDevice());
                    RemoveAll(main.RfDeviceController);
                });
        }

        [Fact]
        public void RssiPageChartsTheReceivedSignalStrength()
        {
            TestSetup.NewSettingsFile();
            using (TestSetup.WithoutUpdateOffer())
                StartTests.RunProgram(form =>
                {
                    // Controller reads the form's private field again on each call instead of
                    // caching it.
                    RfDevice dev = Pair(Controller(form));
                    TestSetup.Wait(() => form.Controls.Find("tpRSSI", true).Any());
                    var page = Find<TabPage>(form, "tpRSSI");
                    Find<TabControl>(form, "tcMain").SelectedTab = page;
                    // The point list is fetched once, and the wait relies on new points being
                    // added to this same list while the page is shown.
                    var curve = ((ZedGraph.ZedGraphControl)page.Controls.Find("zgc", true).Single()).GraphPane.CurveList[0].Points;
                    TestSetup.Wait(() => curve.Count >= 2);
                    // The history is copied with ToArray before use. Its first curve.Count values
                    // must equal the plotted Y values in order, and at least one of them must be
                    // below zero.
                    var received = dev.RssiHistory.ToArray().Take(curve.Count).Select(r => (double)r.Item2);
                    Assert.Equal(received, Enumerable.Range(0, curve.Count).Select(i => curve[i].Y));
                    Assert.Contains(received, r => r < 0);
                    RemoveAll(Controller(form));
                });
        }

        [Fact]
        public void SavedRfDeviceIsReboundOnStartAndRemoveUnpairsIt()
        {
            TestSetup.NewSettingsFile();
            uint serial = 0;
            using (TestSetup.WithoutUpdateOffer())
            {
                // The first run pairs a device and closes the program, which saves the device. Its
                // serial is kept for comparison.
                StartTests.RunProgram(form => serial = Pair(Controller(form)).Id);
                StartTests.RunProgram(form =>
                {
                    RfDeviceController rf = Controller(form);
                    // The second start has the device back without any pairing, with the same
                    // serial as before.
                    RfDevice dev = Assert.Single(rf.Devices);
                    Assert.Equal(serial, dev.Id);
                    TestSetup.Wait(() => Measured(dev));

                    // Removing through the menu closes the device's tab and drops it from the
                    // controller.
                    TestSetup.ClickMenu(form, "xRemoveToolStripMenuItem");
                    TestSetup.Wait(() => Find<TabControl>(form, "tcMainDevices").TabCount == 0);
                    Assert.Empty(rf.Devices);

                    // The device left the dongle, so it asks to pair again.
                    rf.EnablePairing(true);
                    // The same serial joining again shows that the device was unpaired and is
                    // asking to pair.
                    TestSetup.Wait(() => rf.Devices.Any(d => d.Id == serial));
                    rf.EnablePairing(false);
                    RemoveAll(rf);
                });
            }
        }

        /// <summary>
        /// Reads the main form's private _Main field by reflection and returns its radio
        /// controller.
        /// </summary>
        static RfDeviceController Controller(MainForm form)
        {
            return ((MainController)typeof(MainForm).GetField("_Main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).RfDeviceController;
        }

        [Fact]
        public void PropertiesAndFirmwareUpdateOverRadio()
        {
            WithController(rf =>
            {
                RfDevice dev = Pair(rf);
                // Properties are filled in some time after pairing, so the test waits before
                // reading and writing them.
                TestSetup.Wait(() => dev.Properties != null);
                Assert.True(dev.ReadProperties());
                dev.Properties.Name = "Cellar";
                Assert.True(dev.WriteProperties());
                // The name is cleared locally so that "Cellar" can only come back from the
                // device's own stored copy.
                dev.Properties.Name = "";
                Assert.True(dev.ReadProperties());
                Assert.Equal("Cellar", dev.Properties.Name);

                string dir = TestSetup.NewTempDir();
                string wrong = Path.Combine(dir, "wrong.bin"), right = Path.Combine(dir, "right.bin");
                // Same layout for both images; only the firmware id in the header differs. The
                // wrong id makes UpdateFirmware return false.
                File.WriteAllBytes(wrong, FirmwareFile(FirmwareID.LanLogger, 300));
                File.WriteAllBytes(right, FirmwareFile(FirmwareID.RfMiniLogger, 1000));
                Assert.False(dev.UpdateFirmware(wrong, (n, max) => { }));
                int done = 0, parts = -1;
                // The progress callback keeps its last call, and the last call must report the
                // final part equal to the part count.
                Assert.True(dev.UpdateFirmware(right, (n, max) => { done = n; parts = max; }));
                Assert.Equal(parts, done);
                RemoveAll(rf);
            });
        }

        [Fact]
        public void LogDownloadAndAdjustOverRadio()
        {
            WithController(rf =>
            {
                RfDevice dev = Pair(rf);
                TestSetup.Wait(() => dev.Properties != null);
                // an entry a minute, read in parts until the range is done
                DateTime from = DateTime.Now.AddHours(-2), to = DateTime.Now.AddHours(-1);
                // A new, unset event is passed. An hour of entries a minute apart gives 60
                // entries, or 61 when both ends of the range are included.
                Assert.True(dev.DownloadLogData(from, to, new ManualResetEventSlim(), out var log, (n, max) => { }));
                Assert.InRange(log.Data.Count, 60, 61);
                // Every entry must fall inside the requested range.
                Assert.All(log.Data, e => Assert.InRange(e.Timestamp, from, to));

                var T = MeasurePointType.Temperature;
                // Two acquisitions on point 0 at 20 and 30 come before Adjust. ReadAdjustInfo then
                // reports a set adjustment date.
                Assert.True(dev.Acquire(0, T, 20f));
                Assert.True(dev.Acquire(0, T, 30f));
                Assert.True(dev.Adjust(0, T));
                Assert.True(dev.ReadAdjustInfo(0, T, out var info));
                Assert.NotEqual(DateTime.MinValue, info.AdjustDate);
                // RH, for which nothing was acquired, is refused.
                Assert.False(dev.Adjust(0, MeasurePointType.RH));
                RemoveAll(rf);
            });
        }

        /// <summary> [2: firmware id][4: image length][image] </summary>
        static byte[] FirmwareFile(FirmwareID id, int length)
        {
            // In the machine's byte order, for example FirmwareFile(RfMiniLogger, 3) gives two id
            // bytes, four length bytes holding 3, then 0, 1, 2. For lengths over 256, the pattern
            // bytes wrap, so index 256 gives 0 again.
            return BitConverter.GetBytes((ushort)id).Concat(BitConverter.GetBytes(length)).Concat(Enumerable.Range(0, length).Select(i => (byte)i)).ToArray();
        }

        [Fact]
        public void RecoveryFindsTheStuckDeviceAndUpdatesIt()
        {
            TestSetup.NewSettingsFile();
            using (TestSetup.WithoutUpdateOffer())
                StartTests.RunProgram(form =>
                {
                    // Settings > FW Update Recover
                    TestSetup.ClickMenu(form, "fWUpdateRecoverToolStripMenuItem");
                    // Single fails when the click opened no recovery dialog or more than one.
                    var dialog = Application.OpenForms.OfType<FirmwareUpdateRecoverDialog>().Single();
                    Func<string, string> text = label => Find<Label>(dialog, label).Text;
                    // The finally block closes the dialog even when a step throws, so the main
                    // window can still be closed afterwards.
                    try
                    {
                        Find<Button>(dialog, "btScan").PerformClick();
                        // The scan runs while the test waits on its label. "Device found" appears
                        // only once a stuck device answered.
                        TestSetup.Wait(() => text("lblScan").StartsWith("Device found"));
                        Assert.Equal("Device found: RfMiniLogger", text("lblScan"));

                        // Load file: what the dialog does with the file chosen in its file dialog.
                        var recover = (FirmwareRecover)typeof(FirmwareUpdateRecoverDialog).GetField("_Recover", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                        string dir = TestSetup.NewTempDir();
                        string other = Path.Combine(dir, "fw_ID10_v2.bin"), right = Path.Combine(dir, "fw_ID22.bin");
                        File.WriteAllBytes(other, FirmwareFile(FirmwareID.LanLogger, 200));
                        File.WriteAllBytes(right, FirmwareFile(FirmwareID.RfMiniLogger, 500));
                        recover.LoadFirmwareFile(other);
                        // A file with another firmware id is refused with its id shown, and Start
                        // update stays disabled.
                        TestSetup.Wait(() => text("lblFile") == "Invalid Firmware Id (10)");
                        Assert.False(Find<Button>(dialog, "btStartUpdate").Enabled);
                        recover.LoadFirmwareFile(right);
                        // Loading the right file enables Start update, which then leads to the
                        // success status.
                        TestSetup.Wait(() => Find<Button>(dialog, "btStartUpdate").Enabled);

                        Find<Button>(dialog, "btStartUpdate").PerformClick();
                        TestSetup.Wait(() => text("lblStatus") == "Firmware update successful!");
                    }
                    finally { dialog.Close(); }
                });
        }
    }
}
