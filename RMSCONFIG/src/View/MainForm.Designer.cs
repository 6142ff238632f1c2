namespace RMSCONFIG.View
{
    partial class MainForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.msMainForm = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xLocalDevicesUSBRS232ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xNetworkDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xWirelessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.xManualNetworkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.xRemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fWUpdateRecoverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xHelpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.xAboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tcMainDevices = new System.Windows.Forms.TabControl();
            this.pbRMS = new System.Windows.Forms.PictureBox();
            this.msMainForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRMS)).BeginInit();
            this.SuspendLayout();
            // 
            // msMainForm
            // 
            this.msMainForm.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.msMainForm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.xHelpToolStripMenuItem});
            this.msMainForm.Location = new System.Drawing.Point(0, 0);
            this.msMainForm.Name = "msMainForm";
            this.msMainForm.Padding = new System.Windows.Forms.Padding(7, 3, 0, 3);
            this.msMainForm.Size = new System.Drawing.Size(1008, 30);
            this.msMainForm.TabIndex = 3;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.fileToolStripMenuItem.Tag = "Common.File";
            this.fileToolStripMenuItem.Text = "xFile";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(135, 26);
            this.openToolStripMenuItem.Tag = "Common.Open";
            this.openToolStripMenuItem.Text = "xOpen";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(132, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(135, 26);
            this.exitToolStripMenuItem.Tag = "Common.Exit";
            this.exitToolStripMenuItem.Text = "xExit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // deviceToolStripMenuItem
            // 
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchToolStripMenuItem,
            this.toolStripMenuItem2,
            this.xRemoveToolStripMenuItem});
            this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
            this.deviceToolStripMenuItem.Size = new System.Drawing.Size(75, 24);
            this.deviceToolStripMenuItem.Tag = "Common.Device";
            this.deviceToolStripMenuItem.Text = "xDevice";
            this.deviceToolStripMenuItem.DropDownOpening += new System.EventHandler(this.deviceToolStripMenuItem_DropDownOpening);
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xLocalDevicesUSBRS232ToolStripMenuItem,
            this.xNetworkDevicesToolStripMenuItem,
            this.xWirelessToolStripMenuItem,
            this.toolStripMenuItem4,
            this.xManualNetworkToolStripMenuItem});
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(153, 26);
            this.searchToolStripMenuItem.Tag = "Common.Search";
            this.searchToolStripMenuItem.Text = "xSearch";
            this.searchToolStripMenuItem.DropDownOpening += new System.EventHandler(this.searchToolStripMenuItem_DropDownOpening);
            // 
            // xLocalDevicesUSBRS232ToolStripMenuItem
            // 
            this.xLocalDevicesUSBRS232ToolStripMenuItem.Name = "xLocalDevicesUSBRS232ToolStripMenuItem";
            this.xLocalDevicesUSBRS232ToolStripMenuItem.Size = new System.Drawing.Size(275, 26);
            this.xLocalDevicesUSBRS232ToolStripMenuItem.Tag = "Common.LocalDevices";
            this.xLocalDevicesUSBRS232ToolStripMenuItem.Text = "xLocal devices (USB/RS232)";
            this.xLocalDevicesUSBRS232ToolStripMenuItem.Click += new System.EventHandler(this.xLocalDevicesUSBRS232ToolStripMenuItem_Click);
            // 
            // xNetworkDevicesToolStripMenuItem
            // 
            this.xNetworkDevicesToolStripMenuItem.Name = "xNetworkDevicesToolStripMenuItem";
            this.xNetworkDevicesToolStripMenuItem.Size = new System.Drawing.Size(275, 26);
            this.xNetworkDevicesToolStripMenuItem.Tag = "Common.NetworkDevices";
            this.xNetworkDevicesToolStripMenuItem.Text = "xNetwork devices";
            this.xNetworkDevicesToolStripMenuItem.Click += new System.EventHandler(this.xNetworkDevicesToolStripMenuItem_Click);
            // 
            // xWirelessToolStripMenuItem
            // 
            this.xWirelessToolStripMenuItem.Name = "xWirelessToolStripMenuItem";
            this.xWirelessToolStripMenuItem.Size = new System.Drawing.Size(275, 26);
            this.xWirelessToolStripMenuItem.Tag = "Common.RfDevices";
            this.xWirelessToolStripMenuItem.Text = "xWireless";
            this.xWirelessToolStripMenuItem.Click += new System.EventHandler(this.xWirelessToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(272, 6);
            // 
            // xManualNetworkToolStripMenuItem
            // 
            this.xManualNetworkToolStripMenuItem.Name = "xManualNetworkToolStripMenuItem";
            this.xManualNetworkToolStripMenuItem.Size = new System.Drawing.Size(275, 26);
            this.xManualNetworkToolStripMenuItem.Tag = "Common.ManualNetworkDevices";
            this.xManualNetworkToolStripMenuItem.Text = "xManual Network";
            this.xManualNetworkToolStripMenuItem.Click += new System.EventHandler(this.xManualNetworkToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(150, 6);
            // 
            // xRemoveToolStripMenuItem
            // 
            this.xRemoveToolStripMenuItem.Name = "xRemoveToolStripMenuItem";
            this.xRemoveToolStripMenuItem.Size = new System.Drawing.Size(153, 26);
            this.xRemoveToolStripMenuItem.Tag = "Common.Remove";
            this.xRemoveToolStripMenuItem.Text = "xRemove";
            this.xRemoveToolStripMenuItem.Click += new System.EventHandler(this.xRemoveToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.fWUpdateRecoverToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(83, 24);
            this.settingsToolStripMenuItem.Tag = "Common.Settings";
            this.settingsToolStripMenuItem.Text = "xSettings";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.optionsToolStripMenuItem.Tag = "Common.Options";
            this.optionsToolStripMenuItem.Text = "xOptions";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // fWUpdateRecoverToolStripMenuItem
            // 
            this.fWUpdateRecoverToolStripMenuItem.Name = "fWUpdateRecoverToolStripMenuItem";
            this.fWUpdateRecoverToolStripMenuItem.Size = new System.Drawing.Size(224, 26);
            this.fWUpdateRecoverToolStripMenuItem.Text = "FW Update Recover";
            this.fWUpdateRecoverToolStripMenuItem.Click += new System.EventHandler(this.fWUpdateRecoverToolStripMenuItem_Click);
            // 
            // xHelpToolStripMenuItem
            // 
            this.xHelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xHelpToolStripMenuItem1,
            this.toolStripMenuItem3,
            this.xAboutToolStripMenuItem});
            this.xHelpToolStripMenuItem.Name = "xHelpToolStripMenuItem";
            this.xHelpToolStripMenuItem.Size = new System.Drawing.Size(62, 24);
            this.xHelpToolStripMenuItem.Tag = "Common.Help";
            this.xHelpToolStripMenuItem.Text = "xHelp";
            // 
            // xHelpToolStripMenuItem1
            // 
            this.xHelpToolStripMenuItem1.Name = "xHelpToolStripMenuItem1";
            this.xHelpToolStripMenuItem1.Size = new System.Drawing.Size(140, 26);
            this.xHelpToolStripMenuItem1.Tag = "Common.Contents";
            this.xHelpToolStripMenuItem1.Text = "xHelp";
            this.xHelpToolStripMenuItem1.Visible = false;
            this.xHelpToolStripMenuItem1.Click += new System.EventHandler(this.xHelpToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(137, 6);
            this.toolStripMenuItem3.Visible = false;
            // 
            // xAboutToolStripMenuItem
            // 
            this.xAboutToolStripMenuItem.Name = "xAboutToolStripMenuItem";
            this.xAboutToolStripMenuItem.Size = new System.Drawing.Size(140, 26);
            this.xAboutToolStripMenuItem.Tag = "Common.AboutRMS-CONFIG";
            this.xAboutToolStripMenuItem.Text = "xAbout";
            this.xAboutToolStripMenuItem.Click += new System.EventHandler(this.xAboutToolStripMenuItem_Click);
            // 
            // tcMainDevices
            // 
            this.tcMainDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMainDevices.Location = new System.Drawing.Point(0, 30);
            this.tcMainDevices.Margin = new System.Windows.Forms.Padding(2, 4, 2, 4);
            this.tcMainDevices.Name = "tcMainDevices";
            this.tcMainDevices.SelectedIndex = 0;
            this.tcMainDevices.Size = new System.Drawing.Size(1008, 699);
            this.tcMainDevices.TabIndex = 4;
            // 
            // pbRMS
            // 
            this.pbRMS.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbRMS.BackgroundImage = global::RMSCONFIG.Properties.Resources.RMS_illustration_Quer;
            this.pbRMS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbRMS.Location = new System.Drawing.Point(217, 154);
            this.pbRMS.Name = "pbRMS";
            this.pbRMS.Size = new System.Drawing.Size(575, 420);
            this.pbRMS.TabIndex = 5;
            this.pbRMS.TabStop = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.pbRMS);
            this.Controls.Add(this.tcMainDevices);
            this.Controls.Add(this.msMainForm);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 4, 2, 4);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "MainForm";
            this.Tag = "Common.AppName";
            this.Text = "xSW22";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.msMainForm.ResumeLayout(false);
            this.msMainForm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRMS)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip msMainForm;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xLocalDevicesUSBRS232ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xNetworkDevicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem xRemoveToolStripMenuItem;
        private System.Windows.Forms.TabControl tcMainDevices;
        private System.Windows.Forms.ToolStripMenuItem xHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xHelpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem xAboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem xManualNetworkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xWirelessToolStripMenuItem;
        private System.Windows.Forms.PictureBox pbRMS;
        private System.Windows.Forms.ToolStripMenuItem fWUpdateRecoverToolStripMenuItem;
    }
}
