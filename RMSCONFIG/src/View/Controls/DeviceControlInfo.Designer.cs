namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlInfo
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
            this.lvInfo = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.btReadEvents = new System.Windows.Forms.Button();
            this.lvEvents = new System.Windows.Forms.ListView();
            this.chTimestamp = new System.Windows.Forms.ColumnHeader();
            this.chEvent = new System.Windows.Forms.ColumnHeader();
            this.chDescription = new System.Windows.Forms.ColumnHeader();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.lvInfo, 0, 0);
            this.tlpMain.Controls.Add(this.btReadEvents, 0, 1);
            this.tlpMain.Controls.Add(this.lvEvents, 0, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            // 
            // lvInfo
            // 
            this.lvInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chName, this.chValue });
            this.lvInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvInfo.FullRowSelect = true;
            this.lvInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvInfo.Name = "lvInfo";
            this.lvInfo.View = System.Windows.Forms.View.Details;
            this.chName.Width = 220;
            this.chValue.Width = 300;
            // 
            // btReadEvents
            // 
            this.btReadEvents.AutoSize = true;
            this.btReadEvents.Name = "btReadEvents";
            this.btReadEvents.Size = new System.Drawing.Size(130, 27);
            this.btReadEvents.Tag = "Common.ReadEvents";
            this.btReadEvents.Text = "xReadEvents";
            this.btReadEvents.UseVisualStyleBackColor = true;
            this.btReadEvents.Click += new System.EventHandler(this.btReadEvents_Click);
            // 
            // lvEvents
            // 
            this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chTimestamp, this.chEvent, this.chDescription });
            this.lvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvEvents.FullRowSelect = true;
            this.lvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEvents.Name = "lvEvents";
            this.lvEvents.View = System.Windows.Forms.View.Details;
            this.chTimestamp.Width = 150;
            this.chEvent.Width = 220;
            this.chDescription.Width = 300;
            // 
            // DeviceControlInfo
            // 
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DeviceControlInfo";
            this.Size = new System.Drawing.Size(786, 568);
            this.Load += new System.EventHandler(this.DeviceControlInfo_Load);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.ListView lvInfo;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.ColumnHeader chValue;
        private System.Windows.Forms.Button btReadEvents;
        private System.Windows.Forms.ListView lvEvents;
        private System.Windows.Forms.ColumnHeader chTimestamp;
        private System.Windows.Forms.ColumnHeader chEvent;
        private System.Windows.Forms.ColumnHeader chDescription;
    }
}
