/*
 * Tests ValueFormatConvert, whose unit settings and event are static and shared by every test. The
 * constructor runs TestSetup.Init, and Dispose puts back Celsius, RH, Pa and ppm. The tests check
 * round trips through every unit, the formatted output, and when the change event fires.
 */
using System;
using RMSCONFIG.Model;
using wDevicePortable.Driver.Enums;
using Xunit;

namespace RMSCONFIG.Tests
{
    public class ValueFormatConvertTests : IDisposable
    {
        public ValueFormatConvertTests() { TestSetup.Init(); }

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so every test
        /// starts from the default units whatever the previous one set.
        /// </summary>
        public void Dispose()
        {
            ValueFormatConvert.TempUnit = AppSettings.UnitTemp.Celsius;
            ValueFormatConvert.HumiUnit = AppSettings.UnitHumidity.RH;
            ValueFormatConvert.DiffPressureUnit = AppSettings.UnitDiffPressure.Pa;
            ValueFormatConvert.CO2Unit = AppSettings.UnitCO2.ppm;
        }

        [Fact]
        public void EveryUnitConvertsAndBack()
        {
            void RoundTrip(MeasurePointType type, float metric)
            {
                FormattedValue fv = ValueFormatConvert.Create(type, metric);
                // The comparison is to two decimal places, which allows for small float error from
                // converting to a unit and back.
                Assert.Equal(metric, ValueFormatConvert.ConvertToMetric(fv.ConvertedValue, type), 2);
            }
            // Enum.GetValues yields every member, so a unit added to an enum is covered without
            // editing this test.
            foreach (AppSettings.UnitTemp u in Enum.GetValues(typeof(AppSettings.UnitTemp)))
            {
                ValueFormatConvert.TempUnit = u;
                RoundTrip(MeasurePointType.Temperature, 21.5f);
            }
            foreach (AppSettings.UnitHumidity u in Enum.GetValues(typeof(AppSettings.UnitHumidity)))
            {
                ValueFormatConvert.HumiUnit = u;
                RoundTrip(MeasurePointType.RH, 45.25f);
            }
            foreach (AppSettings.UnitDiffPressure u in Enum.GetValues(typeof(AppSettings.UnitDiffPressure)))
            {
                ValueFormatConvert.DiffPressureUnit = u;
                RoundTrip(MeasurePointType.DiffPressure, 250f);
            }
            foreach (AppSettings.UnitCO2 u in Enum.GetValues(typeof(AppSettings.UnitCO2)))
            {
                ValueFormatConvert.CO2Unit = u;
                RoundTrip(MeasurePointType.CO2, 800f);
            }
        }

        [Fact]
        public void ConvertedValuesAndUnitsFollowTheSettings()
        {
            ValueFormatConvert.CO2Unit = AppSettings.UnitCO2.Percent;
            // With the unit set to Percent, 800 ppm becomes 0.08, which is shown with four
            // decimals.
            Assert.Equal("0.0800", ValueFormatConvert.Create(MeasurePointType.CO2, 800f).ConvertedValueStr);

            // Pressure has no unit choice.
            Assert.Equal("hPa", ValueFormatConvert.Create(MeasurePointType.Pressure, 1013f).ConvertedUnit);
        }

        [Fact]
        public void UnitChangeIsAnnouncedOnlyWhenTheUnitChanges()
        {
            int count = 0;
            EventHandler h = (s, e) => count++;
            ValueFormatConvert.UnitFormatChanged += h;
            // The handler is removed in finally, so a failed assert cannot leave a static
            // subscriber behind to count events in other tests.
            try
            {
                ValueFormatConvert.TempUnit = AppSettings.UnitTemp.Fahrenheit;
                // Assigning the unit it already has must not raise the event again, so the count
                // stays at 1.
                ValueFormatConvert.TempUnit = AppSettings.UnitTemp.Fahrenheit;
                Assert.Equal(1, count);
            }
            finally { ValueFormatConvert.UnitFormatChanged -= h; }
        }
    }
}
