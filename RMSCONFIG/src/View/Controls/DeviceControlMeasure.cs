/*
 * Shows a device's current measurement values as a column of item controls beside one line chart
 * per value type, with the charts fed from the device's measurement history. Load attaches
 * handlers for unit-format changes, language changes and the device's MeasurementUpdated event,
 * and each of them ends in UpdateView. UpdateView does nothing until the device's MeasureReadDone
 * is set. Items and curves are matched by position: item i belongs to Values[i], and curve k in a
 * type chart belongs to the k-th value of that type. Clicking an item toggles its curve. A
 * digital-output switch request runs SwitchDO on a background task and reports failures in a
 * message box.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.PortDriver;
using ZedGraph;

namespace RMSCONFIG.View.Controls
{
    public partial class DeviceControlMeasure : UserControl
    {
        /// <summary>
        /// Pen width given to every curve when UpdateChart creates it.
        /// </summary>
        public static readonly float DEF_LINE_WIDTH = 2f;

        /// <summary>
        /// Set by SetDevice and dereferenced on Load and every update, so it must be non-null
        /// before the control loads.
        /// </summary>
        private BaseDevice _Dev = null;

        /// <summary>
        /// One chart per value type, filled by UpdateChart; its key list is compared in order with
        /// the current distinct types to decide whether all charts are rebuilt.
        /// </summary>
        private Dictionary<MeasurePointType, DeviceControlMeasureTypeChart> _TypeCharts = null;

        public DeviceControlMeasure()
        {
            this.InitializeComponent();
            this._TypeCharts = new Dictionary<MeasurePointType, DeviceControlMeasureTypeChart>();
        }

        /// <summary>
        /// Only stores the device. The MeasurementUpdated subscription is made on Load with the
        /// device held at that moment, so a later call does not move it.
        /// </summary>
        public void SetDevice(BaseDevice d)
        {
            this._Dev = d;
        }

        private void DeviceControlMeasure_Load(object sender, EventArgs e)
        {
            // The designer has no device, and everything below dereferences _Dev.
            if (this.DesignMode)
            {
                return;
            }

            // These handlers are attached on Load and detached when the control is disposed, so
            // the static events do not keep it reachable.
            EventHandler unitFormatChanged = (ss, ee) =>
            {
                this.UnitFormatChanged();
            };
            EventHandler localize = (ss, ee) =>
            {
                this.Localize();
            };
            ValueFormatConvert.UnitFormatChanged += unitFormatChanged;
            LanguageData.LanguageChanged += localize;
            this.Disposed += (ss, ee) =>
            {
                ValueFormatConvert.UnitFormatChanged -= unitFormatChanged;
                LanguageData.LanguageChanged -= localize;
            };
            this.Localize();
            
            // Removes the designer's placeholder item, which has no click or switch handlers;
            // items are then created only by UpdateMeasureView, which wires them.
            this.flpMeasureItems.Controls.Clear();
            this.AddDeviceHandlers();
            this.UpdateView();
        }

        private void UpdateView()
        {
            // Until the first read is done, Values and history are not shown at all.
            if (_Dev.MeasureReadDone.IsSet)
            {
                UpdateMeasureView();
                UpdateChart();
            }
        }

        private void UpdateMeasureView()
        {
            // Grows or shrinks the item list to Values.Length, wiring added items and unwiring
            // removed ones. For example, 3 items and 5 values adds two items; 5 items and 4 values
            // then removes the last one.
            while (this.flpMeasureItems.Controls.Count < _Dev.Measure.Values.Length)
            {
                DeviceControlMeasureItem dcmi = new DeviceControlMeasureItem();
                this.flpMeasureItems.Controls.Add(dcmi);
                dcmi.MouseClick += Dcmi_MouseClick;
                dcmi.SwitchDORequest += Dcmi_SwitchDORequest;
            }
            while (this.flpMeasureItems.Controls.Count > _Dev.Measure.Values.Length)
            {
                DeviceControlMeasureItem dcmi = this.flpMeasureItems.Controls[this.flpMeasureItems.Controls.Count - 1] as DeviceControlMeasureItem;
                dcmi.MouseClick -= Dcmi_MouseClick;
                dcmi.SwitchDORequest -= Dcmi_SwitchDORequest;
                this.flpMeasureItems.Controls.Remove(dcmi);
            }
            // The colour index is the position in Values. UpdateChart picks curve colours by a
            // running count over grouped values, and the two agree when each type's values are
            // contiguous in Values.
            for (int i = 0; i < _Dev.Measure.Values.Length; i++)
            {
                MeasurementValue v = _Dev.Measure.Values[i];
                var item = this.flpMeasureItems.Controls[i] as DeviceControlMeasureItem;
                item.Update(v, HSLColor.GetChartColor(i));
            }
        }

        private void UpdateChart()
        {
            // Charts updaten
            List<MeasurePointType> types = this._Dev.Measure.Values.Select((v) => v.ValueType).Distinct().ToList();
            // Distinct keeps first-appearance order, so a change in either the set of types or
            // their order rebuilds the charts. For example, [AI, DI] against existing keys [DI,
            // AI] rebuilds both charts, dropping their points and zoom.
            if (!types.SequenceEqual(this._TypeCharts.Keys.ToList()))
            {
                // Typ-Charts neu erstellen
                this.tlpCharts.Controls.Clear();
                this.tlpCharts.RowStyles.Clear();
                this._TypeCharts.Clear();
                foreach (MeasurePointType t in types)
                {
                    DeviceControlMeasureTypeChart dcmtc = this.CreateTypeChart(t);
                    this._TypeCharts.Add(t, dcmtc);
                    this.tlpCharts.Controls.Add(dcmtc);
                    // Each chart gets one 100 percent row, so all type charts share the height
                    // equally.
                    this.tlpCharts.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                }
            }
            // Werte-Gruppen bilden
            Dictionary<MeasurePointType, List<MeasurementValue>> groupedValues = this._Dev.Measure.Values.GroupBy((v) => v.ValueType).ToDictionary((g) => g.Key, (g) => g.ToList());
            // Runs over all values in group order and selects the new curve's colour.
            int valueIdx = 0;
            // GroupBy keeps first-appearance order of keys and source order inside a group, so vsi
            // is the value's position within its type and is also its curve index.
            foreach (KeyValuePair<MeasurePointType, List<MeasurementValue>> vg in groupedValues)
            {
                MeasurePointType t = vg.Key;
                List<MeasurementValue> vs = vg.Value;
                var zgc = this._TypeCharts[t].zgc;
                for (int vsi = 0; vsi < vs.Count; vsi++)
                {
                    MeasurementValue v = vs[vsi];
                    FormattedValue fv = ValueFormatConvert.Create(v.ValueType, v.Value);
                    var label = string.Format("{0} [{1}]", LanguageData.GetValueTypeName(t), fv.ConvertedUnit);
                    LineItem line = null;
                    // Curves are created only when the chart has fewer curves than this type has
                    // values. Digital types are drawn as steps, so a level holds until the next
                    // sample.
                    if (zgc.GraphPane.CurveList.Count <= vsi)
                    {
                        line = zgc.GraphPane.AddCurve(label, new PointPairList(), HSLColor.GetChartColor(valueIdx),
                                SymbolType.None);
                        line.Line.Width = DEF_LINE_WIDTH;
                        line.Line.IsAntiAlias = true;
                        if (v.ValueType == MeasurePointType.DigitalInput ||
                            v.ValueType == MeasurePointType.DigitalOutput)
                        {
                            line.Line.StepType = StepType.ForwardStep;
                        }
                    }
                    // Fetched by index whether the curve was just added or already existed.
                    line = zgc.GraphPane.CurveList[vsi] as LineItem;
                    // The label carries the converted unit and type name, so it changes after a
                    // unit-format or language change.
                    if (!label.Equals(line.Label.Text))
                    {
                        line.Label.Text = label;
                    }
                    List<List<Tuple<DateTime, float>>> history = null;
                    // History is kept per type, with one list per value in the same within-type
                    // order, which makes vsi valid here.
                    if (this._Dev.MeasureHistory.TryGetValue(t, out history) &&
                        history.Count > vsi)
                    {
                        List<Tuple<DateTime, float>> values = history[vsi];
                        PointPairList points = line.Points as PointPairList;
                        // grobe performanceprobleme mit alten werten wegen
                        // falschem zeitstempel
                        while (points.Count > 0 &&
                            points[0].X < values[0].Item1.ToOADate())
                        {
                            // Drops points older than the first history entry, so that point k
                            // again matches values[k]. For example, 10 points from t0..t9 against
                            // history starting at t2 with 12 entries removes 2 points, and the
                            // loop below adds values[8..11].
                            points.RemoveAt(0);
                        }
                        while (points.Count < values.Count)
                        {
                            // Each new point is converted with the current unit format. Points
                            // already present are not converted again, which is why
                            // UnitFormatChanged clears them.
                            FormattedValue fvh = ValueFormatConvert.Create(v.ValueType, values[points.Count].Item2);
                            points.Add(values[points.Count].Item1.ToOADate(), fvh.ConvertedValue);
                        }
                    }
                    valueIdx++;
                    // Rescales the axes to the new points and redraws once per curve.
                    zgc.GraphPane.AxisChange();
                    zgc.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds a type chart with a date X axis, light dotted grids, and no title, legend, ticks,
        /// panning, editing, wheel zoom or context menu. The zoom stack is unwound by the
        /// right-click handlers attached here.
        /// </summary>
        private DeviceControlMeasureTypeChart CreateTypeChart(MeasurePointType t)
        {
            DeviceControlMeasureTypeChart dcmtc = new DeviceControlMeasureTypeChart()
            {
                Dock = DockStyle.Fill
            };
            ZedGraphControl zgc = dcmtc.zgc;
            zgc.GraphPane.IsFontsScaled = false;
            zgc.GraphPane.Title.IsVisible = false;
            zgc.GraphPane.Chart.Fill = new Fill(Color.White, Color.WhiteSmoke, 45.0f);
            zgc.GraphPane.Chart.Border.Width = 2f;
            zgc.GraphPane.Margin.Top *= 1.5f;
            // Matches the ToOADate X values added in UpdateChart.
            zgc.GraphPane.XAxis.Type = AxisType.Date;
            zgc.GraphPane.XAxis.Title.IsVisible = false;
            zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.XAxis.MajorGrid.DashOff = 0f;
            zgc.GraphPane.XAxis.MajorGrid.DashOn = 1f;
            zgc.GraphPane.XAxis.MajorGrid.Color = Color.LightGray;
            zgc.GraphPane.XAxis.MinorTic.Size = 0f;
            zgc.GraphPane.XAxis.MajorTic.Size = 0f;
            zgc.GraphPane.YAxis.Title.IsVisible = false;
            zgc.GraphPane.YAxis.MajorGrid.IsZeroLine = false;
            zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.YAxis.MajorGrid.DashOff = 0f;
            zgc.GraphPane.YAxis.MajorGrid.DashOn = 1f;
            zgc.GraphPane.YAxis.MajorGrid.Color = Color.LightGray;
            zgc.GraphPane.YAxis.MinorTic.Size = 0f;
            zgc.GraphPane.YAxis.MajorTic.Size = 0f;
            zgc.GraphPane.Legend.IsVisible = false;
            zgc.IsEnableVPan = false;
            zgc.IsEnableVEdit = false;
            zgc.IsEnableHPan = false;
            zgc.IsEnableHEdit = false;
            zgc.IsEnableWheelZoom = false;
            zgc.IsShowContextMenu = false;
            zgc.MouseClick += ZgcChart_MouseClick;
            zgc.MouseDoubleClick += ZgcChart_MouseDoubleClick;
            dcmtc.lbl.Text = LanguageData.GetValueTypeName(t);
            return dcmtc;
        }

        /// <summary>
        /// The item's index in the panel equals its index in Values, which UpdateChartVisibility
        /// maps to a curve.
        /// </summary>
        private void Dcmi_MouseClick(object sender, MouseEventArgs e)
        {
            var dcmi = sender as DeviceControlMeasureItem;
            dcmi.ItemSelected = !dcmi.ItemSelected;
            int idx = this.flpMeasureItems.Controls.IndexOf(dcmi);
            this.UpdateChartVisibility(idx, dcmi.ItemSelected);
        }

        private void Dcmi_SwitchDORequest(object sender, bool e)
        {
            var dcmi = sender as DeviceControlMeasureItem;
            // The panel index is passed as the value index to SwitchDO.
            int idx = this.flpMeasureItems.Controls.IndexOf(dcmi);
            this.StartSwitchDO(idx, e);
        }

        /// <summary>
        /// A right click steps back one zoom level. When that empties the stack, RestoreScale
        /// returns the axes to automatic scaling.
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
        /// A right double-click leaves all zoom levels at once.
        /// </summary>
        private void ZgcChart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ZedGraphControl zgc = sender as ZedGraphControl;
                if (zgc.GraphPane.ZoomStack.Count > 0)
                {
                    zgc.ZoomOutAll(zgc.GraphPane);
                    zgc.RestoreScale(zgc.GraphPane);
                }
            }
        }

        private void AddDeviceHandlers()
        {
            EventHandler update = (s, e) =>
            {
                // The device event is routed through BeginInvokeIfRequired, which hands this
                // control back as t before UpdateView runs.
                this.BeginInvokeIfRequired((t) =>
                {
                    t.UpdateView();
                });
            };
            this._Dev.MeasurementUpdated += update;
            // Removed on Disposed, so the device's event keeps no reference to a disposed control.
            this.Disposed += (s, e) => this._Dev.MeasurementUpdated -= update;
        }

        /// <summary>
        /// Maps a Values index to its curve through the value's position in its type group. For
        /// example, Values [AI, AI, DI, AI] with idx 3 gives AI group positions [0, 1, 3], so vidx
        /// is 2, the third curve in the AI chart. A chart with no visible curve is hidden entirely.
        /// </summary>
        private void UpdateChartVisibility(int idx, bool visible)
        {
            if (this._Dev.Measure.Values.Length > idx)
            {
                MeasurementValue v = this._Dev.Measure.Values[idx];
                var gs = this._Dev.Measure.Values.GroupBy((mv) => mv.ValueType).ToDictionary((g) => g.Key, (g) => g.ToList());
                int vidx = gs[v.ValueType].IndexOf(v);
                ZedGraphControl zgc = this._TypeCharts[v.ValueType].zgc;
                CurveItem c = zgc.GraphPane.CurveList[vidx];
                c.IsVisible = visible;
                bool parentHidden = !zgc.GraphPane.CurveList.Any((c0) => c0.IsVisible);
                zgc.Parent.Visible = !parentHidden;
                zgc.GraphPane.AxisChange();
                zgc.Refresh();
            }
        }

        /// <summary>
        /// With every point list cleared, UpdateView finds points.Count at 0 and refills each curve
        /// from the whole history in the new unit.
        /// </summary>
        private void UnitFormatChanged()
        {
            foreach (var tc in this._TypeCharts.Values)
            {
                foreach (var p in tc.zgc.GraphPane.CurveList)
                {
                    // Daten löschen, damit die Anzeige von Null an berechnet wird
                    (p.Points as PointPairList).Clear();
                }
            }
            this.UpdateView();
        }

        private void StartSwitchDO(int valIdx, bool value)
        {
            // The wait cursor stays until EndSwitchDO resets it on the result.
            Cursor = Cursors.WaitCursor;
            var ts = new Task<ActionResult>(() =>
            {
                // Runs on a pool thread so the UI stays responsive while the device is written.
                return _Dev.SwitchDO(valIdx, value);
            });
            ts.ContinueWith((rt) =>
            {
                this.BeginInvokeIfRequired((t) =>
                {
                    t.EndSwitchDO(rt.Result);
                });
            });
            ts.Start();
        }

        private void EndSwitchDO(ActionResult result)
        {
            this.Cursor = Cursors.Default;
            // A false result is a failure. A write timeout or write failure is shown as write
            // protection, and any other reason as a communication error.
            if (!result)
            {
                if (RoModbusProtocoll.Status.WriteTimeout.Equals(result.FailReason) || 
                    RoModbusProtocoll.Status.WriteFailed.Equals(result.FailReason))
                {
                    MessageBox.Show(LanguageData.GetText("Errors.IsWriteProtected"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Relabels the control and every type chart, then calls UpdateView so the curve labels
        /// pick up the new type names.
        /// </summary>
        private void Localize()
        {
            LanguageData.Localize(this);
            foreach (var ctc in this._TypeCharts)
            {
                var tc = ctc.Value;
                if (tc != null)
                {
                    tc.lbl.Text = LanguageData.GetValueTypeName(ctc.Key);
                }
            }
            UpdateView();
        }
    }
}
