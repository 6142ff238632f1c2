/*
 * Shows one device as a tab control with one page per feature. The constructor hands the same
 * device to every page control, and the gateway page gets it cast to StandaloneGatewayDevice. On
 * load, outside design mode, it localizes the labels and subscribes to language changes and, for
 * an RfDevice, to identify updates; each subscription is undone when the control is disposed.
 * InitPages then adds or removes pages according to the device's Has… checks, and an identify
 * update runs it again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using RMSCONFIG.View.DebugControls;
using RMSCONFIG.View.Controls.SAG;

namespace RMSCONFIG.View.Controls
{
    public partial class DeviceControl : UserControl
    {
        /// <summary>
        /// Set only in the constructor; InitPages does nothing while it is null.
        /// </summary>
        public BaseDevice Dev { get; private set; }    // Gui-independent device object reference

        public DeviceControl(BaseDevice d)
        {
            // Must run first: it creates the page controls that the following SetDevice calls use.
            InitializeComponent();

            this.Dev = d;
            dcWebInterface.SetDevice(d);
            dcInfo.SetDevice(d);
            dcMeasure.SetDevice(d);
            dcProperties.SetDevice(d);
            dcAdjust.SetDevice(d);
            dcLogData.SetDevice(d);
            dcRSSI.SetDevice(d);
            dcMeasDef.SetDevice(d);

            // The cast yields null for any device that is not a standalone gateway, and its page
            // is then removed by InitStandaloneGatewayPages.
            dcSagDevices.SetDevice(d as StandaloneGatewayDevice);
        }

        private void DeviceControl_Load(object sender, EventArgs e)
        {
            // Returning here keeps the designer from subscribing to the language and device events
            // and from changing the pages.
            if (this.DesignMode) { return; }

            // Labels are localized now and again whenever the language changes, until the
            // control is disposed.
            EventHandler localize = (ss, ee) => {
                Localize();
            };
            LanguageData.LanguageChanged += localize;
            Disposed += (ss, ee) => LanguageData.LanguageChanged -= localize;

            Localize();

            // Subscribed before InitPages, so an identify read that ends meanwhile still brings its pages.
            if (this.Dev is RfDevice)
            {
                // The page rebuild is passed to BeginInvokeIfRequired with the control as t,
                // instead of changing the tabs directly inside the device's event.
                EventHandler identify = (ss, ee) => {
                    this.BeginInvokeIfRequired((t) => {
                        t.InitPages();
                    });
                };
                (this.Dev as RfDevice).IdentifyUpdated += identify;
                // Without this removal the device's event would go on calling InitPages on a
                // disposed control.
                Disposed += (ss, ee) => (this.Dev as RfDevice).IdentifyUpdated -= identify;
            }

            InitPages();
        }

        /// <summary>
        /// Each page is removed when its feature is missing and inserted when the feature is
        /// present but the page is absent; a page already in the right state is left alone, so
        /// repeated calls change nothing. Insert positions depend on what is already there:
        /// starting from an empty tab control with all four true, WebInterface gives [W], Info at 0
        /// gives [I, W], Measure at 1 gives [I, M, W], and Settings at 0 gives [S, I, M, W].
        /// </summary>
        private void InitPages()
        {
            if (Dev != null)
            {
                bool wi = Dev.HasWebInterface(); 
                bool i = Dev.HasInfo();
                bool m = Dev.HasMeasure();
                bool s = Dev.HasSettings();
                bool l = Dev.HasLogData();
                bool a = Dev.HasAdjust();
                bool r = Dev.HasRSSI();

                // The measurement definition page only appears while AppStart.DBG_FLAG is set.
                bool md = AppStart.DBG_FLAG && Dev.HasMeasurementDefinition();

                if (!wi && tcMain.TabPages.Contains(tpWebInterface))
                {
                    tcMain.TabPages.Remove(tpWebInterface);
                }
                else if (wi && !tcMain.TabPages.Contains(tpWebInterface))
                {
                    tcMain.TabPages.Insert(0, tpWebInterface);
                }

                if (!i && tcMain.TabPages.Contains(tpInfo))
                {
                    tcMain.TabPages.Remove(tpInfo);
                }
                else if (i && !tcMain.TabPages.Contains(tpInfo))
                {
                    tcMain.TabPages.Insert(0, tpInfo);
                }

                if (!m && tcMain.TabPages.Contains(tpMeasure))
                {
                    tcMain.TabPages.Remove(tpMeasure);
                }
                else if (m && !tcMain.TabPages.Contains(tpMeasure))
                {
                    tcMain.TabPages.Insert(1, tpMeasure);
                }

                if (!s && tcMain.TabPages.Contains(tpSettings))
                {
                    tcMain.TabPages.Remove(tpSettings);
                }
                else if (s && !tcMain.TabPages.Contains(tpSettings))
                {
                    tcMain.TabPages.Insert(0, tpSettings);
                }

                if (!l && tcMain.TabPages.Contains(tpLogData))
                {
                    tcMain.TabPages.Remove(tpLogData);
                }
                else if (l && !tcMain.TabPages.Contains(tpLogData))
                {
                    tcMain.TabPages.Add(tpLogData);
                }

                if (!a && tcMain.TabPages.Contains(tpAdjust))
                {
                    tcMain.TabPages.Remove(tpAdjust);
                }
                else if (a && !tcMain.TabPages.Contains(tpAdjust))
                {
                    tcMain.TabPages.Add(tpAdjust);
                }

                if (!r && tcMain.TabPages.Contains(tpRSSI))
                {
                    tcMain.TabPages.Remove(tpRSSI);
                }
                else if (r && !tcMain.TabPages.Contains(tpRSSI))
                {
                    tcMain.TabPages.Add(tpRSSI);
                }

                if (!md && tcMain.TabPages.Contains(tpMeasDef))
                {
                    tcMain.TabPages.Remove(tpMeasDef);
                }
                else if (md && !tcMain.TabPages.Contains(tpMeasDef))
                {
                    tcMain.TabPages.Add(tpMeasDef);
                }

                // Re-Add the rssi-tab if it is not the last one
                if (tcMain.TabPages.Contains(tpRSSI) && tcMain.TabPages.IndexOf(tpRSSI) != tcMain.TabPages.Count - 1)
                {
                    // Needed because MeasDef can be appended after RSSI: [..., RSSI, MeasDef]
                    // becomes [..., MeasDef, RSSI].
                    tcMain.TabPages.Remove(tpRSSI);
                    tcMain.TabPages.Add(tpRSSI);
                }

                // Runs after the RSSI move, so an added gateway page comes after RSSI.
                InitStandaloneGatewayPages();
                // Mono leaves hidden the page that takes the place of a removed selected page.
                tcMain.SelectedTab?.Show();
            }
        }

        private void InitStandaloneGatewayPages()
        {
            bool sae = false;

            if (Dev is StandaloneGatewayDevice)
            {
                sae = true;
            }

            // The gateway page depends only on the device type and has no Has… check.
            if (!sae && tcMain.TabPages.Contains(tpSAGDevices))
            {
                tcMain.TabPages.Remove(tpSAGDevices);
            }
            else if (sae && !tcMain.TabPages.Contains(tpSAGDevices))
            {
                tcMain.TabPages.Add(tpSAGDevices);
            }
        }

        void Localize()
        {
            LanguageData.Localize(this);
        }
    }
}
