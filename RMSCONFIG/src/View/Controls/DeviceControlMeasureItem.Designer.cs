namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlMeasureItem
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
            this.pnlColor = new System.Windows.Forms.Panel();
            this.lblType = new System.Windows.Forms.Label();
            this.lblValue = new System.Windows.Forms.Label();
            this.btSwitch = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlColor
            // 
            this.pnlColor.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlColor.Name = "pnlColor";
            this.pnlColor.Size = new System.Drawing.Size(8, 76);
            this.pnlColor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Child_MouseClick);
            // 
            // lblType
            // 
            this.lblType.AutoEllipsis = true;
            this.lblType.Location = new System.Drawing.Point(14, 4);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(150, 18);
            this.lblType.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Child_MouseClick);
            // 
            // lblValue
            // 
            this.lblValue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.lblValue.Location = new System.Drawing.Point(14, 22);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(150, 28);
            this.lblValue.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Child_MouseClick);
            // 
            // btSwitch
            // 
            this.btSwitch.Location = new System.Drawing.Point(14, 48);
            this.btSwitch.Name = "btSwitch";
            this.btSwitch.Size = new System.Drawing.Size(110, 26);
            this.btSwitch.Visible = false;
            this.btSwitch.UseVisualStyleBackColor = true;
            this.btSwitch.Click += new System.EventHandler(this.btSwitch_Click);
            // 
            // DeviceControlMeasureItem
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btSwitch);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.pnlColor);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DeviceControlMeasureItem";
            this.Size = new System.Drawing.Size(170, 80);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlColor;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.Button btSwitch;
    }
}
