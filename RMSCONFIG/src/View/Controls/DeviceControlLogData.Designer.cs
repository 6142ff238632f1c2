namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlLogData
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
            this.flpRange = new System.Windows.Forms.FlowLayoutPanel();
            this.lblFrom = new System.Windows.Forms.Label();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.lblTo = new System.Windows.Forms.Label();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btDownload = new System.Windows.Forms.Button();
            this.btAbort = new System.Windows.Forms.Button();
            this.btDelete = new System.Windows.Forms.Button();
            this.pbDownload = new System.Windows.Forms.ProgressBar();
            this.tlpMain.SuspendLayout();
            this.flpRange.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.flpRange, 0, 0);
            this.tlpMain.Controls.Add(this.flpButtons, 0, 1);
            this.tlpMain.Controls.Add(this.pbDownload, 0, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // flpRange
            // 
            this.flpRange.AutoSize = true;
            this.flpRange.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblFrom, this.dtpFrom, this.lblTo, this.dtpTo });
            this.flpRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpRange.Name = "flpRange";
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Tag = "Common.From";
            this.lblFrom.Text = "xFrom";
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Margin = new System.Windows.Forms.Padding(3, 5, 12, 3);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(170, 23);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblTo.Name = "lblTo";
            this.lblTo.Tag = "Common.To";
            this.lblTo.Text = "xTo";
            // 
            // dtpTo
            // 
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(170, 23);
            // 
            // flpButtons
            // 
            this.flpButtons.AutoSize = true;
            this.flpButtons.Controls.AddRange(new System.Windows.Forms.Control[] { this.btDownload, this.btAbort, this.btDelete });
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.Name = "flpButtons";
            // 
            // btDownload
            // 
            this.btDownload.AutoSize = true;
            this.btDownload.Name = "btDownload";
            this.btDownload.Size = new System.Drawing.Size(100, 27);
            this.btDownload.Tag = "Common.Download";
            this.btDownload.Text = "xDownload";
            this.btDownload.UseVisualStyleBackColor = true;
            this.btDownload.Click += new System.EventHandler(this.btDownload_Click);
            // 
            // btAbort
            // 
            this.btAbort.AutoSize = true;
            this.btAbort.Enabled = false;
            this.btAbort.Name = "btAbort";
            this.btAbort.Size = new System.Drawing.Size(100, 27);
            this.btAbort.Tag = "Common.Abort";
            this.btAbort.Text = "xAbort";
            this.btAbort.UseVisualStyleBackColor = true;
            this.btAbort.Click += new System.EventHandler(this.btAbort_Click);
            // 
            // btDelete
            // 
            this.btDelete.AutoSize = true;
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(100, 27);
            this.btDelete.Tag = "Common.DeleteLogData";
            this.btDelete.Text = "xDeleteLogData";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // pbDownload
            // 
            this.pbDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbDownload.Name = "pbDownload";
            this.pbDownload.Size = new System.Drawing.Size(780, 20);
            // 
            // DeviceControlLogData
            // 
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DeviceControlLogData";
            this.Size = new System.Drawing.Size(786, 568);
            this.Load += new System.EventHandler(this.DeviceControlLogData_Load);
            this.flpButtons.ResumeLayout(false);
            this.flpButtons.PerformLayout();
            this.flpRange.ResumeLayout(false);
            this.flpRange.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.FlowLayoutPanel flpRange;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        private System.Windows.Forms.Button btDownload;
        private System.Windows.Forms.Button btAbort;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.ProgressBar pbDownload;
    }
}
