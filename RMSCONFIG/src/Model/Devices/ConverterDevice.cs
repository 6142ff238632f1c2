/*
 * Represents a network converter that is configured only through its web interface, so no device
 * protocol is used. Identify data is built locally with fixed values instead of being read from
 * hardware. The device is created either from a stored ConverterSaveDevice, whose address string
 * is parsed, or from a network discovery result. ToSaveDevice writes serial, address and those
 * fixed identify values back, so a saved converter can be rebuilt through the first constructor.
 * HasWebInterface is the only capability reported as true; every device operation returns a failed
 * ActionResult without a reason, and out parameters come back null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using wDevicePortable;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using Driver = wDevicePortable.Driver;

namespace RMSCONFIG.Model.Devices
{
    public class ConverterDevice : BaseDevice
    {
        /// <summary>
        /// Identify returns this locally built instance; with FirmwareId CV602, which is not listed
        /// in BaseDevice.GetFirmwareUpdateExtensions, that method returns "*.INVALID" for a
        /// converter.
        /// </summary>
        private IdentifyData _SavedIdentify;
        public override IdentifyData Identify
        {
            get
            {
                return _SavedIdentify;
            }
        }
        public uint Serial { get; private set; }
        public IPAddress IP { get; private set; }

        public ConverterDevice(uint id, ConverterSaveDevice sd)
            : base(id)
        {
            // The same fixed identify values are set in both constructors, and ToSaveDevice copies
            // them into the saved record.
            _SavedIdentify = new IdentifyData
            {
                IdentifyFormat = 0x01,
                FirmwareId = FirmwareID.CV602,
                PropertyId = 1,
                FactoryId = 1,
                StatusId = 1,
            };

            // IPAddress.Parse throws FormatException for text that is not an IP address and
            // ArgumentNullException for null, so a bad stored PortAddress stops construction.
            IP = IPAddress.Parse(sd.PortAddress);

            Serial = sd.Serial;
        }

        public ConverterDevice(uint id, FoundDevice foundDev)
            : base(id)
        {
            _SavedIdentify = new IdentifyData
            {
                IdentifyFormat = 0x01,
                FirmwareId = FirmwareID.CV602,
                PropertyId = 1,
                FactoryId = 1,
                StatusId = 1,
            };

            // The discovery record's address goes through IPExtensions.WinIP to become the
            // IPAddress kept in IP.
            IP = IPExtensions.WinIP(foundDev.NetDiscoveryData.IP);

            Serial = foundDev.NetDiscoveryData.Serial;
        }
        /// <summary>
        /// IP is stored with ToString, the format the first constructor parses back, so saving and
        /// reloading keeps the same address and serial.
        /// </summary>
        public override SaveDevice ToSaveDevice()
        {
            return new ConverterSaveDevice()
            {
                Serial = this.Serial,
                PortAddress = this.IP.ToString(),
                IdnFormat = this._SavedIdentify.IdentifyFormat,
                IdnFirmwareId = this._SavedIdentify.FirmwareId,
                IdnPropertyId = this._SavedIdentify.PropertyId,
                IdnFactoryId = this._SavedIdentify.FactoryId,
                IdnStatusId = this._SavedIdentify.StatusId,
            };
        }

        /// <summary>
        /// This is the only capability the converter reports as present; every other Has* method
        /// here returns false.
        /// </summary>
        public override bool HasWebInterface()
        {
            return true;
        }

        /// <summary>
        /// Every device action below fails with a null reason, so a caller cannot tell
        /// "unsupported" from another failure by FailReason alone.
        /// </summary>
        public override ActionResult Acquire(int index, MeasurePointType valueType, float refVal)
        {
            return ActionResult.Failed();
        }

        public override ActionResult AcquireWithValue(int index, MeasurePointType valueType, float refVal, float devVal, float tempVal)
        {
            return ActionResult.Failed();
        }

        public override ActionResult Adjust(int index, MeasurePointType valueType)
        {
            return ActionResult.Failed();
        }

        public override ActionResult ChangeNetAddress(byte address)
        {
            return ActionResult.Failed();
        }

        public override ActionResult DeleteLogData()
        {
            return ActionResult.Failed();
        }

        public override ActionResult DeletePoint(int probe, byte index, MeasurePointType type)
        {
            return ActionResult.Failed();
        }

        public override ActionResult DownloadLogData(DateTime from, DateTime to, ManualResetEventSlim abortRequest, out Driver.Log.LogData data, Action<int, int> downloadProgress)
        {
            // Out parameters must be assigned before returning, so the result data is null on
            // failure.
            data = null;
            return ActionResult.Failed();
        }

        public override List<MeasurePointType> GetSupportedAdjustTypes()
        {
            // Returns null rather than an empty list, so callers that iterate the result must
            // check for null.
            return null;
        }

        /// <summary>
        /// The adjust info comes back null together with the failed result.
        /// </summary>
        public override ActionResult ReadAdjustInfo(int index, MeasurePointType valueType, out AdjustInfoData adjustInfo)
        {
            adjustInfo = null;
            return ActionResult.Failed();
        }

        public override ActionResult ReadFactory()
        {
            return ActionResult.Failed();
        }

        public override ActionResult ReadMeasurementDefinition()
        {
            return ActionResult.Failed();
        }

        public override ActionResult ReadProperties()
        {
            return ActionResult.Failed();
        }

        public override ActionResult ReadEvents()
        {
            return ActionResult.Failed();
        }

        public override ActionResult ReadStateLog()
        {
            return ActionResult.Failed();
        }

        public override ActionResult WriteProperties()
        {
            return ActionResult.Failed();
        }

        public override ActionResult RestoreFactoryAdjust(int index, MeasurePointType valueType)
        {
            return ActionResult.Failed();
        }

        public override ActionResult SetWriteProtection(bool enable)
        {
            return ActionResult.Failed();
        }

        public override ActionResult SwitchDO(int index, bool value)
        {
            return ActionResult.Failed();
        }

        public override ActionResult ResetDevice()
        {
            return ActionResult.Failed();
        }

        public override ActionResult UpdateFirmware(string fileName, Action<int, int> firmwareUpdateProgress)
        {
            return ActionResult.Failed();
        }

        public override ActionResult WriteMeasurementDefinition()
        {
            return ActionResult.Failed();
        }

        /// <summary>
        /// False here so callers do not offer the info view for a converter.
        /// </summary>
        public override bool HasInfo()
        {
            return false;
        }

        public override bool HasSettings()
        {
            return false;
        }

        public override bool HasAdjust()
        {
            return false;
        }

        public override bool HasDeviceReset()
        {
            return false;
        }

        public override bool HasFirmwareUpdate()
        {
            return false;
        }

        public override bool HasLogData()
        {
            return false;
        }

        public override bool HasMeasure()
        {
            return false;
        }

        public override bool HasMeasurementDefinition()
        {
            return false;
        }

        public override bool HasRSSI()
        {
            return false;
        }

        /// <summary>
        /// Returns an empty list, unlike GetSupportedAdjustTypes, so callers can enumerate it
        /// without a null check.
        /// </summary>
        public override List<ProbeCalculation> GetSupportedProbeCalculations()
        {
            return new List<ProbeCalculation>();
        }
    }
}
