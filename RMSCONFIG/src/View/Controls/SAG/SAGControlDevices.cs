/*
 * Shows a gateway's devices in one grid, the measure points of the selected device in a second
 * grid, and the history of the selected points as curves in a ZedGraph chart. Once the control
 * loads, each SAGDevicesUpdated event from the gateway object reruns UpdateView. UpdateView copies
 * the model into reused view models and then extends the chart series from those view models. The
 * buttons start add, delete, rename and interval changes on the gateway, running the delete and
 * change calls on a worker task. They also export the register and OID layout as
 * semicolon-separated files. SetDevice has to be called before the control loads, because Load and
 * every refresh read the gateway it stores.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.Tools;
using RMSCONFIG.View.Controls.SAG;
using RMSCONFIG.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZedGraph;

namespace RMSCONFIG.View.Controls.SAG
{
    public partial class SAGControlDevices : UserControl
    {
        /// <summary>
        /// These three parts are joined with dots, followed by a device serial, to form the base
        /// OID of each device in ExportSNMPTable.
        /// </summary>
        private static readonly string MIB_IANA_PRIVATE = "1.3.6.1.4.1";
        private static readonly string MIB_BRASATRA_PEN = "48460";
        /// <summary>
        /// This holds the decimal text of a byte cast, so its value is "249".
        /// </summary>
        private static readonly string MIB_INTEGRATOR = ((byte)249).ToString();

        /// <summary>
        /// This is the gateway whose Devices dictionary is mirrored and whose methods perform the
        /// delete and change operations.
        /// </summary>
        private StandaloneGatewayDevice _Dev;
        /// <summary>
        /// _DeviceDict and _DeviceList always hold the same view model objects. The dictionary is
        /// keyed by the model's device key for lookup, and the list is what the device grid binds
        /// to.
        /// </summary>
        private Dictionary<long, SAGDeviceViewModel> _DeviceDict;
        private SortableBindingList<SAGDeviceViewModel> _DeviceList;

        /// <summary>
        /// Holds one chart curve per measure point, keyed by the measure point key from the
        /// device's MeasurePoints, across all devices. Curves are created once and never removed.
        /// </summary>
        private Dictionary<long, LineItem> _Charts;

        public SAGControlDevices()
        {
            InitializeComponent();

            this._DeviceDict = new Dictionary<long, SAGDeviceViewModel>();
            this._DeviceList = new SortableBindingList<SAGDeviceViewModel>();
            this._Charts = new Dictionary<long, LineItem>();

            // SetupChart must run after InitializeComponent, because that call creates zgc.
            SetupChart();
        }

        /// <summary>
        /// Only the reference is stored here. The gateway is first used on Load, so calling this
        /// after the control has loaded does not move the event subscription.
        /// </summary>
        public void SetDevice(StandaloneGatewayDevice d)
        {
            this._Dev = d;
        }

        #region General Functions
        private void SAGControlDevices_Load(object sender, EventArgs e)
        {
            // In the designer there is no gateway, so subscribing and reading _Dev would fail
            // there.
            if (this.DesignMode)
            {
                return;
            }

            // This subscription is removed when the control is disposed, so the static event does
            // not keep a reference to it.
            EventHandler localize = (ss, ee) => { Localize(); };
            LanguageData.LanguageChanged += localize;
            Disposed += (ss, ee) => LanguageData.LanguageChanged -= localize;
            Localize();

            // From here on, every gateway update refreshes the view, and the subscription is
            // dropped again on Dispose.
            AddDeviceHandlers();

            // Sorting by the Serial property keeps the device rows in serial order, whatever order
            // the gateway dictionary yields.
            sAGDeviceViewModelBindingSource.Sort = "Serial";

            UpdateView();
        }

        /// <summary>
        /// The table update has to come first, because the chart update reads the view models that
        /// it fills.
        /// </summary>
        private void UpdateView()
        {
            UpdateTableViews();
            UpdateChartViews();
        }
        #endregion
        #region Table View Handling
        /// <summary>
        /// Updates the existing view models in place instead of rebuilding them. This keeps the
        /// bound objects and the grid selection stable between updates, and adds or removes rows
        /// only for devices that appeared or vanished.
        /// </summary>
        private void UpdateTableViews()
        {
            Dictionary<long, StandaloneGatewayDevice.SAGDevice> allDevs = this._Dev.Devices;
            foreach (KeyValuePair<long, StandaloneGatewayDevice.SAGDevice> d in allDevs)
            {
                StandaloneGatewayDevice.SAGDevice device = d.Value;
                SAGDeviceViewModel vmd = null;
                if (!_DeviceDict.TryGetValue(d.Key, out vmd))
                {
                    vmd = new SAGDeviceViewModel();
                    vmd.MeasurePoints = new Dictionary<long, SAGMeasurePointViewModel>();

                    _DeviceDict.Add(d.Key, vmd);
                    _DeviceList.Add(vmd);
                }

                vmd.Id = device.Id;
                vmd.Serial = device.Serial;
                vmd.Description = device.Description;
                vmd.Address = device.Address;
                vmd.Host = device.Host;
                vmd.Slave = device.Slave;
                vmd.Interval = device.Interval;
                // The model time is converted to local time here, so the grid shows local time.
                vmd.LastUpdate = device.LastUpdate.ToLocalTime();
                vmd.Type = device.Type;
                vmd.ModbusStartAddress = device.ModbusStartAddress;

                // Index is a 1-based position in the enumeration order of device.MeasurePoints,
                // not a stored value. For example, with three points the third one enumerated gets
                // 3. ExportSNMPTable builds its OIDs from this number.
                int pointIndex = 0;
                foreach (KeyValuePair<long, StandaloneGatewayDevice.SAGMeasurePoint> mp in device.MeasurePoints)
                {
                    pointIndex++;

                    StandaloneGatewayDevice.SAGMeasurePoint point = mp.Value;

                    SAGMeasurePointViewModel vmp = null;
                    if (!vmd.MeasurePoints.TryGetValue(mp.Key, out vmp))
                    {
                        vmp = new SAGMeasurePointViewModel();
                        vmd.MeasurePoints.Add(mp.Key, vmp);
                    }

                    vmp.Id = point.Id;
                    vmp.PointType = point.PointType;
                    vmp.Index = pointIndex;
                    vmp.LastValue = point.LastValue;
                    vmp.ModbusStartAddress = point.ModbusStartAddress;
                    // The history reference is passed on as-is, and UpdateChartViews later walks
                    // it by position.
                    vmp.History = point.History;
                }
            }

            // Remove devices no longer present form the model...
            IEnumerable<long> l = _DeviceDict.Keys.Where(k => !allDevs.Any(d => d.Key == k)).ToList();
            foreach (long k in l)
            {
                SAGDeviceViewModel vmd = _DeviceDict[k];

                _DeviceDict.Remove(k);
                _DeviceList.Remove(vmd);
            }

            if (sAGDeviceViewModelBindingSource.DataSource != _DeviceList)
            {
                sAGDeviceViewModelBindingSource.DataSource = _DeviceList;
            }

            // Rebinding only when the row count differs avoids resetting the grid on every update.
            // Changed values in existing rows are shown by the Refresh calls below.
            if (_DeviceList.Count != dgvSAGDevs.RowCount)
            {
                sAGDeviceViewModelBindingSource.ResetBindings(false);
            }

            if (dgvSAGDevs.SelectedRows.Count == 1)
            {
                SAGDeviceViewModel vmdSelected = dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel;
                // The point grid is bound to a snapshot list made in dgvSAGDevs_SelectionChanged,
                // so newly added points only appear once that handler rebuilds the snapshot. Here
                // it is rerun when the counts no longer match.
                if (vmdSelected.MeasurePoints.Count != dgvSAGMeasurePoints.RowCount)
                {
                    dgvSAGDevs_SelectionChanged(dgvSAGDevs, null);
                }
            }

            // Refresh and Update force an immediate repaint, so values changed inside existing
            // view models show without a rebind.
            dgvSAGDevs.Refresh();
            dgvSAGDevs.Update();

            dgvSAGMeasurePoints.Refresh();
            dgvSAGMeasurePoints.Update();
        }
        #endregion
        #region Chart View Handling
        /// <summary>
        /// Keeps each curve in step with its point's History, position by position. After this
        /// runs, curve point i corresponds to History[i].
        /// </summary>
        private void UpdateChartViews()
        {
            foreach (SAGDeviceViewModel vmd in _DeviceList)
            {
                foreach (KeyValuePair<long, SAGMeasurePointViewModel> mp in vmd.MeasurePoints)
                {
                    SAGMeasurePointViewModel vmp = mp.Value;

                    LineItem serie = null;
                    if (!_Charts.TryGetValue(mp.Key, out serie))
                    {
                        // New curves start hidden. They only become visible through
                        // UpdateChartsVisibility when their row is selected.
                        serie = CreateSeries(vmp.PointType.ToString());

                        if (vmp.PointType == wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DIN || vmp.PointType == wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DOUT)
                        {
                            // The two digital point types are drawn as steps, so a value holds
                            // until the next sample instead of sloping between samples.
                            serie.Line.StepType = StepType.ForwardStep;
                        }

                        _Charts.Add(mp.Key, serie);
                    }

                    PointPairList points = serie.Points as PointPairList;
                    // This drops curve points older than the first history entry. For example, the
                    // curve holds 5 points and the history now starts at the old third timestamp
                    // with 6 entries. Two points are removed, leaving 3, and the loop below then
                    // appends History[3], History[4] and History[5].
                    while (points.Count > 0 && vmp.History.Count > 0 && points[0].X < vmp.History[0].Item1.ToOADate())
                    {
                        points.RemoveAt(0);
                    }

                    // Appending uses points.Count as the index into History, so only the entries
                    // the curve does not have yet are added.
                    while (points.Count < vmp.History.Count)
                    {
                        points.Add(vmp.History[points.Count].Item1.ToOADate(), vmp.History[points.Count].Item2);
                    }
                }
            }

            // AxisChange recomputes the axis ranges for the new data before the chart is
            // repainted.
            zgc.GraphPane.AxisChange();
            zgc.Refresh();
        }
        /// <summary>
        /// Shows exactly the curves whose key matches the Id of a selected measure point row and
        /// hides all the others. With no selection, every curve is hidden.
        /// </summary>
        private void UpdateChartsVisibility()
        {
            List<long> activeCharts = new List<long>();

            foreach (DataGridViewRow r in dgvSAGMeasurePoints.SelectedRows)
            {
                SAGMeasurePointViewModel vmp = r.DataBoundItem as SAGMeasurePointViewModel;

                activeCharts.Add(vmp.Id);
            }

            foreach (KeyValuePair<long, LineItem> kvp in _Charts)
            {
                kvp.Value.IsVisible = activeCharts.Contains(kvp.Key);
            }

            zgc.GraphPane.AxisChange();
            zgc.Refresh();
        }
        #endregion

        #region Event Handlers

        #region Table Button Handlers
        /// <summary>
        /// The dialog works on the gateway directly. The device grid changes only when a later
        /// update event runs UpdateView.
        /// </summary>
        private void btAddDev_Click(object sender, EventArgs e)
        {
            SAGSearchDeviceDialog d = new SAGSearchDeviceDialog(_Dev);
            d.ShowDialog(this.ParentForm);
        }

        /// <summary>
        /// This can only be clicked with exactly one device row selected, because
        /// dgvSAGDevs_SelectionChanged enables it only then. That is what makes SelectedRows[0]
        /// valid here.
        /// </summary>
        private void btDelDev_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LanguageData.GetText("Sentences.SAGDeleteDevice"),
                                LanguageData.GetText("Common.Delete"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                long deviceId = (dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel).Id;

                this.StartDeleteDevice(deviceId);
            }
        }

        private void btRenameDev_Click(object sender, EventArgs e)
        {
            SAGDeviceViewModel vmd = dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel;
            string oldDesc = vmd.Description;

            // InputBox returns an empty string when cancelled, so a cancel and a whitespace-only
            // entry both leave the description unchanged.
            string newDesc = Microsoft.VisualBasic.Interaction.InputBox(LanguageData.GetText("Sentences.EnterNewDescription"), "", oldDesc);
            if (!string.IsNullOrWhiteSpace(newDesc))
            {
                // The current interval is passed unchanged, because the gateway call always sets
                // the description and the interval together.
                this.StartChangeDeviceDescriptionAndInterval(vmd.Id, newDesc, vmd.Interval);
            }
        }

        /// <summary>
        /// The dialog result replaces only the interval, and the current description is sent along
        /// with it.
        /// </summary>
        private void btChangeIntv_Click(object sender, EventArgs e)
        {
            SAGDeviceViewModel vmd = dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel;
            SAGChangeIntervalDialog d = new SAGChangeIntervalDialog();

            if (d.ShowDialog(this.ParentForm) == DialogResult.OK)
            {
                TimeSpan newInterval = d.SelectedInterval;

                this.StartChangeDeviceDescriptionAndInterval(vmd.Id, vmd.Description, newInterval);
            }
        }

        private void btExpModbusTable_Click(object sender, EventArgs e)
        {
            this.ExportModbusTable();
        }

        private void btExpSnmpMib_Click(object sender, EventArgs e)
        {
            this.ExportSNMPTable();
        }
        #endregion
        #region Table Selection Handlers
        /// <summary>
        /// Rebinds the point grid to a fresh list of the selected device's points, or clears it. It
        /// then enables the per-device buttons only for a single selection, and the interval button
        /// only for non-Basic devices.
        /// </summary>
        private void dgvSAGDevs_SelectionChanged(object sender, EventArgs e)
        {
            if (dgvSAGDevs.SelectedRows.Count == 1)
            {
                SAGDeviceViewModel vmd = dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel;
                dgvSAGMeasurePoints.DataSource = vmd.MeasurePoints.Values.ToList();
            }
            else
            {
                dgvSAGMeasurePoints.DataSource = null;
            }

            this.btDelDev.Enabled = dgvSAGDevs.SelectedRows.Count == 1;
            this.btRenameDev.Enabled = dgvSAGDevs.SelectedRows.Count == 1;
            this.btChangeIntv.Enabled = dgvSAGDevs.SelectedRows.Count == 1 && (dgvSAGDevs.SelectedRows[0].DataBoundItem as SAGDeviceViewModel).Type != wDevicePortable.Driver.SAG.DeviceSerialData.DeviceType.Basic;
        }
        private void dgvSAGMeasurePoints_SelectionChanged(object sender, EventArgs e)
        {
            UpdateChartsVisibility();
        }
        #endregion

        #region Chart Update Zoom out
        /// <summary>
        /// A right click steps back one zoom level. If that empties the zoom stack, the scale
        /// returns to automatic.
        /// </summary>
        private void ZgcChart_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ZedGraphControl zgc = sender as ZedGraphControl;
                ZoomStateStack stack = zgc.GraphPane.ZoomStack;
                if (stack.Count > 0)
                {
                    zgc.ZoomOut(zgc.GraphPane);
                    if (stack.Count == 0)
                    {
                        zgc.RestoreScale(zgc.GraphPane);
                    }
                }
            }
        }
        /// <summary>
        /// A right double click undoes all zoom steps at once and restores the automatic scale.
        /// </summary>
        private void ZgcChart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ZedGraphControl zgc = sender as ZedGraphControl;
                ZoomStateStack stack = zgc.GraphPane.ZoomStack;
                if (stack.Count > 0)
                {
                    zgc.ZoomOutAll(zgc.GraphPane);
                    zgc.RestoreScale(zgc.GraphPane);
                }
            }
        }
        #endregion

        #region Other Event Handlers
        /// <summary>
        /// Fixes the chart look and limits interaction. Panning, point editing, wheel zoom and the
        /// context menu are turned off, and right clicks are wired to the zoom-out handlers above.
        /// </summary>
        private void SetupChart()
        {
            this.zgc.GraphPane.IsFontsScaled = false;
            this.zgc.GraphPane.Title.IsVisible = false;

            this.zgc.GraphPane.Chart.Fill = new Fill(Color.White, Color.WhiteSmoke, 45.0f);
            this.zgc.GraphPane.Chart.Border.Width = 2;
            this.zgc.GraphPane.Margin.Top = this.zgc.GraphPane.Margin.Top * 1.5f;

            // A date axis is needed because the X values are OLE Automation dates produced by
            // ToOADate in UpdateChartViews.
            this.zgc.GraphPane.XAxis.Type = AxisType.Date;
            this.zgc.GraphPane.XAxis.Title.IsVisible = false;
            this.zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
            this.zgc.GraphPane.XAxis.MajorGrid.DashOff = 0;
            this.zgc.GraphPane.XAxis.MajorGrid.DashOn = 1;
            this.zgc.GraphPane.XAxis.MajorGrid.Color = Color.LightGray;
            this.zgc.GraphPane.XAxis.MinorTic.Size = 0;
            this.zgc.GraphPane.XAxis.MajorTic.Size = 0;

            this.zgc.GraphPane.YAxis.Title.IsVisible = false;
            this.zgc.GraphPane.YAxis.MajorGrid.IsZeroLine = false;
            this.zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;
            this.zgc.GraphPane.YAxis.MajorGrid.DashOff = 0;
            this.zgc.GraphPane.YAxis.MajorGrid.DashOn = 1;
            this.zgc.GraphPane.YAxis.MajorGrid.Color = Color.LightGray;
            this.zgc.GraphPane.YAxis.MinorTic.Size = 0;
            this.zgc.GraphPane.YAxis.MajorTic.Size = 0;

            this.zgc.GraphPane.Legend.IsVisible = false;

            this.zgc.IsEnableVPan = false;
            this.zgc.IsEnableVEdit = false;
            this.zgc.IsEnableHPan = false;
            this.zgc.IsEnableHEdit = false;
            this.zgc.IsEnableWheelZoom = false;
            this.zgc.IsShowContextMenu = false;
            this.zgc.MouseClick += new MouseEventHandler(ZgcChart_MouseClick);
            this.zgc.MouseDoubleClick += new MouseEventHandler(ZgcChart_MouseDoubleClick);
        }

        /// <summary>
        /// The gateway event may be raised off the UI thread, so UpdateView goes through
        /// BeginInvokeIfRequired before it touches the grids and the chart.
        /// </summary>
        private void AddDeviceHandlers()
        {
            EventHandler update = (ss, ee) => { this.BeginInvokeIfRequired((t) => { t.UpdateView(); }); };
            this._Dev.SAGDevicesUpdated += update;
            this.Disposed += (ss, ee) => this._Dev.SAGDevicesUpdated -= update;
        }
        #endregion

        #endregion

        #region Worker Functions

        #region Chart Functions to add new chart
        /// <summary>
        /// The color comes from the current curve count, so each new curve takes the next color in
        /// the palette.
        /// </summary>
        private LineItem CreateSeries(string name)
        {
            LineItem ret = this.zgc.GraphPane.AddCurve(name,
                                        new PointPairList(),
                                        HSLColor.GetChartColor(this.zgc.GraphPane.CurveList.Count),
                                        SymbolType.None);

            ret.Line.IsAntiAlias = true;
            ret.Line.Width = DeviceControlMeasure.DEF_LINE_WIDTH;
            ret.IsVisible = false;

            return ret;
        }
        #endregion

        #region Device handling functions

        /// <summary>
        /// The continuation is attached before Start, so it always runs after the gateway call
        /// finishes. The wait cursor stays until EndDeleteDevice restores it. The grids are not
        /// changed here; the device only disappears once UpdateView runs again.
        /// </summary>
        private void StartDeleteDevice(long deviceId)
        {
            this.Cursor = Cursors.WaitCursor;

            Task<bool> t = new Task<bool>(() => { return this._Dev.DeleteDevice(deviceId); });
            t.ContinueWith((dt) => { this.BeginInvokeIfRequired((ot) => { ot.EndDeleteDevice(dt.Result); }); });
            t.Start();
        }

        /// <summary>
        /// A false result is reported as a communication error, and the cursor is reset either way.
        /// </summary>
        private void EndDeleteDevice(bool result)
        {
            this.Cursor = Cursors.Default;

            if (!result)
            {
                MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The interval is sent as whole seconds in a UInt16, so for example 90 minutes becomes
        /// 5400. Convert.ToUInt16 rounds fractional seconds and throws for values above 65535.
        /// </summary>
        private void StartChangeDeviceDescriptionAndInterval(long deviceId, string newDesc, TimeSpan newIntv)
        {
            this.Cursor = Cursors.WaitCursor;

                        Task<bool> t = new Task<bool>(() => { return this._Dev.ChangeDeviceDescriptionAndInterval(deviceId, newDesc, Convert.ToUInt16(newIntv.TotalSeconds)); });
            t.ContinueWith((dt) => { this.BeginInvokeIfRequired((ot) => { ot.EndChangeDeviceDescriptionAndInterval(dt.Result); }); });
            t.Start();
        }

        private void EndChangeDeviceDescriptionAndInterval(bool result)
        {
            this.Cursor = Cursors.Default;

            if (!result)
            {
                MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Table Export Functions to Export to csv
        /// <summary>
        /// Builds one row per register: Address;Info;Type;Length;Access. Devices are ordered by
        /// start address, and each device gets a title row whose first field is empty.
        /// </summary>
        private void ExportModbusTable()
        {
            List<string> dataToSave = new List<string>();

            string header = "Address;Info;Type;Length;Access";
            dataToSave.Add(header);
            dataToSave.Add("");

            foreach (StandaloneGatewayDevice.SAGDevice d in this._Dev.Devices.Values.OrderBy((v) => v.ModbusStartAddress).ToList())
            {
                SAGDeviceViewModel vmd = _DeviceDict[d.Id];

                string l0 = $";{vmd.Description} [{vmd.Serial}@{vmd.Connection}]";
                dataToSave.Add(l0);

                // The fixed device registers follow the start address. For start 100, the serial
                // is at 100 and 101, the last update at 102 and 103, and the battery alarm at 104.
                string l1 = $"{d.ModbusStartAddress};Device serial;uint32;2;RO";
                dataToSave.Add(l1);

                string l2 = $"{d.ModbusStartAddress + 2};Device last update;uint32 (unix timestamp);2;RO";
                dataToSave.Add(l2);

                string l3 = $"{d.ModbusStartAddress + 4};Device battery alarm;bool;1;RO";
                dataToSave.Add(l3);

                foreach (StandaloneGatewayDevice.SAGMeasurePoint mp in d.MeasurePoints.Values.OrderBy((v) => v.ModbusStartAddress).ToList())
                {
                    // All other point types are two-register read-only floats. TURBO_DOUT is a
                    // read-only single bool, and TURBO_DIN is a writable single bool.
                    if (mp.PointType != wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DOUT && mp.PointType != wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DIN)
                    {
                        string l = $"{mp.ModbusStartAddress};Measure value;float;2;RO";
                        dataToSave.Add(l);
                    }
                    else if (mp.PointType == wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DOUT)
                    {
                        string l = $"{mp.ModbusStartAddress};Measure value;bool;1;RO";
                        dataToSave.Add(l);
                    }
                    else if (mp.PointType == wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DIN)
                    {
                        string l = $"{mp.ModbusStartAddress};Measure value;bool;1;RW";
                        dataToSave.Add(l);
                    }
                }

                dataToSave.Add("");                
            }

            // TrimEnd removes the line break that the trailing empty row of the last device would
            // leave.
            string saveThis = String.Join(Environment.NewLine, dataToSave).TrimEnd();

            using (SaveFileDialog d = new SaveFileDialog())
            {
                d.Filter = "*.csv|*.csv";
                if (d.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        File.WriteAllText(d.FileName, saveThis);

                        // After saving, the file is opened with the application associated with
                        // its extension. Any failure while writing or opening is shown with the
                        // full exception text.
                        Process.Start(d.FileName);
                    }
                    catch (Exception ee)
                    {
                        MessageBox.Show(ee.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Produces the same layout as the Modbus export, with OIDs instead of addresses and no
        /// serial row, because the serial is already part of each OID.
        /// </summary>
        private void ExportSNMPTable()
        {
            List<string> dataToSave = new List<string>();

            string header = "OID;Info;Type;Access";
            dataToSave.Add(header);
            dataToSave.Add("");

            foreach (StandaloneGatewayDevice.SAGDevice d in this._Dev.Devices.Values.OrderBy((v) => v.ModbusStartAddress).ToList())
            {
                SAGDeviceViewModel vmd = _DeviceDict[d.Id];

                string l0 = $";{vmd.Description} [{vmd.Serial}@{vmd.Connection}]";
                dataToSave.Add(l0);

                // For serial 12345, this gives "1.3.6.1.4.1.48460.249.12345". Device values go
                // under .1 and measure points under .2.
                string OID_DEV_BASE = $"{MIB_IANA_PRIVATE}.{MIB_BRASATRA_PEN}.{MIB_INTEGRATOR}.{d.Serial}";
                string OID_DEV_LASTUPDATE = $"{OID_DEV_BASE}.1.1";
                string OID_DEV_BAT_ALARM = $"{OID_DEV_BASE}.1.2";

                string l2 = $"{OID_DEV_LASTUPDATE};Device last update;uint32 (unix timestamp);GET";
                dataToSave.Add(l2);

                string l3 = $"{OID_DEV_BAT_ALARM};Device battery alarm;bool;GET";
                dataToSave.Add(l3);

                // Points are read from the view models and ordered by the 1-based Index from
                // UpdateTableViews, so the first point of a device maps to .2.1.
                foreach (SAGMeasurePointViewModel mp in vmd.MeasurePoints.Values.OrderBy((mp) => mp.Index).ToList())
                {
                    string OID_MP_VALUE = $"{OID_DEV_BASE}.2.{mp.Index}";

                    // Every point is listed as a float, and only TURBO_DIN is also writable via
                    // SET.
                    if (mp.PointType != wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DIN)
                    {
                        string l = $"{OID_MP_VALUE};Measure value;float;GET";
                        dataToSave.Add(l);
                    }
                    else if (mp.PointType == wDevicePortable.Driver.Enums.MeasurePointType.TURBO_DIN)
                    {
                        string l = $"{OID_MP_VALUE};Measure value;float;GET/SET";
                        dataToSave.Add(l);
                    }
                }

                dataToSave.Add("");
            }

            string saveThis = String.Join(Environment.NewLine, dataToSave).TrimEnd();

            using (SaveFileDialog d = new SaveFileDialog())
            {
                d.Filter = "*.csv|*.csv";
                if (d.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        File.WriteAllText(d.FileName, saveThis);

                        Process.Start(d.FileName);
                    }
                    catch (Exception ee)
                    {
                        MessageBox.Show(ee.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Localize(this) handles the controls, while the grid column headers are set here by key
        /// because columns are not controls. It runs on load and again on each language change.
        /// </summary>
        private void Localize()
        {
            LanguageData.Localize(this);

            this.serialDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.DeviceSerial");
            this.typeDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Device");
            this.descriptionDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Description");
            this.connectionDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.DeviceAddress");
            this.intervalDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Interval");
            this.modbusStartAddressDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.ModbusAddress");
            this.mpModbusStartAddressDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.ModbusAddress");
            this.lastUpdateDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.LastUpdate");
            this.lastValueDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.MeasurementValue");
            this.indexDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Index");
            this.pointTypeDataGridViewTextBoxColumn.HeaderText = LanguageData.GetText("Common.Type");

            this.dgvSAGDevs.MakeNonBreakingHeaderTexts();
            this.dgvSAGMeasurePoints.MakeNonBreakingHeaderTexts();
        }
        #endregion
    }
}
