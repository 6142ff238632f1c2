/*
 * Builds one grid row per search result and, for each result, a list of point rows that all start
 * ticked; selecting a device row binds its point list to the lower grid. Add gathers the ticked
 * devices, with their edited descriptions and ticked points, into AddDeviceData, disables the
 * layout and sends them on a background task. EndAddDevices then restores the UI through
 * BeginInvokeIfRequired and either closes with OK or shows a warning. Row tags and point indexes
 * tie the grid rows back to _Results and to each result's MeasurePoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.ViewModel;
using wDevicePortable.Driver.SAG;
using wDevicePortable.PortDriver;
using static wDevicePortable.Driver.SAG._SAGData;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Lists the devices a gateway search found. The user ticks the devices to add, edits their
    /// description and picks the measure points of each; Add writes them to the gateway one by one.
    /// </summary>
    public class SAGAddDevicesDialog : Form
    {
        private StandaloneGatewayDevice _Dev;
        /// <summary>
        /// Kept as passed and only read; its order fixes both the row tags and the order of
        /// _Points.
        /// </summary>
        private List<SearchResult> _Results;
        // The point rows of each search result, in the order of _Results.
        private List<List<SAGAddMeasurepointViewModel>> _Points;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpMain;
        private Label lblDevices;
        private DataGridView dgvDevices;
        private DataGridViewCheckBoxColumn colAdd;
        private DataGridViewTextBoxColumn colSerial;
        private DataGridViewTextBoxColumn colType;
        private DataGridViewTextBoxColumn colConnection;
        private DataGridViewTextBoxColumn colDescription;
        private Label lblMeasurePoints;
        private DataGridView dgvMeasurePoints;
        private DataGridViewCheckBoxColumn colMpAdd;
        private DataGridViewTextBoxColumn colMpIndex;
        private DataGridViewTextBoxColumn colMpType;
        private TableLayoutPanel tlpButtons;
        private Button btAdd;
        private Button btCancel;

        #region Init and destruction

        public SAGAddDevicesDialog(StandaloneGatewayDevice device, List<SearchResult> results)
        {
            InitializeComponent();
            _Dev = device;
            _Results = results;
            // Index is 1-based and points back into the result's MeasurePoints.
            _Points = results.Select(r => r.MeasurePoints.Select((mp, i) => new SAGAddMeasurepointViewModel() { Add = true, PointType = mp.PointType, Index = i + 1 }).ToList()).ToList();
        }

        private void SAGAddDevicesDialog_Load(object sender, EventArgs e)
        {
            Localize();

            for (int i = 0; i < _Results.Count; i++)
            {
                SearchResult r = _Results[i];
                DataGridViewRow row = new DataGridViewRow();
                // CreateCells takes values in column order: Add ticked, serial, localized type
                // name, "host / address", and the found description, which stays editable.
                row.CreateCells(dgvDevices, true, r.Serial, LanguageData.GetSAGDeviceName(r.Type), string.Format("{0} / {1}", r.Host, r.Address), r.Description);
                // The row keeps its result's index, so sorting the grid does not mix up devices.
                row.Tag = i;
                dgvDevices.Rows.Add(row);
            }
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

        private void dgvDevices_SelectionChanged(object sender, EventArgs e)
        {
            // The point list is bound directly, so ticking a point edits the view model held in
            // _Points; with no current row the point grid is unbound.
            dgvMeasurePoints.DataSource = dgvDevices.CurrentRow != null ? _Points[(int)dgvDevices.CurrentRow.Tag] : null;
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            // EndEdit commits a check box or description that is still being edited, so the loop
            // below reads the values the user sees.
            dgvDevices.EndEdit();
            dgvMeasurePoints.EndEdit();

            List<AddDeviceData> toAdd = new List<AddDeviceData>();
            foreach (DataGridViewRow row in dgvDevices.Rows)
            {
                // Add cells start as true, so a device is added unless the user unticks it.
                if (!(bool)row.Cells[colAdd.Index].Value)
                    continue;

                // i indexes both _Results and _Points, which share the same order.
                int i = (int)row.Tag;
                SearchResult r = _Results[i];
                // Points maps each ticked row back through Index - 1; for example, ticked rows 1
                // and 3 pick MeasurePoints[0] and [2]. The description comes from the grid cell,
                // so the user's edit replaces r.Description.
                toAdd.Add(new AddDeviceData()
                {
                    Type = r.Type,
                    Serial = r.Serial,
                    Description = row.Cells[colDescription.Index].Value as string,
                    Host = r.Host,
                    Address = r.Address,
                    Slave = r.Slave,
                    Points = _Points[i].Where(p => p.Add).Select(p => r.MeasurePoints[p.Index - 1]).ToList()
                });
            }

            // Disabling the whole layout also disables Add and Cancel, so no second Add can start
            // while the writes run.
            Cursor = Cursors.WaitCursor;
            tlpMain.Enabled = false;

            // An empty toAdd list returns OK straight away, so pressing Add with nothing ticked
            // still closes the dialog with OK.
            Task<ActionResult> t = new Task<ActionResult>(() =>
            {
                // Stops at the first device the gateway does not take.
                ActionResult r = ActionResult.OK();
                foreach (AddDeviceData d in toAdd)
                {
                    r = _Dev.AddDevice(d);
                    // ActionResult is tested as a bool; the first false ends the loop, and that
                    // result, with its FailReason, is what EndAddDevices gets. Devices written
                    // before it are not undone here.
                    if (!r)
                        break;
                }
                return r;
            });
            t.ContinueWith((rt) => this.BeginInvokeIfRequired((ot) => ot.EndAddDevices(rt.Result)));
            t.Start();
        }

        private void EndAddDevices(ActionResult result)
        {
            // The UI is re-enabled before the dialog closes or a message box appears.
            Cursor = Cursors.Default;
            tlpMain.Enabled = true;

            if (result)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (RoModbusProtocoll.Status.WriteTimeout.Equals(result.FailReason) ||
                     RoModbusProtocoll.Status.WriteFailed.Equals(result.FailReason))
            {
                // A RoModbusProtocoll write timeout or write failure is reported as write
                // protection; any other failure is reported as a communication error.
                MessageBox.Show(LanguageData.GetText("Errors.IsWriteProtected"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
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
            LanguageData.Localize(this);

            // The grid headers get their texts by key; colAdd and colMpAdd share "Common.Add".
            colAdd.HeaderText = LanguageData.GetText("Common.Add");
            colSerial.HeaderText = LanguageData.GetText("Common.DeviceSerial");
            colType.HeaderText = LanguageData.GetText("Common.Device");
            colConnection.HeaderText = LanguageData.GetText("Common.DeviceAddress");
            colDescription.HeaderText = LanguageData.GetText("Common.Description");
            colMpAdd.HeaderText = LanguageData.GetText("Common.Add");
            colMpIndex.HeaderText = LanguageData.GetText("Common.Index");
            colMpType.HeaderText = LanguageData.GetText("Common.Type");
        }

        #region Designer

        /// <summary>
        /// dgvMeasurePoints has AutoGenerateColumns turned off, so a bound point list shows only
        /// the three columns mapped by DataPropertyName: Add, Index and PointTypeName.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tlpMain = new TableLayoutPanel();
            lblDevices = new Label();
            dgvDevices = new DataGridView();
            colAdd = new DataGridViewCheckBoxColumn();
            colSerial = new DataGridViewTextBoxColumn();
            colType = new DataGridViewTextBoxColumn();
            colConnection = new DataGridViewTextBoxColumn();
            colDescription = new DataGridViewTextBoxColumn();
            lblMeasurePoints = new Label();
            dgvMeasurePoints = new DataGridView();
            colMpAdd = new DataGridViewCheckBoxColumn();
            colMpIndex = new DataGridViewTextBoxColumn();
            colMpType = new DataGridViewTextBoxColumn();
            tlpButtons = new TableLayoutPanel();
            btAdd = new Button();
            btCancel = new Button();
            tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvDevices).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvMeasurePoints).BeginInit();
            tlpButtons.SuspendLayout();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(lblDevices, 0, 0);
            tlpMain.Controls.Add(dgvDevices, 0, 1);
            tlpMain.Controls.Add(lblMeasurePoints, 0, 2);
            tlpMain.Controls.Add(dgvMeasurePoints, 0, 3);
            tlpMain.Controls.Add(tlpButtons, 0, 4);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 5;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.TabIndex = 0;
            // 
            // lblDevices
            // 
            lblDevices.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblDevices.AutoSize = true;
            lblDevices.MinimumSize = new System.Drawing.Size(0, 22);
            lblDevices.Name = "lblDevices";
            lblDevices.Tag = "Common.Devices";
            lblDevices.Text = "xDevices";
            lblDevices.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dgvDevices
            // 
            dgvDevices.AllowUserToAddRows = false;
            dgvDevices.AllowUserToDeleteRows = false;
            dgvDevices.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvDevices.Columns.AddRange(new DataGridViewColumn[] { colAdd, colSerial, colType, colConnection, colDescription });
            dgvDevices.Dock = DockStyle.Fill;
            dgvDevices.MultiSelect = false;
            dgvDevices.Name = "dgvDevices";
            dgvDevices.RowHeadersVisible = false;
            dgvDevices.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDevices.TabIndex = 0;
            dgvDevices.SelectionChanged += new EventHandler(dgvDevices_SelectionChanged);
            // 
            // colAdd
            // 
            colAdd.FillWeight = 30F;
            colAdd.Name = "colAdd";
            // 
            // colSerial
            // 
            colSerial.Name = "colSerial";
            colSerial.ReadOnly = true;
            // 
            // colType
            // 
            colType.Name = "colType";
            colType.ReadOnly = true;
            // 
            // colConnection
            // 
            colConnection.Name = "colConnection";
            colConnection.ReadOnly = true;
            // 
            // colDescription
            // 
            colDescription.FillWeight = 150F;
            colDescription.Name = "colDescription";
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
            dgvMeasurePoints.Name = "dgvMeasurePoints";
            dgvMeasurePoints.RowHeadersVisible = false;
            dgvMeasurePoints.TabIndex = 1;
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
            tlpButtons.TabIndex = 2;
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
            // SAGAddDevicesDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(560, 420);
            Controls.Add(tlpMain);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "SAGAddDevicesDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.AddDevice";
            Text = "SAGAddDevicesDialog";
            Load += new EventHandler(SAGAddDevicesDialog_Load);
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvDevices).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvMeasurePoints).EndInit();
            tlpButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
