/*
 * Lets the user choose a gateway device type and, for AC3000 types, a search mode, and then either
 * searches for devices through the gateway or pairs an RF device. Load fills both dropdowns.
 * Either dropdown's selection change recomputes which host and address inputs are shown. Start
 * branches on the chosen type: Undefined runs the RF pairing steps, and any other type runs
 * SearchDevice. Background work disables tlpMain and shows a wait cursor, and completion is
 * marshalled back through BeginInvokeIfRequired, which restores both before any result dialog
 * opens.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using wDevicePortable.Driver.Enums;
using static wDevicePortable.Driver.SAG._SAGData;
using wDevicePortable.Driver.RfInit;

namespace RMSCONFIG.View
{
	public class SAGSearchDeviceDialog : Form
	{
		/// <summary>
		/// Gateway that every search and pairing call goes through; assigned once in the
		/// constructor and never null-checked.
		/// </summary>
		private StandaloneGatewayDevice _Dev;

		private IContainer components;
		private TableLayoutPanel tlpMain;
		private ComboBox cbType;
		private ComboBox cbAc300SearchType;
		private TextBox tbHost;
		private TextBox tbAddr;
		private Label label1;
		private Label cbAc300SearchTypeTitle;
		private Label tbHostTitle;
		private Label tbAddrTitle;
		private TableLayoutPanel tableLayoutPanel2;
		private Button btStartSearch;
		private Button btCancel;

		#region Init and destruction

		public SAGSearchDeviceDialog(StandaloneGatewayDevice dev)
		{
			this.InitializeComponent();
			this._Dev = dev;
		}

		private void SAGSearchDeviceDialog_Load(object sender, EventArgs e)
		{
			this.Localize();

			#region Fill type dropdown

			// One entry per enum value, Undefined included, so the user can pick Undefined to take
			// the RF pairing path.
			List<ValueDisplayPair<SAG_SaveDeviceType, string>> devTypes = Enum.GetValues(typeof(SAG_SaveDeviceType)).Cast<SAG_SaveDeviceType>().Select(dt => new ValueDisplayPair<SAG_SaveDeviceType, string>(dt, LanguageData.GetSAGDeviceName(dt))).ToList();

			this.cbType.DisplayMember = "Display";
			this.cbType.ValueMember = "Value";
			this.cbType.DataSource = devTypes;

			#endregion

			#region Fill search type dropdown

			List<ValueDisplayPair<SAG_AC3000SearchMode, string>> stypes = Enum.GetValues(typeof(SAG_AC3000SearchMode)).Cast<SAG_AC3000SearchMode>().Select(
				st => new ValueDisplayPair<SAG_AC3000SearchMode, string>(st, LanguageData.GetSAGAC3000SearchModeName(st))).ToList();

			this.cbAc300SearchType.DisplayMember = "Display";
			this.cbAc300SearchType.ValueMember = "Value";
			this.cbAc300SearchType.DataSource = stypes;

			// Index 1 is the second enum value in declaration order, so reordering
			// SAG_AC3000SearchMode changes the default search mode.
			this.cbAc300SearchType.SelectedIndex = 1;

			#endregion
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Events

		private void btStartSearch_Click(object sender, EventArgs e)
		{
			// A null selection counts as Undefined, so with nothing selected the click starts RF
			// pairing rather than a search.
			if (((SAG_SaveDeviceType?)this.cbType.SelectedValue ?? SAG_SaveDeviceType.Undefined) == SAG_SaveDeviceType.Undefined)
			{
				this.StartNewRFStep1();
			}
			else
			{
				this.SearchDevice();
			}
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SAG_SaveDeviceType devType = (SAG_SaveDeviceType?)this.cbType.SelectedValue ?? SAG_SaveDeviceType.Undefined;
			// Falls back to DirectIP when the search combo has no value yet, for example while
			// Load is binding cbType before the search combo is filled.
			SAG_AC3000SearchMode searchMode = (SAG_AC3000SearchMode?)this.cbAc300SearchType.SelectedValue ?? SAG_AC3000SearchMode.DirectIP;
			bool visibleSearchModeCombo = false;
			bool visibleHostTextbox = false;
			bool visibleAddressTextbox = false;
			string buttonText = "";

			#region Visibility by device type

			switch (devType)
			{
				case SAG_SaveDeviceType.Undefined:
					visibleSearchModeCombo = false;
					visibleHostTextbox = false;
					visibleAddressTextbox = false;
					buttonText = LanguageData.GetText("Common.Start");
					break;
				case SAG_SaveDeviceType.AC3000:
				case SAG_SaveDeviceType.AC3000_USBAdapter:
					visibleSearchModeCombo = true;
					visibleHostTextbox = true;
					visibleAddressTextbox = true;
					buttonText = LanguageData.GetText("Common.Search");
					break;
				case SAG_SaveDeviceType.NewRamsesF:
					visibleSearchModeCombo = false;
					visibleHostTextbox = true;
					visibleAddressTextbox = false;
					buttonText = LanguageData.GetText("Common.Search");
					break;
			}

			#region Visibility by AC3000 "search mode"

			// The search mode only overrides visibility for AC3000 types. For NewRamsesF the host
			// box stays visible whatever mode is selected. Example: AC3000 with ByUSBAdapter shows
			// the host box and hides the address box.
			if (visibleSearchModeCombo)
			{
				switch (searchMode)
				{
					case SAG_AC3000SearchMode.DirectIP:
						visibleHostTextbox = false;
						visibleAddressTextbox = false;
						break;
					case SAG_AC3000SearchMode.ByUSBAdapter:
						visibleHostTextbox = true;
						visibleAddressTextbox = false;
						break;
					case SAG_AC3000SearchMode.ByHostAndDeviceAddr:
						visibleHostTextbox = true;
						visibleAddressTextbox = true;
						break;
					case SAG_AC3000SearchMode.ByNetworkRange:
						visibleHostTextbox = true;
						visibleAddressTextbox = true;
						break;
				}
			}

			#endregion

			#endregion

			// A device type missing from the switch leaves the button text empty and hides all
			// three optional inputs.
			btStartSearch.Text = buttonText;

			SetControlsVisibility(visibleSearchModeCombo, cbAc300SearchTypeTitle, cbAc300SearchType);
			SetControlsVisibility(visibleHostTextbox, tbHostTitle, tbHost);
			SetControlsVisibility(visibleAddressTextbox, tbAddrTitle, tbAddr);
		}

		#endregion
		#region RF-Specials

		/// <summary>
		/// Enables the pairing mode in the field-term in the background
		/// </summary>
		private void StartNewRFStep1()
		{
			this.Cursor = Cursors.WaitCursor;
			this.tlpMain.Enabled = false;

			// The task is created cold and started only after the continuation is attached.
			// t1.Result rethrows if the device call faulted.
			Task<ActionResult> task = new Task<ActionResult>(() =>
			{
				return this._Dev.SetEnableRespondPairingRequest(true);
			});
			task.ContinueWith((t1) => this.BeginInvokeIfRequired(t => t.EndRfStep1(t1.Result)));
			task.Start();
		}

		/// <summary>
		/// Continues with polling if pairing mode was enabled, otherwise shows an error
		/// and disables pairing mode
		/// </summary>
		private void EndRfStep1(ActionResult result)
		{
			this.Cursor = Cursors.Default;
			this.tlpMain.Enabled = true;

			// On success the cursor and panel are restored before step 2 opens its modal dialog.
			if (result)
			{
				this.NewRfStep2();
			}
			else
			{
				MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// Pairing mode is turned off again synchronously on the UI thread, and the result
				// of that call is ignored.
				this._Dev.SetEnableRespondPairingRequest(false);
			}
		}

		/// <summary>
		/// Shows the pairing dialog while polling the field-term for init data.
		/// Polling is aborted when the dialog is closed
		/// </summary>
		private void NewRfStep2()
		{
			RfDeviceSearchDialog searchDiag = new RfDeviceSearchDialog();
			searchDiag.SetPairTextTag("Sentences.PairButtonOnly");

			#region Step 2: Polling

			//Field term contains the packet if search was made
			//Request packet data from field term continuously
			RfInitRequestData initData = null;
			// The event both stops the loop and acts as the 500 ms sleep between polls, so setting
			// it ends polling without waiting out the delay.
			System.Threading.ManualResetEventSlim pollAbort = new System.Threading.ManualResetEventSlim();
			//Polling task
			System.Threading.Tasks.Task pollTask = System.Threading.Tasks.Task.Run(() =>
			{
				do
				{
					// The !IsSet check ensures the dialog is closed at most once. Any failed or
					// empty poll resets initData to null, so only a complete successful poll
					// leaves a value.
					if (this._Dev.PollForRfInitData(out initData) && initData != null && !pollAbort.IsSet)
					{
						this.BeginInvokeIfRequired(t => searchDiag.Close());
						pollAbort.Set();
					}
					else
						initData = null; //undefined
				} while (pollAbort.Wait(500) == false);
			});
			/* Dialog shown after poll-Task was started.
			 * Otherwise were the OK-button of the dialog box the only
			 * change to send the first paket to the field-term
			 **/
			searchDiag.ShowDialog();

			#endregion
			#region Aborting

			//Abort polling and cleaning up
			pollAbort.Set();
			// Waiting here guarantees the polling thread no longer writes initData before it is
			// read below, and that pairing mode is disabled only after polling has stopped.
			pollTask.Wait();

			pollAbort.Dispose();
			pollAbort = null;

			this._Dev.SetEnableRespondPairingRequest(false);
			#endregion

			// initData is null when the user closed the dialog before a device answered, and in
			// that case nothing more happens.
			if (initData != null)
				this.EndRfStep2(initData);
		}

		/// <summary>
		/// Open add device dialog. Pass init data to new window
		/// </summary>
		private void EndRfStep2(RfInitRequestData initData)
		{
			SAGAddRfDeviceDialog addParamsDialog = new SAGAddRfDeviceDialog(this._Dev, initData);
			addParamsDialog.ShowDialog();
		}

		#endregion

		private void SearchDevice()
		{
			this.Cursor = Cursors.WaitCursor;
			this.tlpMain.Enabled = false;

			//Collect params
			SAG_SaveDeviceType selType = (SAG_SaveDeviceType?)this.cbType.SelectedValue ?? SAG_SaveDeviceType.Undefined;
			SAG_AC3000SearchMode selAcType = (SAG_AC3000SearchMode?)this.cbAc300SearchType.SelectedValue ?? SAG_AC3000SearchMode.DirectIP;
			string host = this.tbHost.Text;
			byte addr = 0;
			// An empty or out-of-range entry such as "300" fails to parse and leaves addr at 0.
			byte.TryParse(this.tbAddr.Text, out addr);

			List<SearchResult> results = new List<SearchResult>();

			Task<ActionResult> st = new Task<ActionResult>(() =>
			{
				// The lambda captures results and replaces it through the out parameter. The
				// continuation reads the same captured variable after the task finishes, so
				// EndSearch receives the list that Search produced.
				return this._Dev.Search(selType, selAcType, host, addr, out results);
			});
			st.ContinueWith((t1) => this.BeginInvokeIfRequired(t => t.EndSearch(st.Result, results)));
			st.Start();
		}

		private void EndSearch(ActionResult result, List<SearchResult> results)
		{
			this.Cursor = Cursors.Default;
			this.tlpMain.Enabled = true;

			// A successful search with zero results closes nothing and shows no message.
			if (result && results.Count > 0)
			{
				SAGAddDevicesDialog dialog = new SAGAddDevicesDialog(this._Dev, results);
				dialog.ShowDialog(this);
			}
			else
			{
				if (!result)
				{
					MessageBox.Show(LanguageData.GetText("Errors.CommunicationError"), LanguageData.GetText("Errors.Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Assigns Visible only when it differs, avoiding a layout pass for controls that are
		/// already in the requested state.
		/// </summary>
		private static void SetControlsVisibility(bool visible, params Control[] controls)
		{
			foreach (Control ctrl in controls)
			{
				if (ctrl.Visible != visible)
				{
					ctrl.Visible = visible;
				}
			}
		}

		private void Localize()
		{
			LanguageData.Localize(this);
		}

		#region Designer

		/// <summary>
		/// cbAc300SearchType's SelectedIndexChanged is wired to cbType_SelectedIndexChanged, so
		/// changing either dropdown recomputes the inputs shown. Controls carry Tag keys such as
		/// "Common.Device" alongside their designer text.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlpMain = new TableLayoutPanel();
			this.label1 = new Label();
			this.tbHostTitle = new Label();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.btStartSearch = new Button();
			this.btCancel = new Button();
			this.cbAc300SearchTypeTitle = new Label();
			this.tbAddrTitle = new Label();
			this.cbType = new ComboBox();
			this.cbAc300SearchType = new ComboBox();
			this.tbHost = new TextBox();
			this.tbAddr = new TextBox();
			this.tlpMain.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 1;
			this.tlpMain.ColumnStyles.Add(new ColumnStyle());
			this.tlpMain.Controls.Add(this.label1, 0, 0);
			this.tlpMain.Controls.Add(this.tbHostTitle, 0, 4);
			this.tlpMain.Controls.Add(this.tableLayoutPanel2, 0, 9);
			this.tlpMain.Controls.Add(this.cbAc300SearchTypeTitle, 0, 2);
			this.tlpMain.Controls.Add(this.tbAddrTitle, 0, 6);
			this.tlpMain.Controls.Add(this.cbType, 0, 1);
			this.tlpMain.Controls.Add(this.cbAc300SearchType, 0, 3);
			this.tlpMain.Controls.Add(this.tbHost, 0, 5);
			this.tlpMain.Controls.Add(this.tbAddr, 0, 7);
			this.tlpMain.Dock = DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 10;
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpMain.RowStyles.Add(new RowStyle());
			this.tlpMain.Size = new System.Drawing.Size(282, 258);
			this.tlpMain.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.MinimumSize = new System.Drawing.Size(0, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 22);
			this.label1.TabIndex = 3;
			this.label1.Tag = "Common.Device";
			this.label1.Text = "xDevice";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tbHostTitle
			// 
			this.tbHostTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.tbHostTitle.AutoSize = true;
			this.tbHostTitle.Location = new System.Drawing.Point(3, 102);
			this.tbHostTitle.MinimumSize = new System.Drawing.Size(0, 22);
			this.tbHostTitle.Name = "tbHostTitle";
			this.tbHostTitle.Size = new System.Drawing.Size(37, 22);
			this.tbHostTitle.TabIndex = 3;
			this.tbHostTitle.Tag = "Common.Host";
			this.tbHostTitle.Text = "xHost";
			this.tbHostTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel2.Controls.Add(this.btStartSearch, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.btCancel, 1, 0);
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 225);
			this.tableLayoutPanel2.Margin = new Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(282, 33);
			this.tableLayoutPanel2.TabIndex = 4;
			// 
			// btStartSearch
			// 
			this.btStartSearch.Anchor = AnchorStyles.None;
			this.btStartSearch.Location = new System.Drawing.Point(27, 3);
			this.btStartSearch.Name = "btStartSearch";
			this.btStartSearch.Size = new System.Drawing.Size(87, 27);
			this.btStartSearch.TabIndex = 0;
			this.btStartSearch.Tag = "Common.Start";
			this.btStartSearch.Text = "xStart";
			this.btStartSearch.UseVisualStyleBackColor = true;
			this.btStartSearch.Click += new EventHandler(this.btStartSearch_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = AnchorStyles.None;
			this.btCancel.Location = new System.Drawing.Point(168, 3);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(87, 27);
			this.btCancel.TabIndex = 1;
			this.btCancel.Tag = "Common.Cancel";
			this.btCancel.Text = "xCancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// cbAc300SearchTypeTitle
			// 
			this.cbAc300SearchTypeTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.cbAc300SearchTypeTitle.AutoSize = true;
			this.cbAc300SearchTypeTitle.Location = new System.Drawing.Point(3, 51);
			this.cbAc300SearchTypeTitle.MinimumSize = new System.Drawing.Size(0, 22);
			this.cbAc300SearchTypeTitle.Name = "cbAc300SearchTypeTitle";
			this.cbAc300SearchTypeTitle.Size = new System.Drawing.Size(78, 22);
			this.cbAc300SearchTypeTitle.TabIndex = 3;
			this.cbAc300SearchTypeTitle.Tag = "Common.SearchMode";
			this.cbAc300SearchTypeTitle.Text = "xSearchMode";
			this.cbAc300SearchTypeTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tbAddrTitle
			// 
			this.tbAddrTitle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.tbAddrTitle.AutoSize = true;
			this.tbAddrTitle.Location = new System.Drawing.Point(3, 153);
			this.tbAddrTitle.MinimumSize = new System.Drawing.Size(0, 22);
			this.tbAddrTitle.Name = "tbAddrTitle";
			this.tbAddrTitle.Size = new System.Drawing.Size(38, 22);
			this.tbAddrTitle.TabIndex = 3;
			this.tbAddrTitle.Tag = "Common.DeviceAddress";
			this.tbAddrTitle.Text = "xAddr";
			this.tbAddrTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// cbType
			// 
			this.cbType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.cbType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbType.FormattingEnabled = true;
			this.cbType.Location = new System.Drawing.Point(20, 25);
			this.cbType.Margin = new Padding(20, 3, 20, 3);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(242, 23);
			this.cbType.TabIndex = 0;
			this.cbType.SelectedIndexChanged += new EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// cbAc300SearchType
			// 
			this.cbAc300SearchType.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.cbAc300SearchType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbAc300SearchType.FormattingEnabled = true;
			this.cbAc300SearchType.Location = new System.Drawing.Point(20, 76);
			this.cbAc300SearchType.Margin = new Padding(20, 3, 20, 3);
			this.cbAc300SearchType.Name = "cbAc300SearchType";
			this.cbAc300SearchType.Size = new System.Drawing.Size(242, 23);
			this.cbAc300SearchType.TabIndex = 1;
			this.cbAc300SearchType.SelectedIndexChanged += new EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// tbHost
			// 
			this.tbHost.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.tbHost.Location = new System.Drawing.Point(20, 127);
			this.tbHost.Margin = new Padding(20, 3, 20, 3);
			this.tbHost.Name = "tbHost";
			this.tbHost.Size = new System.Drawing.Size(242, 23);
			this.tbHost.TabIndex = 2;
			// 
			// tbAddr
			// 
			this.tbAddr.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.tbAddr.Location = new System.Drawing.Point(20, 178);
			this.tbAddr.Margin = new Padding(20, 3, 20, 3);
			this.tbAddr.Name = "tbAddr";
			this.tbAddr.Size = new System.Drawing.Size(242, 23);
			this.tbAddr.TabIndex = 3;
			// 
			// SAGSearchDeviceDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(282, 258);
			this.Controls.Add(this.tlpMain);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SAGSearchDeviceDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Tag = "Common.AddDevice";
			this.Text = "SAGSearchDeviceDialog";
			this.Load += new EventHandler(this.SAGSearchDeviceDialog_Load);
			this.tlpMain.ResumeLayout(false);
			this.tlpMain.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
