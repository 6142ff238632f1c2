namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btRead = new System.Windows.Forms.Button();
            this.btWrite = new System.Windows.Forms.Button();
            this.btWriteProtectionOn = new System.Windows.Forms.Button();
            this.btWriteProtectionOff = new System.Windows.Forms.Button();
            this.btReset = new System.Windows.Forms.Button();
            this.btFirmwareUpdate = new System.Windows.Forms.Button();
            this.flpAddress = new System.Windows.Forms.FlowLayoutPanel();
            this.lblAddress = new System.Windows.Forms.Label();
            this.nudAddress = new System.Windows.Forms.NumericUpDown();
            this.btChangeAddress = new System.Windows.Forms.Button();
            this.pgProperties = new System.Windows.Forms.PropertyGrid();
            this.pbFirmware = new System.Windows.Forms.ProgressBar();
            this.tlpMain.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.flpAddress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.nudAddress).BeginInit();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.flpButtons, 0, 0);
            this.tlpMain.Controls.Add(this.flpAddress, 0, 1);
            this.tlpMain.Controls.Add(this.pgProperties, 0, 2);
            this.tlpMain.Controls.Add(this.pbFirmware, 0, 3);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // flpButtons
            // 
            this.flpButtons.AutoSize = true;
            this.flpButtons.Controls.AddRange(new System.Windows.Forms.Control[] { this.btRead, this.btWrite, this.btWriteProtectionOn, this.btWriteProtectionOff, this.btReset, this.btFirmwareUpdate });
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.Name = "flpButtons";
            // 
            // btRead
            // 
            this.btRead.AutoSize = true;
            this.btRead.Name = "btRead";
            this.btRead.Size = new System.Drawing.Size(100, 27);
            this.btRead.Tag = "Common.Read";
            this.btRead.Text = "xRead";
            this.btRead.UseVisualStyleBackColor = true;
            this.btRead.Click += new System.EventHandler(this.btRead_Click);
            // 
            // btWrite
            // 
            this.btWrite.AutoSize = true;
            this.btWrite.Name = "btWrite";
            this.btWrite.Size = new System.Drawing.Size(100, 27);
            this.btWrite.Tag = "Common.Write";
            this.btWrite.Text = "xWrite";
            this.btWrite.UseVisualStyleBackColor = true;
            this.btWrite.Click += new System.EventHandler(this.btWrite_Click);
            // 
            // btWriteProtectionOn
            // 
            this.btWriteProtectionOn.AutoSize = true;
            this.btWriteProtectionOn.Name = "btWriteProtectionOn";
            this.btWriteProtectionOn.Size = new System.Drawing.Size(100, 27);
            this.btWriteProtectionOn.Tag = "Common.WriteProtectionOn";
            this.btWriteProtectionOn.Text = "xWriteProtectionOn";
            this.btWriteProtectionOn.UseVisualStyleBackColor = true;
            this.btWriteProtectionOn.Click += new System.EventHandler(this.btWriteProtectionOn_Click);
            // 
            // btWriteProtectionOff
            // 
            this.btWriteProtectionOff.AutoSize = true;
            this.btWriteProtectionOff.Name = "btWriteProtectionOff";
            this.btWriteProtectionOff.Size = new System.Drawing.Size(100, 27);
            this.btWriteProtectionOff.Tag = "Common.WriteProtectionOff";
            this.btWriteProtectionOff.Text = "xWriteProtectionOff";
            this.btWriteProtectionOff.UseVisualStyleBackColor = true;
            this.btWriteProtectionOff.Click += new System.EventHandler(this.btWriteProtectionOff_Click);
            // 
            // btReset
            // 
            this.btReset.AutoSize = true;
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(100, 27);
            this.btReset.Tag = "Common.Reset";
            this.btReset.Text = "xReset";
            this.btReset.UseVisualStyleBackColor = true;
            this.btReset.Click += new System.EventHandler(this.btReset_Click);
            // 
            // btFirmwareUpdate
            // 
            this.btFirmwareUpdate.AutoSize = true;
            this.btFirmwareUpdate.Name = "btFirmwareUpdate";
            this.btFirmwareUpdate.Size = new System.Drawing.Size(100, 27);
            this.btFirmwareUpdate.Tag = "Common.FirmwareUpdate";
            this.btFirmwareUpdate.Text = "xFirmwareUpdate";
            this.btFirmwareUpdate.UseVisualStyleBackColor = true;
            this.btFirmwareUpdate.Click += new System.EventHandler(this.btFirmwareUpdate_Click);
            // 
            // flpAddress
            // 
            this.flpAddress.AutoSize = true;
            this.flpAddress.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblAddress, this.nudAddress, this.btChangeAddress });
            this.flpAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpAddress.Name = "flpAddress";
            // 
            // lblAddress
            // 
            this.lblAddress.AutoSize = true;
            this.lblAddress.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Tag = "Common.ModbusAddress";
            this.lblAddress.Text = "xModbusAddress";
            // 
            // nudAddress
            // 
            this.nudAddress.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.nudAddress.Maximum = 255;
            this.nudAddress.Name = "nudAddress";
            this.nudAddress.Size = new System.Drawing.Size(60, 23);
            // 
            // btChangeAddress
            // 
            this.btChangeAddress.AutoSize = true;
            this.btChangeAddress.Name = "btChangeAddress";
            this.btChangeAddress.Size = new System.Drawing.Size(100, 27);
            this.btChangeAddress.Tag = "Common.ChangeAddress";
            this.btChangeAddress.Text = "xChangeAddress";
            this.btChangeAddress.UseVisualStyleBackColor = true;
            this.btChangeAddress.Click += new System.EventHandler(this.btChangeAddress_Click);
            // 
            // pgProperties
            // 
            this.pgProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgProperties.Name = "pgProperties";
            this.pgProperties.ToolbarVisible = false;
            // 
            // pbFirmware
            // 
            this.pbFirmware.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbFirmware.Name = "pbFirmware";
            this.pbFirmware.Size = new System.Drawing.Size(780, 20);
            // 
            // DeviceControlProperties
            // 
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DeviceControlProperties";
            this.Size = new System.Drawing.Size(786, 568);
            this.Load += new System.EventHandler(this.DeviceControlProperties_Load);
            ((System.ComponentModel.ISupportInitialize)this.nudAddress).EndInit();
            this.flpAddress.ResumeLayout(false);
            this.flpAddress.PerformLayout();
            this.flpButtons.ResumeLayout(false);
            this.flpButtons.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        private System.Windows.Forms.Button btRead;
        private System.Windows.Forms.Button btWrite;
        private System.Windows.Forms.Button btWriteProtectionOn;
        private System.Windows.Forms.Button btWriteProtectionOff;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.Button btFirmwareUpdate;
        private System.Windows.Forms.FlowLayoutPanel flpAddress;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.NumericUpDown nudAddress;
        private System.Windows.Forms.Button btChangeAddress;
        private System.Windows.Forms.PropertyGrid pgProperties;
        private System.Windows.Forms.ProgressBar pbFirmware;
    }
}
