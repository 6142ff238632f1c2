/*
 * Holds the state that FirmwareRecover shows to the user: scan, file and status messages, the
 * enable flags for loading and updating, and a concurrent queue of the firmware requests received.
 */
using System;
using System.Collections.Concurrent;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.Tools
{
    public class FirmwareRecoverViewModel
    {
        public FirmwareRecoverViewModel()
        {
            RxData = new ConcurrentQueue<FwUpdateReportItem>();
        }

        /// <summary>
        /// Resets the messages and enable flags. The RxData queue is left as it is.
        /// </summary>
        public void Clear()
        {
            ScanMessage = "";
            FileMessage = "";
            StatusMessage = "";

            LoadFileEnabled = false;
            StartUpdateEnabled = false;
        }

        public ConcurrentQueue<FwUpdateReportItem> RxData { get; set; }

        public string ScanMessage { get; set; }
        public string FileMessage { get; set; }
        public string StatusMessage { get; set; }

        public bool LoadFileEnabled { get; set; }
        public bool StartUpdateEnabled { get; set; }
    }

    /// <summary>
    /// Records one received firmware request: when it arrived, the firmware ID, the part number and
    /// the RSSI.
    /// </summary>
    public class FwUpdateReportItem
    {
        public DateTime Timestamp { get; set; }
        public FirmwareID FirmwareID { get; set; }
        public ushort PartNr { get; set; }
        public sbyte RSSI { get; set; }
    }
}
