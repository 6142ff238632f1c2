/*
 * Shows one tab per device held by the four device controllers (Modbus, RF, converter, standalone
 * gateway), each tab holding a single DeviceControl for its device. MainController calls
 * DeviceAdded and DeviceRemoved to keep the tabs in step, and the menu handlers forward their work
 * to it. Tab titles combine a firmware name with a serial or Id, and device events rebuild them
 * through BeginInvokeIfRequired. A background picture is visible only while there are no tabs, and
 * the window bounds are saved to _Main.Settings on closing and restored on load. The file also
 * declares plain data classes for two log-file metadata layouts and for loaded log entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Controller;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.Properties;
using RMSCONFIG.View.Controls;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Log metadata carrying device and probe serials, the measure point types, the culture name
    /// and the unit format.
    /// </summary>
    public class LogFileMetaData_V1
    {
        public UInt32 DeviceSerial { get; set; }
        public UInt32 ProbeSerial { get; set; }
        public List<wDevicePortable.Driver.Enums.MeasurePointType> Types { get; set; }
        public String CultureName { get; set; }
        public AppSettings.Units UnitFormat { get; set; }
    }

    /// <summary>
    /// The same fields as LogFileMetaData_V1, but without the unit format.
    /// </summary>
    public class LogFileMetaData_V2
    {
        public UInt32 DeviceSerial { get; set; }
        public UInt32 ProbeSerial { get; set; }
        public List<wDevicePortable.Driver.Enums.MeasurePointType> Types { get; set; }

        public String CultureName { get; set; }
    }

    /// <summary>
    /// Holds loaded log entries in a list and exposes them through ILogData_Base.
    /// </summary>
    public class LoadedLogData : wDevicePortable.Driver.Log.ILogData_Base
    {
        public List<wDevicePortable.Driver.Log.LogDataEntry> Data { get; set; }
    }

    /// <summary>
    /// Main form
    /// </summary>
    public partial class MainForm : Form
    {
        //
        // Private type members
        //

        private readonly MainController _Main;

        //
        // Construction / Destruction
        //

        /// <summary>
        /// Ctor
        /// </summary>
        public MainForm(MainController main)
        {
            InitializeComponent();

            _Main = main;
        }

        /// <summary>
        /// Neither creates the controls nor sets _Main, so only the public constructor gives a
        /// usable form.
        /// </summary>
        protected MainForm()
        {
        }

        /// <summary>
        /// Searches the controllers in a fixed order: Modbus, RF, converter, then standalone
        /// gateway. The first device with a matching Id wins, and a later controller is asked only
        /// if the earlier ones had no match.
        /// </summary>
        public void DeviceAdded(uint id)
        {
            BaseDevice baseDevice;
            baseDevice = _Main.ModbusDeviceController.Devices.Where(dev => dev.Id == id).FirstOrDefault();
            if (baseDevice == null)
            {
                baseDevice = _Main.RfDeviceController.Devices.Where(dev => dev.Id == id).FirstOrDefault();
            }

            if (baseDevice == null)
            {
                baseDevice = _Main.ConverterDeviceController.Devices.Where(dev => dev.Id == id).FirstOrDefault();
            }

            if (baseDevice == null)
            {
                baseDevice = _Main.StandaloneGatewayDeviceController.Devices.Where(dev => dev.Id == id).FirstOrDefault();
            }

            AddDeviceTabPage(baseDevice);
            // New pages are appended, so the last index selects the device just added.
            tcMainDevices.SelectedIndex = tcMainDevices.TabCount - 1;
            UpdateImageVisibility();
        }

        /// <summary>
        /// Finds the first tab whose device has this Id. It unhooks the handlers that
        /// AddDeviceTabPage attached, so the removed device no longer updates this form, then
        /// removes the page and disposes it.
        /// </summary>
        public void DeviceRemoved(uint id)
        {
            foreach (TabPage tabPage in tcMainDevices.TabPages)
            {
                BaseDevice baseDevice = GetDeviceFromPage(tabPage);
                if (baseDevice.Id == id)
                {
                    baseDevice.MeasurementUpdated -= Dev_MeasFactStaUpdated;
                    baseDevice.FactoryUpdated -= Dev_MeasFactStaUpdated;
                    baseDevice.StatusUpdated -= Dev_MeasFactStaUpdated;
                    if (baseDevice is RfDevice)
                    {
                        (baseDevice as RfDevice).IdentifyUpdated -= Dev_IdentifyUpdated;
                    }

                    // The focus leaves the page first: under Mono, removing the page that holds it
                    // moves it while the selected index still points past the last page.
                    tcMainDevices.Select();
                    tcMainDevices.TabPages.Remove(tabPage);
                    tabPage.Dispose();
                    // After the removal, shows whichever tab is now selected, if one remains.
                    tcMainDevices.SelectedTab?.Show();
                    // Only the first matching page is removed.
                    break;
                }
            }
            UpdateImageVisibility();
        }

        /// <summary>
        /// Localize runs before LoadDevices, so the titles built while loading already use the
        /// current language. Later language changes go through the subscribed lambda.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            LanguageData.LanguageChanged += (ss, ee) => { this.Localize(); };
            this.Localize();

            RestoreFormSettings();
            LoadDevices();
            UpdateImageVisibility();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            StoreFormSettings();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.OpenFile();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void xLocalDevicesUSBRS232ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.SearchLocalDevices();
        }

        private void xNetworkDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.SearchEthernetDevices();
        }

        private void xWirelessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.SearchRfDevice();
        }

        private void xManualNetworkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.SearchManualEthernetDevice();
        }

        private void deviceToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Remove is enabled only while at least one tab exists, so its click handler has a
            // selected page to read a device from.
            xRemoveToolStripMenuItem.Enabled = tcMainDevices.TabPages.Count > 0;
        }

        private void searchToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The RF pairing check runs on a pool thread so that opening the menu does not wait
            // for it. Its result reaches the Wireless item later, so until then the item keeps its
            // previous enabled state.
            Task.Run(() =>
            {
                bool canPairRf = _Main.CanTryPairRfDevice();
                this.BeginInvokeIfRequired((t) =>
                {
                    xWirelessToolStripMenuItem.Enabled = canPairRf;
                });
            });
        }

        private void xRemoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartRemoveDevice(GetDeviceFromPage(tcMainDevices.SelectedTab));
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.EditAppSettings();
        }

        private void xAboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Main.AboutRMSConfig();
        }

        private void xHelpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
        }

        //
        // Helper methods
        //

        private void LoadDevices()
        {
            // Clearing first keeps a repeated call from adding duplicate pages. Tabs come out
            // grouped by controller, in the same order DeviceAdded searches.
            tcMainDevices.TabPages.Clear();
            foreach (var dev in _Main.ModbusDeviceController.Devices)
            {
                AddDeviceTabPage(dev);
            }

            foreach (var dev in _Main.RfDeviceController.Devices)
            {
                AddDeviceTabPage(dev);
            }

            foreach (var dev in _Main.ConverterDeviceController.Devices)
            {
                AddDeviceTabPage(dev);
            }

            foreach (var dev in _Main.StandaloneGatewayDeviceController.Devices)
            {
                AddDeviceTabPage(dev);
            }
        }

        private void AddDeviceTabPage(BaseDevice dev)
        {
            // Subscribed before the title is made, so an identify read that ends meanwhile still renames the tab.
            if (dev is RfDevice)
            {
                (dev as RfDevice).IdentifyUpdated += Dev_IdentifyUpdated;
            }
            // Each page holds exactly one DeviceControl as its first control. GetDeviceFromPage,
            // GetTabPageByDevice and Localize all depend on this layout.
            TabPage tabPage = new TabPage();
            tabPage.Text = CreatePageTitle(dev);

            DeviceControl deviceControl = new DeviceControl(dev);
            deviceControl.Dock = DockStyle.Fill;

            tabPage.Controls.Add(deviceControl);

            tcMainDevices.TabPages.Add(tabPage);
            // These three subscriptions are the ones DeviceRemoved takes off again.
            dev.FactoryUpdated += Dev_MeasFactStaUpdated;
            dev.MeasurementUpdated += Dev_MeasFactStaUpdated;
            dev.StatusUpdated += Dev_MeasFactStaUpdated;
        }

        /// <summary>
        /// Reads the device back from the DeviceControl that AddDeviceTabPage put first on the
        /// page.
        /// </summary>
        private static BaseDevice GetDeviceFromPage(TabPage tab)
        {
            return ((tab.Controls[0]) as DeviceControl).Dev;
        }

        /// <summary>
        /// Only Modbus and standalone-gateway devices refresh their title on these events. RF
        /// devices refresh on IdentifyUpdated instead, and converter titles use the Id, so they are
        /// not refreshed here.
        /// </summary>
        private void Dev_MeasFactStaUpdated(object sender, EventArgs e)
        {
            if (sender is ModbusDevice)
            {

                this.BeginInvokeIfRequired((f) =>
                {
                    f.UpdatePageTitle(sender as BaseDevice);
                });
            }

            if (sender is StandaloneGatewayDevice)
            {
                this.BeginInvokeIfRequired((f) =>
                {
                    f.UpdatePageTitle(sender as BaseDevice);
                });
            }
        }

        /// <summary>
        /// Only RF senders are handled, since only RF devices are subscribed to IdentifyUpdated in
        /// AddDeviceTabPage.
        /// </summary>
        private void Dev_IdentifyUpdated(object sender, EventArgs e)
        {
            if (sender is RfDevice)
            {
                this.BeginInvokeIfRequired((f) =>
                {
                    f.UpdatePageTitle(sender as BaseDevice);
                });
            }
        }

        /// <summary>
        /// Does nothing when the device no longer has a tab. The text is assigned only when it
        /// differs, so repeated events that produce the same title leave the tab alone.
        /// </summary>
        private void UpdatePageTitle(BaseDevice dev)
        {
            TabPage page = GetTabPageByDevice(dev);
            if (page != null)
            {
                string pageTitle = CreatePageTitle(dev);
                if (!Equals(page.Text, pageTitle))
                {
                    page.Text = pageTitle;
                }
            }
        }

        /// <summary>
        /// Shows the wait cursor, then runs RemoveDevice on a pool thread so the form stays
        /// responsive.
        /// </summary>
        private void StartRemoveDevice(BaseDevice dev)
        {
            this.Cursor = Cursors.WaitCursor;
            Task task = new Task(() =>
            {
                _Main.RemoveDevice(dev);
            });
            // A default continuation runs whether RemoveDevice completes or throws, so the cursor
            // is reset in either case. It is attached before Start.
            task.ContinueWith((ct) =>
            {
                this.BeginInvokeIfRequired((t) =>
                {
                    t.EndRemoveDevice();
                });
            });
            task.Start();
        }

        private void EndRemoveDevice()
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Uses Factory.Serial when factory data exists; otherwise the serial stays 0, and RF and
        /// converter devices use their Id instead. For example, a Modbus device with serial 12345
        /// gets "&lt;firmware name&gt; [12345]", while a null device gets an empty title.
        /// </summary>
        private string CreatePageTitle(BaseDevice dev)
        {
            UInt32 devSer = 0;
            string pageTitle = "";
            if (dev != null)
            {
                if (dev.Factory != null)
                {
                    devSer = dev.Factory.Serial;
                }
                if (dev is RfDevice)
                {
                    devSer = dev.Id;
                }
                if (dev is ConverterDevice)
                {
                    devSer = dev.Id;
                }
                pageTitle = string.Format("{0} [{1}]", LanguageData.GetFirmwareName(dev.Identify.FirmwareId), devSer);
            }
            return pageTitle;
        }

        /// <summary>
        /// Compares devices by reference and returns null if no page holds this device.
        /// </summary>
        private TabPage GetTabPageByDevice(BaseDevice dev)
        {
            foreach (TabPage tabPage in tcMainDevices.TabPages)
            {
                if (tabPage.Controls.Count == 1 && (tabPage.Controls[0]) is DeviceControl && (tabPage.Controls[0] as DeviceControl).Dev == dev)
                {
                    return tabPage;
                }
            }
            return null;
        }

        private void UpdateImageVisibility()
        {
            // The picture's anchor of None keeps it in the middle when the form is resized, and it
            // stays visible only while there are no tabs.
            this.pbRMS.Visible = tcMainDevices.TabCount <= 0;
        }

        // remember and restore last mainform window position and size
        private void RestoreFormSettings()
        {
            // An empty stored size means no bounds were ever saved, so the designer's size and
            // position are kept.
            if (_Main.Settings.MainFormSize == Size.Empty)
            {
                return;
            }
            // In both branches the stored normal bounds are applied. The minimized flag is not
            // read here, so a form closed while minimized reopens in the normal state.
            if (_Main.Settings.MainFormMaximized)
            {
                this.WindowState = FormWindowState.Maximized;
                this.Location = _Main.Settings.MainFormLocation;
                this.Size = _Main.Settings.MainFormSize;
            }
            else
            {
                this.Location = _Main.Settings.MainFormLocation;
                this.Size = _Main.Settings.MainFormSize;
            }
        }

        // remember and restore last mainform window position and size
        private void StoreFormSettings()
        {
            // When the form is maximized or minimized, RestoreBounds gives its normal-state
            // bounds. The stored location and size are therefore always the un-maximized ones, and
            // the flags record the window state.
            if (this.WindowState == FormWindowState.Maximized)
            {
                _Main.Settings.MainFormLocation = this.RestoreBounds.Location;
                _Main.Settings.MainFormSize = this.RestoreBounds.Size;
                _Main.Settings.MainFormMaximized = true;
                _Main.Settings.MainFormMinimized = false;
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                _Main.Settings.MainFormLocation = this.Location;
                _Main.Settings.MainFormSize = this.Size;
                _Main.Settings.MainFormMaximized = false;
                _Main.Settings.MainFormMinimized = false;
            }
            else
            {
                _Main.Settings.MainFormLocation = this.RestoreBounds.Location;
                _Main.Settings.MainFormSize = this.RestoreBounds.Size;
                _Main.Settings.MainFormMaximized = false;
                _Main.Settings.MainFormMinimized = true;
            }
        }
        private void Localize()
        {
            LanguageData.Localize(this);

            // Titles are rebuilt after the form's own texts, since the firmware name in each title
            // comes from LanguageData.
            foreach (TabPage tabPage in tcMainDevices.TabPages)
            {
                if (tabPage.Controls.Count == 1 && (tabPage.Controls[0]) is DeviceControl)
                {
                    DeviceControl deviceControl = ((tabPage.Controls[0]) as DeviceControl);
                    tabPage.Text = CreatePageTitle(deviceControl.Dev);
                }
            }
        }

        private void fWUpdateRecoverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives the RF device controller and opens modeless through Show, so the
            // main form stays usable while it is open.
            FirmwareUpdateRecoverDialog frmUR = new FirmwareUpdateRecoverDialog(_Main.RfDeviceController);
            frmUR.Show();
        }
    }
}
