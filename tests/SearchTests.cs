/*
 * Drives the three device searches from the main window's menu. The local serial search uses
 * pseudo-terminals served by a simulated logger, the network search uses the bench loggers and a
 * local discovery responder, and the manual search takes a typed address. Each test registers a
 * step with TestSetup.Until before clicking the menu item, because the search dialog is modal. The
 * step polls Found until Search is enabled again, which marks the end of a search, then checks
 * rows, selects one by serial, and adds it or cancels. After the program stops, the saved port
 * address of the added Modbus device shows which connection was kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DeviceSim;
using RMSCONFIG.Controller;
using RMSCONFIG.View;
using RMSCONFIG.ViewModel;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// Local, network and manual search, started from the main window's menu.
    /// </summary>
    public class SearchTests
    {
        public SearchTests() { TestSetup.Init(); }

        [Fact]
        public void LocalSearchListsASerialLoggerSeenOnTwoPortsOnceAndAddOpensItsTab()
        {
            TestSetup.NewSettingsFile();
            // One simulated logger is served behind two serial ports, so a search of both ports
            // reaches the same serial twice.
            var sim = SimDevice.SerialLogger(3900001);
            using (new Pty(sim, "/dev/ttyS7"))
            using (new Pty(sim, "/dev/ttyS8"))
            using (TestSetup.WithoutUpdateOffer())
            {
                var main = StartTests.RunProgram(form =>
                {
                    TestSetup.Until(() =>
                    {
                        var rows = Found(out var dlg);
                        if (rows == null)
                            return false;
                        // Single throws if both ports produced a row for this serial, so this
                        // checks that the logger is listed once.
                        Assert.Equal("HCD-TH", rows.Single(r => r.FDHolder.Serial == 3900001).RPC);
                        Select(dlg, 3900001);
                        Button(dlg, "btAdd").PerformClick();
                        return true;
                    });
                    TestSetup.ClickMenu(form, "xLocalDevicesUSBRS232ToolStripMenuItem");
                    TestSetup.ThrowStepFailure();
                    Assert.Equal(1, ((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabCount);
                });
                // Either port may be the one kept, so only the common prefix is checked.
                Assert.StartsWith("/dev/ttyS", ((Model.ModbusSaveDevice)main.ModbusDeviceController.Devices.Single().ToSaveDevice()).PortAddress);
            }
        }

        [Fact]
        public void NetworkSearchListsTheLanLoggerAndTheSilentOneAsNotAvailable()
        {
            TestSetup.NewSettingsFile();
            using (TestSetup.WithoutUpdateOffer())
                StartTests.RunProgram(form =>
                {
                    TestSetup.Until(() =>
                    {
                        var rows = Found(out var dlg);
                        if (rows == null)
                            return false;
                        // The answering LAN logger shows TCP with its address and is available.
                        // The silent one is still listed but marked not available, and Add stays
                        // disabled when it is selected.
                        var lan = rows.Single(r => r.FDHolder.Serial == 2100001);
                        Assert.Equal("TCP <10.213.0.2>", lan.PortTypeAddress);
                        Assert.False(lan.NetNotAvailable);
                        Assert.True(rows.Single(r => r.FDHolder.Serial == 2100003).NetNotAvailable);
                        Select(dlg, 2100003);
                        Assert.False(Button(dlg, "btAdd").Enabled);
                        Button(dlg, "btCancel").PerformClick();
                        return true;
                    });
                    TestSetup.ClickMenu(form, "xNetworkDevicesToolStripMenuItem");
                    TestSetup.ThrowStepFailure();
                });
        }

        [Fact]
        public void EditedNetworkSettingsReachTheDeviceAndTheSearchRunsAgain()
        {
            TestSetup.NewSettingsFile();
            var sim = SimDevice.LanLogger(4100001, "127.0.0.7");
            MainController main;
            using (new DiscoveryResponder(new[] { sim }))
            using (new TcpTransport(sim))
            using (TestSetup.WithoutUpdateOffer())
            {
                main = StartTests.RunProgram(form =>
                {
                    // The first finished search opens the network editor and returns false so
                    // polling continues. The search that runs after the edit finds the device at
                    // its new address, adds it, and ends the step.
                    bool edited = false;
                    string refused = null;
                    TestSetup.Until(() =>
                    {
                        var rows = Found(out var dlg);
                        if (rows == null)
                            return false;
                        if (edited)
                        {
                            var moved = rows.Single(r => r.FDHolder.Serial == 4100001);
                            Assert.Equal("TCP <127.0.0.9>", moved.PortTypeAddress);
                            Assert.False(moved.NetNotAvailable);
                            Select(dlg, 4100001);
                            Button(dlg, "btAdd").PerformClick();
                            return true;
                        }
                        edited = true;
                        Select(dlg, 4100001);
                        // Registered before btEditNetworkSettings is clicked, because that click
                        // opens the editor modally.
                        TestSetup.Until(() =>
                        {
                            var edit = Application.OpenForms.OfType<UdpEthConfigDialog>().FirstOrDefault();
                            if (edit == null)
                                return false;
                            // An address that does not parse is refused with a message, and the dialog stays.
                            edit.Controls.Find("tbIP", true).Single().Text = "127.0.0.x";
                            // The message-box step goes in before OK, because the OK click shows
                            // the error modally and blocks until it is closed.
                            TestSetup.Until(() => (refused = TestSetup.CloseMessageBox()) != null);
                            Button(edit, "btOK").PerformClick();
                            Assert.Equal(Model.LanguageData.GetText("Errors.InvalidIPAddress"), refused);
                            // After the refusal the editor is still open, so a valid address can
                            // be entered and confirmed in it.
                            edit.Controls.Find("tbIP", true).Single().Text = "127.0.0.9";
                            Button(edit, "btOK").PerformClick();
                            return true;
                        });
                        // Returning false keeps this step polling until the search that runs again
                        // after the edit has finished.
                        Button(dlg, "btEditNetworkSettings").PerformClick();
                        return false;
                    });
                    TestSetup.ClickMenu(form, "xNetworkDevicesToolStripMenuItem");
                    TestSetup.ThrowStepFailure();
                    Assert.Equal(1, ((TabControl)form.Controls.Find("tcMainDevices", true).Single()).TabCount);
                });
                // The device answers at its new address only.
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.7", 502));
            }
            // The simulated device itself took the new address, and the program saved that address
            // for the device it added.
            Assert.Equal("127.0.0.9", sim.Net.IP.ToString());
            Assert.Equal("127.0.0.9", ((Model.ModbusSaveDevice)main.ModbusDeviceController.Devices.Single().ToSaveDevice()).PortAddress);
        }

        [Fact]
        public void ManualSearchOpensTheDeviceAtAnAddressAndReportsAWrongOne()
        {
            TestSetup.NewSettingsFile();
            using (TestSetup.WithoutUpdateOffer())
            {
                string warned = null;
                var main = StartTests.RunProgram(form =>
                {
                    // The first address opens a device. The message-box step goes in before the
                    // second address, so it catches the warning that the address without a device
                    // raises.
                    EnterAddress(form, "10.213.0.3");
                    TestSetup.Until(() => (warned = TestSetup.CloseMessageBox()) != null);
                    EnterAddress(form, "10.213.0.9");
                    TestSetup.ThrowStepFailure();
                });
                Assert.Equal(Model.LanguageData.GetText("Errors.NoDeviceFound"), warned);
                // Only the device at the first address was added and saved.
                Assert.Equal("10.213.0.3", ((Model.ModbusSaveDevice)main.ModbusDeviceController.Devices.Single().ToSaveDevice()).PortAddress);
            }
        }

        static Button Button(Form form, string name)
        {
            return (Button)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The rows of the open search dialog once its search has ended; null before.
        /// </summary>
        static FoundDeviceViewModel[] Found(out DeviceSearchDialog dlg)
        {
            dlg = Application.OpenForms.OfType<DeviceSearchDialog>().FirstOrDefault();
            // Search is disabled while a search runs, so an enabled button with the dialog open
            // means the results are final.
            if (dlg == null || !Button(dlg, "btSearch").Enabled)
                return null;
            var grid = (DataGridView)dlg.Controls.Find("dgvFoundDevs", true).Single();
            // Each row is bound to a FoundDeviceViewModel, and the array keeps the grid's order.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (FoundDeviceViewModel)r.DataBoundItem).ToArray();
        }

        static void Select(DeviceSearchDialog dlg, uint serial)
        {
            var grid = (DataGridView)dlg.Controls.Find("dgvFoundDevs", true).Single();
            // The selection is cleared first so only the wanted row is selected when Add or the
            // editor acts on the selection. Single throws if that serial is not listed exactly
            // once.
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(r => ((FoundDeviceViewModel)r.DataBoundItem).FDHolder.Serial == serial).Selected = true;
        }

        /// <summary>
        /// Types the address into the manual search's input box and confirms it.
        /// </summary>
        static void EnterAddress(Form form, string address)
        {
            TestSetup.Until(() =>
            {
                // The input box is recognised by its shape: a modal form holding a text box.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && All(f).OfType<TextBox>().Any());
                if (box == null)
                    return false;
                All(box).OfType<TextBox>().Single().Text = address;
                // The confirm button is matched by its OK dialog result or by its text.
                All(box).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK || b.Text == "OK").PerformClick();
                return true;
            });
            TestSetup.ClickMenu(form, "xManualNetworkToolStripMenuItem");
        }

        static IEnumerable<Control> All(Control c)
        {
            // Lists every descendant depth-first, each control before its children.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>
        /// A socat pseudo-terminal pair: link for the program, the other end served by the simulated device.
        /// </summary>
        sealed class Pty : IDisposable
        {
            readonly Process _Socat;
            readonly string _Link;

            public Pty(SimDevice dev, string link)
            {
                _Link = link;
                string end = Path.Combine(TestSetup.NewTempDir(), "dev");
                // socat joins two raw pseudo-terminals without echo. The program opens the link,
                // and the simulated device is served on the other end.
                _Socat = Process.Start("socat", "PTY,link=" + link + ",raw,echo=0 PTY,link=" + end + ",raw,echo=0");
                // Waits up to 50 × 100 ms = 5 s for both links, then continues even if they have
                // not appeared.
                for (int i = 0; i < 50 && !(File.Exists(link) && File.Exists(end)); i++)
                    Thread.Sleep(100);
                // The transport serves the device on the far end. Its object is not kept.
                new SerialTransport(dev.Handle, end);
            }

            public void Dispose()
            {
                // The socat process is stopped with kill and waited on. The link is then deleted
                // so the next Pty can create the same path.
                Process.Start("kill", _Socat.Id.ToString()).WaitForExit();
                _Socat.WaitForExit();
                File.Delete(_Link);
            }
        }
    }
}
