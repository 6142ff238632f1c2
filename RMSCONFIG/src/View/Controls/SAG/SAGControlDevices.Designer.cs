namespace RMSCONFIG.View.Controls.SAG
{
    partial class SAGControlDevices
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle lastUpdateCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvSAGDevs = new System.Windows.Forms.DataGridView();
            this.serialDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.typeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.connectionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.intervalDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.modbusStartAddressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastUpdateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dummy1Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sAGDeviceViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgvSAGMeasurePoints = new System.Windows.Forms.DataGridView();
            this.pointTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.indexDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mpModbusStartAddressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sAGMeasurePointViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.zgc = new ZedGraph.ZedGraphControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btDelDev = new System.Windows.Forms.Button();
            this.btAddDev = new System.Windows.Forms.Button();
            this.btRenameDev = new System.Windows.Forms.Button();
            this.btChangeIntv = new System.Windows.Forms.Button();
            this.btExpModbusTable = new System.Windows.Forms.Button();
            this.btExpSnmpMib = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSAGDevs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAGDeviceViewModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSAGMeasurePoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAGMeasurePointViewModelBindingSource)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvSAGDevs
            // 
            this.dgvSAGDevs.AllowUserToAddRows = false;
            this.dgvSAGDevs.AllowUserToDeleteRows = false;
            this.dgvSAGDevs.AllowUserToResizeRows = false;
            this.dgvSAGDevs.AutoGenerateColumns = false;
            this.dgvSAGDevs.BackgroundColor = System.Drawing.Color.White;
            this.dgvSAGDevs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSAGDevs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.serialDataGridViewTextBoxColumn,
            this.typeDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn,
            this.connectionDataGridViewTextBoxColumn,
            this.intervalDataGridViewTextBoxColumn,
            this.modbusStartAddressDataGridViewTextBoxColumn,
            this.lastUpdateDataGridViewTextBoxColumn,
            this.dummy1Col});
            this.dgvSAGDevs.DataSource = this.sAGDeviceViewModelBindingSource;
            this.dgvSAGDevs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSAGDevs.Location = new System.Drawing.Point(195, 36);
            this.dgvSAGDevs.MultiSelect = false;
            this.dgvSAGDevs.Name = "dgvSAGDevs";
            this.dgvSAGDevs.ReadOnly = true;
            this.dgvSAGDevs.RowHeadersVisible = false;
            this.dgvSAGDevs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSAGDevs.Size = new System.Drawing.Size(621, 154);
            this.dgvSAGDevs.TabIndex = 0;
            this.dgvSAGDevs.SelectionChanged += new System.EventHandler(this.dgvSAGDevs_SelectionChanged);
            // 
            // serialDataGridViewTextBoxColumn
            // 
            this.serialDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.serialDataGridViewTextBoxColumn.DataPropertyName = "Serial";
            this.serialDataGridViewTextBoxColumn.HeaderText = "xSerial";
            this.serialDataGridViewTextBoxColumn.Name = "serialDataGridViewTextBoxColumn";
            this.serialDataGridViewTextBoxColumn.ReadOnly = true;
            this.serialDataGridViewTextBoxColumn.Width = 65;
            // 
            // typeDataGridViewTextBoxColumn
            // 
            this.typeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.typeDataGridViewTextBoxColumn.DataPropertyName = "TypeName";
            this.typeDataGridViewTextBoxColumn.HeaderText = "xType";
            this.typeDataGridViewTextBoxColumn.Name = "typeDataGridViewTextBoxColumn";
            this.typeDataGridViewTextBoxColumn.ReadOnly = true;
            this.typeDataGridViewTextBoxColumn.Width = 62;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            this.descriptionDataGridViewTextBoxColumn.HeaderText = "xDescription";
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            this.descriptionDataGridViewTextBoxColumn.Width = 97;
            // 
            // connectionDataGridViewTextBoxColumn
            // 
            this.connectionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.connectionDataGridViewTextBoxColumn.DataPropertyName = "Connection";
            this.connectionDataGridViewTextBoxColumn.HeaderText = "xConnection";
            this.connectionDataGridViewTextBoxColumn.Name = "connectionDataGridViewTextBoxColumn";
            this.connectionDataGridViewTextBoxColumn.ReadOnly = true;
            this.connectionDataGridViewTextBoxColumn.Width = 99;
            // 
            // intervalDataGridViewTextBoxColumn
            // 
            this.intervalDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.intervalDataGridViewTextBoxColumn.DataPropertyName = "Interval";
            this.intervalDataGridViewTextBoxColumn.HeaderText = "xInterval";
            this.intervalDataGridViewTextBoxColumn.Name = "intervalDataGridViewTextBoxColumn";
            this.intervalDataGridViewTextBoxColumn.ReadOnly = true;
            this.intervalDataGridViewTextBoxColumn.Width = 76;
            // 
            // modbusStartAddressDataGridViewTextBoxColumn
            // 
            this.modbusStartAddressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.modbusStartAddressDataGridViewTextBoxColumn.DataPropertyName = "ModbusStartAddress";
            this.modbusStartAddressDataGridViewTextBoxColumn.HeaderText = "xModbusStartAddress";
            this.modbusStartAddressDataGridViewTextBoxColumn.Name = "modbusStartAddressDataGridViewTextBoxColumn";
            this.modbusStartAddressDataGridViewTextBoxColumn.ReadOnly = true;
            this.modbusStartAddressDataGridViewTextBoxColumn.Width = 147;
            // 
            // lastUpdateDataGridViewTextBoxColumn
            // 
            this.lastUpdateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.lastUpdateDataGridViewTextBoxColumn.DataPropertyName = "LastUpdateString";
            lastUpdateCellStyle.NullValue = null;
            this.lastUpdateDataGridViewTextBoxColumn.DefaultCellStyle = lastUpdateCellStyle;
            this.lastUpdateDataGridViewTextBoxColumn.HeaderText = "xLastUpdate";
            this.lastUpdateDataGridViewTextBoxColumn.Name = "lastUpdateDataGridViewTextBoxColumn";
            this.lastUpdateDataGridViewTextBoxColumn.ReadOnly = true;
            this.lastUpdateDataGridViewTextBoxColumn.Width = 96;
            // 
            // dummy1Col
            // 
            this.dummy1Col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dummy1Col.HeaderText = "";
            this.dummy1Col.Name = "dummy1Col";
            this.dummy1Col.ReadOnly = true;
            // 
            // sAGDeviceViewModelBindingSource
            // 
            this.sAGDeviceViewModelBindingSource.DataSource = typeof(RMSCONFIG.ViewModel.SAGDeviceViewModel);
            // 
            // dgvSAGMeasurePoints
            // 
            this.dgvSAGMeasurePoints.AllowUserToAddRows = false;
            this.dgvSAGMeasurePoints.AllowUserToDeleteRows = false;
            this.dgvSAGMeasurePoints.AllowUserToResizeRows = false;
            this.dgvSAGMeasurePoints.AutoGenerateColumns = false;
            this.dgvSAGMeasurePoints.BackgroundColor = System.Drawing.Color.White;
            this.dgvSAGMeasurePoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSAGMeasurePoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pointTypeDataGridViewTextBoxColumn,
            this.indexDataGridViewTextBoxColumn,
            this.mpModbusStartAddressDataGridViewTextBoxColumn,
            this.lastValueDataGridViewTextBoxColumn,
            this.Column1});
            this.dgvSAGMeasurePoints.DataSource = this.sAGMeasurePointViewModelBindingSource;
            this.dgvSAGMeasurePoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSAGMeasurePoints.Location = new System.Drawing.Point(195, 196);
            this.dgvSAGMeasurePoints.MultiSelect = false;
            this.dgvSAGMeasurePoints.Name = "dgvSAGMeasurePoints";
            this.dgvSAGMeasurePoints.ReadOnly = true;
            this.dgvSAGMeasurePoints.RowHeadersVisible = false;
            this.dgvSAGMeasurePoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSAGMeasurePoints.Size = new System.Drawing.Size(621, 154);
            this.dgvSAGMeasurePoints.TabIndex = 1;
            this.dgvSAGMeasurePoints.SelectionChanged += new System.EventHandler(this.dgvSAGMeasurePoints_SelectionChanged);
            // 
            // pointTypeDataGridViewTextBoxColumn
            // 
            this.pointTypeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.pointTypeDataGridViewTextBoxColumn.DataPropertyName = "PointTypeName";
            this.pointTypeDataGridViewTextBoxColumn.HeaderText = "xPointType";
            this.pointTypeDataGridViewTextBoxColumn.Name = "pointTypeDataGridViewTextBoxColumn";
            this.pointTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.pointTypeDataGridViewTextBoxColumn.Width = 90;
            // 
            // indexDataGridViewTextBoxColumn
            // 
            this.indexDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.indexDataGridViewTextBoxColumn.DataPropertyName = "Index";
            this.indexDataGridViewTextBoxColumn.HeaderText = "xIndex";
            this.indexDataGridViewTextBoxColumn.Name = "indexDataGridViewTextBoxColumn";
            this.indexDataGridViewTextBoxColumn.ReadOnly = true;
            this.indexDataGridViewTextBoxColumn.Width = 65;
            // 
            // mpModbusStartAddressDataGridViewTextBoxColumn
            // 
            this.mpModbusStartAddressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.mpModbusStartAddressDataGridViewTextBoxColumn.DataPropertyName = "ModbusStartAddress";
            this.mpModbusStartAddressDataGridViewTextBoxColumn.HeaderText = "xModbusStartAddress";
            this.mpModbusStartAddressDataGridViewTextBoxColumn.Name = "mpModbusStartAddressDataGridViewTextBoxColumn";
            this.mpModbusStartAddressDataGridViewTextBoxColumn.ReadOnly = true;
            this.mpModbusStartAddressDataGridViewTextBoxColumn.Width = 147;
            // 
            // lastValueDataGridViewTextBoxColumn
            // 
            this.lastValueDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.lastValueDataGridViewTextBoxColumn.DataPropertyName = "LastValueString";
            this.lastValueDataGridViewTextBoxColumn.HeaderText = "xLastValue";
            this.lastValueDataGridViewTextBoxColumn.Name = "lastValueDataGridViewTextBoxColumn";
            this.lastValueDataGridViewTextBoxColumn.ReadOnly = true;
            this.lastValueDataGridViewTextBoxColumn.Width = 86;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column1.HeaderText = "";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // sAGMeasurePointViewModelBindingSource
            // 
            this.sAGMeasurePointViewModelBindingSource.DataSource = typeof(RMSCONFIG.ViewModel.SAGMeasurePointViewModel);
            // 
            // zgc
            // 
            this.zgc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zgc.Location = new System.Drawing.Point(195, 356);
            this.zgc.Name = "zgc";
            this.zgc.ScrollGrace = 0D;
            this.zgc.ScrollMaxX = 0D;
            this.zgc.ScrollMaxY = 0D;
            this.zgc.ScrollMaxY2 = 0D;
            this.zgc.ScrollMinX = 0D;
            this.zgc.ScrollMinY = 0D;
            this.zgc.ScrollMinY2 = 0D;
            this.zgc.Size = new System.Drawing.Size(621, 155);
            this.zgc.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.dgvSAGDevs, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.dgvSAGMeasurePoints, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.zgc, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(819, 514);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(248)))));
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(3, 33);
            this.label2.MinimumSize = new System.Drawing.Size(0, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(169, 160);
            this.label2.TabIndex = 7;
            this.label2.Tag = "Common.Devices";
            this.label2.Text = "xDevices";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(248)))));
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(3, 193);
            this.label1.MinimumSize = new System.Drawing.Size(0, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 160);
            this.label1.TabIndex = 7;
            this.label1.Tag = "Common.MeasurePoints";
            this.label1.Text = "xMeasurePoints";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(248)))));
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(3, 353);
            this.label3.MinimumSize = new System.Drawing.Size(0, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(169, 161);
            this.label3.TabIndex = 7;
            this.label3.Tag = "";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(245)))), ((int)(((byte)(248)))));
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.MinimumSize = new System.Drawing.Size(10, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(169, 33);
            this.label4.TabIndex = 9;
            this.label4.Tag = "";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 8;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btDelDev, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btAddDev, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btRenameDev, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btChangeIntv, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.btExpModbusTable, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this.btExpSnmpMib, 7, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(192, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(627, 33);
            this.tableLayoutPanel2.TabIndex = 8;
            // 
            // btDelDev
            // 
            this.btDelDev.AutoSize = true;
            this.btDelDev.Enabled = false;
            this.btDelDev.Location = new System.Drawing.Point(75, 3);
            this.btDelDev.Name = "btDelDev";
            this.btDelDev.Size = new System.Drawing.Size(59, 27);
            this.btDelDev.TabIndex = 1;
            this.btDelDev.Tag = "Common.DelDevice";
            this.btDelDev.Text = "xDelDev";
            this.btDelDev.UseVisualStyleBackColor = true;
            this.btDelDev.Click += new System.EventHandler(this.btDelDev_Click);
            // 
            // btAddDev
            // 
            this.btAddDev.AutoSize = true;
            this.btAddDev.Location = new System.Drawing.Point(3, 3);
            this.btAddDev.Name = "btAddDev";
            this.btAddDev.Size = new System.Drawing.Size(66, 27);
            this.btAddDev.TabIndex = 0;
            this.btAddDev.Tag = "Common.AddDevice";
            this.btAddDev.Text = "xAdd dev";
            this.btAddDev.UseVisualStyleBackColor = true;
            this.btAddDev.Click += new System.EventHandler(this.btAddDev_Click);
            // 
            // btRenameDev
            // 
            this.btRenameDev.AutoSize = true;
            this.btRenameDev.Enabled = false;
            this.btRenameDev.Location = new System.Drawing.Point(220, 3);
            this.btRenameDev.Name = "btRenameDev";
            this.btRenameDev.Size = new System.Drawing.Size(65, 27);
            this.btRenameDev.TabIndex = 2;
            this.btRenameDev.Tag = "Common.Rename";
            this.btRenameDev.Text = "xRename";
            this.btRenameDev.UseVisualStyleBackColor = true;
            this.btRenameDev.Click += new System.EventHandler(this.btRenameDev_Click);
            // 
            // btChangeIntv
            // 
            this.btChangeIntv.AutoSize = true;
            this.btChangeIntv.Enabled = false;
            this.btChangeIntv.Location = new System.Drawing.Point(291, 3);
            this.btChangeIntv.Name = "btChangeIntv";
            this.btChangeIntv.Size = new System.Drawing.Size(83, 27);
            this.btChangeIntv.TabIndex = 3;
            this.btChangeIntv.Tag = "Common.ChangeIntv";
            this.btChangeIntv.Text = "xChangeIntv";
            this.btChangeIntv.UseVisualStyleBackColor = true;
            this.btChangeIntv.Click += new System.EventHandler(this.btChangeIntv_Click);
            // 
            // btExpModbusTable
            // 
            this.btExpModbusTable.AutoSize = true;
            this.btExpModbusTable.Location = new System.Drawing.Point(460, 3);
            this.btExpModbusTable.Name = "btExpModbusTable";
            this.btExpModbusTable.Size = new System.Drawing.Size(84, 27);
            this.btExpModbusTable.TabIndex = 4;
            this.btExpModbusTable.Tag = "Common.ExpModbusTable";
            this.btExpModbusTable.Text = "xExpModbus";
            this.btExpModbusTable.UseVisualStyleBackColor = true;
            this.btExpModbusTable.Click += new System.EventHandler(this.btExpModbusTable_Click);
            // 
            // btExpSnmpMib
            // 
            this.btExpSnmpMib.AutoSize = true;
            this.btExpSnmpMib.Location = new System.Drawing.Point(550, 3);
            this.btExpSnmpMib.Name = "btExpSnmpMib";
            this.btExpSnmpMib.Size = new System.Drawing.Size(73, 27);
            this.btExpSnmpMib.TabIndex = 5;
            this.btExpSnmpMib.Tag = "Common.ExpSNMPTable";
            this.btExpSnmpMib.Text = "xExpSNMP";
            this.btExpSnmpMib.UseVisualStyleBackColor = true;
            this.btExpSnmpMib.Click += new System.EventHandler(this.btExpSnmpMib_Click);
            // 
            // SAGControlDevices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "SAGControlDevices";
            this.Size = new System.Drawing.Size(819, 514);
            this.Load += new System.EventHandler(this.SAGControlDevices_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSAGDevs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAGDeviceViewModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSAGMeasurePoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sAGMeasurePointViewModelBindingSource)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvSAGDevs;
        private System.Windows.Forms.DataGridView dgvSAGMeasurePoints;
        private System.Windows.Forms.BindingSource sAGDeviceViewModelBindingSource;
        private System.Windows.Forms.BindingSource sAGMeasurePointViewModelBindingSource;
        internal ZedGraph.ZedGraphControl zgc;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btDelDev;
        private System.Windows.Forms.Button btAddDev;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btRenameDev;
        private System.Windows.Forms.Button btChangeIntv;
        private System.Windows.Forms.Button btExpModbusTable;
        private System.Windows.Forms.Button btExpSnmpMib;
        private System.Windows.Forms.DataGridViewTextBoxColumn serialDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn typeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn connectionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn intervalDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn modbusStartAddressDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastUpdateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dummy1Col;
        private System.Windows.Forms.DataGridViewTextBoxColumn pointTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn indexDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mpModbusStartAddressDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastValueDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
    }
}
