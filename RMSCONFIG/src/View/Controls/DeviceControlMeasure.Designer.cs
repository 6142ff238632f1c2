namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlMeasure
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
            this.tlpMeasure = new System.Windows.Forms.TableLayoutPanel();
            this.flpMeasureItems = new System.Windows.Forms.FlowLayoutPanel();
            this.tlpCharts = new System.Windows.Forms.TableLayoutPanel();
            this.deviceControlMeasureItem1 = new DeviceControlMeasureItem();
            this.tlpMeasure.SuspendLayout();
            this.flpMeasureItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMeasure
            // 
            this.tlpMeasure.ColumnCount = 2;
            this.tlpMeasure.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMeasure.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMeasure.Controls.Add(this.flpMeasureItems, 0, 0);
            this.tlpMeasure.Controls.Add(this.tlpCharts, 1, 0);
            this.tlpMeasure.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMeasure.Location = new System.Drawing.Point(0, 0);
            this.tlpMeasure.Name = "tlpMeasure";
            this.tlpMeasure.RowCount = 1;
            this.tlpMeasure.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMeasure.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMeasure.Size = new System.Drawing.Size(1076, 716);
            this.tlpMeasure.TabIndex = 1;
            // 
            // flpMeasureItems
            // 
            this.flpMeasureItems.AutoSize = true;
            this.flpMeasureItems.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpMeasureItems.Controls.Add(this.deviceControlMeasureItem1);
            this.flpMeasureItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpMeasureItems.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpMeasureItems.Location = new System.Drawing.Point(3, 3);
            this.flpMeasureItems.Name = "flpMeasureItems";
            this.flpMeasureItems.Size = new System.Drawing.Size(218, 710);
            this.flpMeasureItems.TabIndex = 5;
            // 
            // tlpCharts
            // 
            this.tlpCharts.ColumnCount = 1;
            this.tlpCharts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCharts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCharts.Location = new System.Drawing.Point(227, 3);
            this.tlpCharts.Name = "tlpCharts";
            this.tlpCharts.RowCount = 1;
            this.tlpCharts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCharts.Size = new System.Drawing.Size(846, 710);
            this.tlpCharts.TabIndex = 3;
            // 
            // deviceControlMeasureItem1
            // 
            this.deviceControlMeasureItem1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.deviceControlMeasureItem1.ItemSelected = false;
            this.deviceControlMeasureItem1.Location = new System.Drawing.Point(3, 3);
            this.deviceControlMeasureItem1.Name = "deviceControlMeasureItem1";
            this.deviceControlMeasureItem1.Padding = new System.Windows.Forms.Padding(6);
            this.deviceControlMeasureItem1.Size = new System.Drawing.Size(212, 88);
            this.deviceControlMeasureItem1.TabIndex = 0;
            // 
            // DeviceControlMeasure
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMeasure);
            this.Name = "DeviceControlMeasure";
            this.Size = new System.Drawing.Size(1076, 716);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Load += new System.EventHandler(this.DeviceControlMeasure_Load);
            this.tlpMeasure.ResumeLayout(false);
            this.tlpMeasure.PerformLayout();
            this.flpMeasureItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMeasure;
        private DeviceControlMeasureItem deviceControlMeasureItem1;
        private System.Windows.Forms.FlowLayoutPanel flpMeasureItems;
        private System.Windows.Forms.TableLayoutPanel tlpCharts;
    }
}
