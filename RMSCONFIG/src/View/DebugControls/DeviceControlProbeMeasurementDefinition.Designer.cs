namespace RMSCONFIG.View.DebugControls
{
    partial class DeviceControlProbeMeasurementDefinition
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
            this.pgDefinition = new System.Windows.Forms.PropertyGrid();
            this.tlpMain.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.flpButtons, 0, 0);
            this.tlpMain.Controls.Add(this.pgDefinition, 0, 1);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 2;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // flpButtons
            // 
            this.flpButtons.AutoSize = true;
            this.flpButtons.Controls.AddRange(new System.Windows.Forms.Control[] { this.btRead, this.btWrite });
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
            // pgDefinition
            // 
            this.pgDefinition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgDefinition.Name = "pgDefinition";
            this.pgDefinition.ToolbarVisible = false;
            // 
            // DeviceControlProbeMeasurementDefinition
            // 
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DeviceControlProbeMeasurementDefinition";
            this.Size = new System.Drawing.Size(786, 568);
            this.Load += new System.EventHandler(this.DeviceControlProbeMeasurementDefinition_Load);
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
        private System.Windows.Forms.PropertyGrid pgDefinition;
    }
}
