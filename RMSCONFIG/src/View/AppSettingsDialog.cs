/*
 * Options dialog working on one AppSettings object. On Load it localizes captions and fills every
 * combo box through the generic FillComboBox with value/display pairs, preselecting the stored
 * setting. Language entries come from LanguageData's supported cultures and are matched to the
 * stored name by walking culture parents. Only btOK_Click writes back, reading each SelectedValue
 * and skipping any box without a usable selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using RMSCONFIG;
using RMSCONFIG.Model;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Edits language, units and the update check of the AppSettings it is given. OK writes the
    /// choices into that object; Cancel leaves it untouched. The caller applies them.
    /// </summary>
    public class AppSettingsDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblLanguage;
        private ComboBox cbLanguage;
        private GroupBox gbUnits;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblTemp;
        private ComboBox cbTemp;
        private Label lblHumi;
        private ComboBox cbHumi;
        private Label lblDiffPressure;
        private ComboBox cbDiffPressure;
        private Label lblCO2;
        private ComboBox cbCO2;
        private CheckBox chkCheckUpdate;
        private Button btOK;
        private Button btCancel;

        /// <summary>
        /// OK writes into this object directly; the dialog keeps no separate copy of the choices.
        /// </summary>
        private readonly AppSettings _Settings;

        //------------------------------------------------------------------------
        public AppSettingsDialog(AppSettings settings)
        {
            _Settings = settings;
            InitializeComponent();
        }

        //------------------------------------------------------------------------
        private void AppSettingsDialog_Load(object sender, EventArgs e)
        {
            Localize();
            FillComboBoxes();
            // The check box is set from the object on every Load, not in the designer code.
            chkCheckUpdate.Checked = _Settings.CheckUpdate;
        }

        //------------------------------------------------------------------------
        private void FillComboBoxes()
        {
            // The neutral resources also answer for the invariant culture; it is no choice.
            List<CultureInfo> languages = LanguageData.GetSupportedLanguages()
                .Where(ci => !ci.Equals(CultureInfo.InvariantCulture)).ToList();
            // If FindLanguage returns null, no item equals it and FillComboBox falls back to the
            // first language in the list.
            FillComboBox(cbLanguage, languages, GetLanguageDisplayName,
                FindLanguage(languages, _Settings.Language));

            FillComboBox(cbTemp, GetEnumValues<AppSettings.UnitTemp>(),
                LanguageData.GetTempUnitName, _Settings.TempUnit);
            FillComboBox(cbHumi, GetEnumValues<AppSettings.UnitHumidity>(),
                LanguageData.GetHumiUnitName, _Settings.HumiUnit);
            FillComboBox(cbDiffPressure, GetEnumValues<AppSettings.UnitDiffPressure>(),
                LanguageData.GetDiffPressUnitName, _Settings.DiffPressureUnit);
            FillComboBox(cbCO2, GetEnumValues<AppSettings.UnitCO2>(),
                LanguageData.GetCO2UnitName, _Settings.CO2Unit);
        }

        //------------------------------------------------------------------------
        private static IEnumerable<T> GetEnumValues<T>()
        {
            // Enum.GetValues returns the values sorted by their underlying number, which fixes the
            // order shown in the box.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        //------------------------------------------------------------------------
        private static void FillComboBox<T>(ComboBox cb, IEnumerable<T> values, Func<T, string> display, T selected)
        {
            // Each value is paired with its text so DisplayMember and ValueMember can name the
            // pair's Display and Value; SelectedValue then returns the typed value.
            var items = values.Select(v => new ValueDisplayPair<T, string>(v, display(v))).ToList();
            // The members are set before DataSource, so binding happens once, with the right
            // properties.
            cb.DisplayMember = "Display";
            cb.ValueMember = "Value";
            cb.DataSource = items;
            // An empty list is skipped because index 0 would throw. Otherwise the stored value is
            // selected: e.g. a match at index 2 selects 2, while no match (-1) is clamped to 0.
            if (items.Count > 0)
                cb.SelectedIndex = Math.Max(0, items.FindIndex(i => EqualityComparer<T>.Default.Equals(i.Value, selected)));
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// The supported culture that matches the setting or one of its parents, else the loaded
        /// culture's; null if neither is supported.
        /// </summary>
        private static CultureInfo FindLanguage(List<CultureInfo> languages, string language)
        {
            // The stored name is tried first, then LanguageData.LoadedCulture; a null candidate
            // fails the loop condition at once and is passed over.
            foreach (CultureInfo start in new[] { TryGetCulture(language), LanguageData.LoadedCulture })
            {
                // Walks up the parent chain, e.g. de-AT then de, so a stored regional culture
                // still selects its neutral language. It stops at the invariant culture, whose
                // Parent is itself and would never end the loop.
                for (CultureInfo ci = start; ci != null && !ci.Equals(CultureInfo.InvariantCulture); ci = ci.Parent)
                {
                    // Contains relies on CultureInfo.Equals, which compares name and compare info
                    // rather than references.
                    if (languages.Contains(ci)) return ci;
                }
            }
            // Reached only when neither candidate nor any of their parents is among the offered
            // languages.
            return null;
        }

        //------------------------------------------------------------------------
        private static CultureInfo TryGetCulture(string name)
        {
            // Null or whitespace names give null without trying to build a culture.
            if (string.IsNullOrWhiteSpace(name)) return null;
            try
            {
                return new CultureInfo(name);
            }
            catch (ArgumentException)
            {
                // Unknown names throw CultureNotFoundException, an ArgumentException, and come
                // back as null, so FindLanguage moves on to the loaded culture.
                return null;
            }
        }

        //------------------------------------------------------------------------
        private static string GetLanguageDisplayName(CultureInfo ci)
        {
            // Each language is named in its own tongue so its speakers can find it; DisplayName is
            // the fallback, then the culture code.
            string name = string.IsNullOrEmpty(ci.NativeName) ? ci.DisplayName : ci.NativeName;
            if (string.IsNullOrEmpty(name)) return ci.Name;
            // Some native names start in lower case ("français").
            return char.ToUpper(name[0], ci) + name.Substring(1);
        }

        //------------------------------------------------------------------------
        private void btOK_Click(object sender, EventArgs e)
        {
            // With no selection SelectedValue is null, and `as` yields null. The stored language
            // is then kept instead of being cleared.
            var language = cbLanguage.SelectedValue as CultureInfo;
            if (language != null)
                _Settings.Language = language.Name;
            // `as` with the nullable enum type yields null for a missing selection, so each unit
            // changes only when a value was picked.
            var temp = cbTemp.SelectedValue as AppSettings.UnitTemp?;
            if (temp != null)
                _Settings.TempUnit = temp.Value;
            var humi = cbHumi.SelectedValue as AppSettings.UnitHumidity?;
            if (humi != null)
                _Settings.HumiUnit = humi.Value;
            var diffPressure = cbDiffPressure.SelectedValue as AppSettings.UnitDiffPressure?;
            if (diffPressure != null)
                _Settings.DiffPressureUnit = diffPressure.Value;
            var co2 = cbCO2.SelectedValue as AppSettings.UnitCO2?;
            if (co2 != null)
                _Settings.CO2Unit = co2.Value;
            // The check box has no third state, so this setting is always written.
            _Settings.CheckUpdate = chkCheckUpdate.Checked;

            DialogResult = DialogResult.OK;
            Close();
        }

        //------------------------------------------------------------------------
        private void btCancel_Click(object sender, EventArgs e)
        {
            // btCancel is also the form's CancelButton, so Escape runs this handler too and
            // nothing is written.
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            lblLanguage = new Label();
            cbLanguage = new ComboBox();
            gbUnits = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            lblTemp = new Label();
            cbTemp = new ComboBox();
            lblHumi = new Label();
            cbHumi = new ComboBox();
            lblDiffPressure = new Label();
            cbDiffPressure = new ComboBox();
            lblCO2 = new Label();
            cbCO2 = new ComboBox();
            chkCheckUpdate = new CheckBox();
            btOK = new Button();
            btCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
            gbUnits.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(lblLanguage, 0, 0);
            tableLayoutPanel1.Controls.Add(cbLanguage, 1, 0);
            tableLayoutPanel1.Controls.Add(gbUnits, 0, 1);
            tableLayoutPanel1.Controls.Add(chkCheckUpdate, 0, 2);
            tableLayoutPanel1.Controls.Add(btOK, 0, 3);
            tableLayoutPanel1.Controls.Add(btCancel, 1, 3);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new Padding(6);
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(334, 245);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblLanguage
            // 
            lblLanguage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblLanguage.AutoSize = true;
            lblLanguage.Location = new Point(9, 13);
            lblLanguage.Name = "lblLanguage";
            lblLanguage.Size = new Size(152, 15);
            lblLanguage.TabIndex = 0;
            lblLanguage.Tag = "Common.Language";
            lblLanguage.Text = "lblLanguage";
            // 
            // cbLanguage
            // 
            cbLanguage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.FormattingEnabled = true;
            cbLanguage.Location = new Point(167, 9);
            cbLanguage.Name = "cbLanguage";
            cbLanguage.Size = new Size(158, 23);
            cbLanguage.TabIndex = 1;
            // 
            // gbUnits
            // 
            tableLayoutPanel1.SetColumnSpan(gbUnits, 2);
            gbUnits.Controls.Add(tableLayoutPanel2);
            gbUnits.Dock = DockStyle.Fill;
            gbUnits.Location = new Point(9, 38);
            gbUnits.Name = "gbUnits";
            gbUnits.Size = new Size(316, 140);
            gbUnits.TabIndex = 2;
            gbUnits.TabStop = false;
            gbUnits.Tag = "Common.Units";
            gbUnits.Text = "gbUnits";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Controls.Add(lblTemp, 0, 0);
            tableLayoutPanel2.Controls.Add(cbTemp, 1, 0);
            tableLayoutPanel2.Controls.Add(lblHumi, 0, 1);
            tableLayoutPanel2.Controls.Add(cbHumi, 1, 1);
            tableLayoutPanel2.Controls.Add(lblDiffPressure, 0, 2);
            tableLayoutPanel2.Controls.Add(cbDiffPressure, 1, 2);
            tableLayoutPanel2.Controls.Add(lblCO2, 0, 3);
            tableLayoutPanel2.Controls.Add(cbCO2, 1, 3);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(3, 19);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 4;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.Size = new Size(310, 118);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // lblTemp
            // 
            lblTemp.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblTemp.AutoSize = true;
            lblTemp.Location = new Point(3, 7);
            lblTemp.Name = "lblTemp";
            lblTemp.Size = new Size(149, 15);
            lblTemp.TabIndex = 0;
            lblTemp.Tag = "Common.Measure.Temp";
            lblTemp.Text = "lblTemp";
            // 
            // cbTemp
            // 
            cbTemp.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbTemp.DropDownStyle = ComboBoxStyle.DropDownList;
            cbTemp.FormattingEnabled = true;
            cbTemp.Location = new Point(158, 3);
            cbTemp.Name = "cbTemp";
            cbTemp.Size = new Size(149, 23);
            cbTemp.TabIndex = 1;
            // 
            // lblHumi
            // 
            lblHumi.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblHumi.AutoSize = true;
            lblHumi.Location = new Point(3, 36);
            lblHumi.Name = "lblHumi";
            lblHumi.Size = new Size(149, 15);
            lblHumi.TabIndex = 2;
            lblHumi.Tag = "Common.Measure.Humi";
            lblHumi.Text = "lblHumi";
            // 
            // cbHumi
            // 
            cbHumi.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbHumi.DropDownStyle = ComboBoxStyle.DropDownList;
            cbHumi.FormattingEnabled = true;
            cbHumi.Location = new Point(158, 32);
            cbHumi.Name = "cbHumi";
            cbHumi.Size = new Size(149, 23);
            cbHumi.TabIndex = 3;
            // 
            // lblDiffPressure
            // 
            lblDiffPressure.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblDiffPressure.AutoSize = true;
            lblDiffPressure.Location = new Point(3, 65);
            lblDiffPressure.Name = "lblDiffPressure";
            lblDiffPressure.Size = new Size(149, 15);
            lblDiffPressure.TabIndex = 4;
            lblDiffPressure.Tag = "Common.Measure.DiffPressure";
            lblDiffPressure.Text = "lblDiffPressure";
            // 
            // cbDiffPressure
            // 
            cbDiffPressure.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbDiffPressure.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDiffPressure.FormattingEnabled = true;
            cbDiffPressure.Location = new Point(158, 61);
            cbDiffPressure.Name = "cbDiffPressure";
            cbDiffPressure.Size = new Size(149, 23);
            cbDiffPressure.TabIndex = 5;
            // 
            // lblCO2
            // 
            lblCO2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblCO2.AutoSize = true;
            lblCO2.Location = new Point(3, 94);
            lblCO2.Name = "lblCO2";
            lblCO2.Size = new Size(149, 15);
            lblCO2.TabIndex = 6;
            lblCO2.Tag = "Common.Measure.CO2";
            lblCO2.Text = "lblCO2";
            // 
            // cbCO2
            // 
            cbCO2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            cbCO2.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCO2.FormattingEnabled = true;
            cbCO2.Location = new Point(158, 90);
            cbCO2.Name = "cbCO2";
            cbCO2.Size = new Size(149, 23);
            cbCO2.TabIndex = 7;
            // 
            // chkCheckUpdate
            // 
            chkCheckUpdate.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            chkCheckUpdate.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(chkCheckUpdate, 2);
            chkCheckUpdate.Location = new Point(9, 184);
            chkCheckUpdate.Name = "chkCheckUpdate";
            chkCheckUpdate.Size = new Size(316, 19);
            chkCheckUpdate.TabIndex = 3;
            chkCheckUpdate.Tag = "Sentences.CheckUpdateOnStart";
            chkCheckUpdate.Text = "chkCheckUpdate";
            chkCheckUpdate.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            btOK.Anchor = AnchorStyles.None;
            btOK.Location = new Point(41, 209);
            btOK.Name = "btOK";
            btOK.Size = new Size(87, 27);
            btOK.TabIndex = 4;
            btOK.Tag = "Common.OK";
            btOK.Text = "xOK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);
            // 
            // btCancel
            // 
            btCancel.Anchor = AnchorStyles.None;
            btCancel.Location = new Point(206, 209);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(87, 27);
            btCancel.TabIndex = 5;
            btCancel.Tag = "Common.Cancel";
            btCancel.Text = "xCancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += new EventHandler(btCancel_Click);
            // 
            // AppSettingsDialog
            // 
            AcceptButton = btOK;
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new Size(334, 245);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AppSettingsDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Tag = "Common.Options";
            Text = "AppSettingsDialog";
            Load += new EventHandler(AppSettingsDialog_Load);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            gbUnits.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
