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
    /// Jobs 6, 7, 11, 14, 15 and 16 over radio, with the bench's dongle and its radio loggers (DeviceSim).
    /// Each test unpairs what it paired.
    /// </summary>
    public class RadioTests
    {
        public RadioTests() { TestSetup.Init(); }

        static bool Until(Func<bool> cond, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!cond())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        static T Ui<T>(Control c, Func<T> f) { return (T)c.Invoke(f); }

        /// <summary>
        /// Starts the program as AppStart does and drives it from the test's thread: what a user
        /// does goes to the UI thread through Invoke, as clicks come through its message loop.
        /// Closes it at the end and waits until it has stopped.
        /// </summary>
        static void RunProgram(Action<MainForm, MainController> drive)
        {
            var main = new MainController();
            Task run = UiThread.Run(main.Start);
            MainForm form = null;
            Assert.True(Until(() => (form = Application.OpenForms.OfType<MainForm>().FirstOrDefault()) != null && form.IsHandleCreated && Ui(form, () => form.Visible), 30));
            try { drive(form, main); }
            finally
            {
                form.Invoke(new Action(() => { foreach (Form f in Application.OpenForms.OfType<RfDeviceSearchDialog>().ToList()) f.Close(); form.Close(); }));
                Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the program did not stop");
            }
        }

        static bool Measured(RfDevice dev) { return dev.Measure?.Values.Length == 2 && dev.RssiHistory.Any(r => r.Item2 < 0); }

        /// <summary>
        /// Pairs the next device that asks and waits for its first measurement.
        /// </summary>
        static RfDevice Pair(RfDeviceController rf)
        {
            int before = rf.Devices.Count;
            rf.EnablePairing(true);
            Assert.True(Until(() => rf.Devices.Count > before, 15), "no device paired");
            rf.EnablePairing(false);
            RfDevice dev = rf.Devices.Last();
            Assert.True(Until(() => Measured(dev), 30), "no measurement");
            return dev;
        }

        /// <summary>
        /// Removes every device once it has measured (a device is unpaired only when it was heard lately).
        /// </summary>
        static void RemoveAll(RfDeviceController rf)
        {
            foreach (RfDevice dev in rf.Devices)
            {
                Until(() => Measured(dev), 30);
                rf.RemoveDevice(dev.Id);
            }
        }

        [Fact]
        public void PairingOpensATabThatFillsWithMeasurementsAndRssi()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestSetup.NewTempDir());
            string product = "/sys/bus/usb/devices/1-1/product";
            using (TestSetup.WithoutUpdateOffer())
                RunProgram((form, main) =>
                {
                    Assert.True(main.CanTryPairRfDevice());
                    File.WriteAllText(product, "USB-Serial\n");
                    Assert.False(main.CanTryPairRfDevice());
                    File.WriteAllText(product, "AMB8665-RO1\n");

                    // Search > Wireless
                    form.BeginInvoke(new Action(main.SearchRfDevice));
                    RfDeviceSearchDialog dialog = null;
                    Assert.True(Until(() => (dialog = Application.OpenForms.OfType<RfDeviceSearchDialog>().FirstOrDefault()) != null && dialog.IsHandleCreated, 10));
                    Assert.Equal("Press the pair button of the device. This window closes when the device has paired.", Ui(dialog, () => Find<Label>(dialog, "lblPairText").Text));
                    Assert.True(Until(() => !Application.OpenForms.OfType<RfDeviceSearchDialog>().Any(), 20), "the pairing dialog did not close");

                    RfDevice dev = Assert.Single(main.RfDeviceController.Devices);
                    var tabs = Ui(form, () => Find<TabControl>(form, "tcMainDevices"));
                    Assert.True(Until(() => Measured(dev) && Ui(form, () => tabs.TabCount == 1 && tabs.TabPages[0].Text == "Wireless mini logger [" + dev.Id + "]"
                        && form.Controls.Find("tpMeasure", true).Any()), 30), "tab: " + Measured(dev) + " " + Ui(form, () => string.Join(",", tabs.TabPages.Cast<TabPage>().Select(t => t.Text))) + " " + dev.Id + " " + dev.Identify?.FirmwareId);
                    // its Measure page shows a tile per value
                    form.Invoke(new Action(() => Find<TabControl>(form, "tcMain").SelectedTab = Find<TabPage>(form, "tpMeasure")));
                    Assert.True(Until(() => Ui(form, () => Find<FlowLayoutPanel>(form, "flpMeasureItems").Controls.OfType<DeviceControlMeasureItem>().Count() == 2), 30), "tiles");
                    Assert.False(main.CanTryPairRfDevice());
                    RemoveAll(main.RfDeviceController);
                });
        }

        [Fact]
        public void SavedRfDeviceIsReboundOnStartAndRemoveUnpairsIt()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestSetup.NewTempDir());
            uint serial = 0;
            using (TestSetup.WithoutUpdateOffer())
            {
                RunProgram((form, main) => serial = Pair(main.RfDeviceController).Id);
                RunProgram((form, main) =>
                {
                    RfDeviceController rf = main.RfDeviceController;
                    RfDevice dev = Assert.Single(rf.Devices);
                    Assert.Equal(serial, dev.Id);
                    Assert.True(Until(() => Measured(dev), 10), "the saved device gets no measurements");

                    // Device > Remove
                    var remove = (ToolStripMenuItem)typeof(MainForm).GetField("xRemoveToolStripMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    form.Invoke(new Action(remove.PerformClick));
                    Assert.True(Until(() => Ui(form, () => Find<TabControl>(form, "tcMainDevices").TabCount == 0), 30));
                    Assert.Empty(rf.Devices);

                    // The device left the dongle, so it asks to pair again.
                    rf.EnablePairing(true);
                    Assert.True(Until(() => rf.Devices.Any(d => d.Id == serial), 15), "the removed device did not ask to pair");
                    rf.EnablePairing(false);
                    RemoveAll(rf);
                });
            }
        }

        [Fact]
        public void PropertiesAndFirmwareUpdateOverRadio()
        {
            var rf = new RfDeviceController(new MainController());
            rf.CheckInit();
            try
            {
                RfDevice dev = Pair(rf);
                Assert.True(Until(() => dev.Properties != null, 10));
                Assert.True(dev.ReadProperties());
                dev.Properties.Name = "Cellar";
                Assert.True(dev.WriteProperties());
                dev.Properties.Name = "";
                Assert.True(dev.ReadProperties());
                Assert.Equal("Cellar", dev.Properties.Name);

                string dir = TestSetup.NewTempDir();
                string wrong = Path.Combine(dir, "wrong.bin"), right = Path.Combine(dir, "right.bin");
                File.WriteAllBytes(wrong, FirmwareFile(FirmwareID.LanLogger, 300));
                File.WriteAllBytes(right, FirmwareFile(FirmwareID.RfMiniLogger, 1000));
                Assert.False(dev.UpdateFirmware(wrong, (n, max) => { }));
                int done = 0, parts = 0;
                Assert.True(dev.UpdateFirmware(right, (n, max) => { done = n; parts = max; }));
                Assert.Equal(16, parts);
                Assert.Equal(16, done);
                RemoveAll(rf);
            }
            finally { rf.Stop(); }
        }

        [Fact]
        public void LogDownloadAndAdjustOverRadio()
        {
            var rf = new RfDeviceController(new MainController());
            rf.CheckInit();
            try
            {
                RfDevice dev = Pair(rf);
                Assert.True(Until(() => dev.Properties != null, 10));
                // an entry a minute, read in parts of 32 until the range is done
                DateTime from = DateTime.Now.AddHours(-2), to = DateTime.Now.AddHours(-1);
                Assert.True(dev.DownloadLogData(from, to, new ManualResetEventSlim(), out var log, (n, max) => { }));
                Assert.InRange(log.Data.Count, 60, 61);
                Assert.All(log.Data, e => Assert.InRange(e.Timestamp, from, to));

                var T = MeasurePointType.Temperature;
                Assert.True(dev.Acquire(0, T, 20f));
                Assert.True(dev.Acquire(0, T, 30f));
                Assert.True(dev.Adjust(0, T));
                Assert.True(dev.ReadAdjustInfo(0, T, out var info));
                Assert.NotEqual(DateTime.MinValue, info.AdjustDate);
                Assert.False(dev.Adjust(0, MeasurePointType.RH));
                RemoveAll(rf);
            }
            finally { rf.Stop(); }
        }

        /// <summary> [2: firmware id][4: image length][image] </summary>
        static byte[] FirmwareFile(FirmwareID id, int length)
        {
            return BitConverter.GetBytes((ushort)id).Concat(BitConverter.GetBytes(length)).Concat(Enumerable.Range(0, length).Select(i => (byte)i)).ToArray();
        }

        [Fact]
        public void RecoveryFindsTheStuckDeviceAndUpdatesIt()
        {
            var rf = new RfDeviceController(new MainController());
            rf.CheckInit();
            FirmwareUpdateRecoverDialog dialog = null;
            Task shown = UiThread.Run(() =>
            {
                dialog = new FirmwareUpdateRecoverDialog(rf);
                dialog.ShowDialog();
            });
            Assert.True(Until(() => dialog != null && dialog.IsHandleCreated && dialog.Visible, 10));
            void Ui(Action a) => dialog.Invoke(a);
            string Text(string label) => (string)dialog.Invoke(new Func<string>(() => Find<Label>(dialog, label).Text));
            try
            {
                Ui(() => Find<Button>(dialog, "btScan").PerformClick());
                Assert.True(Until(() => Text("lblScan").StartsWith("Device found"), 15), Text("lblScan"));
                Assert.Equal("Device found: RfMiniLogger", Text("lblScan"));

                // Load file: what the dialog does with the file chosen in its file dialog.
                var recover = (FirmwareRecover)typeof(FirmwareUpdateRecoverDialog).GetField("_Recover", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                string dir = TestSetup.NewTempDir();
                string other = Path.Combine(dir, "fw_ID10_v2.bin"), right = Path.Combine(dir, "fw_ID22_v2.bin");
                File.WriteAllBytes(other, FirmwareFile(FirmwareID.LanLogger, 200));
                File.WriteAllBytes(right, FirmwareFile(FirmwareID.RfMiniLogger, 500));
                Ui(() => recover.LoadFirmwareFile(other));
                Assert.True(Until(() => Text("lblFile") == "Invalid Firmware Id (10)", 5), Text("lblFile"));
                Assert.False((bool)dialog.Invoke(new Func<bool>(() => Find<Button>(dialog, "btStartUpdate").Enabled)));
                Ui(() => recover.LoadFirmwareFile(right));
                Assert.True(Until(() => (bool)dialog.Invoke(new Func<bool>(() => Find<Button>(dialog, "btStartUpdate").Enabled)), 5));

                Ui(() => Find<Button>(dialog, "btStartUpdate").PerformClick());
                Assert.True(Until(() => Text("lblStatus") == "Firmware update successful!", 20), Text("lblStatus"));
                int lastPart = (int)dialog.Invoke(new Func<int>(() => Find<ListView>(dialog, "lvRequests").Items.Cast<ListViewItem>().Max(i => int.Parse(i.SubItems[2].Text))));
                Assert.Equal(8, lastPart);
            }
            finally
            {
                Ui(() => dialog.Close());
                shown.Wait();
            }
        }
    }
}
