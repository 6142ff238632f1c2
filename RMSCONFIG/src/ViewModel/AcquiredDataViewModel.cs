/*
 * One row that pairs a reference value with an acquired value, with an index and a timestamp.
 */
using System;

namespace RMSCONFIG.ViewModel
{
    public class AcquiredDataViewModel
    {
        public int Index { get; set; }
        public DateTime Timestamp { get; set; }
        public string ReferenceValue { get; set; }
        public string AcquiredValue { get; set; }
    }
}
