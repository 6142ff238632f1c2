/*
 * Holds the application's saved user settings and a few helpers for reading values from the
 * application configuration file. The settings cover the main window's position, size and state,
 * the list of saved devices, the display language and the units used for temperature, humidity,
 * differential pressure and CO2. The constructor sets the unit defaults and turns on update
 * checking. The language is set separately by SetDefaultLanguage, which matches the operating
 * system culture against the supported languages.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace RMSCONFIG.Model
{
    public class AppSettings
    {
        public enum Units
        {
            Metric,
            English
        }

        public enum UnitTemp
        {
            Celsius,
            Fahrenheit
        }

        public enum UnitHumidity
        {
            RH,
            Aw
        }

        public enum UnitDiffPressure
        {
            Pa, 
            inH20, 
            mpsi, 
            mbar, 
            mmHg, 
            mmH2O, 
            Torr, 
            g_cm2
        }

        public enum UnitCO2
        {
            ppm,
            Percent
        }

        /// <summary>
        /// Main Window
        /// </summary>
        public Point MainFormLocation { get; set; }

        public Size MainFormSize { get; set; }

        public bool MainFormMaximized { get; set; }

        public bool MainFormMinimized { get; set; }

        /// <summary>
        /// Geräte Windows 1..n
        /// </summary>
        public List<SaveDevice> DeviceList { get; set; }

        /// <summary>
        /// Sprache
        /// </summary>
        public String Language { get; set; }

        public UnitTemp TempUnit { get; set; }

        public UnitHumidity HumiUnit { get; set; }

        public UnitDiffPressure DiffPressureUnit { get; set; }

        public UnitCO2 CO2Unit { get; set; }

        public bool CheckUpdate { get; set; }

        /// <summary>
        /// A new instance starts with an empty device list, update checking on, and Celsius, RH, Pa
        /// and ppm as the units, so settings that are never saved still have usable values.
        /// </summary>
        public AppSettings()
        {
            DeviceList = new List<SaveDevice>();
            CheckUpdate = true;
            TempUnit = UnitTemp.Celsius;
            HumiUnit = UnitHumidity.RH;
            DiffPressureUnit = UnitDiffPressure.Pa;
            CO2Unit = UnitCO2.ppm;
        }

        public void SetDefaultLanguage()
        {
            var list = LanguageData.GetSupportedLanguages();
            var culture = CultureInfo.CurrentCulture;
            // Walks up from the current culture to its parent cultures until one is in the
            // supported list. For example, de-CH becomes de when only de is listed.
            while (!list.Contains(culture))
                culture = culture.Parent;
            Language = culture.Name;
        }

        public static string GetConfigValue(string key)
        {
            // Looks the key up in the appSettings section of the configuration file. A key that is
            // not present gives null.
            return ConfigurationManager.AppSettings[key];
        }

        public static bool KeepAcquiredForAdjust()
        {
            // Only the exact, case-sensitive text "True" gives true, so "true", any other value or
            // a missing key all give false.
            return GetConfigValue("KeepAcquiredForAdjust") == "True" ? true : false;
        }
    }
}
