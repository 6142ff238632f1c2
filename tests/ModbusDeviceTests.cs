/*
 * Drives the whole program against a simulated LAN logger. Run saves a settings file listing the
 * logger first and any other devices after it, then connects the simulator over TCP and starts the
 * program. It hands the main form and the first tab's ModbusDevice to a callback, then fails on
 * any step failure TestSetup kept. The tests cover polling into the history and saved settings,
 * the Measure page's tiles, charts and output switch, and which tab stays shown after a removal.
 * They also check that a removed device leaves every controller, its event lists and the saved
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceSim;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.View;
using RMSCONFIG.View.Controls;
using wDevicePortable.Driver.Enums;
using wDevicePortable.PlattformImplementations;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// A LAN logger in the main window: restored from the saved settings and polled, its
    /// Measure page, and removed.
    /// </summary>
    public class ModbusDeviceTests
    {
        public ModbusDeviceTests() { TestSetup.Init(); }

        /// <summary>
        /// Saves a settings file that lists the simulated LAN logger at ip (and the others after it),
        /// then runs the program with it.
        /// </summary>
        internal static MainController Run(SimDevice sim, string ip, string file, Action<MainForm, ModbusDevice> whileShown, params SaveDevice[] others)
        {
            // The logger comes first in the list, so its tab is TabPages[0] when the callback gets
            // it.
            TestSetup.SaveDevice(file, new SaveDevice[] { new ModbusSaveDevice()
            {
                PortTypeName = typeof(wDeviceWin.PortDrivers.TCP_AutoClose).AssemblyQualifiedName,
                PortAddress = ip,
                IdnFirmwareId = FirmwareID.LanLogger,
                IdnFactoryId = 2,
            } }.Concat(others).ToArray());
            // Only the simulator at ip gets a transport. The transport and the update-offer
            // setting both end when the program does.
            using (new TcpTransport(sim.Handle, ip))
            using (TestSetup.WithoutUpdateOffer())
                return StartTests.RunProgram(form =>
                {
                    var tab = ((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabPages[0];
                    whileShown(form, (ModbusDevice)((DeviceControl)tab.Controls[0]).Dev);
                    TestSetup.ThrowStepFailure();
                });
        }

        [Fact]
        public void SavedDeviceComesBackAsATabAndPollsItsMeasurementsIntoItsHistory()
        {
            string file = TestSetup.NewSettingsFile();
            var main = Run(SimDevice.LanLogger(4200001, "127.0.0.8"), "127.0.0.8", file, (form, dev) =>
            {
                // Waits until the first temperature series holds at least two polled values.
                TestSetup.Wait(() => dev.MeasureHistory.TryGetValue(MeasurePointType.Temperature, out var h) && h[0].Count >= 2);
                // Four value series in all across the value types.
                Assert.Equal(4, dev.MeasureHistory.Values.Sum(h => h.Count));
                // The tab title is the firmware name with the serial in brackets.
                Assert.Equal("LAN logger [4200001]", ((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabPages[0].Text);
            });
            Assert.Single(main.ModbusDeviceController.Devices);
            // The settings written when the program ended still hold the logger's address and
            // factory id.
            var saved = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file));
            var savedDev = Assert.IsType<ModbusSaveDevice>(Assert.Single(saved.DeviceList));
            Assert.Equal("127.0.0.8", savedDev.PortAddress);
            Assert.Equal(2, savedDev.IdnFactoryId);
        }

        [Fact]
        public void MeasurePageShowsTilesAndChartsHidesACurveAndSwitchesTheOutput()
        {
            var sim = SimDevice.LanLogger(4200002, "127.0.0.10");
            Run(sim, "127.0.0.10", TestSetup.NewSettingsFile(), (form, dev) =>
            {
                var page = (DeviceControl)((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabPages[0].Controls[0];
                var tabs = (TabControl)page.Controls.Find("tcMain", true).Single();
                tabs.SelectedTab = tabs.TabPages["tpMeasure"];
                var tiles = page.Controls.Find("flpMeasureItems", true).Single().Controls;
                var charts = page.Controls.Find("tlpCharts", true).Single().Controls;
                // Selecting the Measure page fills its tiles and charts; this waits for four of
                // each.
                TestSetup.Wait(() => tiles.Count == 4 && charts.Count == 4);

                // A click on the temperature tile hides its curve, and with it the temperature chart.
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tiles[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.False(((DeviceControlMeasureItem)tiles[0]).ItemSelected);
                Assert.False(charts[0].Visible);

                // The fourth tile carries the output switch; one click must turn on the
                // simulator's output 3.
                Button output = (Button)tiles[3].Controls.Find("btSwitch", true).Single();
                output.PerformClick();
                TestSetup.Wait(() => sim.Outputs.TryGetValue(3, out bool on) && on);

                // A write protected device refuses the switch, which the page reports.
                sim.WriteProtected = true;
                string reported = null;
                // The watcher is set up before the click so it can close the error box and keep
                // its text.
                TestSetup.Until(() => (reported = TestSetup.CloseMessageBox()) != null);
                output.PerformClick();
                TestSetup.Wait(() => reported != null);
                Assert.Equal(LanguageData.GetText("Errors.IsWriteProtected"), reported);
                // The refused switch leaves output 3 on.
                Assert.True(sim.Outputs[3]);
            });
        }

        /// <summary>
        /// The last tab goes while the focus is inside it; the tab before it is then the shown one.
        /// </summary>
        [Fact]
        public void RemovedLastTabWithTheFocusLeavesTheOtherTabShown()
        {
            Run(SimDevice.LanLogger(4200004, "127.0.0.13"), "127.0.0.13", TestSetup.NewSettingsFile(), (form, dev) =>
            {
                var tabs = (TabControl)form.Controls.Find("tcMainDevices", true).Single();
                // Selects the second logger's tab and puts the focus inside it before that device
                // is removed.
                tabs.SelectedIndex = 1;
                form.ActiveControl = tabs.TabPages[1].Controls.Find("tcMain", true).Single();
                TestSetup.ClickMenu(form, "xRemoveToolStripMenuItem");
                TestSetup.Wait(() => tabs.TabCount == 1);
                // The first logger's tab is the one shown after the removal.
                Assert.Same(dev, ((DeviceControl)tabs.SelectedTab.Controls[0]).Dev);
                Assert.True(tabs.SelectedTab.Visible);
            }, new ModbusSaveDevice()
            {
                PortTypeName = typeof(wDeviceWin.PortDrivers.TCP_AutoClose).AssemblyQualifiedName,
                PortAddress = "127.0.0.14",
                IdnFirmwareId = FirmwareID.LanLogger,
            });
        }

        /// <summary>
        /// Reads an event's backing field by name, as a static field when instance is null. With no
        /// handlers it gives an empty array.
        /// </summary>
        static Delegate[] Handlers(Type owner, string evt, object instance)
        {
            var field = owner.GetField(evt, BindingFlags.NonPublic | (instance == null ? BindingFlags.Static : BindingFlags.Instance));
            return ((Delegate)field.GetValue(instance))?.GetInvocationList() ?? new Delegate[0];
        }

        /// <summary>
        /// The control and all its descendants, depth first.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Tree(Control c) { return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Tree)); }

        /// <summary>
        /// The LAN logger (id 1) is removed; a converter with serial 1, its id too, stays.
        /// </summary>
        [Fact]
        public void RemovedDeviceLeavesEveryControllerAndTheSavedList()
        {
            string file = TestSetup.NewSettingsFile();
            var main = Run(SimDevice.LanLogger(4200003, "127.0.0.11"), "127.0.0.11", file, (form, dev) =>
            {
                var tabs = (TabControl)form.Controls.Find("tcMainDevices", true).Single();
                // Collects the controls of the tab about to be removed, before it goes.
                var page = Tree(tabs.TabPages[0]).ToList();
                TestSetup.ClickMenu(form, "xRemoveToolStripMenuItem");
                // The removal runs on a task; the tab goes when its result is back on this thread.
                Assert.Equal(2, tabs.TabCount);
                TestSetup.Wait(() => tabs.TabCount == 1);

                // The closed tab's controls let go of the language, unit and device events.
                Assert.DoesNotContain(Handlers(typeof(LanguageData), "LanguageChanged", null).Concat(Handlers(typeof(ValueFormatConvert), "UnitFormatChanged", null)), h => page.Contains(h.Target));
                // The removed device's own events must have no handlers left.
                foreach (string evt in new[] { "MeasurementUpdated", "StatusUpdated", "PropertiesUpdated", "FactoryUpdated", "MeasurementDefinitionUpdated" })
                    Assert.Empty(Handlers(typeof(BaseDevice), evt, dev));
            }, new ConverterSaveDevice() { Serial = 1, PortAddress = "127.0.0.12" });
            Assert.Empty(main.ModbusDeviceController.Devices);
            Assert.Empty(main.RfDeviceController.Devices);
            // The converter, which shares id 1 with the removed logger, is still there.
            Assert.Equal(1u, main.ConverterDeviceController.Devices.Single().Id);
            Assert.Empty(main.StandaloneGatewayDeviceController.Devices);
            // The saved list keeps only the converter.
            Assert.IsType<ConverterSaveDevice>(Assert.Single(OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, File.ReadAllBytes(file)).DeviceList));
        }
    }
}
