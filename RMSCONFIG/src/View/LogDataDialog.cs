/*
 * Shows a device data log as a time chart and a table, exports it to a semicolon-separated file
 * and reads such files back. Data comes either from SetData, which takes the serials from the
 * device, or from SetDataFromFile, which parses a file. Both only fill the fields; the Load
 * handler then builds the chart and table from them, and closes the form when there are no
 * entries. Export writes a base64 XML metadata line marked "#M" whose type list fixes the column
 * layout, and import uses that list to find and split data rows. In the chart, the right mouse
 * button zooms out instead of opening a menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RMSCONFIG.Model;
using RMSCONFIG.Tools;
using RMSCONFIG.View.Controls;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using static wDevicePortable.PlattformImplementations.OSImpl;
using ZedGraph;

namespace RMSCONFIG.View
{
    /// <summary>
    /// Dieser Dialog zeigt den Datenlog (<see cref="ILogData_Base"/>) an
    /// </summary>
    public class LogDataDialog : Form
    {
        /// <summary>
        /// Serials written to the export, taken from the device in SetData or from the file
        /// metadata on import. The probe serial falls back to the device serial.
        /// </summary>
        private uint _DeviceSerial = 0;
        private uint _ProbeSerial = 0;
        /// <summary>
        /// Log that is shown and exported. It stays null until SetData or SetDataFromFile runs. One
        /// of them must run before the form loads, because Load closes the form when this or its
        /// entry list is null.
        /// </summary>
        private ILogData_Base _Data = null;

        private System.ComponentModel.IContainer components = null;
        private MenuStrip msLogData;
        private ToolStripMenuItem xFileToolStripMenuItem;
        private ZedGraphControl zgcChart;
        private DataGridView dgvData;
        private ToolStripMenuItem xSaveAscsvToolStripMenuItem;

        public LogDataDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only stores state; the chart and table are built later in the Load handler, so call this
        /// before showing the form. The probe serial equals the device serial unless the current
        /// measurement carries its own probe serial.
        /// </summary>
        public void SetData(Model.Devices.BaseDevice dev, ILogData_Base data)
        {
            this._DeviceSerial = dev.Factory.Serial;
            this._ProbeSerial = this._DeviceSerial;
            if (dev.Measure is IMeasurementData_ProbeSerial)
            {
                this._ProbeSerial = (dev.Measure as IMeasurementData_ProbeSerial).ProbeSerial;
            }

            this._Data = data;
        }

        private void LogDataDialog_Load(object sender, EventArgs e)
        {
            if (base.DesignMode)
            {
                return;
            }

            // This handler is added on each load and removed when the dialog closes.
            EventHandler localize = delegate
            {
                this.Localize();
            };
            LanguageData.LanguageChanged += localize;
            this.FormClosed += delegate { LanguageData.LanguageChanged -= localize; };
            this.Localize();
            this.InitControls();

            // Closing from inside Load means an empty dialog never stays open, and the FormClosed
            // event that follows removes the language handler added above.
            if (this._Data != null && this._Data.Data != null)
            {
                this.CreateData();
            }
            else
            {
                this.Close();
            }
        }

        private void xSaveAscsvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ExportToCSV();
        }

        private void InitControls()
        {
            // Chart styling: fixed font size, no title or outer border, and light dotted grids
            // without tick marks. The X axis is a date axis, which is why CreateChart feeds
            // timestamps as OLE Automation dates.
            this.zgcChart.GraphPane.IsFontsScaled = false;
            this.zgcChart.GraphPane.Title.IsVisible = false;
            this.zgcChart.GraphPane.Border.IsVisible = false;
            this.zgcChart.GraphPane.Chart.Fill = new Fill(Color.White, Color.WhiteSmoke, 45f);
            this.zgcChart.GraphPane.Chart.Border.Width = 2f;

            this.zgcChart.GraphPane.XAxis.Type = AxisType.Date;
            this.zgcChart.GraphPane.XAxis.Title.IsVisible = false;
            this.zgcChart.GraphPane.XAxis.MajorGrid.IsVisible = true;
            this.zgcChart.GraphPane.XAxis.MajorGrid.DashOff = 0f;
            this.zgcChart.GraphPane.XAxis.MajorGrid.DashOn = 1f;
            this.zgcChart.GraphPane.XAxis.MajorGrid.Color = Color.LightGray;
            this.zgcChart.GraphPane.XAxis.MinorTic.Size = 0f;
            this.zgcChart.GraphPane.XAxis.MajorTic.Size = 0f;

            this.zgcChart.GraphPane.YAxis.Title.IsVisible = false;
            this.zgcChart.GraphPane.YAxis.MajorGrid.IsVisible = true;
            this.zgcChart.GraphPane.YAxis.MajorGrid.DashOff = 0f;
            this.zgcChart.GraphPane.YAxis.MajorGrid.DashOn = 1f;
            this.zgcChart.GraphPane.YAxis.MajorGrid.Color = Color.LightGray;
            this.zgcChart.GraphPane.YAxis.MinorTic.Size = 0f;
            this.zgcChart.GraphPane.YAxis.MajorTic.Size = 0f;
            this.zgcChart.GraphPane.YAxis.MajorGrid.IsZeroLine = false;

            // Panning, editing and wheel zoom are off, so the view changes only through box zoom
            // and the right-click zoom-out handlers attached below.
            this.zgcChart.IsEnableVPan = false;
            this.zgcChart.IsEnableVEdit = false;
            this.zgcChart.IsEnableHPan = false;
            this.zgcChart.IsEnableHEdit = false;
            this.zgcChart.IsEnableWheelZoom = false;//Scrollen im Diagramm gefuellschen, standardmaessig wird sosnt per Scrollen reingezoomt ...
            this.zgcChart.IsShowContextMenu = false; //RButton Menü des Diagramms nicht anzeigen
            this.zgcChart.MouseClick += this.ZgcChart_MouseClick;
            this.zgcChart.MouseDoubleClick += this.ZgcChart_MouseDoubleClick;

            // The table is display only: one fully selected row at a time and no new-row line.
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.AllowUserToResizeRows = false;
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.ReadOnly = true;
            this.dgvData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvData.MultiSelect = false;
        }

        private void CreateData()
        {
            // Chart and table each walk the whole log separately; neither depends on the other.
            this.CreateChart();
            this.CreateTable();
        }

        private void CreateChart()
        {
            // Maps each value type to its curves, one curve per value index, so a type with two
            // values per entry gets two lines.
            Dictionary<MeasurePointType, List<LineItem>> tvc = new Dictionary<MeasurePointType, List<LineItem>>();

            foreach (LogDataEntry entry in this._Data.Data)
            {
                foreach (KeyValuePair<MeasurePointType, List<float>> kvp in entry.MeasureValues)
                {
                    if (!tvc.ContainsKey(kvp.Key))
                    {
                        tvc.Add(kvp.Key, new List<LineItem>());
                    }

                    // Curves are created lazily: when an entry holds more values for a type than
                    // there are curves, the missing ones are added. Example: the first entry has 1
                    // value of A and a later one has 3, so curves A[1] and A[2] appear at that
                    // later entry and have no points for earlier timestamps.
                    while (kvp.Value.Count > tvc[kvp.Key].Count)
                    {
                        // The legend shows the type name and the display unit; the unit comes from
                        // converting 0, since only the unit is needed.
                        string valText = string.Format("{0} [{1}]", LanguageData.GetValueTypeName(kvp.Key), ValueFormatConvert.Create(kvp.Key, 0f).ConvertedUnit);

                        // The color comes from the number of curves already on the pane, so each
                        // new curve gets the next chart color whatever its type.
                        LineItem lineItem = this.zgcChart.GraphPane.AddCurve(valText, new PointPairList(), HSLColor.GetChartColor(this.zgcChart.GraphPane.CurveList.Count), SymbolType.None);
                        lineItem.Line.Width = DeviceControlMeasure.DEF_LINE_WIDTH;
                        lineItem.Line.IsAntiAlias = true;
                        tvc[kvp.Key].Add(lineItem);

                        // These two period types are drawn as steps that hold each value until the
                        // next point.
                        if (kvp.Key == MeasurePointType.REF_PERIODE || kvp.Key == MeasurePointType.REF_PERIODE_TEMP)
                        {
                            lineItem.Line.StepType = StepType.ForwardStep;
                        }
                    }

                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        float val = kvp.Value[i];

                        // Infinity becomes NaN, and NaN skips the unit conversion, so only finite
                        // readings are converted.
                        if (float.IsInfinity(val))
                            val = float.NaN;

                        if (!float.IsNaN(val))
                            val = ValueFormatConvert.Create(kvp.Key, val).ConvertedValue;

                        (tvc[kvp.Key][i].Points as PointPairList).Add(entry.Timestamp.ToOADate(), val);
                    }
                }
            }
            // Recomputes the axis ranges from all added points; without it the axes keep their
            // previous scale.
            this.zgcChart.AxisChange();
        }

        private void CreateTable()
        {
            // Works in two passes: the first creates every column, so the second can fill each row
            // by index. Column 0 is the timestamp.
            this.dgvData.SuspendLayout();

            Dictionary<MeasurePointType, List<DataGridViewTextBoxColumn>> dict = new Dictionary<MeasurePointType, List<DataGridViewTextBoxColumn>>();

            DataGridViewTextBoxColumn tsCol = new DataGridViewTextBoxColumn();
            tsCol.HeaderText = LanguageData.GetText("Common.Timestamp");
            tsCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgvData.Columns.Add(tsCol);

            foreach (LogDataEntry entry in this._Data.Data)
            {
                foreach (KeyValuePair<MeasurePointType, List<float>> kvp in entry.MeasureValues)
                {
                    if (!dict.ContainsKey(kvp.Key))
                    {
                        dict.Add(kvp.Key, new List<DataGridViewTextBoxColumn>());
                    }

                    // Same lazy rule as the chart: one column per value index of each type, added
                    // when an entry first shows more values than there are columns. Columns follow
                    // first appearance across the whole log.
                    while (kvp.Value.Count > dict[kvp.Key].Count)
                    {
                        string valText = string.Format("{0} [{1}]", LanguageData.GetValueTypeName(kvp.Key), ValueFormatConvert.Create(kvp.Key, 0f).ConvertedUnit);
                        DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                        col.HeaderText = valText;
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        
                        dict[kvp.Key].Add(col);
                        this.dgvData.Columns.Add(col);
                    }
                }

            }

            foreach (LogDataEntry entry in this._Data.Data)
            {
                // Cells for types or indexes that an entry lacks stay empty.
                int idx = this.dgvData.Rows.Add();
                DataGridViewRow row = this.dgvData.Rows[idx];
                
                row.Cells[0].Value = entry.Timestamp;

                foreach (KeyValuePair<MeasurePointType, List<float>> kvp in entry.MeasureValues)
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        float val = kvp.Value[i];
                        if (float.IsInfinity(val))
                            val = float.NaN;

                        FormattedValue formVal = ValueFormatConvert.Create(kvp.Key, val);
                        // dict gives the grid column for a type and value index. Its Index is the
                        // position in the grid, which is 1 or higher because of the timestamp
                        // column.
                        row.Cells[dict[kvp.Key][i].Index].Value = formVal.ConvertedValueStr;
                    }
                }
            }

            this.dgvData.ResumeLayout();
        }

        private void ZgcChart_MouseClick(object sender, MouseEventArgs e)
        {
            // The chart's context menu is off, so the right button steps back one zoom level. When
            // that empties the stack, the original scale is restored.
            if (e.Button == MouseButtons.Right)
            {
                ZoomStateStack stack = this.zgcChart.GraphPane.ZoomStack;

                if (stack.Count > 0)
                {
                    this.zgcChart.ZoomOut(this.zgcChart.GraphPane);

                    if (stack.Count == 0)
                    {
                        this.zgcChart.RestoreScale(this.zgcChart.GraphPane);
                    }
                }
            }
        }

        private void ZgcChart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click raises the single-click handler first, which already pops one level,
            // so the stack count is checked here before zooming out fully.
            if (e.Button == MouseButtons.Right && this.zgcChart.GraphPane.ZoomStack.Count > 0)
            {
                this.zgcChart.ZoomOutAll(this.zgcChart.GraphPane);
                this.zgcChart.RestoreScale(this.zgcChart.GraphPane);
            }
        }

        private void ExportToCSV()
        {
            using (var sfd = new SaveFileDialog())
            {
                // The filter only limits what the save dialog lists; the chosen name is used as
                // the dialog returns it.
                sfd.Filter = "Logfile(.csv)|*.csv;";

                if (sfd.ShowDialog(this.FindForm()) == System.Windows.Forms.DialogResult.OK)
                {
                    this.ExportToCSV(sfd.FileName);
                }
            }
        }

        private void ExportToCSV(string fileName)
        {
            // The metadata stores the current culture, so import can parse timestamps and numbers
            // the way they are written below. It also stores the type list, so import knows how
            // many columns a data row has.
            LogFileMetaData_V2 meta = new LogFileMetaData_V2()
            {
                DeviceSerial = this._DeviceSerial,
                ProbeSerial = this._ProbeSerial,
                CultureName = System.Globalization.CultureInfo.CurrentCulture.Name,
                Types = this.GetValueTypes()
            };

            // The XML is base64 encoded so that it fits on one line after the "#M" marker that
            // GetMeta_V1 and GetMeta_V2 search for.
            byte[] metaBytes = XMLSerialization.XMLSerialize(true, meta);
            string metaText = Convert.ToBase64String(metaBytes);

            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                // Layout: metadata line, blank line, device and probe serial lines, blank line,
                // header, one row per entry, closing blank line. Import skips the serial and
                // header lines because their first field is not a date.
                writer.WriteLine("#M" + metaText);
                writer.WriteLine("");
                writer.WriteLine("{0};{1}", LanguageData.GetText("Common.DeviceSerial"), meta.DeviceSerial);
                writer.WriteLine("{0};{1}", LanguageData.GetText("Common.ProbeSerial"), meta.ProbeSerial);
                writer.WriteLine("");

                List<string> line = new List<string>();
                line.Add(LanguageData.GetText("Common.Timestamp"));
                foreach (MeasurePointType type in meta.Types)
                    line.Add(string.Format("{0} [{1}]", LanguageData.GetValueTypeName(type), ValueFormatConvert.Create(type, 0f).Unit));

                string lineText = string.Join(";", line);
                writer.WriteLine(lineText);

                foreach (LogDataEntry data in this._Data.Data)
                {
                    line.Clear();

                    // The timestamp text uses the current culture, which is the one stored in the
                    // metadata.
                    line.Add(data.Timestamp.ToString());

                    // Groups the type list into each type and its count, in the order types first
                    // appear. Import walks the same grouping, so both sides agree on which column
                    // belongs to which type. Example: types [A, A, B] give A with 2 columns, then
                    // B with 1.
                    foreach (KeyValuePair<MeasurePointType, List<MeasurePointType>> pair in meta.Types.GroupBy(t => t).ToDictionary(g => g.Key, g => g.ToList()))
                    {
                        MeasurePointType valueType = pair.Key;
                        int cnt = pair.Value.Count;
                        var valueList = data.MeasureValues.Where(mv => mv.Key == valueType).Select(mv => mv.Value).FirstOrDefault();

                        // Each type always gets its full column count, so rows stay aligned with
                        // the header. A missing list, a short list, NaN or infinity writes "-.-",
                        // which the float parse on import rejects and turns back into NaN.
                        for (int i = 0; i < cnt; i++)
                        {
                            if (valueList != null && valueList.Count > i)
                            {
                                float val = valueList[i];

                                if (!float.IsInfinity(val))
                                {
                                    if (!float.IsNaN(val))
                                    {
                                        line.Add(ValueFormatConvert.Create(valueType, val).ValueStr);
                                    }
                                    else
                                    {
                                        line.Add("-.-");
                                    }
                                }
                                else
                                {
                                    line.Add("-.-");
                                }
                            }
                            else
                            {
                                line.Add("-.-");
                            }
                        }
                    }

                    lineText = string.Join(";", line);
                    writer.WriteLine(lineText);
                }

                // This trailing blank line ends the data block on import.
                writer.WriteLine("");
            }
        }

        /// <summary>
        /// Loads a file written by ExportToCSV into the same fields that SetData fills; call it
        /// before showing the form. The file is read twice, first with the V1 metadata format, then
        /// with V2, and any data block found in the second pass replaces what the first pass
        /// loaded.
        /// </summary>
        public bool SetDataFromFile(string fileName)
        {
            // Export is hidden for a loaded file. The form's Tag holds the title text key; it is
            // used here for the title together with the file name and then cleared, so a second
            // call finds Tag null.
            this.msLogData.Visible = false;
            this.Text = string.Format("{0} [{1}]", LanguageData.GetText(this.Tag as string), fileName);
            this.Tag = null;

            using (StreamReader sr = new StreamReader(fileName))
            {
                LogFileMetaData_V1 meta = null;

                // Each "#M" block starts a new log that replaces the previous one, so with several
                // blocks the last readable one wins. The loop ends at the end of the file or at
                // the first metadata line that fails to decode.
                while ((meta = this.GetMeta_V1(sr)) != null)
                {
                    this._DeviceSerial = meta.DeviceSerial;
                    this._ProbeSerial = meta.ProbeSerial;
                    this._Data = new LoadedLogData();
                    this._Data.Data = new List<LogDataEntry>();

                    // Timestamps and numbers are parsed in the culture the file was written in,
                    // not the current one.
                    System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo(meta.CultureName);

                    string readline = null;
                    DateTime dt = new DateTime();
                    bool foundStartOfData = false;

                    // Skips the serial and header lines. Data starts at the first line that has
                    // exactly one field per type plus the timestamp, and whose first field parses
                    // as a date. Example: types [A, B] need three fields.
                    do
                    {
                        readline = sr.ReadLine();

                        if (readline != null)
                        {
                            bool split = readline.Split(new char[] { ';' }).Length == (1 + meta.Types.Count);
                            bool date = split && DateTime.TryParse(readline.Split(new char[] { ';' })[0], cult, System.Globalization.DateTimeStyles.None, out dt);

                            if (split && date)
                            {
                                foundStartOfData = true;
                            }
                        }
                    } while (readline != null && !foundStartOfData);

                    if (readline != null)
                    {
                        if (foundStartOfData)
                        {
                            do
                            {
                                // Unlike the start search, this split drops empty fields, so a row
                                // with an empty value no longer has the expected field count and
                                // is skipped.
                                string[] split = readline.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

                                if (split.Length == (meta.Types.Count + 1))
                                {
                                    LogDataEntry data = new LogDataEntry();
                                    data.Timestamp = DateTime.Parse(split[0], cult);
                                    data.MeasureValues = new Dictionary<MeasurePointType, List<float>>();

                                    int pos = 1;
                                    // Values are assigned to types with the same grouping as
                                    // export, and pos walks the columns from left to right.
                                    // Example: types [A, A, B] and row "t;1;2;3" give A = [1, 2]
                                    // and B = [3].
                                    foreach (KeyValuePair<MeasurePointType, List<MeasurePointType>> pair in meta.Types.GroupBy(t => t).ToDictionary(g => g.Key, g => g.ToList()))
                                    {
                                        MeasurePointType valueType = pair.Key;
                                        int cnt = pair.Value.Count;

                                        data.MeasureValues.Add(valueType, new List<float>());

                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // V1 values are converted to metric according to the
                                            // unit setting stored in the file.
                                            data.MeasureValues[valueType].Add(this.ParseFloatConvert(split[pos], cult, meta.UnitFormat, valueType));
                                            pos++;
                                        }
                                    }

                                    this._Data.Data.Add(data);
                                }

                                // Reading stops at the end of the file or at the first blank line,
                                // which export writes after the last row.
                                readline = sr.ReadLine();
                            } while (readline != null && !string.IsNullOrWhiteSpace(readline));

                            meta = null;
                        }

                    }
                }
            }

            // Second pass from the start of the file, this time for V2 metadata. The row rules are
            // the same as above, but values are stored as read, without unit conversion.
            using (StreamReader sr = new StreamReader(fileName))
            {
                LogFileMetaData_V2 meta = null;

                while ((meta = this.GetMeta_V2(sr)) != null)
                {
                    this._DeviceSerial = meta.DeviceSerial;
                    this._ProbeSerial = meta.ProbeSerial;
                    this._Data = new LoadedLogData();
                    this._Data.Data = new List<LogDataEntry>();

                    System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo(meta.CultureName);

                    string readline = null;
                    DateTime dt = new DateTime();
                    bool foundStartOfData = false;

                    do
                    {
                        readline = sr.ReadLine();

                        if (readline != null)
                        {
                            bool split = readline.Split(new char[] { ';' }).Length == (1 + meta.Types.Count);
                            bool date = split && DateTime.TryParse(readline.Split(new char[] { ';' })[0], cult, System.Globalization.DateTimeStyles.None, out dt);

                            if (split && date)
                            {
                                foundStartOfData = true;
                            }
                        }
                    } while (readline != null && !foundStartOfData);

                    if (readline != null)
                    {
                        if (foundStartOfData)
                        {
                            do
                            {
                                string[] split = readline.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

                                if (split.Length == (meta.Types.Count + 1))
                                {
                                    LogDataEntry data = new LogDataEntry();
                                    data.Timestamp = DateTime.Parse(split[0], cult);
                                    data.MeasureValues = new Dictionary<MeasurePointType, List<float>>();

                                    int pos = 1;
                                    foreach (KeyValuePair<MeasurePointType, List<MeasurePointType>> pair in meta.Types.GroupBy(t => t).ToDictionary(g => g.Key, g => g.ToList()))
                                    {
                                        MeasurePointType valueType = pair.Key;
                                        int cnt = pair.Value.Count;

                                        data.MeasureValues.Add(valueType, new List<float>());

                                        for (int i = 0; i < cnt; i++)
                                        {
                                            data.MeasureValues[valueType].Add(this.ParseFloat(split[pos], cult));
                                            pos++;
                                        }
                                    }

                                    this._Data.Data.Add(data);
                                }

                                readline = sr.ReadLine();
                            } while (readline != null && !string.IsNullOrWhiteSpace(readline));

                            meta = null;
                        }

                    }
                }
            }

            // True only when a log with at least one entry was loaded; otherwise Load closes the
            // form.
            return this._Data?.Data?.Any() == true;
        }


        /// <summary>
        /// Consumes lines up to and including the next line that starts with "#M", so the caller
        /// continues reading right after it. Returns null at the end of the file, or when the text
        /// is not valid base64 or does not deserialize; the exception is swallowed.
        /// </summary>
        private LogFileMetaData_V1 GetMeta_V1(StreamReader sr)
        {
            string line = null;
            do
            {
                line = sr.ReadLine();
            } while (line != null && !line.StartsWith("#M"));

            if (line != null && line.StartsWith("#M"))
            {
                line = line.Substring(2).Trim();

                try
                {
                    byte[] metaArr = Convert.FromBase64String(line);
                    return XMLSerialization.XMLDeSerialize<LogFileMetaData_V1>(true, metaArr);
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Same scan as GetMeta_V1, but deserializes the V2 metadata type.
        /// </summary>
        private LogFileMetaData_V2 GetMeta_V2(StreamReader sr)
        {
            string line = null;
            do
            {
                line = sr.ReadLine();
            } while (line != null && !line.StartsWith("#M"));

            if (line != null && line.StartsWith("#M"))
            {
                line = line.Substring(2).Trim();

                try
                {
                    byte[] metaArr = Convert.FromBase64String(line);
                    return XMLSerialization.XMLDeSerialize<LogFileMetaData_V2>(true, metaArr);
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Returns NaN for text that does not parse in the file's culture, such as the "-.-"
        /// placeholder. Parsed values are converted according to the stored unit setting.
        /// </summary>
        private float ParseFloatConvert(string text, System.Globalization.CultureInfo parseCult, AppSettings.Units units, MeasurePointType measurePointType)
        {
            float val = float.NaN;

            if (!float.TryParse(text, System.Globalization.NumberStyles.Float, parseCult, out val))
            {
                return float.NaN;
            }

            val = ValueFormatConvert.ConvertToMetricOLD(val, measurePointType, units).Value;
            return val;
        }

        /// <summary>
        /// Same as ParseFloatConvert but without unit conversion; unparseable text gives NaN.
        /// </summary>
        private float ParseFloat(string text, System.Globalization.CultureInfo parseCult)
        {
            float val = float.NaN;

            if (!float.TryParse(text, System.Globalization.NumberStyles.Float, parseCult, out val))
            {
                return float.NaN;
            }

            return val;
        }

        /// <summary>
        /// The list becomes the metadata type list, so its length plus one is the field count that
        /// import uses to recognise data rows.
        /// </summary>
        private List<MeasurePointType> GetValueTypes()
        {
            // This builds one column per value index of each type, grouped by type in order of
            // first appearance as the rows are written. Example: A with 2 values gives [A, A]. If
            // entries hold different counts for one type, the largest count sets its columns.
            var query = this._Data.Data.SelectMany(d => d.MeasureValues.Select(mv => new { Type = mv.Key, Cnt = mv.Value.Count })).GroupBy(tc => tc.Type)
                                       .SelectMany(g => Enumerable.Range(0, g.Max(tc => tc.Cnt)).Select(x => g.Key)).ToList();

            return query;
        }

        /// <summary>
        /// Runs once on load and again on every language change while the dialog is open.
        /// </summary>
        private void Localize()
        {
            LanguageData.Localize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order in which controls are added matters for docking: the menu is added last, so it
        /// docks first at the top, the grid then takes the left side and the chart fills the rest.
        /// Tags hold text keys; the form's Tag is the title key that SetDataFromFile uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.msLogData = new MenuStrip();
            this.xFileToolStripMenuItem = new ToolStripMenuItem();
            this.xSaveAscsvToolStripMenuItem = new ToolStripMenuItem();
            this.zgcChart = new ZedGraphControl();
            this.dgvData = new DataGridView();
            this.msLogData.SuspendLayout();
            ((ISupportInitialize)this.dgvData).BeginInit();
            this.SuspendLayout();
            // 
            // msLogData
            // 
            this.msLogData.Items.AddRange(new ToolStripItem[] { this.xFileToolStripMenuItem });
            this.msLogData.Location = new Point(0, 0);
            this.msLogData.Name = "msLogData";
            this.msLogData.Padding = new Padding(7, 2, 0, 2);
            this.msLogData.Size = new Size(974, 24);
            this.msLogData.TabIndex = 0;
            this.msLogData.Text = "menuStrip1";
            // 
            // xFileToolStripMenuItem
            // 
            this.xFileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.xSaveAscsvToolStripMenuItem });
            this.xFileToolStripMenuItem.Name = "xFileToolStripMenuItem";
            this.xFileToolStripMenuItem.Size = new Size(42, 20);
            this.xFileToolStripMenuItem.Tag = "Common.File";
            this.xFileToolStripMenuItem.Text = "xFile";
            // 
            // xSaveAscsvToolStripMenuItem
            // 
            this.xSaveAscsvToolStripMenuItem.Name = "xSaveAscsvToolStripMenuItem";
            this.xSaveAscsvToolStripMenuItem.Size = new Size(140, 22);
            this.xSaveAscsvToolStripMenuItem.Tag = "Common.SaveCsv";
            this.xSaveAscsvToolStripMenuItem.Text = "xSave as .csv";
            this.xSaveAscsvToolStripMenuItem.Click += new EventHandler(this.xSaveAscsvToolStripMenuItem_Click);
            // 
            // zgcChart
            // 
            this.zgcChart.Dock = DockStyle.Fill;
            this.zgcChart.Location = new Point(371, 24);
            this.zgcChart.Name = "zgcChart";
            this.zgcChart.ScrollGrace = 0D;
            this.zgcChart.ScrollMaxX = 0D;
            this.zgcChart.ScrollMaxY = 0D;
            this.zgcChart.ScrollMaxY2 = 0D;
            this.zgcChart.ScrollMinX = 0D;
            this.zgcChart.ScrollMinY = 0D;
            this.zgcChart.ScrollMinY2 = 0D;
            this.zgcChart.Size = new Size(603, 569);
            this.zgcChart.TabIndex = 0;
            // 
            // dgvData
            // 
            this.dgvData.BackgroundColor = Color.White;
            this.dgvData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvData.Dock = DockStyle.Left;
            this.dgvData.Location = new Point(0, 24);
            this.dgvData.Name = "dgvData";
            this.dgvData.Size = new Size(371, 569);
            this.dgvData.TabIndex = 0;
            // 
            // LogDataDialog
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(974, 593);
            this.Controls.Add(this.zgcChart);
            this.Controls.Add(this.dgvData);
            this.Controls.Add(this.msLogData);
            this.Font = new Font("Segoe UI", 9F);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MainMenuStrip = this.msLogData;
            this.Name = "LogDataDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Tag = "Common.LogData";
            this.Text = "LogDataDialog";
            this.Load += new EventHandler(this.LogDataDialog_Load);
            this.msLogData.ResumeLayout(false);
            this.msLogData.PerformLayout();
            ((ISupportInitialize)this.dgvData).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
