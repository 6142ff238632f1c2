namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlMeasureTypeChart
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
            this.lbl = new System.Windows.Forms.Label();
            this.zgc = new ZedGraph.ZedGraphControl();
            this.SuspendLayout();
            // 
            // lbl
            // 
            this.lbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(400, 20);
            this.lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // zgc
            // 
            this.zgc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zgc.Name = "zgc";
            this.zgc.Size = new System.Drawing.Size(400, 180);
            // 
            // DeviceControlMeasureTypeChart
            // 
            this.Controls.Add(this.zgc);
            this.Controls.Add(this.lbl);
            this.Name = "DeviceControlMeasureTypeChart";
            this.Size = new System.Drawing.Size(400, 200);
            this.ResumeLayout(false);
        }

        #endregion

        public System.Windows.Forms.Label lbl;
        public ZedGraph.ZedGraphControl zgc;
    }
}
