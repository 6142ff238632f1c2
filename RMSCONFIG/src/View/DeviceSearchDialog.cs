/*
 * Searches for devices on local serial ports (USB FTDI and RS232) or by UDP discovery on Ethernet,
 * depending on the mode given to the constructor, and lists them in a filterable grid. Loading the
 * form starts a search on a background thread, which starts one task per port or discovery answer
 * and reports progress to the UI through BeginInvoke. Results are de-duplicated by serial and RPC
 * and handed to EndSearch on the UI thread, which builds the view models and filters them into the
 * grid. Selecting a row sets _SelDev, which the Add and network-settings buttons act on; closing
 * the form signals abort and joins the search thread.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using RMSCONFIG.Controller;
using wDeviceWin.PortDrivers;
using wDevicePortable.PortDriver;
using System.Collections.Generic;
using RMSCONFIG.Model;
using wDevicePortable.Driver;
using System.Threading;
using wDevicePortable.Driver.Factory;
using System.Linq;
using RMSCONFIG.Tools;
using RMSCONFIG.ViewModel;
using System.ComponentModel;

namespace RMSCONFIG.View
{
    public partial class DeviceSearchDialog : Form
    {
        public enum SearchMode
        {
            Local,
            Ethernet
        }

        private MainController _Main;
        private SearchMode _Mode;

        /// <summary>
        /// Set only while a search runs; StartSearch checks IsAlive so that two searches never
        /// overlap.
        /// </summary>
        private Thread _SearchThread;
        /// <summary>
        /// Set only in FormClosing; running port tasks check it on entry, and EndSearch checks it
        /// so that results queued after closing are dropped.
        /// </summary>
        private ManualResetEventSlim _AbortSearch;
        /// <summary>
        /// Unfiltered results of the last search; the grid shows a filtered copy built by
        /// ApplyFilter, so filtering never loses devices.
        /// </summary>
        private List<FoundDeviceViewModel> _AllDevices;

        private FoundDevice _SelDev;

        public DeviceSearchDialog(MainController main, SearchMode mode)
        {
            InitializeComponent();
            _Main = main;
            _Mode = mode;
            _AllDevices = new List<FoundDeviceViewModel>();
            _AbortSearch = new ManualResetEventSlim();
        }

        /// <summary>
        /// The constant hash code puts every item in the same bucket, so Distinct compares every
        /// pair with Equals and two devices count as equal only when both Serial and RPC match.
        /// </summary>
        private class FoundDevDistinctComparer : IEqualityComparer<FoundDevice>
        {
            public bool Equals(FoundDevice x, FoundDevice y)
            {
                bool eq = true;
                eq &= x.Serial.Equals(y.Serial);
                eq &= x.RPC.Equals(y.RPC);
                return eq;
            }

            public int GetHashCode(FoundDevice obj)
            {
                return 0;
            }
        }

        private void DeviceSearchDialog_Load(object sender, EventArgs e)
        {
            // Released when the dialog closes, so the static event does not keep it.
            EventHandler localize = (ss, ee) => Localize();
            LanguageData.LanguageChanged += localize;
            // The lambda is kept in a local so that the same delegate instance can be removed from
            // the event again.
            FormClosed += (ss, ee) => LanguageData.LanguageChanged -= localize;
            Localize();
            tbFilter.SetCueText("{Filter}");

            // Local ports have no network status, so the image column is removed and network
            // editing is hidden.
            if (_Mode == SearchMode.Local)
            {
                btEditNetworkSettings.Visible = false;
                dgvFoundDevs.Columns.Remove(networkStatusDataGridViewImageColumn);
            }

            // A search starts as soon as the dialog is shown, without waiting for a click.
            btSearch.PerformClick();
        }

        private void DeviceSearchDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_SearchThread != null && _SearchThread.IsAlive)
            {
                _AbortSearch.Set();
                // Join blocks the UI thread until the search thread ends; DoSearch only posts
                // EndSearch with BeginInvoke, so the join does not wait on the UI thread.
                _SearchThread.Join();
            }
        }

        private void btSearch_Click(object sender, EventArgs e)
        {
            StartSearch();
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
            // Passes the device from the current selection; the button is enabled only when a
            // selected device has a reachable network.
            _Main.AddFoundDevice(_SelDev);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btEditNetworkSettings_Click(object sender, EventArgs e)
        {
            if (_SelDev == null)
                return;

            using (UdpEthConfigDialog dlg = new UdpEthConfigDialog(_SelDev))
                if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
                    btSearch.PerformClick();
        }

        private void dgvFoundDevs_SelectionChanged(object sender, EventArgs e)
        {
            if (dgvFoundDevs.SelectedRows.Count == 1)
            {
                FoundDeviceViewModel devViewM = dgvFoundDevs.SelectedRows[0].DataBoundItem as FoundDeviceViewModel;
                _SelDev = devViewM.FDHolder;
                // A device that was discovered but could not be read can still be opened in
                // network settings, but it cannot be added.
                btAdd.Enabled = !_SelDev.NetNotAvailable;
                btEditNetworkSettings.Enabled = true;
            }
            else
            {
                _SelDev = null;
                btAdd.Enabled = false;
                btEditNetworkSettings.Enabled = false;
            }
        }

        private void dgvFoundDevs_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dgvFoundDevs.SelectedRows.Count == 1)
            {
                // Double-clicking adds a reachable device and opens network settings for an
                // unreachable one.
                if (!_SelDev.NetNotAvailable)
                    btAdd.PerformClick();
                else
                    btEditNetworkSettings.PerformClick();
            }
        }

        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        private void StartSearch()
        {
            if (_SearchThread == null || !_SearchThread.IsAlive)
            {
                Cursor = Cursors.WaitCursor;
                btSearch.Enabled = false;
                tbFilter.Enabled = false;
                _AllDevices.Clear();
                foundDeviceViewModelBindingSource.Clear();
                // Clears any earlier abort signal so that the new search's tasks do not return
                // null at once.
                _AbortSearch.Reset();
                _SearchThread = new Thread(DoSearch);
                _SearchThread.Start();
            }
        }

        private void DoSearch()
        {
            List<FoundDevice> found = null;
            switch (_Mode)
            {
                case SearchMode.Local:
                    found = SearchLocal();
                    break;

                case SearchMode.Ethernet:
                    found = SearchEthernet();
                    break;
            }

            // Distinct keeps the first of any duplicates, and the USB tasks come before the RS232
            // tasks in the list, so a device found on both USB and RS232 is kept with its USB
            // port.
            found = found.Distinct(new FoundDevDistinctComparer()).ToList();
            BeginInvoke(new Action(() => EndSearch(found)));
        }

        private List<FoundDevice> SearchLocal()
        {
            List<FoundDevice> foundDevs = new List<FoundDevice>();
            List<Task<FoundDevice>> searchTasks = new List<Task<FoundDevice>>();

            // Ports that are already in use are skipped, so only free USB ports are probed.
            List<string> portNames = USB_FTDI.GetPortNames().Except(wDevicePortable.PortDriver.Port.GetUsedPorts(typeof(USB_FTDI))).ToList();
            foreach (string upn in portNames)
            {
                searchTasks.Add(Task.Factory.StartNew(() => SearchLocal(typeof(USB_FTDI), upn)));
            }
            string[] rs232Names = RS232.GetRS232Ports();
            foreach (string rsn in rs232Names)
            {
                searchTasks.Add(Task.Factory.StartNew(() => SearchLocal(typeof(RS232), rsn)));
            }

            do
            {
                int progCount = searchTasks.Where(t => t.IsCompleted).Count();
                int taskCount = searchTasks.Count;
                UpdateSearchProgress(progCount, taskCount);
            }
            while (searchTasks.Any(t => !t.Wait(100)));
            // Reports count equal to max, which hides the progress bar.
            UpdateSearchProgress(1, 1);

            foreach (Task<FoundDevice> t in searchTasks)
            {
                FoundDevice dev = t.Result;
                if (dev != null)
                    foundDevs.Add(dev);
            }

            return foundDevs;
        }

        private List<FoundDevice> SearchEthernet()
        {
            List<FoundDevice> foundDevs = new List<FoundDevice>();
            List<Task<FoundDevice>> searchTasks = new List<Task<FoundDevice>>();

            // Shows the bar at one tenth while the blocking UDP discovery runs, before any task
            // count is known.
            UpdateSearchProgress(1, 10);

            foreach (var disc in UdpDiscovery.Discover())
            {
                searchTasks.Add(Task.Factory.StartNew(() => SearchNet(disc)));
            }

            do
            {
                int progCount = searchTasks.Where(t => t.IsCompleted).Count();
                int taskCount = searchTasks.Count;
                UpdateSearchProgress(progCount, taskCount);
            }
            while (searchTasks.Any(t => !t.Wait(100)));
            UpdateSearchProgress(1, 1);

            foreach (Task<FoundDevice> t in searchTasks)
            {
                FoundDevice dev = t.Result;
                if (dev != null)
                    foundDevs.Add(dev);
            }

            return foundDevs;
        }

        private void UpdateSearchProgress(int count, int max)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => UpdateSearchProgress(count, max)));
            }
            else
            {
                // Clamped because a Value above Maximum throws; for example, 3 of 5 shows the bar
                // at 3, while 1 of 1 (or 0 of 0 when there are no ports) hides it.
                count = Math.Min(count, max);
                pbSearchProg.Maximum = max;
                pbSearchProg.Value = count;
                if (count == max && pbSearchProg.Visible)
                    pbSearchProg.Visible = false;
                else if (count != max && !pbSearchProg.Visible)
                    pbSearchProg.Visible = true;
            }
        }

        private FoundDevice SearchLocal(Type portType, string addr)
        {
            // Only tasks that have not started yet see the abort; reads that are already running
            // still finish.
            if (_AbortSearch.IsSet)
                return null;

            FoundDevice fDev = null;
            wBaseDevice baseDev = new wBaseDevice(portType, addr);
            // Returns null unless both the identify read and the specific read succeed, so the
            // port is listed only if both answer.
            if (baseDev.ReadIdentify() == RoModbusProtocoll.Status.Succeeded)
            {
                FactoryData fData = null;
                if (baseDev.ReadSpecific(ref fData) == RoModbusProtocoll.Status.Succeeded)
                {
                    fDev = new FoundDevice()
                    {
                        Driver = baseDev,
                        TypeName = LanguageData.GetFirmwareName(baseDev.Identify.FirmwareId),
                        RPC = fData.RPC,
                        Serial = fData.Serial
                    };
                }
            }
            return fDev;
        }

        private FoundDevice SearchNet(UdpDiscoveryAnswer disc)
        {
            if (_AbortSearch.IsSet)
                return null;

            // Starts out as unavailable, with the discovery's type name and serial, and becomes
            // available only if a later read succeeds.
            FoundDevice fDev = new FoundDevice()
            {
                NetNotAvailable = true,
                TypeName = LanguageData.GetDeviceTypeName(disc.DeviceID),
                Driver = new wBaseDevice(typeof(TCP_AutoClose), disc.IP.ToString()),
                RPC = "?",
                Serial = disc.Serial,
                NetDiscoveryData = disc
            };
            // Two device types are checked over HTTP instead of Modbus; all other types must
            // answer both Modbus reads.
            if (disc.DeviceID != wDevicePortable.Driver.Enums.DeviceType.Device_gRMS_3332 && disc.DeviceID != wDevicePortable.Driver.Enums.DeviceType.ConverterLegacy)
            {
                if (fDev.Driver.ReadIdentify() == RoModbusProtocoll.Status.Succeeded)
                {
                    FactoryData fData = null;
                    if (fDev.Driver.ReadSpecific(ref fData) == RoModbusProtocoll.Status.Succeeded)
                    {
                        fDev.NetNotAvailable = false;
                        fDev.TypeName = LanguageData.GetFirmwareName(fDev.Driver.Identify.FirmwareId);
                        fDev.RPC = fData.RPC;
                        fDev.Serial = fData.Serial;
                    }
                }
            }
            else
            {
                try
                {
                    // A five-second timeout for the request; any exception leaves the device
                    // marked as unavailable, with RPC "?".
                    using (TimeoutWebClient wc = new TimeoutWebClient(5000))
                    {
                        string str = wc.DownloadString(string.Format("http://{0}/cmd/getsn", disc.IP));
                        if (str != null)
                        {
                            fDev.NetNotAvailable = false;
                            // The HTTP path has no RPC value, so "-" separates these devices from
                            // those still unread ("?").
                            fDev.RPC = "-";
                        }
                    }
                }
                catch
                {
                    ;
                }
            }
            return fDev;
        }

        private void EndSearch(List<FoundDevice> foundDevs)
        {
            // Results that arrive after the dialog began closing are ignored, so controls are not
            // changed on a closing form.
            if (_AbortSearch.IsSet)
                return;

            Cursor = Cursors.Default;
            btSearch.Enabled = true;
            tbFilter.Enabled = true;
            var vms = foundDevs.Select(d => new FoundDeviceViewModel()
            {
                FDHolder = d,
                Serial = d.Serial.ToString("0000000000"),
                RPC = d.RPC,
                TypeName = d.TypeName,
                PortTypeAddress = string.Format("{0} <{1}>", LanguageData.GetPortTypeName(d.Driver.PortType), d.Driver.PortAddress),
                NetNotAvailable = d.NetNotAvailable
            }).ToList();
            _AllDevices = vms;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // Sort state is read before the data source is replaced, because the new list comes in
            // unsorted; the Descending fallback is used only when a column was sorted.
            var sortOrder = dgvFoundDevs.SortOrder == SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            var sortCol = dgvFoundDevs.SortedColumn;

            SortableBindingList<FoundDeviceViewModel> dataSource = new SortableBindingList<FoundDeviceViewModel>(_AllDevices.Where(d => Filter(d)).ToList());
            foundDeviceViewModelBindingSource.DataSource = dataSource;

            if (sortCol != null)
            {
                // The column is looked up by name on the grid so that the stored sort is applied
                // to the new data.
                var col = dgvFoundDevs.Columns[sortCol.Name];
                dgvFoundDevs.Sort(col, sortOrder);
            }
        }

        private bool Filter(FoundDeviceViewModel d)
        {
            if (string.IsNullOrWhiteSpace(tbFilter.Text))
                return true;

            // Case-insensitive substring match on the joined visible fields; for example, "usb"
            // matches any row whose port text contains "USB".
            return (d.Serial + d.RPC + d.PortTypeAddress + d.TypeName).ToLower().Contains(tbFilter.Text.ToLower());
        }

        private void Localize()
        {
            // Column headers are set here as well, because the form-wide localization does not
            // cover them.
            LanguageData.Localize(this);
            serialDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.DeviceSerial");
            rPCDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.RPC");
            portTypeAddressDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.ConnectionPort");
            typeNameDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Device");
            networkStatusDataGridViewImageColumn.HeaderText = LanguageData.GetText("Common.NetworkStatus");
        }
    }
}
