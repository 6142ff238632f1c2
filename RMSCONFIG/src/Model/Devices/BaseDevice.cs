/*
 * Models a configurable device at an abstract level, keeping the last data read from it, a
 * capability query per feature, and an abstract operation per device action that derived classes
 * implement. Each readable data set (measurement, status, factory, properties, measurement
 * definition) has a protected setter and a ManualResetEventSlim. A protected Raise helper signals
 * that event and then fires the matching .NET event, so callers can either block until a read has
 * arrived or subscribe for updates. Measurement history is kept in a protected dictionary guarded
 * by _ComLock, and the public property hands out a deep copy taken under that lock. Operations
 * report through ActionResult, which carries a success flag and an optional reason and converts
 * implicitly to bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using wDevicePortable.Driver.Enums;
using Driver = wDevicePortable.Driver;

namespace RMSCONFIG.Model.Devices
{
    /// <summary>
    /// Callers are expected to check the matching Has* flag before offering an operation, because
    /// the base class gives no default behaviour for any of them.
    /// </summary>
    public abstract class BaseDevice
    {

        public uint Id { get; private set; }
        public abstract Driver.Identify.IdentifyData Identify { get; }

        public Driver.Measurement.MeasurementData Measure { get; protected set; }
        public abstract bool HasWebInterface();
        public abstract bool HasInfo();
        public abstract bool HasMeasure();
        /// <summary>
        /// Set by RaiseMeasurementUpdated; nothing in this class resets it, so once a measurement
        /// has arrived it stays signaled until a caller resets it.
        /// </summary>
        public ManualResetEventSlim MeasureReadDone { get; private set; }
        public abstract bool HasSettings();
        public Driver.Status.StatusData Status { get; protected set; }
        public ManualResetEventSlim StatusReadDone { get; private set; }
        public abstract bool HasLogData();
        public abstract bool HasAdjust();
        public Driver.Factory.FactoryData Factory { get; protected set; }
        public ManualResetEventSlim FactoryReadDone { get; private set; }
        public Driver.Properties.PropertiesData Properties { get; protected set; }
        public ManualResetEventSlim PropertiesReadDone { get; private set; }
        public Driver.Event2.EventData2 Events { get; protected set; }
        public Driver.Event2.StateLog StateLog { get; protected set; }
        public abstract bool HasDeviceReset();
        public abstract bool HasFirmwareUpdate();
        public abstract bool HasRSSI();
        public abstract bool HasMeasurementDefinition();
        public Driver.MeasurementDefinition.MeasurementDefinitionData MeasurementDefinition { get; protected set; }
        public ManualResetEventSlim MeasurementDefinitionReadDone { get; private set; }

        public abstract ActionResult ReadFactory();

        public abstract ActionResult ReadProperties();
        public abstract ActionResult WriteProperties();
        public abstract ActionResult ReadEvents();
        public abstract ActionResult ReadStateLog();

        /// <summary>
        /// CopyHistory locks on this object; a derived class that changes _MeasureHistory while
        /// holding the same lock keeps the copy from seeing a half-written series.
        /// </summary>
        protected object _ComLock;
        /// <summary>
        /// Keyed by measure point type, each value is a list of series, and each series is an
        /// ordered list of (timestamp, value) pairs.
        /// </summary>
        protected Dictionary<MeasurePointType, List<List<Tuple<DateTime, float>>>> _MeasureHistory { get; private set; }

        public Dictionary<MeasurePointType, List<List<Tuple<DateTime, float>>>> MeasureHistory
        {
            // Builds a new deep copy on every read, so callers may enumerate or change the result
            // without holding the lock, but each access costs time proportional to the whole
            // history.
            get { return CopyHistory(); }
        }

        public event EventHandler MeasurementUpdated;
        public event EventHandler StatusUpdated;
        public event EventHandler PropertiesUpdated;
        public event EventHandler FactoryUpdated;
        public event EventHandler MeasurementDefinitionUpdated;

        /// <summary>
        /// All wait handles start unsignaled and the history starts empty, so waits on a ReadDone
        /// event block until the first Raise call for that data set.
        /// </summary>
        public BaseDevice(uint id)
        {
            Id = id;

            _ComLock = new object();
            _MeasureHistory = new Dictionary<MeasurePointType, List<List<Tuple<DateTime, float>>>>();
            MeasureReadDone = new ManualResetEventSlim();
            StatusReadDone = new ManualResetEventSlim();
            FactoryReadDone = new ManualResetEventSlim();
            PropertiesReadDone = new ManualResetEventSlim();
            MeasurementDefinitionReadDone = new ManualResetEventSlim();
        }

        public abstract List<MeasurePointType> GetSupportedAdjustTypes();

        public abstract ActionResult ReadAdjustInfo(int index, MeasurePointType valueType, out Driver.AdjustInfo.AdjustInfoData adjustInfo);

        public abstract ActionResult Acquire(int index, MeasurePointType valueType, float refVal);

        public abstract ActionResult AcquireWithValue(int index, MeasurePointType valueType, float refVal, float devVal, float tempVal);

        public abstract ActionResult Adjust(int index, MeasurePointType valueType);

        public abstract ActionResult RestoreFactoryAdjust(int index, MeasurePointType valueType);

        public abstract ActionResult DeletePoint(int probe, byte index, MeasurePointType type);

        public abstract ActionResult DownloadLogData(DateTime from, DateTime to, ManualResetEventSlim abortRequest, out Driver.Log.LogData data, Action<int, int> downloadProgress);

        public abstract ActionResult DeleteLogData();

        public abstract ActionResult SetWriteProtection(bool enable);

        public abstract ActionResult ChangeNetAddress(byte address);

        public abstract ActionResult ResetDevice();

        public abstract ActionResult UpdateFirmware(string fileName, Action<int, int> firmwareUpdateProgress);

        public abstract ActionResult SwitchDO(int index, bool value);

        public abstract ActionResult ReadMeasurementDefinition();

        public abstract ActionResult WriteMeasurementDefinition();

        public abstract List<ProbeCalculation> GetSupportedProbeCalculations();

        public abstract SaveDevice ToSaveDevice();

        /// <summary>
        /// Maps the firmware of this device to a file-dialog filter pattern, "*.bin" for the first
        /// group and "*.hex" for the second; any other firmware, including one added to the enum
        /// later, falls through to "*.INVALID".
        /// </summary>
        public string GetFirmwareUpdateExtensions()
        {
            switch (Identify.FirmwareId)
            {
                case FirmwareID.RTR500:
                case FirmwareID.RTR500M:
                case FirmwareID.VAD500:
                case FirmwareID.RTR503:
                case FirmwareID.RTR503BL:
                case FirmwareID.RTR503A:
                case FirmwareID.RTR503ABL:
                case FirmwareID.RTR503B:
                case FirmwareID.RTR503BBL:
                case FirmwareID.VAD505:
                case FirmwareID.VGD501:
                case FirmwareID.RTR502:
                case FirmwareID.RTR502M:
                case FirmwareID.RTR507:
                case FirmwareID.RTR507M_SC:
                case FirmwareID.RTR507M_Cl:
                case FirmwareID.RTR507M_O:
                case FirmwareID.RTR507M_E:
                case FirmwareID.RTR504:
                    return "*.bin";

                case FirmwareID.RMS100:
                case FirmwareID.WLS200:
                case FirmwareID.ALM100:
                case FirmwareID.RMS101:
                    return "*.hex";

                default:
                    return "*.INVALID";
            }
        }

        public bool IsMLog()
        {
            return BaseDevice.IsMLog(this.Identify.FirmwareId);
        }

        /// <summary>
        /// Enum.GetName returns null for a value that is not a defined member, so an undefined id
        /// gives false rather than throwing; for a defined member the result depends only on
        /// whether its name contains "RfMini", compared case-sensitively.
        /// </summary>
        public static bool IsMLog(Driver.Enums.FirmwareID firmwareId)
        {
            bool ret = false;

            var firmwareName = System.Enum.GetName(typeof(Driver.Enums.FirmwareID), firmwareId);
            if (!string.IsNullOrEmpty(firmwareName))
            {
                ret = firmwareName.Contains("RfMini");
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the dictionary, every series list and every pair, keeping key and series order;
        /// the lock is held for the whole copy so no writer using _ComLock can interleave.
        /// </summary>
        private Dictionary<MeasurePointType, List<List<Tuple<DateTime, float>>>> CopyHistory()
        {
            lock (_ComLock)
            {
                var ret = new Dictionary<MeasurePointType, List<List<Tuple<DateTime, float>>>>();
                foreach (var kvp in _MeasureHistory)
                {
                    ret.Add(kvp.Key, new List<List<Tuple<DateTime, float>>>());
                    foreach (var hk in kvp.Value)
                    {
                        ret[kvp.Key].Add(new List<Tuple<DateTime, float>>());
                        foreach (var hv in hk)
                        {
                            // The index Count - 1 addresses the inner list added just above, so
                            // the pairs of series hk go into the copy of that same series.
                            ret[kvp.Key][ret[kvp.Key].Count - 1].Add(Tuple.Create(hv.Item1, hv.Item2));
                        }
                    }
                }

                return ret;
            }
        }


        /// <summary>
        /// The wait handle is set before handlers run, so a thread blocked on MeasureReadDone is
        /// released even when no handler is subscribed; handlers receive null event args.
        /// </summary>
        protected void RaiseMeasurementUpdated()
        {
            MeasureReadDone.Set();
            MeasurementUpdated?.Invoke(this, null);
        }

        protected void RaiseStatusUpdated()
        {
            StatusReadDone.Set();
            StatusUpdated?.Invoke(this, null);
        }

        protected void RaisePropertiesUpdated()
        {
            PropertiesReadDone.Set();
            PropertiesUpdated?.Invoke(this, null);
        }

        protected void RaiseFactoryUpdated()
        {
            FactoryReadDone.Set();
            FactoryUpdated?.Invoke(this, null);
        }

        protected void RaiseMeasurementDefinitionUpdated()
        {
            MeasurementDefinitionReadDone.Set();
            MeasurementDefinitionUpdated?.Invoke(this, null);
        }
    }

    /// <summary>
    /// Result of a device action; Failed may carry any object as the reason, or none.
    /// </summary>
    public class ActionResult
    {
        public bool Status { get; set; }
        public object FailReason { get; set; }

        public static ActionResult OK()
        {
            return new ActionResult()
            {
                Status = true,
                FailReason = null
            };
        }

        public static ActionResult Failed(object reason = null)
        {
            return new ActionResult()
            {
                Status = false,
                FailReason = reason
            };
        }

        /// <summary>
        /// Lets call sites test a result directly, as in if (device.ReadFactory()); converting a
        /// null ActionResult throws NullReferenceException.
        /// </summary>
        public static implicit operator bool(ActionResult ar)
        {
            return ar.Status;
        }
    }
}
