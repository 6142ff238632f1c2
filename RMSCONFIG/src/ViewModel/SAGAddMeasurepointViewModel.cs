/*
 * A selectable entry for adding a measure point. Its display name comes from the language data for
 * its type.
 */
using System;
using System.Windows.Forms;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.ViewModel
{
    public class SAGAddMeasurepointViewModel
    {
        public bool Add { get; set; }
        public MeasurePointType PointType { get; set; }
        public int Index { get; set; }

        public string PointTypeName { get { return Model.LanguageData.GetValueTypeName(PointType); } }
    }
}
