/*
 * Shows a device's web page inside a user control. A caller passes the device to SetDevice, and on
 * Load the control subscribes to language changes, adds a docked WebBrowser and opens the device's
 * IP over HTTP. SetDevice therefore has to run before Load, and devices that are not converters
 * leave the browser blank.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using System;
using System.Windows.Forms;

namespace RMSCONFIG.View.Controls
{
    public class DeviceControlWebInterface : UserControl
    {
        private BaseDevice _Dev;

		//WebBrowser
		WebBrowser _WbInterface;

		private System.ComponentModel.IContainer components;

		public DeviceControlWebInterface()
		{
			InitializeComponent();
		}

		public void SetDevice(BaseDevice d)
		{
			_Dev = d;
		}

		private void DeviceControlWebInterface_Load(object sender, EventArgs e)
		{
			// In the designer, skip creating the browser and subscribing to language changes.
			if (DesignMode)
				return;
			EventHandler localize = (ss, ee) => { Localize(); };
			LanguageData.LanguageChanged += localize;
			// Unsubscribe on disposal so language changes no longer call into a disposed control.
			Disposed += (ss, ee) => LanguageData.LanguageChanged -= localize;
			Localize();

			_WbInterface = new WebBrowser() { Dock = DockStyle.Fill };
			_WbInterface.SetDoubleBuffered();
			_WbInterface.Navigated += _WbInterface_Navigated;
			Controls.Add(_WbInterface);

			UpdateView();
		}

		void UpdateView()
		{
			if (_Dev is ConverterDevice)
			{
				var cd = _Dev as ConverterDevice;
				_WbInterface.Url = new Uri("http://" + cd.IP);
			}
		}

		void _WbInterface_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			// After each navigation, reload the page fully instead of from cache.
			_WbInterface.Refresh(WebBrowserRefreshOption.Completely);
		}

		void Localize()
		{
			LanguageData.Localize(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Name = "DeviceControlWebInterface";
			this.Size = new System.Drawing.Size(586, 337);
			this.Load += new EventHandler(this.DeviceControlWebInterface_Load);
			this.ResumeLayout(false);
		}
	}
}
