using System;
using System.Drawing;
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
    public class DeviceControlAdjust : UserControl
    {
        #region Fields
        private TableLayoutPanel tlpMain;
        private FlowLayoutPanel flpSelect;
        private Label lblType;
        private ComboBox cbType;
        private Label lblProbe;
        private ComboBox cbProbe;
        private Button btRead;
        private Label lblAdjustState;
        private DataGridView dgvPoints;
        private DataGridViewTextBoxColumn colIndex;
        private DataGridViewTextBoxColumn colTimestamp;
        private DataGridViewTextBoxColumn colReference;
        private DataGridViewTextBoxColumn colAcquired;
        private FlowLayoutPanel flpAcquire;
        private Label lblReference;
        private TextBox tbReference;
        private CheckBox cbWithDeviceValue;
        private Label lblDeviceValue;
        private Button btAcquire;
        private FlowLayoutPanel flpButtons;
        private Button btAdjust;
        private Button btRestore;
        private Button btDeletePoint;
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
            get { return (cbType.SelectedItem as h<MeasurePointType, string>)?.Value ?? MeasurePointType.TYPE_NONE; }
        }

        private int SelectedProbe
        {
            get { return Math.Max(cbProbe.SelectedIndex, 0); }
        }

        private void DeviceControlAdjust_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            LanguageData.LanguageChanged += (ss, ee) => Localize();
            ValueFormatConvert.UnitFormatChanged += (ss, ee) => UpdateView();
            _Dev.MeasurementUpdated += (ss, ee) => this.BeginInvokeIfRequired((t) =>
            {
                t.UpdateTypes(false);
                t.UpdateDeviceValue();
            });
            Localize();
        }

        /// <summary>
        /// Lists the adjustable value types (with force also when unchanged, for new names) and then
        /// the probes of the selected type.
        /// </summary>
        private void UpdateTypes(bool force)
        {
            var types = _Dev.GetSupportedAdjustTypes();
            var shown = cbType.Items.Cast<h<MeasurePointType, string>>().Select(i => i.Value);
            if (force || !types.SequenceEqual(shown))
            {
                var selected = SelectedType;
                cbType.Items.Clear();
                cbType.Items.AddRange(types.Select(t => new h<MeasurePointType, string>(t, LanguageData.GetValueTypeName(t))).ToArray());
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
            int probes = _Dev.MeasureReadDone.IsSet ? _Dev.Measure.Values.Count(v => v.ValueType == type) : 0;
            probes = Math.Max(probes, 1);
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
            ShowAdjustInfo(null);
        }

        private void cbProbe_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowAdjustInfo(null);
        }

        private void ShowAdjustInfo(AdjustInfoData info)
        {
            _Info = info;
            UpdateView();
        }

        private void UpdateView()
        {
            UpdateDeviceValue();
            if (_Info == null)
            {
                dgvPoints.DataSource = null;
                lblAdjustState.Text = "";
                return;
            }
            var type = _Info.ValueType;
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
            lblDeviceValue.Text = FormatValue(SelectedType, CurrentValue(SelectedType, SelectedProbe));
        }

        /// <summary> the device's current value of that type and probe; NaN without one </summary>
        private float CurrentValue(MeasurePointType type, int probe)
        {
            var v = _Dev.MeasureReadDone.IsSet ? _Dev.Measure.Values.Where(mv => mv.ValueType == type).ElementAtOrDefault(probe) : null;
            return v?.Value ?? float.NaN;
        }

        private static string FormatValue(MeasurePointType type, float value)
        {
            FormattedValue fv = ValueFormatConvert.Create(type, value);
            return string.Format("{0} {1}", fv.ConvertedValueStr, fv.ConvertedUnit).Trim();
        }

        private void StartReadAdjustInfo()
        {
            var type = SelectedType;
            int probe = SelectedProbe;
            AdjustInfoData info = null;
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
            if (!float.TryParse(tbReference.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out refVal))
            {
                MessageBox.Show(LanguageData.GetText("Errors.InvalidValue"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The reference is typed in the user's unit; the device takes it metric.
            refVal = ValueFormatConvert.ConvertToMetric(refVal, type);
            if (cbWithDeviceValue.Checked)
            {
                float devVal = CurrentValue(type, probe);
                float tempVal = CurrentValue(MeasurePointType.Temperature, probe);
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
            if (point == null)
                return;
            var type = SelectedType;
            int probe = SelectedProbe;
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
            UpdateTypes(true);
            UpdateView();
        }

        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            flpSelect = new FlowLayoutPanel();
            lblType = new Label();
            cbType = new ComboBox();
            lblProbe = new Label();
            cbProbe = new ComboBox();
            btRead = new Button();
            lblAdjustState = new Label();
            dgvPoints = new DataGridView();
            colIndex = new DataGridViewTextBoxColumn();
            colTimestamp = new DataGridViewTextBoxColumn();
            colReference = new DataGridViewTextBoxColumn();
            colAcquired = new DataGridViewTextBoxColumn();
            flpAcquire = new FlowLayoutPanel();
            lblReference = new Label();
            tbReference = new TextBox();
            cbWithDeviceValue = new CheckBox();
            lblDeviceValue = new Label();
            btAcquire = new Button();
            flpButtons = new FlowLayoutPanel();
            btAdjust = new Button();
            btRestore = new Button();
            btDeletePoint = new Button();
            tlpMain.SuspendLayout();
            flpSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvPoints).BeginInit();
            flpAcquire.SuspendLayout();
            flpButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(flpSelect, 0, 0);
            tlpMain.Controls.Add(lblAdjustState, 0, 1);
            tlpMain.Controls.Add(dgvPoints, 0, 2);
            tlpMain.Controls.Add(flpAcquire, 0, 3);
            tlpMain.Controls.Add(flpButtons, 0, 4);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 5;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            // 
            // flpSelect
            // 
            flpSelect.AutoSize = true;
            flpSelect.Controls.AddRange(new Control[] { lblType, cbType, lblProbe, cbProbe, btRead });
            flpSelect.Dock = DockStyle.Fill;
            flpSelect.Name = "flpSelect";
            // 
            // lblType
            // 
            lblType.AutoSize = true;
            lblType.Margin = new Padding(3, 8, 3, 0);
            lblType.Name = "lblType";
            lblType.Tag = "Common.Type";
            lblType.Text = "xType";
            // 
            // cbType
            // 
            cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbType.Margin = new Padding(3, 5, 12, 3);
            cbType.Name = "cbType";
            cbType.Size = new Size(160, 23);
            cbType.SelectedIndexChanged += new EventHandler(cbType_SelectedIndexChanged);
            // 
            // lblProbe
            // 
            lblProbe.AutoSize = true;
            lblProbe.Margin = new Padding(3, 8, 3, 0);
            lblProbe.Name = "lblProbe";
            lblProbe.Tag = "Common.Probe";
            lblProbe.Text = "xProbe";
            // 
            // cbProbe
            // 
            cbProbe.DropDownStyle = ComboBoxStyle.DropDownList;
            cbProbe.Margin = new Padding(3, 5, 12, 3);
            cbProbe.Name = "cbProbe";
            cbProbe.Size = new Size(60, 23);
            cbProbe.SelectedIndexChanged += new EventHandler(cbProbe_SelectedIndexChanged);
            // 
            // btRead
            // 
            btRead.AutoSize = true;
            btRead.Name = "btRead";
            btRead.Size = new Size(100, 27);
            btRead.Tag = "Common.Read";
            btRead.Text = "xRead";
            btRead.UseVisualStyleBackColor = true;
            btRead.Click += new EventHandler(btRead_Click);
            // 
            // lblAdjustState
            // 
            lblAdjustState.AutoSize = true;
            lblAdjustState.Margin = new Padding(3, 6, 3, 6);
            lblAdjustState.Name = "lblAdjustState";
            // 
            // dgvPoints
            // 
            dgvPoints.AllowUserToAddRows = false;
            dgvPoints.AllowUserToDeleteRows = false;
            dgvPoints.AllowUserToResizeRows = false;
            dgvPoints.AutoGenerateColumns = false;
            dgvPoints.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvPoints.Columns.AddRange(new DataGridViewColumn[] { colIndex, colTimestamp, colReference, colAcquired });
            dgvPoints.Dock = DockStyle.Fill;
            dgvPoints.MultiSelect = false;
            dgvPoints.Name = "dgvPoints";
            dgvPoints.ReadOnly = true;
            dgvPoints.RowHeadersVisible = false;
            dgvPoints.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            colIndex.DataPropertyName = "Index";
            colIndex.Name = "colIndex";
            colTimestamp.DataPropertyName = "Timestamp";
            colTimestamp.Name = "colTimestamp";
            colReference.DataPropertyName = "ReferenceValue";
            colReference.Name = "colReference";
            colAcquired.DataPropertyName = "AcquiredValue";
            colAcquired.Name = "colAcquired";
            // 
            // flpAcquire
            // 
            flpAcquire.AutoSize = true;
            flpAcquire.Controls.AddRange(new Control[] { lblReference, tbReference, cbWithDeviceValue, lblDeviceValue, btAcquire });
            flpAcquire.Dock = DockStyle.Fill;
            flpAcquire.Name = "flpAcquire";
            // 
            // lblReference
            // 
            lblReference.AutoSize = true;
            lblReference.Margin = new Padding(3, 8, 3, 0);
            lblReference.Name = "lblReference";
            lblReference.Tag = "Common.ReferenceValue";
            lblReference.Text = "xReferenceValue";
            // 
            // tbReference
            // 
            tbReference.Margin = new Padding(3, 5, 12, 3);
            tbReference.Name = "tbReference";
            tbReference.Size = new Size(90, 23);
            // 
            // cbWithDeviceValue
            // 
            cbWithDeviceValue.AutoSize = true;
            cbWithDeviceValue.Margin = new Padding(3, 7, 3, 3);
            cbWithDeviceValue.Name = "cbWithDeviceValue";
            cbWithDeviceValue.Tag = "Common.WithDeviceValue";
            cbWithDeviceValue.Text = "xWithDeviceValue";
            cbWithDeviceValue.UseVisualStyleBackColor = true;
            // 
            // lblDeviceValue
            // 
            lblDeviceValue.AutoSize = true;
            lblDeviceValue.Margin = new Padding(3, 8, 12, 0);
            lblDeviceValue.Name = "lblDeviceValue";
            // 
            // btAcquire
            // 
            btAcquire.AutoSize = true;
            btAcquire.Name = "btAcquire";
            btAcquire.Size = new Size(100, 27);
            btAcquire.Tag = "Common.Acquire";
            btAcquire.Text = "xAcquire";
            btAcquire.UseVisualStyleBackColor = true;
            btAcquire.Click += new EventHandler(btAcquire_Click);
            // 
            // flpButtons
            // 
            flpButtons.AutoSize = true;
            flpButtons.Controls.AddRange(new Control[] { btAdjust, btRestore, btDeletePoint });
            flpButtons.Dock = DockStyle.Fill;
            flpButtons.Name = "flpButtons";
            // 
            // btAdjust
            // 
            btAdjust.AutoSize = true;
            btAdjust.Name = "btAdjust";
            btAdjust.Size = new Size(100, 27);
            btAdjust.Tag = "Common.Adjust";
            btAdjust.Text = "xAdjust";
            btAdjust.UseVisualStyleBackColor = true;
            btAdjust.Click += new EventHandler(btAdjust_Click);
            // 
            // btRestore
            // 
            btRestore.AutoSize = true;
            btRestore.Name = "btRestore";
            btRestore.Size = new Size(100, 27);
            btRestore.Tag = "Common.RestoreFactoryAdjust";
            btRestore.Text = "xRestoreFactoryAdjust";
            btRestore.UseVisualStyleBackColor = true;
            btRestore.Click += new EventHandler(btRestore_Click);
            // 
            // btDeletePoint
            // 
            btDeletePoint.AutoSize = true;
            btDeletePoint.Name = "btDeletePoint";
            btDeletePoint.Size = new Size(100, 27);
            btDeletePoint.Tag = "Common.DeletePoint";
            btDeletePoint.Text = "xDeletePoint";
            btDeletePoint.UseVisualStyleBackColor = true;
            btDeletePoint.Click += new EventHandler(btDeletePoint_Click);
            // 
            // DeviceControlAdjust
            // 
            Controls.Add(tlpMain);
            Font = new Font("Segoe UI", 9F);
            Name = "DeviceControlAdjust";
            Size = new Size(786, 568);
            Load += new EventHandler(DeviceControlAdjust_Load);
            flpButtons.ResumeLayout(false);
            flpButtons.PerformLayout();
            flpAcquire.ResumeLayout(false);
            flpAcquire.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvPoints).EndInit();
            flpSelect.ResumeLayout(false);
            flpSelect.PerformLayout();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ResumeLayout(false);
        }
    }
}
