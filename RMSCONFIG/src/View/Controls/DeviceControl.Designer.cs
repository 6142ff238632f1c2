namespace RMSCONFIG.View.Controls
{
    partial class DeviceControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpWebInterface = new System.Windows.Forms.TabPage();
            this.dcWebInterface = new RMSCONFIG.View.Controls.DeviceControlWebInterface();
            this.tpInfo = new System.Windows.Forms.TabPage();
            this.dcInfo = new RMSCONFIG.View.Controls.DeviceControlInfo();
            this.tpMeasure = new System.Windows.Forms.TabPage();
            this.dcMeasure = new RMSCONFIG.View.Controls.DeviceControlMeasure();
            this.tpSettings = new System.Windows.Forms.TabPage();
            this.dcProperties = new RMSCONFIG.View.Controls.DeviceControlProperties();
            this.tpLogData = new System.Windows.Forms.TabPage();
            this.dcLogData = new RMSCONFIG.View.Controls.DeviceControlLogData();
            this.tpAdjust = new System.Windows.Forms.TabPage();
            this.dcAdjust = new RMSCONFIG.View.Controls.DeviceControlAdjust();
            this.tpRSSI = new System.Windows.Forms.TabPage();
            this.dcRSSI = new RMSCONFIG.View.Controls.DeviceControlRSSI();
            this.tpMeasDef = new System.Windows.Forms.TabPage();
            this.dcMeasDef = new RMSCONFIG.View.DebugControls.DeviceControlProbeMeasurementDefinition();
            this.tpSAGDevices = new System.Windows.Forms.TabPage();
            this.dcSagDevices = new RMSCONFIG.View.Controls.SAG.SAGControlDevices();
            this.tcMain.SuspendLayout();
            this.tpWebInterface.SuspendLayout();
            this.tpInfo.SuspendLayout();
            this.tpMeasure.SuspendLayout();
            this.tpSettings.SuspendLayout();
            this.tpLogData.SuspendLayout();
            this.tpAdjust.SuspendLayout();
            this.tpRSSI.SuspendLayout();
            this.tpMeasDef.SuspendLayout();
            this.tpSAGDevices.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpWebInterface);
            this.tcMain.Controls.Add(this.tpInfo);
            this.tcMain.Controls.Add(this.tpMeasure);
            this.tcMain.Controls.Add(this.tpSettings);
            this.tcMain.Controls.Add(this.tpLogData);
            this.tcMain.Controls.Add(this.tpAdjust);
            this.tcMain.Controls.Add(this.tpRSSI);
            this.tcMain.Controls.Add(this.tpMeasDef);
            this.tcMain.Controls.Add(this.tpSAGDevices);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Multiline = true;
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(800, 600);
            this.tcMain.TabIndex = 2;
            this.tcMain.Tag = "";
            // 
            // tpWebInterface
            // 
            this.tpWebInterface.Controls.Add(this.dcWebInterface);
            this.tpWebInterface.Location = new System.Drawing.Point(4, 22);
            this.tpWebInterface.Name = "tpWebInterface";
            this.tpWebInterface.Padding = new System.Windows.Forms.Padding(3);
            this.tpWebInterface.Size = new System.Drawing.Size(792, 574);
            this.tpWebInterface.TabIndex = 7;
            this.tpWebInterface.Tag = "Common.WebInterface";
            this.tpWebInterface.Text = "xWebInterface";
            this.tpWebInterface.UseVisualStyleBackColor = true;
            // 
            // dcWebInterface
            // 
            this.dcWebInterface.BackColor = System.Drawing.Color.White;
            this.dcWebInterface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcWebInterface.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcWebInterface.Location = new System.Drawing.Point(3, 3);
            this.dcWebInterface.Name = "dcWebInterface";
            this.dcWebInterface.Size = new System.Drawing.Size(786, 568);
            this.dcWebInterface.TabIndex = 0;
            // 
            // tpInfo
            // 
            this.tpInfo.Controls.Add(this.dcInfo);
            this.tpInfo.Location = new System.Drawing.Point(4, 22);
            this.tpInfo.Name = "tpInfo";
            this.tpInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tpInfo.Size = new System.Drawing.Size(792, 574);
            this.tpInfo.TabIndex = 4;
            this.tpInfo.Tag = "Common.Info";
            this.tpInfo.Text = "xInfo";
            this.tpInfo.UseVisualStyleBackColor = true;
            // 
            // dcInfo
            // 
            this.dcInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcInfo.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcInfo.Location = new System.Drawing.Point(3, 3);
            this.dcInfo.Name = "dcInfo";
            this.dcInfo.Size = new System.Drawing.Size(786, 568);
            this.dcInfo.TabIndex = 0;
            // 
            // tpMeasure
            // 
            this.tpMeasure.Controls.Add(this.dcMeasure);
            this.tpMeasure.Location = new System.Drawing.Point(4, 22);
            this.tpMeasure.Name = "tpMeasure";
            this.tpMeasure.Padding = new System.Windows.Forms.Padding(3);
            this.tpMeasure.Size = new System.Drawing.Size(792, 574);
            this.tpMeasure.TabIndex = 0;
            this.tpMeasure.Tag = "Common.Measurement";
            this.tpMeasure.Text = "xMeasure";
            this.tpMeasure.UseVisualStyleBackColor = true;
            // 
            // dcMeasure
            // 
            this.dcMeasure.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcMeasure.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcMeasure.Location = new System.Drawing.Point(3, 3);
            this.dcMeasure.Name = "dcMeasure";
            this.dcMeasure.Size = new System.Drawing.Size(786, 568);
            this.dcMeasure.TabIndex = 0;
            // 
            // tpSettings
            // 
            this.tpSettings.Controls.Add(this.dcProperties);
            this.tpSettings.Location = new System.Drawing.Point(4, 22);
            this.tpSettings.Name = "tpSettings";
            this.tpSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tpSettings.Size = new System.Drawing.Size(792, 574);
            this.tpSettings.TabIndex = 1;
            this.tpSettings.Tag = "Common.Settings";
            this.tpSettings.Text = "xSettings";
            this.tpSettings.UseVisualStyleBackColor = true;
            // 
            // dcProperties
            // 
            this.dcProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcProperties.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcProperties.Location = new System.Drawing.Point(3, 3);
            this.dcProperties.Name = "dcProperties";
            this.dcProperties.Size = new System.Drawing.Size(786, 568);
            this.dcProperties.TabIndex = 0;
            // 
            // tpLogData
            // 
            this.tpLogData.Controls.Add(this.dcLogData);
            this.tpLogData.Location = new System.Drawing.Point(4, 22);
            this.tpLogData.Name = "tpLogData";
            this.tpLogData.Padding = new System.Windows.Forms.Padding(3);
            this.tpLogData.Size = new System.Drawing.Size(792, 574);
            this.tpLogData.TabIndex = 2;
            this.tpLogData.Tag = "Common.LogData";
            this.tpLogData.Text = "xLogdata";
            this.tpLogData.UseVisualStyleBackColor = true;
            // 
            // dcLogData
            // 
            this.dcLogData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcLogData.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcLogData.Location = new System.Drawing.Point(3, 3);
            this.dcLogData.Name = "dcLogData";
            this.dcLogData.Size = new System.Drawing.Size(786, 568);
            this.dcLogData.TabIndex = 0;
            // 
            // tpAdjust
            // 
            this.tpAdjust.Controls.Add(this.dcAdjust);
            this.tpAdjust.Location = new System.Drawing.Point(4, 22);
            this.tpAdjust.Name = "tpAdjust";
            this.tpAdjust.Padding = new System.Windows.Forms.Padding(3);
            this.tpAdjust.Size = new System.Drawing.Size(792, 574);
            this.tpAdjust.TabIndex = 3;
            this.tpAdjust.Tag = "Common.Adjust";
            this.tpAdjust.Text = "xAdjust";
            this.tpAdjust.UseVisualStyleBackColor = true;
            // 
            // dcAdjust
            // 
            this.dcAdjust.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcAdjust.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcAdjust.Location = new System.Drawing.Point(3, 3);
            this.dcAdjust.Name = "dcAdjust";
            this.dcAdjust.Size = new System.Drawing.Size(786, 568);
            this.dcAdjust.TabIndex = 0;
            // 
            // tpRSSI
            // 
            this.tpRSSI.Controls.Add(this.dcRSSI);
            this.tpRSSI.Location = new System.Drawing.Point(4, 22);
            this.tpRSSI.Name = "tpRSSI";
            this.tpRSSI.Padding = new System.Windows.Forms.Padding(3);
            this.tpRSSI.Size = new System.Drawing.Size(792, 574);
            this.tpRSSI.TabIndex = 5;
            this.tpRSSI.Tag = "Common.RSSI";
            this.tpRSSI.Text = "xRSSI";
            this.tpRSSI.UseVisualStyleBackColor = true;
            // 
            // dcRSSI
            // 
            this.dcRSSI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcRSSI.Location = new System.Drawing.Point(3, 3);
            this.dcRSSI.Name = "dcRSSI";
            this.dcRSSI.Size = new System.Drawing.Size(786, 568);
            this.dcRSSI.TabIndex = 0;
            // 
            // tpMeasDef
            // 
            this.tpMeasDef.Controls.Add(this.dcMeasDef);
            this.tpMeasDef.Location = new System.Drawing.Point(4, 22);
            this.tpMeasDef.Name = "tpMeasDef";
            this.tpMeasDef.Padding = new System.Windows.Forms.Padding(3);
            this.tpMeasDef.Size = new System.Drawing.Size(792, 574);
            this.tpMeasDef.TabIndex = 6;
            this.tpMeasDef.Text = "xMeasurement definition";
            this.tpMeasDef.UseVisualStyleBackColor = true;
            // 
            // dcMeasDef
            // 
            this.dcMeasDef.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcMeasDef.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcMeasDef.Location = new System.Drawing.Point(3, 3);
            this.dcMeasDef.Name = "dcMeasDef";
            this.dcMeasDef.Size = new System.Drawing.Size(786, 568);
            this.dcMeasDef.TabIndex = 0;
            // 
            // tpSAGDevices
            // 
            this.tpSAGDevices.Controls.Add(this.dcSagDevices);
            this.tpSAGDevices.Location = new System.Drawing.Point(4, 22);
            this.tpSAGDevices.Name = "tpSAGDevices";
            this.tpSAGDevices.Padding = new System.Windows.Forms.Padding(3);
            this.tpSAGDevices.Size = new System.Drawing.Size(792, 574);
            this.tpSAGDevices.TabIndex = 8;
            this.tpSAGDevices.Tag = "Common.Devices";
            this.tpSAGDevices.Text = "xSAGDevices";
            this.tpSAGDevices.UseVisualStyleBackColor = true;
            // 
            // dcSagDevices
            // 
            this.dcSagDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dcSagDevices.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.dcSagDevices.Location = new System.Drawing.Point(3, 3);
            this.dcSagDevices.Name = "dcSagDevices";
            this.dcSagDevices.Size = new System.Drawing.Size(786, 568);
            this.dcSagDevices.TabIndex = 1;
            // 
            // DeviceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Name = "DeviceControl";
            this.Size = new System.Drawing.Size(800, 600);
            this.Load += new System.EventHandler(this.DeviceControl_Load);
            this.tcMain.ResumeLayout(false);
            this.tpWebInterface.ResumeLayout(false);
            this.tpInfo.ResumeLayout(false);
            this.tpMeasure.ResumeLayout(false);
            this.tpSettings.ResumeLayout(false);
            this.tpLogData.ResumeLayout(false);
            this.tpAdjust.ResumeLayout(false);
            this.tpRSSI.ResumeLayout(false);
            this.tpMeasDef.ResumeLayout(false);
            this.tpSAGDevices.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpMeasure;
        private System.Windows.Forms.TabPage tpSettings;
        private System.Windows.Forms.TabPage tpLogData;
        private System.Windows.Forms.TabPage tpAdjust;
        private DeviceControlMeasure dcMeasure;
        private System.Windows.Forms.TabPage tpInfo;
        private DeviceControlInfo dcInfo;
        private DeviceControlProperties dcProperties;
        private DeviceControlAdjust dcAdjust;
        private DeviceControlLogData dcLogData;
        private System.Windows.Forms.TabPage tpRSSI;
        private DeviceControlRSSI dcRSSI;
        private System.Windows.Forms.TabPage tpMeasDef;
        private DebugControls.DeviceControlProbeMeasurementDefinition dcMeasDef;
        private System.Windows.Forms.TabPage tpWebInterface;
        private DeviceControlWebInterface dcWebInterface;
        private System.Windows.Forms.TabPage tpSAGDevices;
        private SAG.SAGControlDevices dcSagDevices;
    }
}
