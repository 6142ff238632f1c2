namespace RMSCONFIG.View.Controls
{
    partial class DeviceControlAdjust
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
            this.flpSelect = new System.Windows.Forms.FlowLayoutPanel();
            this.lblType = new System.Windows.Forms.Label();
            this.cbType = new System.Windows.Forms.ComboBox();
            this.lblProbe = new System.Windows.Forms.Label();
            this.cbProbe = new System.Windows.Forms.ComboBox();
            this.btRead = new System.Windows.Forms.Button();
            this.lblAdjustState = new System.Windows.Forms.Label();
            this.dgvPoints = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTimestamp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAcquired = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flpAcquire = new System.Windows.Forms.FlowLayoutPanel();
            this.lblReference = new System.Windows.Forms.Label();
            this.tbReference = new System.Windows.Forms.TextBox();
            this.cbWithDeviceValue = new System.Windows.Forms.CheckBox();
            this.lblDeviceValue = new System.Windows.Forms.Label();
            this.btAcquire = new System.Windows.Forms.Button();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btAdjust = new System.Windows.Forms.Button();
            this.btRestore = new System.Windows.Forms.Button();
            this.btDeletePoint = new System.Windows.Forms.Button();
            this.tlpMain.SuspendLayout();
            this.flpSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvPoints).BeginInit();
            this.flpAcquire.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.flpSelect, 0, 0);
            this.tlpMain.Controls.Add(this.lblAdjustState, 0, 1);
            this.tlpMain.Controls.Add(this.dgvPoints, 0, 2);
            this.tlpMain.Controls.Add(this.flpAcquire, 0, 3);
            this.tlpMain.Controls.Add(this.flpButtons, 0, 4);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 5;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // flpSelect
            // 
            this.flpSelect.AutoSize = true;
            this.flpSelect.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblType, this.cbType, this.lblProbe, this.cbProbe, this.btRead });
            this.flpSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpSelect.Name = "flpSelect";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblType.Name = "lblType";
            this.lblType.Tag = "Common.Type";
            this.lblType.Text = "xType";
            // 
            // cbType
            // 
            this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbType.Margin = new System.Windows.Forms.Padding(3, 5, 12, 3);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(160, 23);
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // lblProbe
            // 
            this.lblProbe.AutoSize = true;
            this.lblProbe.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblProbe.Name = "lblProbe";
            this.lblProbe.Tag = "Common.Probe";
            this.lblProbe.Text = "xProbe";
            // 
            // cbProbe
            // 
            this.cbProbe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProbe.Margin = new System.Windows.Forms.Padding(3, 5, 12, 3);
            this.cbProbe.Name = "cbProbe";
            this.cbProbe.Size = new System.Drawing.Size(60, 23);
            this.cbProbe.SelectedIndexChanged += new System.EventHandler(this.cbProbe_SelectedIndexChanged);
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
            // lblAdjustState
            // 
            this.lblAdjustState.AutoSize = true;
            this.lblAdjustState.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.lblAdjustState.Name = "lblAdjustState";
            // 
            // dgvPoints
            // 
            this.dgvPoints.AllowUserToAddRows = false;
            this.dgvPoints.AllowUserToDeleteRows = false;
            this.dgvPoints.AllowUserToResizeRows = false;
            this.dgvPoints.AutoGenerateColumns = false;
            this.dgvPoints.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colIndex, this.colTimestamp, this.colReference, this.colAcquired });
            this.dgvPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPoints.MultiSelect = false;
            this.dgvPoints.Name = "dgvPoints";
            this.dgvPoints.ReadOnly = true;
            this.dgvPoints.RowHeadersVisible = false;
            this.dgvPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.colIndex.DataPropertyName = "Index";
            this.colIndex.Name = "colIndex";
            this.colTimestamp.DataPropertyName = "Timestamp";
            this.colTimestamp.Name = "colTimestamp";
            this.colReference.DataPropertyName = "ReferenceValue";
            this.colReference.Name = "colReference";
            this.colAcquired.DataPropertyName = "AcquiredValue";
            this.colAcquired.Name = "colAcquired";
            // 
            // flpAcquire
            // 
            this.flpAcquire.AutoSize = true;
            this.flpAcquire.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblReference, this.tbReference, this.cbWithDeviceValue, this.lblDeviceValue, this.btAcquire });
            this.flpAcquire.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpAcquire.Name = "flpAcquire";
            // 
            // lblReference
            // 
            this.lblReference.AutoSize = true;
            this.lblReference.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.lblReference.Name = "lblReference";
            this.lblReference.Tag = "Common.ReferenceValue";
            this.lblReference.Text = "xReferenceValue";
            // 
            // tbReference
            // 
            this.tbReference.Margin = new System.Windows.Forms.Padding(3, 5, 12, 3);
            this.tbReference.Name = "tbReference";
            this.tbReference.Size = new System.Drawing.Size(90, 23);
            // 
            // cbWithDeviceValue
            // 
            this.cbWithDeviceValue.AutoSize = true;
            this.cbWithDeviceValue.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.cbWithDeviceValue.Name = "cbWithDeviceValue";
            this.cbWithDeviceValue.Tag = "Common.WithDeviceValue";
            this.cbWithDeviceValue.Text = "xWithDeviceValue";
            this.cbWithDeviceValue.UseVisualStyleBackColor = true;
            // 
            // lblDeviceValue
            // 
            this.lblDeviceValue.AutoSize = true;
            this.lblDeviceValue.Margin = new System.Windows.Forms.Padding(3, 8, 12, 0);
            this.lblDeviceValue.Name = "lblDeviceValue";
            // 
            // btAcquire
            // 
            this.btAcquire.AutoSize = true;
            this.btAcquire.Name = "btAcquire";
            this.btAcquire.Size = new System.Drawing.Size(100, 27);
            this.btAcquire.Tag = "Common.Acquire";
            this.btAcquire.Text = "xAcquire";
            this.btAcquire.UseVisualStyleBackColor = true;
            this.btAcquire.Click += new System.EventHandler(this.btAcquire_Click);
            // 
            // flpButtons
            // 
            this.flpButtons.AutoSize = true;
            this.flpButtons.Controls.AddRange(new System.Windows.Forms.Control[] { this.btAdjust, this.btRestore, this.btDeletePoint });
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.Name = "flpButtons";
            // 
            // btAdjust
            // 
            this.btAdjust.AutoSize = true;
            this.btAdjust.Name = "btAdjust";
            this.btAdjust.Size = new System.Drawing.Size(100, 27);
            this.btAdjust.Tag = "Common.Adjust";
            this.btAdjust.Text = "xAdjust";
            this.btAdjust.UseVisualStyleBackColor = true;
            this.btAdjust.Click += new System.EventHandler(this.btAdjust_Click);
            // 
            // btRestore
            // 
            this.btRestore.AutoSize = true;
            this.btRestore.Name = "btRestore";
            this.btRestore.Size = new System.Drawing.Size(100, 27);
            this.btRestore.Tag = "Common.RestoreFactoryAdjust";
            this.btRestore.Text = "xRestoreFactoryAdjust";
            this.btRestore.UseVisualStyleBackColor = true;
            this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
            // 
            // btDeletePoint
            // 
            this.btDeletePoint.AutoSize = true;
            this.btDeletePoint.Name = "btDeletePoint";
            this.btDeletePoint.Size = new System.Drawing.Size(100, 27);
            this.btDeletePoint.Tag = "Common.DeletePoint";
            this.btDeletePoint.Text = "xDeletePoint";
            this.btDeletePoint.UseVisualStyleBackColor = true;
            this.btDeletePoint.Click += new System.EventHandler(this.btDeletePoint_Click);
            // 
            // DeviceControlAdjust
            // 
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DeviceControlAdjust";
            this.Size = new System.Drawing.Size(786, 568);
            this.Load += new System.EventHandler(this.DeviceControlAdjust_Load);
            this.flpButtons.ResumeLayout(false);
            this.flpButtons.PerformLayout();
            this.flpAcquire.ResumeLayout(false);
            this.flpAcquire.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvPoints).EndInit();
            this.flpSelect.ResumeLayout(false);
            this.flpSelect.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.FlowLayoutPanel flpSelect;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox cbType;
        private System.Windows.Forms.Label lblProbe;
        private System.Windows.Forms.ComboBox cbProbe;
        private System.Windows.Forms.Button btRead;
        private System.Windows.Forms.Label lblAdjustState;
        private System.Windows.Forms.DataGridView dgvPoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTimestamp;
        private System.Windows.Forms.DataGridViewTextBoxColumn colReference;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAcquired;
        private System.Windows.Forms.FlowLayoutPanel flpAcquire;
        private System.Windows.Forms.Label lblReference;
        private System.Windows.Forms.TextBox tbReference;
        private System.Windows.Forms.CheckBox cbWithDeviceValue;
        private System.Windows.Forms.Label lblDeviceValue;
        private System.Windows.Forms.Button btAcquire;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        private System.Windows.Forms.Button btAdjust;
        private System.Windows.Forms.Button btRestore;
        private System.Windows.Forms.Button btDeletePoint;
    }
}
