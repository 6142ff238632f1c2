/*
 * Maps tag strings and device-driver enum values to display text in the current language.
 * LoadLanguageData fills one shared dictionary from five resource groups of the RMSCONFIGi18n
 * assembly, keys each entry as group name plus resource key, and then raises LanguageChanged.
 * GetText reads that dictionary, and Localize walks a control tree and writes the text for each
 * string Tag. The Get...Name helpers turn enum values into text, either through GetText keys or
 * through fixed unit symbols, and fall back to the enum name for values they do not list. Call
 * LoadLanguageData before any lookup, because until then every tag misses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;
using wDevicePortable.Driver.Enums;
using wDeviceWin.PortDrivers;
using wDevicePortable.Wireless.PortDriver;

namespace RMSCONFIG.Model
{
    /// <summary>
    /// All state is static and shared across the process, and no member takes a lock.
    /// </summary>
    public static class LanguageData
    {
        #region --- Events ---
        /// <summary>
        /// Called when LanguageChanged
        /// </summary>
        public static event EventHandler LanguageChanged;
        #endregion
        #region --- Private VAR ---
        /// <summary>
        /// Holds every loaded text keyed as "Group.ResourceKey"; for example, resource key
        /// Firmware.TCD in group Common becomes "Common.Firmware.TCD". Each LoadLanguageData call
        /// clears and refills it.
        /// </summary>
        private static Dictionary<string, string> _LoadedLanguage = new Dictionary<string, string>();
        /// <summary>
        /// Filled on the first GetSupportedLanguages call and never rebuilt afterwards; null means
        /// it has not been computed yet.
        /// </summary>
        private static List<CultureInfo> _SupportedLanguages;
        #endregion
        #region --- Properties ---
        /// <summary>
        /// Gets the culture that was last loaded
        /// </summary>
        public static CultureInfo LoadedCulture { get; private set; }
        #endregion

        /// <summary>
        /// Loads a list of all supported languages (those which have a resource file for)
        /// </summary>
        public static List<CultureInfo> GetSupportedLanguages()
        {
            // The list is built only once, and later calls return the same instance, so a caller
            // that modifies it modifies the cache.
            if (_SupportedLanguages != null) return _SupportedLanguages;

            //load
            _SupportedLanguages = new List<CultureInfo>();

            // Only neutral cultures such as "de" or "en" are probed, so the result never contains
            // specific cultures like "de-AT".
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.NeutralCultures)) 
            {
                // tryParents is false, so a culture counts only when it has its own Common
                // resource set; a culture that would merely fall back to a parent is not listed.
                // Only the Common group is checked, not the other four groups.
                if (new ResourceManager("RMSCONFIGi18n.Common", Assembly.GetAssembly(typeof(RMSCONFIGi18n.RMSCONFIGi18nC))).GetResourceSet(ci, true, false) != null) 
                {
                    _SupportedLanguages.Add(ci);
                }
            }

            return _SupportedLanguages;
        }

        /// <summary>
        /// Gets a text for the current selected language by tag
        /// </summary>
        /// <param name="tag"></param>
        /// <returns>"##" and the last part of the tag if tag not found</returns>
        public static string GetText(string tag)
        {
            // The lookup is case-sensitive on the full "Group.Key" string. A null tag throws,
            // because Dictionary rejects null keys.
            if (_LoadedLanguage.ContainsKey(tag)) return _LoadedLanguage[tag];
            //backwards strip do make easier distinguish
            string miss = tag.Split('.').LastOrDefault();
            // On a miss the result is "##" plus the text after the last dot; for example,
            // "Common.Firmware.TCD" gives "##TCD", so untranslated labels stay visible and short.
            // A tag without dots gives "##" plus the whole tag.
            miss = string.Format("##{0}", miss);
            return miss;
        }

        /// <summary>
        /// Loads the language data to use.<br/>
        /// If the culture id is invalid the current UI culture is used.
        /// </summary>
        /// <param name="cultureId"></param>
        public static void LoadLanguageData(string cultureId) 
        {
            // Clearing first keeps texts from the previous language from mixing with the new one.
            // A group with no resource set simply leaves its keys missing.
            _LoadedLanguage.Clear();

            // This is set before the try, so a null or unknown culture id, which makes the
            // CultureInfo constructor throw, leaves the current UI culture in place.
            LoadedCulture = CultureInfo.CurrentUICulture;
            try
            {
                LoadedCulture = new CultureInfo(cultureId);
            }
            catch 
            { 
                //ignore if set wrong
            }

            // All groups load into the same dictionary under their own prefix, so keys from
            // different groups cannot collide. Each group name must match a resource base name
            // "RMSCONFIGi18n.<group>".
            LoadTag("Common", LoadedCulture);
            LoadTag("Errors", LoadedCulture);
            LoadTag("Sentences", LoadedCulture);
            LoadTag("AuditTrailNames", LoadedCulture);
            LoadTag("NetVery", LoadedCulture);

            // Raised only after all groups are loaded, with a null sender and null arguments, so
            // handlers that rerun Localize or GetText see the complete new set. Handlers run
            // synchronously on the caller's thread.
            if (LanguageChanged != null) LanguageChanged(null, null);
        }

        /// <summary>
        /// Loads language data and fill them into _LoadedLanguage
        /// </summary>
        private static void LoadTag(string tagName, CultureInfo culture) 
        {
            // A new ResourceManager is created for each group on every call; its base name is
            // "RMSCONFIGi18n." plus the group name.
            ResourceManager tagMan = new ResourceManager(string.Format("RMSCONFIGi18n.{0}",tagName),
                    Assembly.GetAssembly(typeof(RMSCONFIGi18n.RMSCONFIGi18nC)));

            // tryParents is false, so each step of the walk below reads exactly one culture.
            ResourceSet set = tagMan.GetResourceSet(culture, true, false);

            //find first, the first with a resource set
            while (set == null && culture.Parent != CultureInfo.InvariantCulture)
            {
                //move up Neutral Cultures until there is something found
                culture = culture.Parent;
                // Worked walk: for "de-AT" with no set of its own, the loop tries "de". If that is
                // empty too, the next parent is the invariant culture, so the walk stops with set
                // null and nothing from this group is loaded.
                set = tagMan.GetResourceSet(culture, true, false);
            }

            // A null set adds nothing, and later lookups for this group return "##" markers.
            if (set != null)
            {
                foreach (DictionaryEntry d in set)
                {
                    // Non-string resources such as images or streams are skipped, so only string
                    // pairs become texts.
                    if (!(d.Key is string) || !(d.Value is string)) continue; 
                    
                    string key = d.Key as string;
                    string val = d.Value as string;
                    // Add throws if the key is already present. Keys are unique within one set and
                    // carry the group prefix, and the dictionary was cleared at the start of
                    // LoadLanguageData.
                    _LoadedLanguage.Add(string.Format("{0}.{1}", tagName, key), val);
                }
            }
        }

        /// <summary>
        /// Updates all controls in form to active Language<br/>
        /// call after "LoadLanguageData(code);"
        /// </summary>
        public static void Localize(Control c) {
            // Uses the texts already loaded, so calling it before LoadLanguageData writes "##"
            // markers into every tagged control.
            LocalizeControl(c);
        }

        private static void LocalizeControl(Control c) 
        {
            // Only controls whose Tag is a non-blank string are changed. Other Tag objects are
            // left alone, so Tag can still carry non-text data.
            if (c.Tag != null && c.Tag is string && !string.IsNullOrWhiteSpace(c.Tag as string))
            {
                string tag = c.Tag as string;
                c.Text = GetText(tag);
            }
            // The recursion covers nested containers to any depth, for example a GroupBox inside a
            // Panel inside the form.
            if (c.HasChildren) 
            {
                foreach (Control c_ in c.Controls)
                {
                    LocalizeControl(c_);
                }
            }
            //if c is Toolstrip
            if (c is ToolStrip)
            {
                // ToolStrip items are not child controls, so they are walked here separately. A
                // ToolStrip therefore passes through both the child loop and this item loop.
                foreach (ToolStripItem tsi_ in (c as ToolStrip).Items)
                {
                    LocalizeToolStripItem(tsi_);
                }
            }

        }
        /// <summary>
        /// Localizes one tool strip item and recurses through drop-down menus of any depth.
        /// </summary>
        private static void LocalizeToolStripItem(ToolStripItem tsi) 
        {
            // Unlike LocalizeControl, this uses any string Tag without checking for blanks.
            if (tsi.Tag != null && tsi.Tag is string)
            {
                string tag = tsi.Tag as string;
                tsi.Text = GetText(tag);
            }
            if (tsi is ToolStripMenuItem)
            {
                ToolStripMenuItem tsmi = (tsi as ToolStripMenuItem);
                // Only ToolStripMenuItem drop-downs are walked; other item kinds are not descended
                // into.
                if (tsmi.HasDropDownItems)
                {
                    foreach (ToolStripItem tsi_ in tsmi.DropDownItems)
                    {
                        LocalizeToolStripItem(tsi_);
                    }
                }
            }
        }

        /// <summary>
        /// Gets Firmware name *[value] for unlisted devices
        /// </summary>
        public static string GetFirmwareName(FirmwareID firmId)
        {
            // Each listed firmware maps to "Common.Firmware." plus its name. The key must exist in
            // the Common resources, or GetText returns a "##" marker.
            switch (firmId)
            {
                case FirmwareID.Converter: return GetText("Common.Firmware.Converter");
                case FirmwareID.HCD: return GetText("Common.Firmware.HCD");
                case FirmwareID.TCD: return GetText("Common.Firmware.TCD");
                case FirmwareID.ClipDiffPress: return GetText("Common.Firmware.ClipDiffPress");
                case FirmwareID.ClipCO2: return GetText("Common.Firmware.ClipCO2");
                case FirmwareID.LanLogger: return GetText("Common.Firmware.LanLogger");
                case FirmwareID.LanLoggerDi: return GetText("Common.Firmware.LanLoggerDi");
                case FirmwareID.LanLoggerNTC: return GetText("Common.Firmware.LanLoggerNTC");
                case FirmwareID.LanLoggerPT100: return GetText("Common.Firmware.LanLoggerPT100");
                case FirmwareID.LanLoggerD: return GetText("Common.Firmware.LanLoggerD");
                case FirmwareID.LanLoggerADC: return GetText("Common.Firmware.LanLoggerADC");
                case FirmwareID.LanDo: return GetText("Common.Firmware.LanDo");
                case FirmwareID.LanGateway: return GetText("Common.Firmware.LanGateway");
                case FirmwareID.LanDisplay: return GetText("Common.Firmware.LanDisplay");
                case FirmwareID.RfLogger: return GetText("Common.Firmware.RfLogger");
                case FirmwareID.RfLoggerPT100: return GetText("Common.Firmware.RfLoggerPT100");
                case FirmwareID.RfMiniLogger: return GetText("Common.Firmware.RfMiniLogger");
                case FirmwareID.RfMiniLoggerDi: return GetText("Common.Firmware.RfMiniLoggerDi");
                case FirmwareID.RfMiniLoggerLight: return GetText("Common.Firmware.RfMiniLoggerLight");
                case FirmwareID.RfMiniLoggerAdc: return GetText("Common.Firmware.RfMiniLoggerAdc");
                case FirmwareID.RfMiniLoggerBoschHT: return GetText("Common.Firmware.RfMiniLoggerBoschHT");
                case FirmwareID.RfMiniLoggerBoschBT: return GetText("Common.Firmware.RfMiniLoggerBoschBT");
                case FirmwareID.RfDisplay: return GetText("Common.Firmware.RfDisplay");
                case FirmwareID.SAG: return GetText("Common.Firmware.SAG");
            }
            // Any value not listed in the switch returns "*" plus its enum name. An undefined
            // numeric value shows as its number.
            return string.Format("*{0}",firmId.ToString());
        }

        /// <summary>
        /// Gets DeviceType name *[value] for unlisted devices
        /// </summary>
        public static string GetDeviceTypeName(DeviceType deviceID)
        {
            // Device types reuse the firmware texts, so one translation serves both; PCTCD maps to
            // the TCD text.
            switch (deviceID)
            {
                case DeviceType.PCTCD: return GetFirmwareName(FirmwareID.TCD);

                case DeviceType.LanLogger: return GetFirmwareName(FirmwareID.LanLogger);
                case DeviceType.LanLoggerDi: return GetFirmwareName(FirmwareID.LanLoggerDi);
                case DeviceType.LanDisplay: return GetFirmwareName(FirmwareID.LanDisplay);
                case DeviceType.LanDo: return GetFirmwareName(FirmwareID.LanDo);
                case DeviceType.LanLoggerPT100: return GetFirmwareName(FirmwareID.LanLoggerPT100);
                case DeviceType.LanLoggerADC: return GetFirmwareName(FirmwareID.LanLoggerADC);

                case DeviceType.LanGateway: return GetFirmwareName(FirmwareID.LanGateway);

                case DeviceType.RfLogger: return GetFirmwareName(FirmwareID.RfLogger);
                case DeviceType.RfMiniLogger: return GetFirmwareName(FirmwareID.RfMiniLogger);
                case DeviceType.RfMiniLoggerDi: return GetFirmwareName(FirmwareID.RfMiniLoggerDi);
                case DeviceType.RfMiniLoggerAdc: return GetFirmwareName(FirmwareID.RfMiniLoggerAdc);

                // Converter and ConverterLegacy share one text, so the UI does not tell them
                // apart.
                case DeviceType.Converter:
                case DeviceType.ConverterLegacy:
                    return GetFirmwareName(FirmwareID.Converter);

                case DeviceType.SAG: return GetFirmwareName(FirmwareID.SAG);
            }
            // Device types without a firmware mapping here return "*" plus the enum name.
            return string.Format("*{0}", deviceID.ToString());
        }

        /// <summary>
        /// Gets measure name *[value] for unlisted devices
        /// </summary>
        public static string GetValueTypeName(MeasurePointType valueType) 
        {
            // Keys are "Common.Measure." plus a name whose spelling does not always follow the
            // enum; for example, ADC uses "Adc".
            switch (valueType)
            {
                case MeasurePointType.ADC: return GetText("Common.Measure.Adc");
                case MeasurePointType.Humi: return GetText("Common.Measure.Humi");
                case MeasurePointType.Temp: return GetText("Common.Measure.Temp");
                case MeasurePointType.Light: return GetText("Common.Measure.Light");
                case MeasurePointType.DiffPressure: return GetText("Common.Measure.DiffPressure");
                case MeasurePointType.CO2: return GetText("Common.Measure.CO2");
                case MeasurePointType.Dewpoint: return GetText("Common.Measure.Dewpoint");
                case MeasurePointType.Pressure: return GetText("Common.Measure.Pressure");
                case MeasurePointType.LogicInput: return GetText("Common.Measure.LogicInput");
                case MeasurePointType.LogicOutput: return GetText("Common.Measure.LogicOutput");
            }
            return string.Format("*{0}", valueType.ToString());
        }

        /// <summary>
        /// Gets a ProbeCalculation name *[value] for unlisted devices
        /// </summary>
        public static string GetProbeCalculationName(ProbeCalculation sc) 
        {
            switch (sc)
            {
                // None is shown as a fixed dash rather than a translated text.
                case ProbeCalculation.None: return "-";
                // Reuses the dew point measure text, so the probe calculation and the measured
                // value type show the same word.
                case ProbeCalculation.DewPoint: return GetText("Common.Measure.Dewpoint");
                case ProbeCalculation.FrostPoint: return GetText("Common.Measure.Frostpoint");
            }
            return string.Format("*{0}", sc.ToString());
        }

        /// <summary>
        /// Gets a AppSettings.Unit name *[value] for unlisted devices
        /// </summary>
        public static string GetHumiUnitName(AppSettings.UnitHumidity u) 
        {
            // Unit symbols are fixed strings and do not depend on the loaded language.
            switch (u)
            {
                case AppSettings.UnitHumidity.RH: 
                    return "%rh"; //rh does not need to be translated
                case AppSettings.UnitHumidity.Aw: 
                    return "Aw"; //could be translated, but aw is the same in other languages
            }
            return string.Format("*{0}", u.ToString());
        }
        /// <summary>
        /// Gets a AppSettings.Unit name *[value] for unlisted devices
        /// </summary>
        public static string GetTempUnitName(AppSettings.UnitTemp u) 
        {
            switch (u)
            {
                case AppSettings.UnitTemp.Celsius:
                    return "°C";
                case AppSettings.UnitTemp.Fahrenheit:
                    return "°F";
            }
            return string.Format("*{0}", u.ToString());
        }
        /// <summary>
        /// Gets a AppSettings.Unit name *[value] for unlisted devices
        /// </summary>
        public static string GetDiffPressUnitName(AppSettings.UnitDiffPressure u) 
        {
            // The symbols are fixed; the enum member inH20 is shown as "inH2O" and g_cm2 as
            // "g/cm²".
            switch (u)
            {
                case AppSettings.UnitDiffPressure.Pa:
                    return "Pa";
                case AppSettings.UnitDiffPressure.inH20:
                    return "inH2O";
                case AppSettings.UnitDiffPressure.mpsi:
                    return "mpsi";
                case AppSettings.UnitDiffPressure.mbar:
                    return "mbar";
                case AppSettings.UnitDiffPressure.mmHg:
                    return "mmHg";
                case AppSettings.UnitDiffPressure.mmH2O:
                    return "mmH2O";
                case AppSettings.UnitDiffPressure.Torr:
                    return "Torr";
                case AppSettings.UnitDiffPressure.g_cm2:
                    return "g/cm²";
            }
            return string.Format("*{0}", u.ToString());
        }
        /// <summary>
        /// Gets a AppSettings.Unit name *[value] for unlisted devices
        /// </summary>
        public static string GetCO2UnitName(AppSettings.UnitCO2 u) 
        {
            switch (u)
            {
                case AppSettings.UnitCO2.ppm:
                    return "ppm";
                case AppSettings.UnitCO2.Percent:
                    return "%";
            }
            return string.Format("*{0}", u.ToString());
        }

        /// <summary>
        /// Gets localized switch on / off text
        /// </summary>
        public static string GetSwitchOnOffText(float currentValue)
        {
            // The comparison is exact: 0 and -0.0 select the "Common.SwitchDOOn" text, and every
            // other value, including NaN, selects "Common.SwitchDOff".
            if (currentValue == 0) return GetText("Common.SwitchDOOn");
            else return GetText("Common.SwitchDOff");
        }

        /// <summary>
        /// Gets a port type name *[value] for unlisted devices
        /// </summary>
        public static string GetPortTypeName(Type portType) {
            // Only exact types match, so a subclass of these port drivers falls through to "*"
            // plus the full type name.
            if (portType == typeof(TCP_AutoClose)) return GetText("Common.TCP");
            else if (portType == typeof(RS232)) return GetText("Common.RS232");
            else if (portType == typeof(USB_FTDI)) return GetText("Common.USB");
            return string.Format("*{0}", portType.ToString());
        }

        /// <summary>
        /// Gets a ModbusFloatOrder name
        /// </summary>
        public static string GetModbusOrderName(ModbusFloatOrderType mo) {
            // Returns the enum name untranslated, as do the SNMP pass type, SNMP crypt type and RF
            // channel helpers below.
            return mo.ToString();
        }
        /// <summary>
        /// Gets a co2Filter name, the value name for unlisted filters
        /// </summary>
        public static string GetCO2FilterName(CO2Filter f) 
        {
            // Unlike most helpers here, the fallback returns the bare enum name without the "*"
            // prefix.
            switch (f) 
            {
                case CO2Filter.FilteredAndAPC: return GetText("Common.CO2Filter.FilteredAndAPC");
                case CO2Filter.Filtered: return GetText("Common.CO2Filter.Filtered");
                case CO2Filter.UnfilteredAndAPC: return GetText("Common.CO2Filter.UnfilteredAndAPC");
                case CO2Filter.Unfiltered: return GetText("Common.CO2Filter.Unfiltered");
            }
            return f.ToString();
        }

        /// <summary>
        /// Gets a SNMPVersion name, "?" for unlisted versions
        /// </summary>
        public static string GetSNMPVersionName(SNMPVersion sv) 
        {
            switch (sv)
            {
                case SNMPVersion.V1andV2c:
                    return "V1 / V2c";
                case SNMPVersion.V3:
                    return "V3";
            }
            // Unlisted versions return "?" rather than an enum name.
            return "?";
        }

        /// <summary>
        /// Gets a SNMP passtype name
        /// </summary>
        public static string GetSNMPPassTypeName(SNMPPassCrypt pt)
        {
            return pt.ToString();
        }
        /// <summary>
        /// Gets a SNMP crypt name
        /// </summary>
        public static string GetSNMPCryptTypeName(SNMPCrypCrypt ct)
        {
            return ct.ToString();
        }
        
        /// <summary>
        /// Gets a RfChannel name
        /// </summary>
        public static string GetRfChannelName(Amb8626Channel ch) 
        {
            return ch.ToString();
        }

        /// <summary>
        /// Gets a DeviceType name of SAG *[value] for unlisted devices
        /// </summary>
        public static string GetSAGDeviceName(SAG_SaveDeviceType type) {
            // Texts come from "Common.DeviceType." keys; unlisted types return "*" plus the enum
            // name.
            switch (type)
            {
                case SAG_SaveDeviceType.RMSRf: return GetText("Common.DeviceType.RMSRf");
                case SAG_SaveDeviceType.AC3000: return GetText("Common.DeviceType.AC3000");
                case SAG_SaveDeviceType.HLNT: return GetText("Common.DeviceType.HLNT");
                case SAG_SaveDeviceType.FG2: return GetText("Common.DeviceType.FG2");
            }
            return string.Format("*{0}", type.ToString());
        }
        /// <summary>
        /// Gets a SearchMode name of SAG *[value] for unlisted devices
        /// </summary>
        public static string GetSAGAC3000SearchModeName(SAG_AC3000SearchMode type) 
        {
            // Texts come from "Common.SearchType." keys; unlisted modes return "*" plus the enum
            // name.
            switch (type) 
            {
                case SAG_AC3000SearchMode.DigiMasters:
                    return GetText("Common.SearchType.DigiMasters");
                case SAG_AC3000SearchMode.SingleMaster:
                    return GetText("Common.SearchType.SingleMaster");
                case SAG_AC3000SearchMode.SingleSlave:
                    return GetText("Common.SearchType.SingleSlave");
                case SAG_AC3000SearchMode.SingleSlaveAtAC3011:
                    return GetText("Common.SearchType.SingleSlaveAtAC3011");
            }
            return string.Format("*{0}", type.ToString());
        }
    }
}
