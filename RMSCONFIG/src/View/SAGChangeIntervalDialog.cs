/*
 * Lets the user choose one time span from a fixed list of seven, 10 seconds to 1 hour, and exposes
 * it through SelectedInterval. When the form loads, it is localized first and then the combo box
 * is bound to display/value pairs, with one minute preselected. OK and Cancel each set
 * DialogResult and close the form, so a caller can tell the outcome apart before reading the
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RMSCONFIG;
using RMSCONFIG.Model;

namespace RMSCONFIG.View
{
    public class SAGChangeIntervalDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private ComboBox cbInterval;
        private Button btOK;
        private Button btCancel;

        //------------------------------------------------------------------------
        public TimeSpan SelectedInterval
        {
            // SelectedValue yields the Value member of the bound item because ValueMember is
            // "Value". Before Load binds the list it is null, and this cast then throws.
            get { return (TimeSpan)cbInterval.SelectedValue; }
        }

        //------------------------------------------------------------------------
        public SAGChangeIntervalDialog()
        {
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void SAGChangeIntervalDialog_Load(object sender, EventArgs e)
        {
            Localize();
            FillComboBoxes();
        }

        //------------------------------------------------------------------------
        private void FillComboBoxes()
        {
            // Each label is paired with its TimeSpan and projected to an anonymous Display/Value
            // object, so the combo box can bind to those two property names.
            var intervals =
                new List<Tuple<string, TimeSpan>>
                    {
                        Tuple.Create("10s", TimeSpan.FromSeconds(10)),
                        Tuple.Create("20s", TimeSpan.FromSeconds(20)),
                        Tuple.Create("30s", TimeSpan.FromSeconds(30)),
                        Tuple.Create("1m", TimeSpan.FromMinutes(1)),
                        Tuple.Create("15m", TimeSpan.FromMinutes(15)),
                        Tuple.Create("30m", TimeSpan.FromMinutes(30)),
                        Tuple.Create("1h", TimeSpan.FromMinutes(60))
                    }
                    .Select(i => new { Display = i.Item1, Value = i.Item2 }).ToList();


            // Both member names are set before DataSource, so the list is shown by label and its
            // values are TimeSpans from the moment it is bound.
            cbInterval.DisplayMember = "Display";
            cbInterval.ValueMember = "Value";
            cbInterval.DataSource = intervals;
            // Index 3 is the fourth entry, "1m", so one minute is the default.
            cbInterval.SelectedIndex = 3;
        }

        //------------------------------------------------------------------------
        private void btOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close gives a caller of ShowDialog the OK result.
            DialogResult = DialogResult.OK;
            Close();
        }

        //------------------------------------------------------------------------
        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        //------------------------------------------------------------------------
        private void Localize()
        {
            LanguageData.Localize(this);
        }

        //------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it exists and the call comes from Dispose rather
            // than a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            cbInterval = new ComboBox();
            btOK = new Button();
            btCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(cbInterval, 0, 1);
            tableLayoutPanel1.Controls.Add(btOK, 0, 2);
            tableLayoutPanel1.Controls.Add(btCancel, 1, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(215, 92);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            label1.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label1, 2);
            label1.Location = new Point(3, 0);
            label1.MinimumSize = new Size(0, 22);
            label1.Name = "label1";
            label1.Size = new Size(209, 22);
            label1.TabIndex = 0;
            label1.Tag = "Common.Interval";
            label1.Text = "label1";
            label1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // cbInterval
            // 
            cbInterval.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(cbInterval, 2);
            cbInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            cbInterval.FormattingEnabled = true;
            cbInterval.Location = new Point(23, 25);
            cbInterval.Margin = new Padding(23, 3, 23, 3);
            cbInterval.Name = "cbInterval";
            cbInterval.Size = new Size(169, 23);
            cbInterval.TabIndex = 0;
            // 
            // btOK
            // 
            btOK.Anchor = AnchorStyles.None;
            btOK.Location = new Point(10, 58);
            btOK.Name = "btOK";
            btOK.Size = new Size(87, 27);
            btOK.TabIndex = 1;
            btOK.Tag = "Common.OK";
            btOK.Text = "xOK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.None;
            btCancel.Location = new Point(117, 58);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(87, 27);
            btCancel.TabIndex = 2;
            btCancel.Tag = "Common.Cancel";
            btCancel.Text = "xCancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            // 
            // SAGChangeIntervalDialog
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(215, 92);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "SAGChangeIntervalDialog";
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.ChangeIntv";
            Text = "SAGChangeIntervalDialog";
            Load += new EventHandler(SAGChangeIntervalDialog_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
