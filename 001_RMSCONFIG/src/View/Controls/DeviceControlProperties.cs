using System;
using System.Drawing;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver.Properties;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// Settings page: the device properties read, edited in a property grid and written; write
    /// protection on/off, the Modbus address of an RTU device, reset and firmware update where the
    /// device has them.
    /// </summary>
    public class DeviceControlProperties : UserControl
    {
        #region Fields
        private TableLayoutPanel tlpMain;
        private FlowLayoutPanel flpButtons;
        private Button btRead;
        private Button btWrite;
        private Button btWriteProtectionOn;
        private Button btWriteProtectionOff;
        private Button btReset;
        private Button btFirmwareUpdate;
        private FlowLayoutPanel flpAddress;
        private Label lblAddress;
        private NumericUpDown nudAddress;
        private Button btChangeAddress;
        private PropertyGrid pgProperties;
        private ProgressBar pbFirmware;
        private BaseDevice _Dev;
        #endregion

        public DeviceControlProperties()
        {
            InitializeComponent();
        }

        public void SetDevice(BaseDevice d)
        {
            _Dev = d;
        }

        private void DeviceControlProperties_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            LanguageData.LanguageChanged += (ss, ee) => LanguageData.Localize(this);
            LanguageData.Localize(this);
            _Dev.PropertiesUpdated += (ss, ee) => this.BeginInvokeIfRequired(t => t.UpdateProperties());
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            // A radio device knows what it supports only after its identify was read, which comes
            // before its properties.
            btWriteProtectionOn.Visible = btWriteProtectionOff.Visible = !(_Dev is RfDevice);
            btReset.Visible = _Dev.HasDeviceReset();
            btFirmwareUpdate.Visible = pbFirmware.Visible = _Dev.HasFirmwareUpdate();
            var rtu = _Dev.Properties as IPropertiesData_Modbus_RTU;
            flpAddress.Visible = rtu != null;
            if (!_Dev.PropertiesReadDone.IsSet)
                return;
            if (rtu != null)
                nudAddress.Value = rtu.Address;
            pgProperties.SelectedObject = _Dev.Properties;
            pgProperties.Refresh();
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.ReadProperties(), null);
        }

        private void btWrite_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.WriteProperties(), null);
        }

        private void btWriteProtectionOn_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.SetWriteProtection(true), null);
        }

        private void btWriteProtectionOff_Click(object sender, EventArgs e)
        {
            this.StartDeviceCall(() => _Dev.SetWriteProtection(false), null);
        }

        private void btChangeAddress_Click(object sender, EventArgs e)
        {
            byte address = (byte)nudAddress.Value;
            this.StartDeviceCall(() => _Dev.ChangeNetAddress(address), (t) => t.pgProperties.Refresh());
        }

        private void btReset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(LanguageData.GetText("Sentences.ResetDevice"),
                                LanguageData.GetText("Common.Reset"),
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.StartDeviceCall(() => _Dev.ResetDevice(), null);
            }
        }

        private void btFirmwareUpdate_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                string ext = _Dev.GetFirmwareUpdateExtensions();
                ofd.Filter = string.Format("{0} ({1})|{1}", LanguageData.GetText("Common.Firmware"), ext);
                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;
                string file = ofd.FileName;
                pbFirmware.Value = 0;
                this.StartDeviceCall(() => _Dev.UpdateFirmware(file, (count, max) =>
                {
                    this.BeginInvokeIfRequired((t) =>
                    {
                        t.pbFirmware.Maximum = max;
                        t.pbFirmware.Value = count;
                    });
                }), null);
            }
        }

        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            flpButtons = new FlowLayoutPanel();
            btRead = new Button();
            btWrite = new Button();
            btWriteProtectionOn = new Button();
            btWriteProtectionOff = new Button();
            btReset = new Button();
            btFirmwareUpdate = new Button();
            flpAddress = new FlowLayoutPanel();
            lblAddress = new Label();
            nudAddress = new NumericUpDown();
            btChangeAddress = new Button();
            pgProperties = new PropertyGrid();
            pbFirmware = new ProgressBar();
            tlpMain.SuspendLayout();
            flpButtons.SuspendLayout();
            flpAddress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudAddress).BeginInit();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(flpButtons, 0, 0);
            tlpMain.Controls.Add(flpAddress, 0, 1);
            tlpMain.Controls.Add(pgProperties, 0, 2);
            tlpMain.Controls.Add(pbFirmware, 0, 3);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 4;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle());
            // 
            // flpButtons
            // 
            flpButtons.AutoSize = true;
            flpButtons.Controls.AddRange(new Control[] { btRead, btWrite, btWriteProtectionOn, btWriteProtectionOff, btReset, btFirmwareUpdate });
            flpButtons.Dock = DockStyle.Fill;
            flpButtons.Name = "flpButtons";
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
            // btWrite
            // 
            btWrite.AutoSize = true;
            btWrite.Name = "btWrite";
            btWrite.Size = new Size(100, 27);
            btWrite.Tag = "Common.Write";
            btWrite.Text = "xWrite";
            btWrite.UseVisualStyleBackColor = true;
            btWrite.Click += new EventHandler(btWrite_Click);
            // 
            // btWriteProtectionOn
            // 
            btWriteProtectionOn.AutoSize = true;
            btWriteProtectionOn.Name = "btWriteProtectionOn";
            btWriteProtectionOn.Size = new Size(100, 27);
            btWriteProtectionOn.Tag = "Common.WriteProtectionOn";
            btWriteProtectionOn.Text = "xWriteProtectionOn";
            btWriteProtectionOn.UseVisualStyleBackColor = true;
            btWriteProtectionOn.Click += new EventHandler(btWriteProtectionOn_Click);
            // 
            // btWriteProtectionOff
            // 
            btWriteProtectionOff.AutoSize = true;
            btWriteProtectionOff.Name = "btWriteProtectionOff";
            btWriteProtectionOff.Size = new Size(100, 27);
            btWriteProtectionOff.Tag = "Common.WriteProtectionOff";
            btWriteProtectionOff.Text = "xWriteProtectionOff";
            btWriteProtectionOff.UseVisualStyleBackColor = true;
            btWriteProtectionOff.Click += new EventHandler(btWriteProtectionOff_Click);
            // 
            // btReset
            // 
            btReset.AutoSize = true;
            btReset.Name = "btReset";
            btReset.Size = new Size(100, 27);
            btReset.Tag = "Common.Reset";
            btReset.Text = "xReset";
            btReset.UseVisualStyleBackColor = true;
            btReset.Click += new EventHandler(btReset_Click);
            // 
            // btFirmwareUpdate
            // 
            btFirmwareUpdate.AutoSize = true;
            btFirmwareUpdate.Name = "btFirmwareUpdate";
            btFirmwareUpdate.Size = new Size(100, 27);
            btFirmwareUpdate.Tag = "Common.FirmwareUpdate";
            btFirmwareUpdate.Text = "xFirmwareUpdate";
            btFirmwareUpdate.UseVisualStyleBackColor = true;
            btFirmwareUpdate.Click += new EventHandler(btFirmwareUpdate_Click);
            // 
            // flpAddress
            // 
            flpAddress.AutoSize = true;
            flpAddress.Controls.AddRange(new Control[] { lblAddress, nudAddress, btChangeAddress });
            flpAddress.Dock = DockStyle.Fill;
            flpAddress.Name = "flpAddress";
            // 
            // lblAddress
            // 
            lblAddress.AutoSize = true;
            lblAddress.Margin = new Padding(3, 8, 3, 0);
            lblAddress.Name = "lblAddress";
            lblAddress.Tag = "Common.ModbusAddress";
            lblAddress.Text = "xModbusAddress";
            // 
            // nudAddress
            // 
            nudAddress.Margin = new Padding(3, 5, 3, 3);
            nudAddress.Maximum = 255;
            nudAddress.Name = "nudAddress";
            nudAddress.Size = new Size(60, 23);
            // 
            // btChangeAddress
            // 
            btChangeAddress.AutoSize = true;
            btChangeAddress.Name = "btChangeAddress";
            btChangeAddress.Size = new Size(100, 27);
            btChangeAddress.Tag = "Common.ChangeAddress";
            btChangeAddress.Text = "xChangeAddress";
            btChangeAddress.UseVisualStyleBackColor = true;
            btChangeAddress.Click += new EventHandler(btChangeAddress_Click);
            // 
            // pgProperties
            // 
            pgProperties.Dock = DockStyle.Fill;
            pgProperties.Name = "pgProperties";
            pgProperties.ToolbarVisible = false;
            // 
            // pbFirmware
            // 
            pbFirmware.Dock = DockStyle.Fill;
            pbFirmware.Name = "pbFirmware";
            pbFirmware.Size = new Size(780, 20);
            // 
            // DeviceControlProperties
            // 
            Controls.Add(tlpMain);
            Font = new Font("Segoe UI", 9F);
            Name = "DeviceControlProperties";
            Size = new Size(786, 568);
            Load += new EventHandler(DeviceControlProperties_Load);
            ((System.ComponentModel.ISupportInitialize)nudAddress).EndInit();
            flpAddress.ResumeLayout(false);
            flpAddress.PerformLayout();
            flpButtons.ResumeLayout(false);
            flpButtons.PerformLayout();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ResumeLayout(false);
        }
    }
}
