namespace RMSCONFIG.View.Controls
{
	public partial class DeviceControlRSSI : global::System.Windows.Forms.UserControl
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			this.zgc = new global::ZedGraph.ZedGraphControl();
			this.lbl = new global::System.Windows.Forms.Label();
			this.tbShowTime = new global::System.Windows.Forms.TrackBar();
			this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
			this.lblShowTime = new global::System.Windows.Forms.Label();
			this.lblShowTimeTitle = new global::System.Windows.Forms.Label();
			((global::System.ComponentModel.ISupportInitialize)this.tbShowTime).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			base.SuspendLayout();
			this.zgc.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.zgc.Location = new global::System.Drawing.Point(0, 27);
			this.zgc.Name = "zgc";
			this.zgc.ScrollGrace = 0.0;
			this.zgc.ScrollMaxX = 0.0;
			this.zgc.ScrollMaxY = 0.0;
			this.zgc.ScrollMaxY2 = 0.0;
			this.zgc.ScrollMinX = 0.0;
			this.zgc.ScrollMinY = 0.0;
			this.zgc.ScrollMinY2 = 0.0;
			this.zgc.Size = new global::System.Drawing.Size(707, 490);
			this.zgc.TabIndex = 3;
			this.lbl.BackColor = global::System.Drawing.SystemColors.ControlDarkDark;
			this.lbl.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.lbl.Font = new global::System.Drawing.Font("Segoe UI", 14f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lbl.ForeColor = global::System.Drawing.Color.White;
			this.lbl.Location = new global::System.Drawing.Point(0, 0);
			this.lbl.Name = "lbl";
			this.lbl.Size = new global::System.Drawing.Size(707, 27);
			this.lbl.TabIndex = 2;
			this.lbl.Tag = "Common.RSSI";
			this.lbl.Text = "xRSSI";
			this.lbl.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			this.tbShowTime.AutoSize = false;
			this.tbShowTime.LargeChange = 1;
			this.tbShowTime.Location = new global::System.Drawing.Point(308, 3);
			this.tbShowTime.Maximum = 4;
			this.tbShowTime.Name = "tbShowTime";
			this.tbShowTime.Size = new global::System.Drawing.Size(94, 20);
			this.tbShowTime.TabIndex = 4;
			this.tbShowTime.Value = 4;
			this.tbShowTime.Scroll += new global::System.EventHandler(this.tbShowTime_Scroll);
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 5;
			this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50f));
			this.tableLayoutPanel1.Controls.Add(this.tbShowTime, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblShowTime, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblShowTimeTitle, 1, 0);
			this.tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 517);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new global::System.Drawing.Size(707, 26);
			this.tableLayoutPanel1.TabIndex = 5;
			this.lblShowTime.Anchor = (global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
			this.lblShowTime.AutoSize = true;
			this.lblShowTime.Location = new global::System.Drawing.Point(408, 6);
			this.lblShowTime.Name = "lblShowTime";
			this.lblShowTime.Size = new global::System.Drawing.Size(34, 13);
			this.lblShowTime.TabIndex = 5;
			this.lblShowTime.Text = "[xmin]";
			this.lblShowTimeTitle.Anchor = (global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
			this.lblShowTimeTitle.AutoSize = true;
			this.lblShowTimeTitle.Location = new global::System.Drawing.Point(265, 6);
			this.lblShowTimeTitle.Name = "lblShowTimeTitle";
			this.lblShowTimeTitle.Size = new global::System.Drawing.Size(37, 13);
			this.lblShowTimeTitle.TabIndex = 5;
			this.lblShowTimeTitle.Tag = "Common.Span";
			this.lblShowTimeTitle.Text = "xSpan";
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.zgc);
			base.Controls.Add(this.tableLayoutPanel1);
			base.Controls.Add(this.lbl);
			base.Name = "DeviceControlRSSI";
			base.Size = new global::System.Drawing.Size(707, 543);
			base.Load += new global::System.EventHandler(this.DeviceControlRSSI_Load);
			((global::System.ComponentModel.ISupportInitialize)this.tbShowTime).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private global::System.ComponentModel.IContainer components;

		internal global::ZedGraph.ZedGraphControl zgc;

		internal global::System.Windows.Forms.Label lbl;

		private global::System.Windows.Forms.TrackBar tbShowTime;

		private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		private global::System.Windows.Forms.Label lblShowTime;

		private global::System.Windows.Forms.Label lblShowTimeTitle;
	}
}
