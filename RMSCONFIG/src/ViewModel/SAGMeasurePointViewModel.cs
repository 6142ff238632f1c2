/*
 * One display row for a measure point, with its type, index, last value and history. The type name
 * and value text are made from the language data and the value formatter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.ViewModel
{
    public class SAGMeasurePointViewModel
    {
        public long Id { get; set; }
        public MeasurePointType PointType { get; set; }
        public int Index { get; set; }
        public float LastValue { get; set; }
        public ushort ModbusStartAddress { get; set; }

        // prod vars
        public List<Tuple<DateTime, float>> History { get; set; }

        public string PointTypeName { get { return Model.LanguageData.GetValueTypeName(PointType); } }
        public string LastValueString
        {
            get
            {
                // Shows "-" when LastValue.nDef() is true. Otherwise the value is formatted by
                // ValueFormatConvert for this point's type.
                return !LastValue.nDef() ? Model.ValueFormatConvert.Create(PointType, LastValue).ValueStr : "-";
            }
        }
    }
}
