using System.Windows.Forms;

namespace RMSCONFIG.View
{
    partial class DeviceSearchDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tbFilter = new System.Windows.Forms.TextBox();
            this.pbSearchProg = new System.Windows.Forms.ProgressBar();
            this.dgvFoundDevs = new System.Windows.Forms.DataGridView();
            this.serialDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rPCDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.portTypeAddressDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.typeNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.networkStatusDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.dummyDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.foundDeviceViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btCancel = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.btSearch = new System.Windows.Forms.Button();
            this.btEditNetworkSettings = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFoundDevs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.foundDeviceViewModelBindingSource)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tbFilter, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.pbSearchProg, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgvFoundDevs, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(664, 461);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tbFilter
            // 
            this.tbFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbFilter.Location = new System.Drawing.Point(3, 32);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new System.Drawing.Size(658, 23);
            this.tbFilter.TabIndex = 1;
            this.tbFilter.TextChanged += new System.EventHandler(this.tbFilter_TextChanged);
            // 
            // pbSearchProg
            // 
            this.pbSearchProg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbSearchProg.Location = new System.Drawing.Point(3, 3);
            this.pbSearchProg.Name = "pbSearchProg";
            this.pbSearchProg.Size = new System.Drawing.Size(658, 23);
            this.pbSearchProg.TabIndex = 0;
            // 
            // dgvFoundDevs
            // 
            this.dgvFoundDevs.AllowUserToAddRows = false;
            this.dgvFoundDevs.AllowUserToDeleteRows = false;
            this.dgvFoundDevs.AllowUserToResizeColumns = false;
            this.dgvFoundDevs.AllowUserToResizeRows = false;
            this.dgvFoundDevs.AutoGenerateColumns = false;
            this.dgvFoundDevs.BackgroundColor = System.Drawing.Color.White;
            this.dgvFoundDevs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFoundDevs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.serialDataGridViewTextBoxColumn,
            this.rPCDataGridViewTextBoxColumn,
            this.portTypeAddressDataGridViewTextBoxColumn,
            this.typeNameDataGridViewTextBoxColumn,
            this.networkStatusDataGridViewImageColumn,
            this.dummyDataGridViewTextBoxColumn});
            this.dgvFoundDevs.DataSource = this.foundDeviceViewModelBindingSource;
            this.dgvFoundDevs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFoundDevs.Location = new System.Drawing.Point(3, 61);
            this.dgvFoundDevs.MultiSelect = false;
            this.dgvFoundDevs.Name = "dgvFoundDevs";
            this.dgvFoundDevs.ReadOnly = true;
            this.dgvFoundDevs.RowHeadersVisible = false;
            this.dgvFoundDevs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFoundDevs.Size = new System.Drawing.Size(658, 357);
            this.dgvFoundDevs.TabIndex = 2;
            this.dgvFoundDevs.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFoundDevs_CellContentDoubleClick);
            this.dgvFoundDevs.SelectionChanged += new System.EventHandler(this.dgvFoundDevs_SelectionChanged);
            // 
            // serialDataGridViewTextBoxColumn
            // 
            this.serialDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.serialDataGridViewTextBoxColumn.DataPropertyName = "Serial";
            this.serialDataGridViewTextBoxColumn.HeaderText = "Serial";
            this.serialDataGridViewTextBoxColumn.MinimumWidth = 115;
            this.serialDataGridViewTextBoxColumn.Name = "serialDataGridViewTextBoxColumn";
            this.serialDataGridViewTextBoxColumn.ReadOnly = true;
            this.serialDataGridViewTextBoxColumn.Width = 115;
            // 
            // rPCDataGridViewTextBoxColumn
            // 
            this.rPCDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.rPCDataGridViewTextBoxColumn.DataPropertyName = "RPC";
            this.rPCDataGridViewTextBoxColumn.HeaderText = "RPC";
            this.rPCDataGridViewTextBoxColumn.MinimumWidth = 115;
            this.rPCDataGridViewTextBoxColumn.Name = "rPCDataGridViewTextBoxColumn";
            this.rPCDataGridViewTextBoxColumn.ReadOnly = true;
            this.rPCDataGridViewTextBoxColumn.Width = 115;
            // 
            // portTypeAddressDataGridViewTextBoxColumn
            // 
            this.portTypeAddressDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.portTypeAddressDataGridViewTextBoxColumn.DataPropertyName = "PortTypeAddress";
            this.portTypeAddressDataGridViewTextBoxColumn.HeaderText = "PortTypeAddress";
            this.portTypeAddressDataGridViewTextBoxColumn.MinimumWidth = 115;
            this.portTypeAddressDataGridViewTextBoxColumn.Name = "portTypeAddressDataGridViewTextBoxColumn";
            this.portTypeAddressDataGridViewTextBoxColumn.ReadOnly = true;
            this.portTypeAddressDataGridViewTextBoxColumn.Width = 121;
            // 
            // typeNameDataGridViewTextBoxColumn
            // 
            this.typeNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.typeNameDataGridViewTextBoxColumn.DataPropertyName = "TypeName";
            this.typeNameDataGridViewTextBoxColumn.HeaderText = "TypeName";
            this.typeNameDataGridViewTextBoxColumn.MinimumWidth = 115;
            this.typeNameDataGridViewTextBoxColumn.Name = "typeNameDataGridViewTextBoxColumn";
            this.typeNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.typeNameDataGridViewTextBoxColumn.Width = 115;
            // 
            // networkStatusDataGridViewImageColumn
            // 
            this.networkStatusDataGridViewImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.networkStatusDataGridViewImageColumn.DataPropertyName = "NetworkStatus";
            this.networkStatusDataGridViewImageColumn.HeaderText = "NetworkStatus";
            this.networkStatusDataGridViewImageColumn.MinimumWidth = 115;
            this.networkStatusDataGridViewImageColumn.Name = "networkStatusDataGridViewImageColumn";
            this.networkStatusDataGridViewImageColumn.ReadOnly = true;
            this.networkStatusDataGridViewImageColumn.Width = 115;
            // 
            // dummyDataGridViewTextBoxColumn
            // 
            this.dummyDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dummyDataGridViewTextBoxColumn.HeaderText = "";
            this.dummyDataGridViewTextBoxColumn.Name = "dummyDataGridViewTextBoxColumn";
            this.dummyDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // foundDeviceViewModelBindingSource
            // 
            this.foundDeviceViewModelBindingSource.DataSource = typeof(RMSCONFIG.ViewModel.FoundDeviceViewModel);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 5;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btCancel, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.btAdd, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btSearch, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btEditNetworkSettings, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 424);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(658, 34);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btCancel.AutoSize = true;
            this.btCancel.Location = new System.Drawing.Point(554, 3);
            this.btCancel.Margin = new System.Windows.Forms.Padding(3, 3, 17, 3);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(87, 27);
            this.btCancel.TabIndex = 3;
            this.btCancel.Tag = "Common.Cancel";
            this.btCancel.Text = "xCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btAdd
            // 
            this.btAdd.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btAdd.AutoSize = true;
            this.btAdd.Enabled = false;
            this.btAdd.Location = new System.Drawing.Point(447, 3);
            this.btAdd.Margin = new System.Windows.Forms.Padding(3, 3, 17, 3);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(87, 27);
            this.btAdd.TabIndex = 2;
            this.btAdd.Tag = "Common.Add";
            this.btAdd.Text = "xAdd";
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // btSearch
            // 
            this.btSearch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btSearch.AutoSize = true;
            this.btSearch.Location = new System.Drawing.Point(340, 3);
            this.btSearch.Margin = new System.Windows.Forms.Padding(3, 3, 17, 3);
            this.btSearch.Name = "btSearch";
            this.btSearch.Size = new System.Drawing.Size(87, 27);
            this.btSearch.TabIndex = 1;
            this.btSearch.Tag = "Common.Search";
            this.btSearch.Text = "xSearch";
            this.btSearch.UseVisualStyleBackColor = true;
            this.btSearch.Click += new System.EventHandler(this.btSearch_Click);
            // 
            // btEditNetworkSettings
            // 
            this.btEditNetworkSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btEditNetworkSettings.AutoSize = true;
            this.btEditNetworkSettings.Enabled = false;
            this.btEditNetworkSettings.Location = new System.Drawing.Point(3, 3);
            this.btEditNetworkSettings.Name = "btEditNetworkSettings";
            this.btEditNetworkSettings.Size = new System.Drawing.Size(109, 27);
            this.btEditNetworkSettings.TabIndex = 0;
            this.btEditNetworkSettings.Tag = "Common.NetworkConfig";
            this.btEditNetworkSettings.Text = "xNetworkSettings";
            this.btEditNetworkSettings.UseVisualStyleBackColor = true;
            this.btEditNetworkSettings.Click += new System.EventHandler(this.btEditNetworkSettings_Click);
            // 
            // DeviceSearchDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 461);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(680, 500);
            this.Name = "DeviceSearchDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Common.DeviceSearch";
            this.Text = "xDevice search";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceSearchDialog_FormClosing);
            this.Load += new System.EventHandler(this.DeviceSearchDialog_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFoundDevs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.foundDeviceViewModelBindingSource)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private Button btSearch;
        private ProgressBar pbSearchProg;
        private Button btAdd;
        private Button btCancel;
        private TableLayoutPanel tableLayoutPanel2;
        private DataGridView dgvFoundDevs;
        private BindingSource foundDeviceViewModelBindingSource;
        private Button btEditNetworkSettings;
        private TextBox tbFilter;
        private DataGridViewTextBoxColumn serialDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn rPCDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn portTypeAddressDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn typeNameDataGridViewTextBoxColumn;
        private DataGridViewImageColumn networkStatusDataGridViewImageColumn;
        private DataGridViewTextBoxColumn dummyDataGridViewTextBoxColumn;
    }
}
