/*
 * Starts the application and ties its parts together. It installs global exception handlers, loads
 * the settings file, sets units and language, creates the four device controllers from the saved
 * device list, and runs the message loop with the main form. The form calls back into the internal
 * methods for opening files, searching and pairing devices, removing devices and editing settings,
 * and found devices are routed to the controller of their kind. Controller add and remove events
 * are forwarded to the form, and closing the form leads to Stop, which halts polling, writes every
 * controller's devices back to the settings file and ends the message loop.
 */
using RMSCONFIG.Model;
using RMSCONFIG.View;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using wDevicePortable.PlattformImplementations;

namespace RMSCONFIG.Controller
{
    public class MainController
    {
        #region Fields
        /// <summary>
        /// Null until Start creates it, after all controllers exist.
        /// </summary>
        private MainForm _MainForm;
        #endregion

        #region Properties
        public Devices.ModbusDeviceController ModbusDeviceController { get; private set; }
        public Devices.RfDeviceController RfDeviceController { get; private set; }
        public Devices.ConverterDeviceController ConverterDeviceController { get; private set; }
        public Devices.StandaloneGatewayDeviceController StandaloneGatewayDeviceController { get; private set; }
        public AppSettings Settings { get; private set; }
        #endregion

        #region Init Main Window
        /// <summary>
        /// The handlers are attached before anything else, so errors during loading also reach
        /// HandleUnhandled.
        /// </summary>
        public void Start()
        {
            // set global error handlers
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            wDeviceWin.OSInit.InitWindows();

            //load app settings
            LoadCreateAppSettings();
            //set ValueFormat values
            ValueFormatConvert.TempUnit = Settings.TempUnit;
            ValueFormatConvert.HumiUnit = Settings.HumiUnit;
            ValueFormatConvert.DiffPressureUnit = Settings.DiffPressureUnit;
            ValueFormatConvert.CO2Unit = Settings.CO2Unit;
            // Units and language are taken from Settings before any controller or form is built.
            LanguageData.LoadLanguageData(Settings.Language);

            //check och load device controllers
            ModbusDeviceController = new Devices.ModbusDeviceController(this);
            // InitDevices runs before the event handlers are attached, so devices loaded from
            // settings cause no handler calls while _MainForm does not exist yet.
            ModbusDeviceController.InitDevices(Settings.DeviceList);
            ModbusDeviceController.DeviceAdded += DeviceController_DeviceAdded;
            ModbusDeviceController.DeviceRemoved += DeviceController_DeviceRemoved;

            RfDeviceController = new Devices.RfDeviceController(this);
            // CheckInit is called before the saved RF devices are loaded.
            RfDeviceController.CheckInit();
            RfDeviceController.InitDevices(Settings.DeviceList);
            RfDeviceController.DeviceAdded += DeviceController_DeviceAdded;
            RfDeviceController.DeviceRemoved += DeviceController_DeviceRemoved;

            ConverterDeviceController = new Devices.ConverterDeviceController(this);
            ConverterDeviceController.InitDevices(Settings.DeviceList);
            ConverterDeviceController.DeviceAdded += DeviceController_DeviceAdded;
            ConverterDeviceController.DeviceRemoved += DeviceController_DeviceRemoved;

            StandaloneGatewayDeviceController = new Devices.StandaloneGatewayDeviceController(this);
            StandaloneGatewayDeviceController.InitDevices(Settings.DeviceList);
            StandaloneGatewayDeviceController.DeviceAdded += DeviceController_DeviceAdded;
            StandaloneGatewayDeviceController.DeviceRemoved += DeviceController_DeviceRemoved;

            // The update check runs on a task and does not hold up building the form.
            if (Settings.CheckUpdate)
                Task.Factory.StartNew(Model.SoftwareUpdate.CheckUpdate);

            //main form
            _MainForm = new MainForm(this);
            // Closing the form is the only path into Stop here; because Application.Run gets no
            // main form, the message loop ends only through Application.Exit in Stop.
            _MainForm.FormClosed += (s, e) => Stop();
            _MainForm.Load += (s, e) =>
            {
                // Polling starts only once the form has loaded, and only for the Modbus and
                // gateway controllers.
                ModbusDeviceController.Start();
                StandaloneGatewayDeviceController.Start();
            };

            _MainForm.Show();
            Application.Run();//has no parameter
        }
        /// <summary>
        /// Polling threads are joined before SaveAppSettings reads the device lists, and Exit comes
        /// last so the save finishes first.
        /// </summary>
        private void Stop()
        {
            ModbusDeviceController.Stop();
            RfDeviceController.Stop();
            StandaloneGatewayDeviceController.Stop();
            //save app settings
            SaveAppSettings();
            Application.Exit();
        }
        #endregion

        #region Form Actions
        internal void OpenFile()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // The filter alone does not stop another name being typed, so the extension is checked
            // again below, ignoring case.
            ofd.Filter = "|*.csv";
            ofd.Multiselect = false;
            if (ofd.ShowDialog(_MainForm) == DialogResult.OK)
                if (Path.GetExtension(ofd.FileName).Equals(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    LogDataDialog dialog = new LogDataDialog();
                    // The log dialog is shown only if the file parsed; it is disposed on both
                    // paths.
                    if (dialog.SetDataFromFile(ofd.FileName))
                    {
                        dialog.ShowDialog(_MainForm);
                        dialog.Dispose();
                    }
                    else
                    {
                        dialog.Dispose();
                        MessageBox.Show(LanguageData.GetText("Errors.InvalidFile"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
        }
        /// <summary>
        /// True only when a dongle is found and no RF device exists yet; a null controller or null
        /// Devices also counts as none, since null != true.
        /// </summary>
        internal bool CanTryPairRfDevice() { return string.IsNullOrWhiteSpace(wDeviceWin.PortDrivers.USB_FTDI.GetFirstAmberRfDongle()) == false && RfDeviceController?.Devices?.Any() != true; }

        internal void SearchLocalDevices()
        {
            DeviceSearchDialog dialog = new DeviceSearchDialog(this, DeviceSearchDialog.SearchMode.Local);
            dialog.ShowDialog(_MainForm);
        }

        internal void SearchEthernetDevices()
        {
            DeviceSearchDialog dialog = new DeviceSearchDialog(this, DeviceSearchDialog.SearchMode.Ethernet);
            dialog.ShowDialog(_MainForm);
        }

        internal void SearchRfDevice()
        {
            RfDeviceSearchDialog searchDiag = new RfDeviceSearchDialog();
            // Closes the search dialog once a device pairs, posting the close through
            // BeginInvokeIfRequired rather than calling Close directly.
            EventHandler handler = (ss, ee) =>
            {
                searchDiag.BeginInvokeIfRequired(sd => sd.Close());
            };

            RfDeviceController.CheckInit();

            // The handler is subscribed before pairing is enabled, so a pairing right after
            // enabling still closes the dialog.
            RfDeviceController.DevicePaired += handler;
            RfDeviceController.EnablePairing(true);

            searchDiag.ShowDialog(_MainForm);

            // ShowDialog blocks, so pairing is switched off and the handler removed only after the
            // dialog closes, whether a device paired or the user closed it.
            RfDeviceController.EnablePairing(false);
            RfDeviceController.DevicePaired -= handler;
        }

        internal void SearchManualEthernetDevice()
        {
            // An empty or blank answer, which is also what Cancel returns, does nothing.
            String input = Microsoft.VisualBasic.Interaction.InputBox(LanguageData.GetText("Sentences.EnterIPOrHost"), "", "", -1, -1);
            if (string.IsNullOrWhiteSpace(input) == false)
            {
                FoundDevice foundDev = SearchIPOrHost(input.Trim());
                if (foundDev != null)
                    AddFoundDevice(foundDev);
                else
                    MessageBox.Show(LanguageData.GetText("Errors.NoDeviceFound"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Routing order matters: converter discovery answers first (DeviceID Converter or
        /// ConverterLegacy), then EthernetGatewayV1 firmware, and everything else goes to the Modbus
        /// controller.
        /// </summary>
        internal void AddFoundDevice(FoundDevice dev)
        {
            if (dev.NetDiscoveryData is wDevicePortable.Driver.UdpDiscoveryAnswer && ((dev.NetDiscoveryData as wDevicePortable.Driver.UdpDiscoveryAnswer).DeviceID == wDevicePortable.Driver.Enums.DeviceType.Converter || (dev.NetDiscoveryData as wDevicePortable.Driver.UdpDiscoveryAnswer).DeviceID == wDevicePortable.Driver.Enums.DeviceType.ConverterLegacy))
                ConverterDeviceController.AddNewDevice(dev);
            else if (dev.Driver?.Identify?.FirmwareId == wDevicePortable.Driver.Enums.FirmwareID.EthernetGatewayV1)
                StandaloneGatewayDeviceController.AddNewDevice(dev);
            else
                ModbusDeviceController.AddNewDevice(dev);
        }

        /// <summary>
        /// Only the controller of the device's own type removes it, because Modbus and gateway ids
        /// come from separate counters and radio and converter ids are serials, so one id can stand
        /// in two controllers.
        /// </summary>
        internal void RemoveDevice(Model.Devices.BaseDevice dev)
        {
            if (dev is Model.Devices.ModbusDevice)
                ModbusDeviceController.RemoveDevice(dev.Id);
            if (dev is Model.Devices.RfDevice)
                RfDeviceController.RemoveDevice(dev.Id);
            if (dev is Model.Devices.ConverterDevice)
                ConverterDeviceController.RemoveDevice(dev.Id);
            if (dev is Model.Devices.StandaloneGatewayDevice)
                StandaloneGatewayDeviceController.RemoveDevice(dev.Id);
        }

        internal void EditAppSettings()
        {
            // The dialog edits a clone, so Cancel leaves the live settings untouched; on OK the
            // clone replaces them, and language and units are applied again as in Start.
            AppSettings tempSet = Settings.XMLCloneObject();
            AppSettingsDialog dialog = new AppSettingsDialog(tempSet);
            if (dialog.ShowDialog(_MainForm) == DialogResult.OK)
            {
                Settings = tempSet;
                LanguageData.LoadLanguageData(Settings.Language);
                ValueFormatConvert.TempUnit = Settings.TempUnit;
                ValueFormatConvert.HumiUnit = Settings.HumiUnit;
                ValueFormatConvert.DiffPressureUnit = Settings.DiffPressureUnit;
                ValueFormatConvert.CO2Unit = Settings.CO2Unit;
            }
        }

        internal void AboutRMSConfig()
        {
            AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog();
        }
        #endregion

        #region Settings
        /// <summary>
        /// Any failure to read or deserialize the file, a missing file included, falls back to new
        /// settings with the default language.
        /// </summary>
        private void LoadCreateAppSettings()
        {
            AppSettings settings = null;
            try
            {
                //read file
                byte[] fileBytes = File.ReadAllBytes(GetAppDataSettingsFilePath());
                settings = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, fileBytes);
            }
            catch
            {
                settings = new AppSettings();
                settings.SetDefaultLanguage();
            }
            Settings = settings;
        }
        private void SaveAppSettings()
        {
            // The saved device list is rebuilt from all four controllers, replacing what was
            // loaded; any error is caught so that closing goes on even if the save fails.
            try
            {
                //save devices
                Settings.DeviceList = ModbusDeviceController.Devices.Select(d => d.ToSaveDevice())
                    .Concat(RfDeviceController.Devices.Select(d => d.ToSaveDevice()))
                    .Concat(ConverterDeviceController.Devices.Select(d => d.ToSaveDevice()))
                    .Concat(StandaloneGatewayDeviceController.Devices.Select(d => d.ToSaveDevice()))
                    .ToList();

                string folder = GetAppDataSettingsFolder();
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                string file = GetAppDataSettingsFilePath();
                File.WriteAllBytes(file, OSImpl.XMLSerialization.XMLSerialize(true, Settings));
            }
            catch { }
        }
        /// <summary>
        /// The settings folder is a nested subfolder under the user's local application data, and
        /// the file inside it is appsettings.cfg.
        /// </summary>
        private string GetAppDataSettingsFolder() { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brasatra AG"), "RMS-CONFIG"); }
        private string GetAppDataSettingsFilePath() { return Path.Combine(GetAppDataSettingsFolder(), "appsettings.cfg"); }
        #endregion

        #region Search
        private FoundDevice SearchIPOrHost(string addr)
        {
            // Connects over TCP to the given IP or host name, and returns a FoundDevice only when
            // both the identify read and the factory data read return OK; otherwise it returns
            // null.
            var drv = new wDevicePortable.Driver.wBaseDevice(typeof(wDeviceWin.PortDrivers.TCP_AutoClose), addr);
            if (drv.ReadIdentify() == wDevicePortable.PortDriver.RoModbusProtocoll.Status.OK)
            {
                wDevicePortable.Driver.Factory.FactoryData factoryDataObj = null;
                if (drv.ReadSpecific(ref factoryDataObj) == wDevicePortable.PortDriver.RoModbusProtocoll.Status.OK)
                    return new FoundDevice()
                    {
                        Driver = drv,
                        TypeName = LanguageData.GetFirmwareName(drv.Identify.FirmwareId),
                        RPC = factoryDataObj.RPC,
                        Serial = factoryDataObj.Serial,
                    };
            }
            return null;
        }
        #endregion

        #region Controller Events
        /// <summary>
        /// Controller events pass the device Id on to the form through BeginInvokeIfRequired.
        /// </summary>
        private void DeviceController_DeviceAdded(object sender, uint e) { _MainForm.BeginInvokeIfRequired(mf => mf.DeviceAdded(e)); }
        private void DeviceController_DeviceRemoved(object sender, uint e) { _MainForm.BeginInvokeIfRequired(mf => mf.DeviceRemoved(e)); }
        #endregion

        #region Unhandled Exception Handlers
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleUnhandled(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleUnhandled(e.ExceptionObject as Exception);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            HandleUnhandled(e.Exception);
        }

        /// <summary>
        /// An ExceptionObject that is not an Exception arrives as null and is ignored; with a
        /// debugger attached the program breaks here, and otherwise nothing more happens in this
        /// method.
        /// </summary>
        private void HandleUnhandled(Exception ex)
        {
            if (ex == null) return;
            var msg = ex.Message;
            var st = ex.StackTrace;
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break(); // falls attached, Unterbrechung im VS
        }
        #endregion


    }
}
