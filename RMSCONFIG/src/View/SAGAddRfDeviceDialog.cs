/*
 * Builds the pairing settings for one radio device from a gateway's pairing request and sends
 * them. The constructor turns the request's measure points into checkable rows. Load fills the
 * interval list, and each interval change recomputes the free radio addresses from the gateway's
 * used addresses, enabling Add only when one is left. Add copies the inputs off the controls and
 * runs the send and the list entry on a background task. EndAddDevice then re-enables the form and
 * either closes it with OK or shows why it failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.ViewModel;
using wDevicePortable.Driver.RfInit;
using wDevicePortable.PortDriver;
using static wDevicePortable.Driver.SAG._SAGData;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Sets up a radio device that asked the gateway for pairing: description, interval, a radio
    /// address still free for that interval and the measure points. Add sends address and interval
    /// to the device and, once it took them, adds it to the gateway's device list.
    /// </summary>
    public class SAGAddRfDeviceDialog : Form
    {
        /// <summary>
        /// Gateway that answers the free-address queries and receives the send and add calls.
        /// </summary>
        private StandaloneGatewayDevice _Dev;
        /// <summary>
        /// Pairing request from the radio device; only its Serial and MeasurePoints are read, and
        /// nothing in it is changed here.
        /// </summary>
        private RfInitRequestData _Data;
        /// <summary>
        /// Grid rows, one per request measure point and all checked at first; only the checked ones
        /// are added with the device.
        /// </summary>
        private List<SAGAddMeasurepointViewModel> _Points;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpMain;
        private Label lblSerial;
        private TextBox tbSerial;
        private Label lblDescription;
        private TextBox tbDescription;
        private Label lblInterval;
        private ComboBox cbInterval;
        private Label lblAddress;
        private ComboBox cbAddress;
        private Label lblMeasurePoints;
        private DataGridView dgvMeasurePoints;
        private DataGridViewCheckBoxColumn colMpAdd;
        private DataGridViewTextBoxColumn colMpIndex;
        private DataGridViewTextBoxColumn colMpType;
        private TableLayoutPanel tlpButtons;
        private Button btAdd;
        private Button btCancel;

        #region Init and destruction

        public SAGAddRfDeviceDialog(StandaloneGatewayDevice device, RfInitRequestData data)
        {
            InitializeComponent();
            _Dev = device;
            _Data = data;
            // Index is 1-based and points back into the request's MeasurePoints.
            _Points = data.MeasurePoints.Select((mp, i) => new SAGAddMeasurepointViewModel() { Add = true, PointType = mp.PointType, Index = i + 1 }).ToList();
        }

        private void SAGAddRfDeviceDialog_Load(object sender, EventArgs e)
        {
            Localize();

            tbSerial.Text = _Data.Serial.ToString();
            // The description starts as the serial, so a device added without typing still gets a
            // description.
            tbDescription.Text = _Data.Serial.ToString();
            // Binding the grid to the list lets checkbox edits write straight into each row's Add.
            dgvMeasurePoints.DataSource = _Points;

            var intervals =
                new List<Tuple<string, TimeSpan>>
                    {
                        Tuple.Create("10s", TimeSpan.FromSeconds(10)),
                        Tuple.Create("20s", TimeSpan.FromSeconds(20)),
                        Tuple.Create("30s", TimeSpan.FromSeconds(30)),
                        Tuple.Create("1m", TimeSpan.FromMinutes(1)),
                        Tuple.Create("15m", TimeSpan.FromMinutes(15)),
                        Tuple.Create("30m", TimeSpan.FromMinutes(30)),
                        Tuple.Create("1h", TimeSpan.FromMinutes(60))
                    }
                    .Select(i => new { Display = i.Item1, Value = i.Item2 }).ToList();

            cbInterval.DisplayMember = "Display";
            cbInterval.ValueMember = "Value";
            // DataSource is set after DisplayMember and ValueMember, so the list shows the labels
            // and SelectedValue is the TimeSpan that both handlers cast.
            cbInterval.DataSource = intervals;
            // One minute, which also fills the free addresses.
            cbInterval.SelectedIndex = 3;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Events

        private void cbInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Radio devices send in time slots, so the free addresses depend on the interval.
            int interval = (int)((TimeSpan)cbInterval.SelectedValue).TotalSeconds;
            // Example: choosing "30s" passes 30 seconds, and the gateway's used address/interval
            // pairs decide which addresses are still offered for that period.
            cbAddress.DataSource = _Dev.CalcFreeAddresses(_Dev.GetUsedRfAddressesAndIntervals(), interval);
            // With no free address for this interval Add stays disabled, which keeps btAdd_Click
            // from reading an empty address selection.
            btAdd.Enabled = cbAddress.Items.Count > 0;
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            // Commits a checkbox that is still being edited, so its Add value reaches _Points
            // before it is read below.
            dgvMeasurePoints.EndEdit();

            // Values are copied from the controls here because the task below runs off the form's
            // thread and must not touch controls.
            uint serial = _Data.Serial;
            string desc = tbDescription.Text;
            // This is an unboxing cast, so the free-address items must be boxed bytes.
            byte address = (byte)cbAddress.SelectedItem;
            // Example: "1h" is 3600 seconds, which is within ushort range; every listed interval
            // fits.
            ushort interval = Convert.ToUInt16(((TimeSpan)cbInterval.SelectedValue).TotalSeconds);
            // A row with Index 3 maps to MeasurePoints[2]. Unchecked rows are left out, so the
            // list may be empty.
            List<SearchResult.MeasurePoint> points = _Points.Where(p => p.Add).Select(p => _Data.MeasurePoints[p.Index - 1]).ToList();

            Cursor = Cursors.WaitCursor;
            // Disables every input and both buttons, including Cancel, until EndAddDevice runs, so
            // no second send can start.
            tlpMain.Enabled = false;

            // Set inside the task and read by the continuation, which runs only after the task has
            // ended.
            bool accepted = false;
            Task<ActionResult> t = new Task<ActionResult>(() =>
            {
                // Only a device that took its address and interval is added to the gateway.
                ActionResult r = _Dev.SendRfInitData(serial, address, interval, out accepted);
                if (r && accepted)
                    r = _Dev.AddRfDevice(serial, desc, address, interval, points);
                return r;
            });
            // The continuation is attached before Start and hands the result and the accepted flag
            // to EndAddDevice through BeginInvokeIfRequired.
            t.ContinueWith((rt) => this.BeginInvokeIfRequired((ot) => ot.EndAddDevice(rt.Result, accepted)));
            t.Start();
        }

        private void EndAddDevice(ActionResult result, bool accepted)
        {
            // Re-enabled first, so the user can retry or cancel after any of the messages below.
            Cursor = Cursors.Default;
            tlpMain.Enabled = true;

            if (result && accepted)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (result)
            {
                // The gateway answered, but the radio device did not take the data.
                MessageBox.Show(LanguageData.GetText("Errors.RfInitFailed"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (RoModbusProtocoll.Status.WriteTimeout.Equals(result.FailReason) ||
                     RoModbusProtocoll.Status.WriteFailed.Equals(result.FailReason))
            {
                // A write timeout or a failed write from the protocol is reported as write
                // protection, not as a plain communication error.
                MessageBox.Show(LanguageData.GetText("Errors.IsWriteProtected"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Any other failure of the send or the add ends here.
                MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        private void Localize()
        {
            // Column headers are not controls, so they get their texts separately below.
            LanguageData.Localize(this);

            colMpAdd.HeaderText = LanguageData.GetText("Common.Add");
            colMpIndex.HeaderText = LanguageData.GetText("Common.Index");
            colMpType.HeaderText = LanguageData.GetText("Common.Type");
        }

        #region Designer

        /// <summary>
        /// The grid shows only its three bound columns because AutoGenerateColumns is off. Rows 0
        /// to 8 size to their content, row 9 with the grid takes the remaining height, and the
        /// button row sits below it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tlpMain = new TableLayoutPanel();
            lblSerial = new Label();
            tbSerial = new TextBox();
            lblDescription = new Label();
            tbDescription = new TextBox();
            lblInterval = new Label();
            cbInterval = new ComboBox();
            lblAddress = new Label();
            cbAddress = new ComboBox();
            lblMeasurePoints = new Label();
            dgvMeasurePoints = new DataGridView();
            colMpAdd = new DataGridViewCheckBoxColumn();
            colMpIndex = new DataGridViewTextBoxColumn();
            colMpType = new DataGridViewTextBoxColumn();
            tlpButtons = new TableLayoutPanel();
            btAdd = new Button();
            btCancel = new Button();
            tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMeasurePoints).BeginInit();
            tlpButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(lblSerial, 0, 0);
            tlpMain.Controls.Add(tbSerial, 0, 1);
            tlpMain.Controls.Add(lblDescription, 0, 2);
            tlpMain.Controls.Add(tbDescription, 0, 3);
            tlpMain.Controls.Add(lblInterval, 0, 4);
            tlpMain.Controls.Add(cbInterval, 0, 5);
            tlpMain.Controls.Add(lblAddress, 0, 6);
            tlpMain.Controls.Add(cbAddress, 0, 7);
            tlpMain.Controls.Add(lblMeasurePoints, 0, 8);
            tlpMain.Controls.Add(dgvMeasurePoints, 0, 9);
            tlpMain.Controls.Add(tlpButtons, 0, 10);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 11;
            for (int i = 0; i < 9; i++)
                tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.TabIndex = 0;
            // 
            // lblSerial
            // 
            lblSerial.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblSerial.AutoSize = true;
            lblSerial.MinimumSize = new System.Drawing.Size(0, 22);
            lblSerial.Name = "lblSerial";
            lblSerial.Tag = "Common.DeviceSerial";
            lblSerial.Text = "xSerial";
            lblSerial.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tbSerial
            // 
            tbSerial.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tbSerial.Margin = new Padding(20, 3, 20, 3);
            tbSerial.Name = "tbSerial";
            tbSerial.ReadOnly = true;
            tbSerial.TabStop = false;
            // 
            // lblDescription
            // 
            lblDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblDescription.AutoSize = true;
            lblDescription.MinimumSize = new System.Drawing.Size(0, 22);
            lblDescription.Name = "lblDescription";
            lblDescription.Tag = "Common.Description";
            lblDescription.Text = "xDescription";
            lblDescription.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tbDescription
            // 
            tbDescription.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tbDescription.Margin = new Padding(20, 3, 20, 3);
            tbDescription.Name = "tbDescription";
            tbDescription.TabIndex = 0;
            // 
            // lblInterval
            // 
            lblInterval.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblInterval.AutoSize = true;
            lblInterval.MinimumSize = new System.Drawing.Size(0, 22);
            lblInterval.Name = "lblInterval";
            lblInterval.Tag = "Common.Interval";
            lblInterval.Text = "xInterval";
            lblInterval.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cbInterval
            // 
            cbInterval.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            cbInterval.FormattingEnabled = true;
            cbInterval.Margin = new Padding(20, 3, 20, 3);
            cbInterval.Name = "cbInterval";
            cbInterval.TabIndex = 1;
            cbInterval.SelectedIndexChanged += new EventHandler(cbInterval_SelectedIndexChanged);
            // 
            // lblAddress
            // 
            lblAddress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblAddress.AutoSize = true;
            lblAddress.MinimumSize = new System.Drawing.Size(0, 22);
            lblAddress.Name = "lblAddress";
            lblAddress.Tag = "Common.DeviceAddress";
            lblAddress.Text = "xAddress";
            lblAddress.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cbAddress
            // 
            cbAddress.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbAddress.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAddress.FormattingEnabled = true;
            cbAddress.Margin = new Padding(20, 3, 20, 3);
            cbAddress.Name = "cbAddress";
            cbAddress.TabIndex = 2;
            // 
            // lblMeasurePoints
            // 
            lblMeasurePoints.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblMeasurePoints.AutoSize = true;
            lblMeasurePoints.MinimumSize = new System.Drawing.Size(0, 22);
            lblMeasurePoints.Name = "lblMeasurePoints";
            lblMeasurePoints.Tag = "Common.MeasurePoints";
            lblMeasurePoints.Text = "xMeasurePoints";
            lblMeasurePoints.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dgvMeasurePoints
            // 
            dgvMeasurePoints.AllowUserToAddRows = false;
            dgvMeasurePoints.AllowUserToDeleteRows = false;
            dgvMeasurePoints.AutoGenerateColumns = false;
            dgvMeasurePoints.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvMeasurePoints.Columns.AddRange(new DataGridViewColumn[] { colMpAdd, colMpIndex, colMpType });
            dgvMeasurePoints.Dock = DockStyle.Fill;
            dgvMeasurePoints.Margin = new Padding(20, 3, 20, 3);
            dgvMeasurePoints.Name = "dgvMeasurePoints";
            dgvMeasurePoints.RowHeadersVisible = false;
            dgvMeasurePoints.TabIndex = 3;
            // 
            // colMpAdd
            // 
            colMpAdd.DataPropertyName = "Add";
            colMpAdd.FillWeight = 30F;
            colMpAdd.Name = "colMpAdd";
            // 
            // colMpIndex
            // 
            colMpIndex.DataPropertyName = "Index";
            colMpIndex.FillWeight = 30F;
            colMpIndex.Name = "colMpIndex";
            colMpIndex.ReadOnly = true;
            // 
            // colMpType
            // 
            colMpType.DataPropertyName = "PointTypeName";
            colMpType.Name = "colMpType";
            colMpType.ReadOnly = true;
            // 
            // tlpButtons
            // 
            tlpButtons.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tlpButtons.AutoSize = true;
            tlpButtons.ColumnCount = 2;
            tlpButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpButtons.Controls.Add(btAdd, 0, 0);
            tlpButtons.Controls.Add(btCancel, 1, 0);
            tlpButtons.Margin = new Padding(0);
            tlpButtons.Name = "tlpButtons";
            tlpButtons.RowCount = 1;
            tlpButtons.RowStyles.Add(new RowStyle());
            tlpButtons.TabIndex = 4;
            // 
            // btAdd
            // 
            btAdd.Anchor = AnchorStyles.None;
            btAdd.Name = "btAdd";
            btAdd.Size = new System.Drawing.Size(87, 27);
            btAdd.TabIndex = 0;
            btAdd.Tag = "Common.Add";
            btAdd.Text = "xAdd";
            btAdd.UseVisualStyleBackColor = true;
            btAdd.Click += new EventHandler(btAdd_Click);
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.None;
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(87, 27);
            btCancel.TabIndex = 1;
            btCancel.Tag = "Common.Cancel";
            btCancel.Text = "xCancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            // 
            // SAGAddRfDeviceDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(320, 460);
            Controls.Add(tlpMain);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "SAGAddRfDeviceDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.AddDevice";
            Text = "SAGAddRfDeviceDialog";
            Load += new EventHandler(SAGAddRfDeviceDialog_Load);
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMeasurePoints).EndInit();
            tlpButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
