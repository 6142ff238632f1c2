using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using ZedGraph;

namespace RMSCONFIG.View.Controls
{
    public partial class DeviceControlRSSI : UserControl
    {
        /// <summary> maps slider value to timespan </summary>
        Dictionary<int, TimeSpan> _Spans;
        /// <summary> time span to be shown </summary>
        TimeSpan _CurrentSpan;
        /// <summary> device we're working on </summary>
        BaseDevice _Dev;
        /// <summary> rssi curve in the zgc </summary>
        LineItem _RssiCurve;

        /// <summary/>
        public DeviceControlRSSI()
        {
            InitializeComponent();
            _Spans = new Dictionary<int, TimeSpan>();
            _Spans.Add(0, TimeSpan.FromMinutes(1));
            _Spans.Add(1, TimeSpan.FromMinutes(15));
            _Spans.Add(2, TimeSpan.FromMinutes(30));
            _Spans.Add(3, TimeSpan.FromHours(1));
            // The top slider position shows the whole kept history rather than a fixed span.
            _Spans.Add(4, AppStart.KEEPTIME);
            _CurrentSpan = _Spans[4];
        }

        /// <summary/>
        private void DeviceControlRSSI_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            // The language handler is removed when the control is disposed.
            EventHandler localize = (ss, ee) => Localize();
            LanguageData.LanguageChanged += localize;
            Disposed += (ss, ee) => LanguageData.LanguageChanged -= localize;
            Localize();
            InitChart();
            // Needs SetDevice to have been called before Load, since _Dev is used without a null
            // check.
            AddDeviceHandlers();
            // Runs the slider handler once so the span label and the first curve match the initial
            // slider value.
            tbShowTime_Scroll(null, null);
        }

        /// <summary> sets the current device on which we work with </summary>
        /// <param name="d">device</param>
        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        /// <summary> add event handlers on device changes </summary>
        private void AddDeviceHandlers()
        {
            // Measurement events can arrive off the UI thread, so the redraw is marshalled to the
            // control; the handler goes with the control.
            EventHandler update =
                (s, e) => { this.BeginInvokeIfRequired(t => t.UpdateView()); };
            _Dev.MeasurementUpdated += update;
            Disposed += (s, e) => _Dev.MeasurementUpdated -= update;
        }

        /// <summary> initializes the chart </summary>
        private void InitChart()
        {
            zgc.GraphPane.IsFontsScaled = false;
            zgc.GraphPane.Title.IsVisible = false;
            zgc.GraphPane.Chart.Fill = new Fill(Color.White, Color.WhiteSmoke, 45.0f);
            zgc.GraphPane.Chart.Border.Width = 2;
            zgc.GraphPane.Margin.Top *= 1.5f;

            zgc.GraphPane.XAxis.Type = AxisType.Date;
            zgc.GraphPane.XAxis.Title.IsVisible = false;
            zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.XAxis.MajorGrid.DashOff = 0;
            zgc.GraphPane.XAxis.MajorGrid.DashOn = 1;
            zgc.GraphPane.XAxis.MajorGrid.Color = Color.LightGray;
            zgc.GraphPane.XAxis.MinorTic.Size = 0;
            zgc.GraphPane.XAxis.MajorTic.Size = 0;

            zgc.GraphPane.YAxis.Title.IsVisible = false;
            zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.YAxis.MajorGrid.DashOff = 0;
            zgc.GraphPane.YAxis.MajorGrid.DashOn = 1;
            zgc.GraphPane.YAxis.MajorGrid.Color = Color.LightGray;
            zgc.GraphPane.YAxis.MinorTic.Size = 0;
            zgc.GraphPane.YAxis.MajorTic.Size = 0;
            zgc.GraphPane.YAxis.MajorGrid.IsZeroLine = false;

            zgc.GraphPane.Legend.IsVisible = false;

            // Fixed starting range until the first data arrives; UpdateView replaces it from the
            // data.
            zgc.GraphPane.YAxis.Scale.MaxAuto = false;
            zgc.GraphPane.YAxis.Scale.Max = 0;
            zgc.GraphPane.YAxis.Scale.MinAuto = false;
            zgc.GraphPane.YAxis.Scale.Min = -128;

            zgc.IsEnableVPan = false;
            zgc.IsEnableVEdit = false;
            zgc.IsEnableHPan = false;
            zgc.IsEnableHEdit = false;
            zgc.IsEnableWheelZoom = false;
            zgc.IsEnableZoom = false;
            zgc.IsShowContextMenu = false;

            _RssiCurve = zgc.GraphPane.AddCurve("RSSI", new PointPairList(),
                Color.Black, SymbolType.None);
            _RssiCurve.Line.Width = DeviceControlMeasure.DEF_LINE_WIDTH;
            _RssiCurve.Line.IsAntiAlias = true;

            BoxObj optimal = new BoxObj();
            optimal.Border.IsVisible = false;
            optimal.Fill.Color = Color.FromArgb(51, 124, 252, 0);     // lawn green, 20%
            optimal.Fill.Type = FillType.Solid;
            // Bands span the full chart width but sit at fixed scale values, so they shift as the
            // Y axis follows the data.
            optimal.Location.CoordinateFrame = CoordType.XChartFractionYScale; // X as chart fraction, Y in axis scale
            optimal.Location.X = 0;
            optimal.Location.Width = 1;              // 100% of chart width
            optimal.Location.Y = 100;                 // 100dB
            optimal.Location.Height = 160;          // 160dB
            // Drawn behind the grid so the grid lines stay visible over the shading.
            optimal.ZOrder = ZOrder.F_BehindGrid;   // fill must be behind (visible) the grid
            optimal.IsClippedToChartRect = true;   // cut off at the edges of chart

            BoxObj warning = new BoxObj();
            warning.Border.IsVisible = false;
            warning.Fill.Color = Color.FromArgb(50, 255, 165, 0);     // orange, 20%
            warning.Fill.Type = FillType.Solid;
            warning.Location.CoordinateFrame = CoordType.XChartFractionYScale;
            warning.Location.X = 0;
            warning.Location.Width = 1;              // chart width
            warning.Location.Y = -60;                 // -60dB
            // The warning band runs from -60 down to -84, a height of 24.
            warning.Location.Height = (-60) - (-84);      // 24dB
            warning.ZOrder = ZOrder.F_BehindGrid;
            warning.IsClippedToChartRect = true;

            BoxObj critical = new BoxObj();
            critical.Border.IsVisible = false;
            critical.Fill.Color = Color.FromArgb(50, 255, 0, 0);      // red, 20%
            critical.Fill.Type = FillType.Solid;
            critical.Location.CoordinateFrame = CoordType.XChartFractionYScale;
            critical.Location.X = 0;
            critical.Location.Width = 1;             // chart width
            critical.Location.Y = -84;                // -84dB
            critical.Location.Height = 100;         // 100dB
            critical.ZOrder = ZOrder.F_BehindGrid;
            critical.IsClippedToChartRect = true;
            // Add the GraphObj's to the chart
            zgc.GraphPane.GraphObjList.Add( optimal );
            zgc.GraphPane.GraphObjList.Add( warning );
            zgc.GraphPane.GraphObjList.Add( critical );

            zgc.GraphPane.AxisChange();
            zgc.Refresh();
        }

        /// <summary> update the chart to current endpoint values </summary>
        private void UpdateView()
        {
            var pl = _RssiCurve.Points as PointPairList;
            var d = _Dev as RfDevice;
            if (d != null)
            {
                var rss = d.RssiHistory;
                rss = rss.Where(
                        e => (DateTime.Now - e.Item1) < _CurrentSpan
                    ).ToList();
                // Trims from the front while the oldest plotted point predates the oldest kept
                // sample, so points that left the window or the history are dropped first; an
                // empty filtered history empties the curve. Appending then assumes the remaining
                // points line up index for index with the start of rss.
                while (pl.Count > 0 && (rss.Count == 0 || pl[0].X < rss[0].Item1.ToOADate()))
                    pl.RemoveAt(0);
                // Adds only samples past the current point count, so each update appends new
                // readings instead of rebuilding the whole list.
                while (pl.Count < rss.Count)
                    pl.Add(rss[pl.Count].Item1.ToOADate(), rss[pl.Count].Item2);
            }
            else
            {
                pl.Clear();
            }
            // since we work a self organized y axis, we need to find min and max values
            // of the current data, to adjust the chart limits
            double min = Double.MaxValue;
            double max = Double.MinValue;
            foreach (PointPair p in pl)
            {
                // NaN samples are plotted as gaps and must not widen the range.
                if (Double.IsNaN(p.Y))
                    continue;
                min = Math.Min(min, p.Y);
                max = Math.Max(max, p.Y);
            }
            // Both sentinels are still untouched when no real point exists; the axis then keeps
            // its last range.
            if (min != Double.MaxValue && max != Double.MinValue)
            {
                // 10 % below and above min and max
                double diff = max - min;
                // A flat line would give a zero-height axis; a diff of 1 pads it by 0.1 each way,
                // e.g. all -70 gives -70.1 to -69.9.
                if (diff == 0)
                    diff = 1;
                // Pads by 10 % of the spread, e.g. -90 to -50 gives a diff of 40 and an axis of
                // -94 to -46.
                min = min - diff * .1;
                max = max + diff * .1;

                zgc.GraphPane.YAxis.Scale.Min = min;
                zgc.GraphPane.YAxis.Scale.Max = max;
            }
            zgc.GraphPane.AxisChange();
            zgc.Refresh();
        }

        /// <summary> update the visible time span in the chart </summary>
        private void tbShowTime_Scroll(object sender, EventArgs e)
        {
            // The slider runs 0 to 4, matching the dictionary keys set in the constructor.
            _CurrentSpan = _Spans[tbShowTime.Value];
            lblShowTime.Text = _CurrentSpan.ToString();
            (_RssiCurve.Points as PointPairList).Clear();
            UpdateView();
        }

        /// <summary> localize it </summary>
        private void Localize()
        {
            LanguageData.Localize(this);
        }
    }
}
