/*
 * One display row for a device. It holds its identity, connection details, interval, last update
 * time and its measure points keyed by id. Connection, TypeName and LastUpdateString are worked
 * out from these fields each time they are read, so sorting and display follow the current values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.ViewModel
{
    public class SAGDeviceViewModel
    {
        public long Id { get; set; }
        public uint Serial { get; set; }
        public string Description { get; set; }
        public byte Address { get; set; }
        public string Host { get; set; }
        public bool Slave { get; set; }
        public SAG_SaveDeviceType Type { get; set; }
        public TimeSpan Interval { get; set; }
        public DateTime LastUpdate { get; set; }
        public ushort ModbusStartAddress { get; set; }

        // prod vars
        public Dictionary<long, SAGMeasurePointViewModel> MeasurePoints { get; set; }

        // we need this a own field for sort function to work
        public string Connection
        {
            get
            {
                switch (Type)
                {
                    // A device of the Undefined type shows only its address.
                    case SAG_SaveDeviceType.Undefined:
                        return Address.ToString();
                    case SAG_SaveDeviceType.Wired:
                    case SAG_SaveDeviceType.Wireless:
                    case SAG_SaveDeviceType.Modbus:
                        // Drops everything after the first colon in Host. For example, the host
                        // "gw01:502" with address 3 and Slave set gives "gw01 / 3 [Slave]".
                        var conn = string.Format("{0} / {1}", Host.Split(':')[0], Address);
                        return Slave ? string.Format("{0} [Slave]", conn) : conn;
                    // Any other type gives an empty string.
                    default:
                        return "";
                }
            }
        }

        public string TypeName { get { return Model.LanguageData.GetSAGDeviceName(Type); } }
        public string LastUpdateString
        {
            get
            {
                // Shows "-" when GetUInt gives 0. Otherwise it shows the time in the current
                // culture's general "G" date and time format.
                return LastUpdate.GetUInt() > 0 ? LastUpdate.ToString("G") : "-";
            }
        }
    }
}
