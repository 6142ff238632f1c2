/*
 * Converts measurement values between the base units used by device data (°C, %rh, Pa, ppm, hPa)
 * and the display units chosen in four process-wide static settings. Create takes a raw reading
 * and its measure point type and returns a FormattedValue holding both the base value and the
 * converted value, each with a formatted string and a unit label. ConvertToMetric is the inverse
 * for values entered in the display unit, using the same factors. Changing a unit setting to a
 * different value raises UnitFormatChanged so displays can reformat. The *OLD methods take a units
 * format argument and ignore these static settings.
 */
using System;
using Driver = wDevicePortable.Driver;

namespace RMSCONFIG.Model
{
    public class ValueFormatConvert
    {
        #region Events

        /// <summary>
        /// Static event raised with null sender and null args; a subscriber stays referenced by
        /// this static event until it unsubscribes.
        /// </summary>
        public static event EventHandler UnitFormatChanged;

        #endregion Events

        #region Properties

        private static AppSettings.UnitTemp _TempUnit;

        public static AppSettings.UnitTemp TempUnit
        {
            get { return _TempUnit; }
            // Assigning the current unit again raises nothing; only a real change fires
            // UnitFormatChanged.
            set { if (value != _TempUnit) {
                    _TempUnit = value;
                    UnitFormatChanged?.Invoke(null, null);
                }
            }
        }

        private static AppSettings.UnitHumidity _HumiUnit;

        public static AppSettings.UnitHumidity HumiUnit
        {
            get { return _HumiUnit; }
            set { if (value != _HumiUnit) {
                    _HumiUnit = value;
                    UnitFormatChanged?.Invoke(null, null);
                }
            }
        }

        private static AppSettings.UnitDiffPressure _DiffPressureUnit;

        public static AppSettings.UnitDiffPressure DiffPressureUnit
        {
            get { return _DiffPressureUnit; }
            set { if (value != _DiffPressureUnit) {
                    _DiffPressureUnit = value;
                    UnitFormatChanged?.Invoke(null, null);
                }
            }
        }

        private static AppSettings.UnitCO2 _CO2Unit;

        public static AppSettings.UnitCO2 CO2Unit
        {
            get { return _CO2Unit; }
            set { if (value != _CO2Unit) {
                    _CO2Unit = value;
                    UnitFormatChanged?.Invoke(null, null);
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Picks a per-type formatter; pressure has a fixed unit and logic values have none, so the
        /// unit settings affect only RH, Temperature, DiffPressure and CO2.
        /// </summary>
        public static FormattedValue Create(Driver.Enums.MeasurePointType valueType, float value)
        {
            switch (valueType)
            {
                case Driver.Enums.MeasurePointType.RH:
                    return CreateHumiValue(value);

                case Driver.Enums.MeasurePointType.Temperature:
                    return CreateTempValue(value);

                case Driver.Enums.MeasurePointType.Pressure:
                    return CreatePressureValue(value);

                case Driver.Enums.MeasurePointType.DiffPressure:
                    return CreateDiffPressValue(value);

                case Driver.Enums.MeasurePointType.CO2:
                    return CreateCO2Value(value);

                case Driver.Enums.MeasurePointType.LogicInput:
                    return CreateLogicInputValue(value);

                case Driver.Enums.MeasurePointType.LogicOutput:
                    return CreateLogicOutputValue(value);

                // Unknown types keep the raw value with two decimals and no unit, e.g. 3.14159
                // gives "3.14"; ToString uses the current culture, so the decimal separator
                // follows the system settings.
                default:
                    return new FormattedValue()
                    {
                        Value = value,
                        ValueStr = value.ToString("0.00"),
                        Unit = "",

                        ConvertedValue = value,
                        ConvertedValueStr = value.ToString("0.00"),
                        ConvertedUnit = "",
                    };
            }
        }

        /// <summary>
        /// Value is taken as °C; with Fahrenheit selected, 25 gives ConvertedValue 25 × 1.8 + 32 =
        /// 77 and "77.00", and for any other setting the converted fields equal the input.
        /// </summary>
        private static FormattedValue CreateTempValue(float value)  // Always Metrix
        {
            var fv = new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0.00"),
                Unit = LanguageData.GetTempUnitName(AppSettings.UnitTemp.Celsius),

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
                ConvertedUnit = LanguageData.GetTempUnitName(TempUnit),
            };

            if (TempUnit == AppSettings.UnitTemp.Fahrenheit)
            {
                // °F = (°C x 1.8) + 32
                fv.ConvertedValue = fv.Value * 1.8f + 32f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            return fv;
        }

        /// <summary>
        /// Value is taken as %rh; with Aw selected, 45.5 becomes 0.455 and is shown with three
        /// decimals, "0.455".
        /// </summary>
        private static FormattedValue CreateHumiValue(float value)  // Always Metrix
        {
            var fv = new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0.00"),
                Unit = LanguageData.GetHumiUnitName(AppSettings.UnitHumidity.RH),

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
                ConvertedUnit = LanguageData.GetHumiUnitName(HumiUnit),
            };

            if (HumiUnit == AppSettings.UnitHumidity.Aw)
            {
                // RH% / 100 = Aw
                fv.ConvertedValue = fv.Value / 100f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.000");
            }

            return fv;
        }

        /// <summary>
        /// No unit setting is consulted, so both halves are identical and labeled hPa.
        /// </summary>
        private static FormattedValue CreatePressureValue(float value)
        {
            return new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0.00"),
                Unit = "hPa",   // This cannot be changed

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
                ConvertedUnit = "hPa",
            };
        }

        /// <summary>
        /// Value is taken as Pa; at most one of the independent checks below matches the single
        /// current setting, and for Pa itself none does, leaving the converted value equal to the
        /// input.
        /// </summary>
        private static FormattedValue CreateDiffPressValue(float value)  // Always Metrix
        {
            var fv = new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0.00"),
                Unit = LanguageData.GetDiffPressUnitName(AppSettings.UnitDiffPressure.Pa),

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
                ConvertedUnit = LanguageData.GetDiffPressUnitName(DiffPressureUnit),
            };

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.inH20)
            {
                // Pa * 0.004014631 = inH2O
                fv.ConvertedValue = fv.Value * 0.004014631f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            } 

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.mpsi)
            {
                // Pa * 0.1450377 = mpsi
                fv.ConvertedValue = fv.Value * 0.1450377f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            // Example: 250 Pa with mbar selected gives 250 × 0.01 = 2.5, shown as "2.50".
            if (DiffPressureUnit == AppSettings.UnitDiffPressure.mbar)
            {
                // Pa * 0.01 = mbar
                fv.ConvertedValue = fv.Value * 0.01f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.mmHg)
            {
                // Pa * 0.007500638 = mmHg
                fv.ConvertedValue = fv.Value * 0.007500638f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.mmH2O)
            {
                // Pa * 0.10197162 = mmH2O
                fv.ConvertedValue = fv.Value * 0.10197162f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.Torr)
            {
                // Pa * 0.007500638 = Torr
                fv.ConvertedValue = fv.Value * 0.007500638f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            if (DiffPressureUnit == AppSettings.UnitDiffPressure.g_cm2)
            {
                // Pa × 0.01019716 = g/cm2
                fv.ConvertedValue = fv.Value * 0.01019716f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.00");
            }

            return fv;
        }

        /// <summary>
        /// CO2 is shown without decimals; with Percent selected, 1200 ppm becomes 1200 / 10000 =
        /// 0.12 and is shown with four decimals, "0.1200".
        /// </summary>
        private static FormattedValue CreateCO2Value(float value)  // Always Metrix
        {
            var fv = new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0"),
                Unit = LanguageData.GetCO2UnitName(AppSettings.UnitCO2.ppm),

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0"),
                ConvertedUnit = LanguageData.GetCO2UnitName(CO2Unit),
            };

            if (CO2Unit == AppSettings.UnitCO2.Percent)
            {
                // ppm / 10000 = %
                fv.ConvertedValue = fv.Value / 10000f;
                fv.ConvertedValueStr = fv.ConvertedValue.ToString("0.0000");
            }

            return fv;
        }

        /// <summary>
        /// Logic states are shown as whole numbers with no unit, so a value such as 0.6 is
        /// displayed as "1".
        /// </summary>
        private static FormattedValue CreateLogicInputValue(float value) // This cannot be changed
        {
            return new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0"),
                Unit = "",

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0"),
                ConvertedUnit = "",
            };
        }


        private static FormattedValue CreateLogicOutputValue(float value) // This cannot be changed
        {
            return new FormattedValue()
            {
                Value = value,
                ValueStr = value.ToString("0"),
                Unit = "",

                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0"),
                ConvertedUnit = "",
            };
        }

        /// <summary>
        /// Turns a value in the current display unit back into the base unit before it is used as
        /// device data; types without a unit setting, such as Pressure, pass through unchanged.
        /// </summary>
        public static float ConvertToMetric(float value, Driver.Enums.MeasurePointType valueType)
        {
            switch (valueType)
            {
                case Driver.Enums.MeasurePointType.Temperature:
                    return ConvertToCelsius(value);

                case Driver.Enums.MeasurePointType.RH:
                    return ConvertToRH(value);

                case Driver.Enums.MeasurePointType.DiffPressure:
                    return ConvertToPa(value);

                case Driver.Enums.MeasurePointType.CO2:
                    return ConvertToPPM(value);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Example: 77 with Fahrenheit selected gives (77 − 32) / 1.8 = 25.
        /// </summary>
        private static float ConvertToCelsius(float value)
        {
            if (TempUnit == AppSettings.UnitTemp.Fahrenheit)
            {
                // °C = (°F - 32) ÷ 1.8
                return (value - 32f) / 1.8f;
            }

            return value;
        }

        /// <summary>
        /// Example: 0.455 with Aw selected gives 45.5.
        /// </summary>
        private static float ConvertToRH(float value)
        {
            if (HumiUnit == AppSettings.UnitHumidity.Aw)
            {
                // RH% = Aw * 100
                return value * 100f;
            }

            return value;
        }

        /// <summary>
        /// Divides by the same factors CreateDiffPressValue multiplies by, so a value shown and
        /// entered back gives the original Pa apart from float rounding, e.g. 2.5 mbar gives 250;
        /// Pa and any unlisted setting fall through unchanged.
        /// </summary>
        private static float ConvertToPa(float value)
        {
            switch (DiffPressureUnit)
            {
                 case AppSettings.UnitDiffPressure.inH20:
                   // Pa * 0.004014631 = inH2O
                     return value / 0.004014631f;

                case AppSettings.UnitDiffPressure.mpsi:
                    // Pa * 0.1450377 = mpsi
                    return value / 0.1450377f;

                case AppSettings.UnitDiffPressure.mbar:
                    // Pa * 0.01 = mbar
                    return value / 0.01f;

                case AppSettings.UnitDiffPressure.mmHg:
                    // Pa * 0.007500638 = mmHg
                    return value / 0.007500638f;

                case AppSettings.UnitDiffPressure.mmH2O:
                    // Pa * 0.10197162 = mmH2O
                    return value / 0.10197162f;

                case AppSettings.UnitDiffPressure.Torr:
                    // Pa * 0.007500638 = Torr
                    return value / 0.007500638f;

                case AppSettings.UnitDiffPressure.g_cm2:
                    // Pa × 0.01019716 = g/cm2
                    return value / 0.01019716f;
            }

            return value;
        }

        /// <summary>
        /// Example: 0.12 with Percent selected gives 1200.
        /// </summary>
        private static float ConvertToPPM(float value)
        {
            if (CO2Unit == AppSettings.UnitCO2.Percent)
            {
                // % * 10000 = ppm
                return value * 10000f;
            }

            return value;
        }

        /// <summary>
        /// Older conversion keyed by the format argument instead of the static settings; only RH
        /// and Temperature get units, and every other type keeps its value with two decimals and no
        /// unit.
        /// </summary>
        public static FormattedValue ConvertToMetricOLD(float value, Driver.Enums.MeasurePointType valueType, AppSettings.Units format)
        {
            switch (valueType)
            {
                case Driver.Enums.MeasurePointType.RH:
                    return ConvertToMetricHumiValueOLD(value, format);

                case Driver.Enums.MeasurePointType.Temperature:
                    return ConvertToMetricTempValueOLD(value, format);

                default:
                    return new FormattedValue()
                    {
                        Value = value,
                        ValueStr = value.ToString("0.00"),
                        Unit = "",

                        ConvertedValue = value,
                        ConvertedValueStr = value.ToString("0.00"),
                        ConvertedUnit = "",
                    };
            }
        }//ConvertToMetric// OLD

        /// <summary>
        /// Both halves carry the input value unchanged and are labeled "%rh", whatever the format
        /// argument.
        /// </summary>
        private static FormattedValue ConvertToMetricHumiValueOLD(float value, AppSettings.Units format)
        {
            return new FormattedValue()
            {
                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
                ConvertedUnit = "%rh",

                Value = value,
                ValueStr = value.ToString("0.00"),
                Unit = "%rh"
            };
        }

        /// <summary>
        /// Here the input is the displayed value in ConvertedValue and Value receives the °C
        /// result; for English, 77 gives Value 25, "25.00", °C. For a format that is neither Metric
        /// nor English, Value stays 0 and ValueStr and both units stay null.
        /// </summary>
        private static FormattedValue ConvertToMetricTempValueOLD(float value, AppSettings.Units format)
        {
            var fv = new FormattedValue()
            {
                ConvertedValue = value,
                ConvertedValueStr = value.ToString("0.00"),
            };

            switch (format)
            {
                case AppSettings.Units.Metric:
                    {
                        fv.ConvertedUnit = "°C";
                        fv.Value = fv.ConvertedValue;
                        fv.ValueStr = fv.ConvertedValueStr;
                        fv.Unit = fv.ConvertedUnit;
                    }
                    break;

                case AppSettings.Units.English:
                    {
                        fv.ConvertedUnit = "°F";
                        fv.Value = (fv.ConvertedValue - 32f) / 1.8f;
                        fv.ValueStr = fv.Value.ToString("0.00");
                        fv.Unit = "°C";
                    }
                    break;
            }

            return fv;
        }
    }

    /// <summary>
    /// Value, ValueStr and Unit describe the reading in its base unit; the Converted fields
    /// describe the same reading in the display unit chosen at creation time.
    /// </summary>
    public class FormattedValue
    {
        public float Value { get; set; }
        public string ValueStr { get; set; }
        public string Unit { get; set; }
        public float ConvertedValue { get; set; }
        public string ConvertedValueStr { get; set; }
        public string ConvertedUnit { get; set; }
    }
}
