/*
 * Lets the user adjust one value type and probe of a device: it reads the adjust info (acquired
 * points, gain, offset, adjustment date) into _Info, shows it in the grid and state label, and
 * sends acquire, adjust, restore and delete requests through StartDeviceCall, each followed by a
 * fresh read of the adjust info. The type and probe combo boxes drive every call: SelectedType and
 * SelectedProbe are read at click time, and changing either one clears _Info until Read is pressed
 * again. SetDevice must be called before the control loads, because the load handler subscribes to
 * events of _Dev. Measurement updates refresh the type list and the live value, while language and
 * unit changes re-render the page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.ViewModel;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// Adjust page: per value type and probe the acquired points and the adjustment in force;
    /// acquire a reference point, adjust, restore the factory adjustment, delete a point.
    /// </summary>
    public partial class DeviceControlAdjust : UserControl
    {
        #region Fields
        /// <summary>
        /// Set by SetDevice; the load handler and every handler below dereference it without a null
        /// check.
        /// </summary>
        private BaseDevice _Dev;
        /// <summary> adjust info last read for the selected type and probe, null before </summary>
        private AdjustInfoData _Info;
        #endregion

        public DeviceControlAdjust()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private MeasurePointType SelectedType
        {
            // TYPE_NONE when nothing is selected, for example while the type list is empty.
            get { return (cbType.SelectedItem as ValueDisplayPair<MeasurePointType, string>)?.Value ?? MeasurePointType.TYPE_NONE; }
        }

        private int SelectedProbe
        {
            // A SelectedIndex of -1 (no selection) is clamped to 0, so the first probe is used
            // then.
            get { return Math.Max(cbProbe.SelectedIndex, 0); }
        }

        private void DeviceControlAdjust_Load(object sender, EventArgs e)
        {
            // At design time nothing is subscribed, since everything below dereferences _Dev.
            if (DesignMode) return;
            EventHandler localize = (ss, ee) => Localize();
            EventHandler unitFormatChanged = (ss, ee) => UpdateView();
            // Runs through BeginInvokeIfRequired so the controls are touched on their own thread;
            // the supported types can change with a measurement, so the type list is checked as
            // well as the value.
            EventHandler update = (ss, ee) => this.BeginInvokeIfRequired((t) =>
            {
                t.UpdateTypes(false);
                t.UpdateDeviceValue();
            });
            LanguageData.LanguageChanged += localize;
            ValueFormatConvert.UnitFormatChanged += unitFormatChanged;
            _Dev.MeasurementUpdated += update;
            // The handlers are kept in locals so that exactly these delegates are removed on
            // Dispose; otherwise the static events and the device would keep calling into a
            // disposed control.
            Disposed += (ss, ee) => { LanguageData.LanguageChanged -= localize; ValueFormatConvert.UnitFormatChanged -= unitFormatChanged; _Dev.MeasurementUpdated -= update; };
            // Fills the type list (forced) and the view for the first time.
            Localize();
        }

        /// <summary>
        /// Lists the adjustable value types (with force also when unchanged, for new names) and then
        /// the probes of the selected type.
        /// </summary>
        private void UpdateTypes(bool force)
        {
            var types = _Dev.GetSupportedAdjustTypes();
            var shown = cbType.Items.Cast<ValueDisplayPair<MeasurePointType, string>>().Select(i => i.Value);
            // The list is rebuilt only when the types differ in content or order, or when forced;
            // each rebuild changes the selection and so goes through cbType_SelectedIndexChanged,
            // which clears the shown adjust info.
            if (force || !types.SequenceEqual(shown))
            {
                // Read before Clear, which drops the selection.
                var selected = SelectedType;
                cbType.Items.Clear();
                cbType.Items.AddRange(types.Select(t => new ValueDisplayPair<MeasurePointType, string>(t, LanguageData.GetValueTypeName(t))).ToArray());
                // Keeps the previous type if it is still supported, else takes the first, else -1
                // for an empty list; e.g. old type at index 2 gives 2, and an old type that is
                // gone (IndexOf -1) among 3 types gives 0.
                cbType.SelectedIndex = Math.Max(types.IndexOf(selected), types.Count > 0 ? 0 : -1);
            }
            UpdateProbes();
        }

        /// <summary>
        /// One probe per value of the selected type in the measurement (at least one).
        /// </summary>
        private void UpdateProbes()
        {
            var type = SelectedType;
            // Before the first measurement read, no probe count is known.
            int probes = _Dev.MeasureReadDone.IsSet ? _Dev.Measure.Values.Count(v => v.ValueType == type) : 0;
            // At least one entry, so probe 0 can always be chosen.
            probes = Math.Max(probes, 1);
            // Rebuilt only when the count changes, so a measurement update keeps the user's probe;
            // a rebuild resets it to the first and clears the shown info.
            if (cbProbe.Items.Count != probes)
            {
                cbProbe.Items.Clear();
                cbProbe.Items.AddRange(Enumerable.Range(1, probes).Cast<object>().ToArray());
                cbProbe.SelectedIndex = 0;
            }
        }

        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateProbes();
            // The shown info belongs to the old type, so it is dropped.
            ShowAdjustInfo(null);
        }

        private void cbProbe_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowAdjustInfo(null);
        }

        private void ShowAdjustInfo(AdjustInfoData info)
        {
            // A null _Info means nothing has been read for the current selection; UpdateView then
            // empties the grid and the state label.
            _Info = info;
            UpdateView();
        }

        private void UpdateView()
        {
            // The live value is refreshed even when no adjust info is shown.
            UpdateDeviceValue();
            if (_Info == null)
            {
                dgvPoints.DataSource = null;
                lblAdjustState.Text = "";
                return;
            }
            // Points are formatted with the type stored in the info, not with the current
            // selection.
            var type = _Info.ValueType;
            // Each acquired point becomes one grid row with a local time; an AdjustDate of
            // DateTime.MinValue marks the factory adjustment, and any other date shows the date,
            // gain, offset and unit.
            dgvPoints.DataSource = _Info.AcquiredPoints.Select(p => new AcquiredDataViewModel()
            {
                Index = p.Index,
                Timestamp = p.AcquireDate.ToLocalTime(),
                ReferenceValue = FormatValue(type, p.RefValue),
                AcquiredValue = FormatValue(type, p.MeasureValue)
            }).ToList();
            // The offset is shown in the metric unit the device works in.
            lblAdjustState.Text = _Info.AdjustDate == DateTime.MinValue
                ? LanguageData.GetText("Sentences.FactoryAdjustment")
                : string.Format(LanguageData.GetText("Sentences.UserAdjustment"), _Info.AdjustDate.ToLocalTime(), _Info.Gain, _Info.Offset, ValueFormatConvert.Create(type, 0f).Unit);
        }

        private void UpdateDeviceValue()
        {
            // Uses the live selection, which can differ from the type of the shown _Info until the
            // next read.
            lblDeviceValue.Text = FormatValue(SelectedType, CurrentValue(SelectedType, SelectedProbe));
        }

        /// <summary> the device's current value of that type and probe; NaN without one </summary>
        private float CurrentValue(MeasurePointType type, int probe)
        {
            // The probe is the position among the values of that type in measurement order, e.g.
            // probe 1 is the second Temperature value; ElementAtOrDefault gives null past the end.
            var v = _Dev.MeasureReadDone.IsSet ? _Dev.Measure.Values.Where(mv => mv.ValueType == type).ElementAtOrDefault(probe) : null;
            return v?.Value ?? float.NaN;
        }

        private static string FormatValue(MeasurePointType type, float value)
        {
            FormattedValue fv = ValueFormatConvert.Create(type, value);
            // Trim drops the trailing space when the unit is empty.
            return string.Format("{0} {1}", fv.ConvertedValueStr, fv.ConvertedUnit).Trim();
        }

        private void StartReadAdjustInfo()
        {
            // Type and probe are captured now, so the call uses the selection at click time even
            // if the user changes it while the call runs.
            var type = SelectedType;
            int probe = SelectedProbe;
            AdjustInfoData info = null;
            // info is a captured local: the device call writes it through out, and the follow-up
            // passes that same variable to ShowAdjustInfo.
            this.StartDeviceCall(() => _Dev.ReadAdjustInfo(probe, type, out info), (t) => t.ShowAdjustInfo(info));
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            StartReadAdjustInfo();
        }

        private void btAcquire_Click(object sender, EventArgs e)
        {
            var type = SelectedType;
            int probe = SelectedProbe;
            float refVal;
            // Parsed in the current culture, so the user's decimal separator applies.
            if (!float.TryParse(tbReference.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out refVal))
            {
                MessageBox.Show(LanguageData.GetText("Errors.InvalidValue"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The reference is typed in the user's unit; the device takes it metric.
            refVal = ValueFormatConvert.ConvertToMetric(refVal, type);
            // With this option, the device's own current reading and the temperature at the same
            // probe index are sent along with the reference; either is NaN when the last
            // measurement has none.
            if (cbWithDeviceValue.Checked)
            {
                float devVal = CurrentValue(type, probe);
                float tempVal = CurrentValue(MeasurePointType.Temperature, probe);
                // Every change is followed by a fresh read, so the grid shows what the device now
                // holds.
                this.StartDeviceCall(() => _Dev.AcquireWithValue(probe, type, refVal, devVal, tempVal), (t) => t.StartReadAdjustInfo());
            }
            else
            {
                this.StartDeviceCall(() => _Dev.Acquire(probe, type, refVal), (t) => t.StartReadAdjustInfo());
            }
        }

        private void btAdjust_Click(object sender, EventArgs e)
        {
            var type = SelectedType;
            int probe = SelectedProbe;
            this.StartDeviceCall(() => _Dev.Adjust(probe, type), (t) => t.StartReadAdjustInfo());
        }

        private void btRestore_Click(object sender, EventArgs e)
        {
            var type = SelectedType;
            int probe = SelectedProbe;
            // Restoring asks for confirmation first; Cancel sends nothing.
            if (MessageBox.Show(LanguageData.GetText("Sentences.RestoreFactoryAdjust"),
                                LanguageData.GetText("Common.RestoreFactoryAdjust"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.StartDeviceCall(() => _Dev.RestoreFactoryAdjust(probe, type), (t) => t.StartReadAdjustInfo());
            }
        }

        private void btDeletePoint_Click(object sender, EventArgs e)
        {
            var point = dgvPoints.CurrentRow?.DataBoundItem as AcquiredDataViewModel;
            // Nothing happens without a current grid row.
            if (point == null)
                return;
            var type = SelectedType;
            int probe = SelectedProbe;
            // The point is addressed by its Index from the device, cast to byte, not by its row
            // position.
            this.StartDeviceCall(() => _Dev.DeletePoint(probe, (byte)point.Index, type), (t) => t.StartReadAdjustInfo());
        }

        private void Localize()
        {
            LanguageData.Localize(this);
            colIndex.HeaderText = LanguageData.GetText("Common.Index");
            colTimestamp.HeaderText = LanguageData.GetText("Common.Timestamp");
            colReference.HeaderText = LanguageData.GetText("Common.ReferenceValue");
            colAcquired.HeaderText = LanguageData.GetText("Common.DeviceValue");
            dgvPoints.MakeNonBreakingHeaderTexts();
            // Forced, so the type names are rebuilt in the new language; this also resets the
            // probes and clears _Info through the selection handler.
            UpdateTypes(true);
            UpdateView();
        }
    }
}
