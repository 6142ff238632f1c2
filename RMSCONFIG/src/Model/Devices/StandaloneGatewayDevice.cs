/*
 * Wraps a standalone gateway reached over TCP as a BaseDevice. Each exchange goes through the
 * wBaseDevice driver under the shared _ComLock, mostly as one read or write of a typed data object
 * with a single retry after 300 ms. Update drives polling: it reads status, reads properties and
 * factory data once a status read succeeds, then walks the gateway's device and measure point
 * lists by index and merges a complete snapshot into _Devices, keeping a value history per point.
 * Readers get deep copies of that dictionary through Devices. RF pairing helpers work out free
 * radio addresses from used address and interval pairs, and send init, add, search, change and
 * delete requests; features the gateway lacks answer with a failed result or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using wDevicePortable.Driver;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.MeasurementDefinition;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.WriteProtection;
using wDevicePortable.Driver.SAG;
using wDevicePortable.PortDriver;
using wDeviceWin.PortDrivers;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.RfInit;

namespace RMSCONFIG.Model.Devices
{
    public class StandaloneGatewayDevice : BaseDevice
    {
        /// <summary>
        /// Does all port communication for this device; every Read and Write on it in this class is
        /// made inside lock (_ComLock), while Identify, PortAddress and the type lookups are used
        /// without the lock.
        /// </summary>
        private wBaseDevice _Driver;

        /// <summary>
        /// One device registered on the gateway, as read by index in UpdateDevices; Id is its key
        /// in _Devices, and MeasurePoints is keyed by point Id.
        /// </summary>
        public class SAGDevice
        {
            public long Id { get; set; }
            public uint Serial { get; set; }
            public string Description { get; set; }
            public byte Address { get; set; }
            public string Host { get; set; }
            public bool Slave { get; set; }
            public SAG_SaveDeviceType Type { get; set; }
            /// <summary>
            /// Built from whole seconds in UpdateDevices and turned back into seconds in
            /// GetUsedRfAddressesAndIntervals.
            /// </summary>
            public TimeSpan Interval { get; set; }
            public DateTime LastUpdate { get; set; }
            public UInt16 ModbusStartAddress { get; set; }
            public Dictionary<long, SAGMeasurePoint> MeasurePoints { get; set; }
        }
        public class SAGMeasurePoint
        {
            public long Id { get; set; }
            public MeasurePointType PointType { get; set; }
            public byte ProbeIndex { get; set; }
            public byte PointIndex { get; set; }
            public float LastValue { get; set; }
            public UInt16 ModbusStartAddress { get; set; }
            /// <summary>
            /// Pairs of the device's LastUpdate and the point value, oldest first, appended and
            /// trimmed in UpdateDevices; points built in the read phase there leave it null, and
            /// only merged points and copies get a list.
            /// </summary>
            public List<Tuple<DateTime, float>> History { get; set; }
        }

        /// <summary>
        /// Interval holds seconds, as filled by GetUsedRfAddressesAndIntervals and read by
        /// CalcFreeAddresses.
        /// </summary>
        public class AddressInterval
        {
            public int Address { get; set; }
            public int Interval { get; set; }
        }

        /// <summary>
        /// The merged device state; read and changed only under _ComLock, and handed out only as a
        /// deep copy through Devices.
        /// </summary>
        private Dictionary<long, SAGDevice> _Devices;
        /// <summary>
        /// Raised with null event args at the end of each UpdateDevices pass that got past its
        /// status checks, even when the snapshot read in that pass was discarded.
        /// </summary>
        public event EventHandler SAGDevicesUpdated;

        public override IdentifyData Identify { get { return _Driver.Identify; } }
        /// <summary>
        /// Each get builds a new deep copy including history, so callers may keep or change it
        /// without touching _Devices; it waits for _ComLock, so it can block while a long search or
        /// firmware write holds the lock.
        /// </summary>
        public Dictionary<long, SAGDevice> Devices { get { return CopyDeviceDict(); } }

        public StandaloneGatewayDevice(uint id, StandaloneGatewaySaveDevice sd)
            : base(id)
        {
            // The port type is TCP_AutoClose with the saved address, and identification is
            // restored from the saved fields instead of being queried; ToSaveDevice writes out the
            // same fields.
            _Driver = new wBaseDevice(typeof(TCP_AutoClose), sd.PortAddress);
            _Driver.SetIdentify(new IdentifyData()
            {
                IdentifyFormat = sd.IdnFormat,
                FirmwareId = sd.IdnFirmwareId,
                PropertyId = sd.IdnPropertyId,
                FactoryId = sd.IdnFactoryId,
                StatusId = sd.IdnStatusId
            });
            _Devices = new Dictionary<long, SAGDevice>();
            // InitClasses creates its data objects from _Driver, so it has to run after the driver
            // is assigned.
            InitClasses();
        }

        public StandaloneGatewayDevice(uint id, FoundDevice foundDev)
            : base(id)
        {
            // Reuses the driver found during discovery, which already carries its port and
            // identification.
            _Driver = foundDev.Driver;
            _Devices = new Dictionary<long, SAGDevice>();
            InitClasses();
        }

        public void Update()
        {
            if (UpdateStatus())
            {
                // Properties and factory data are read only after a successful status read, and
                // only until their done flags are set, so later polls skip them.
                if (!PropertiesReadDone.IsSet) { ReadProperties(); }
                if (!FactoryReadDone.IsSet) { ReadFactory(); }
            }
            
            // Runs even when the status read failed; UpdateDevices returns early until a status
            // read has completed once, and after that it works from the last status held.
            UpdateDevices();
        }

        public bool UpdateStatus()
        {
            var res = RoModbusProtocoll.Status.TimeOut;
            // A failed read is retried once after 300 ms while still holding _ComLock, so no other
            // call in this class can use the port between the two attempts; the same pattern
            // repeats in most methods below.
            lock (_ComLock)
            {
                res = _Driver.Read(this.Status);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Read(this.Status);
                }
            }

            // The event is raised after the lock is released, so handlers that call back into this
            // device do not run while holding _ComLock.
            if (res == RoModbusProtocoll.Status.OK)
                this.RaiseStatusUpdated();

            return res == RoModbusProtocoll.Status.OK;
        }

        /// <summary>
        /// Reads factory data into the Factory object with one retry and raises FactoryUpdated only
        /// on success; a failure returns the protocol status inside the result.
        /// </summary>
        public override ActionResult ReadFactory()
        {
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Read(this.Factory);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Read(this.Factory);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
            {
                this.RaiseFactoryUpdated();
                return ActionResult.OK();
            }
            else
                return ActionResult.Failed(res);
        }
        /// <summary>
        /// Reads into the Properties object with one retry; PropertiesUpdated is raised only when a
        /// read succeeded.
        /// </summary>
        public override ActionResult ReadProperties()
        {
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Read(this.Properties);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Read(this.Properties);
                }
            }

            if (res == RoModbusProtocoll.Status.OK)
            {
                this.RaisePropertiesUpdated();
                return ActionResult.OK();
            }
            else
                return ActionResult.Failed(res);
        }
        /// <summary>
        /// Sends the current Properties object; PropertiesUpdated is raised after a successful
        /// write, so listeners see the values just sent.
        /// </summary>
        public override ActionResult WriteProperties()
        {
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(this.Properties);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(this.Properties);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
            {
                this.RaisePropertiesUpdated();
                return ActionResult.OK();
            }
            else
                return ActionResult.Failed(res);
        }
        public override ActionResult SetWriteProtection(bool enable)
        {
            // A new data object carrying only the enable flag is written, with one retry like the
            // other writes.
            var wpData = new WriteProtectionData();
            wpData.EnableWriteProtection = enable;

            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(wpData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(wpData);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }
        public override ActionResult UpdateFirmware(string fileName, Action<int, int> firmwareUpdateProgress)
        {
            // The data object is created through the driver's type lookup, the same lookup
            // HasFirmwareUpdate checks.
            var firmwData = _Driver.CreateSpecific<wDevicePortable.Driver.FirmwareUpdate.FirmwareUpdateData>();
            firmwData.FirmwareFile = fileName;

            if (firmwareUpdateProgress != null)
            {
                // Progress from the driver is passed on as count and maximum; with no callback the
                // transfer still runs.
                firmwData.ProgressEvent += (s, e) =>
                {
                    firmwareUpdateProgress.Invoke(e.Count, e.Max);
                };
            }

            var protRes = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                // Written once without the retry the other writes use, while holding _ComLock for
                // the whole transfer.
                protRes = _Driver.Write(firmwData);
            }

            if (protRes == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(protRes);
        }

        /// <summary>
        /// Collects only radio devices from a copy of the last device snapshot, taken under
        /// _ComLock. The address and interval pairs feed CalcFreeAddresses.
        /// </summary>
        public List<AddressInterval> GetUsedRfAddressesAndIntervals()
        {
            List<AddressInterval> usedDevices = new List<AddressInterval>();
            foreach (var d in this.Devices)
            {
                // Only radio devices are collected; Convert.ToUInt16 rounds a fractional number of
                // seconds to the nearest whole value.
                if(d.Value.Type == SAG_SaveDeviceType.RadioDevice)
                    usedDevices.Add(new AddressInterval() { Address = d.Value.Address, Interval = Convert.ToUInt16(d.Value.Interval.TotalSeconds) });
            }

            return usedDevices;
        }

        /// <summary>
        /// Candidates are addresses 1 up to interval, capped at 60, minus every slot a used device
        /// takes in a 60 second frame. For example, interval 30 with one used device at address 5
        /// and interval 20 leaves 1 to 30 without 5 and 25, because that device blocks 5, 25 and
        /// 45. A used device whose interval is 60 or more blocks only its own address.
        /// </summary>
        public List<byte> CalcFreeAddresses(List<AddressInterval> usedDevices, int interval)
        {
            if (interval > 60)
                interval = 60;

            // An interval of zero gives an empty list, since Enumerable.Range then yields nothing.
            var addresses = Enumerable.Range(1, interval).Select(x => (byte)x).ToList();
            foreach (var dev in usedDevices)
            {
                // In the branch below 60 the modulo leaves the interval unchanged; it only matters
                // for values of 60 and above, which take the else branch.
                var calcIntv = dev.Interval % 60;
                if (dev.Interval < 60)
                {
                    // Integer division gives the number of repeats in 60 seconds: interval 7 gives
                    // 8 slots, at address, address+7, up to address+49.
                    var calcAddr = 60 / calcIntv;
                    for (int i = 0; i < calcAddr; i++)
                    {
                        byte b = Convert.ToByte(dev.Address + calcIntv * i);
                        if (addresses.Contains(b))
                            addresses.Remove(b);
                    }
                }
                else
                {
                    // A slot outside the candidate range is simply not found, so nothing is
                    // removed for it.
                    if (addresses.Contains((byte)dev.Address))
                        addresses.Remove((byte)dev.Address);
                }
            }

            return addresses;
        }
        /// <summary>
        /// Switches whether the gateway answers pairing requests, written with one retry like the
        /// other settings.
        /// </summary>
        public ActionResult SetEnableRespondPairingRequest(bool enable)
        {
            var enableData = new EnableRespondPairingData();
            enableData.Enable = enable;

            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(enableData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(enableData);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }
        /// <summary>
        /// Asks once, without retry, whether the gateway has received an RF init request; on
        /// success the request comes back through initData.
        /// </summary>
        public ActionResult PollForRfInitData(out RfInitRequestData initData)
        {
            var readData = new PollReceivedRfInitData();
            lock (_ComLock)
            {
                var res = _Driver.Read(readData);                
                // A failed read and an empty poll both end in Failed(null) with initData null, so
                // the protocol status is not passed on.
                if (res == RoModbusProtocoll.Status.OK && readData.Found)
                {
                    initData = readData.Data;
                    return ActionResult.OK();
                }
            }

            initData = null;
            return ActionResult.Failed(null);
        }
        /// <summary>
        /// Sends serial, address and interval to a pairing device; result carries the flag the
        /// driver stores in the data object.
        /// </summary>
        public ActionResult SendRfInitData(uint serial, byte address, ushort interval, out bool result)
        {
            var rfInitData = new SendRfDeviceInitData()
            {
                Serial = serial,
                Address = address,
                Interval = interval
            };
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(rfInitData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(rfInitData);
                }
            }

            // result is taken from the data object whatever the write outcome, so the returned
            // ActionResult tells whether it holds a reply.
            result = rfInitData.Result;
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);

        }


        /// <summary>
        /// Registers a radio device with its chosen points in one write; _Devices is not touched
        /// here and shows the device only after a later UpdateDevices pass reads it back.
        /// </summary>
        public ActionResult AddRfDevice(uint serial, string desc, byte address, UInt16 interval, List<_SAGData.SearchResult.MeasurePoint> points)
        {
            var addDevData = new AddRfDeviceData()
            {
                Serial = serial,
                Description = desc,
                RfAddress = address,
                Interval = interval,
                Points = points
            };

            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(addDevData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(addDevData);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }
        /// <summary>
        /// Asks the gateway to search for devices of the given type, host and address; on success
        /// results holds the search results, otherwise null.
        /// </summary>
        public ActionResult Search(SAG_SaveDeviceType type, SAG_AC3000SearchMode ac300Type, string host, byte address, out List<_SAGData.SearchResult> results)
        {
            var searchData = new SearchDeviceData() 
            { 
                DeviceType = type,
                AC3000SearchMode = ac300Type,
                Host = host,
                Address = address
            };

            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                // The timeout is raised by 10000 only around this single read, which has no retry;
                // holding _ComLock keeps the other calls in this class from running with the
                // raised value.
                _Driver.Timeout = _Driver.Timeout + 10000;
                res = _Driver.Read(searchData);
                _Driver.Timeout = _Driver.Timeout - 10000;
            }

            if (res == RoModbusProtocoll.Status.OK)
            {
                results = searchData.Results;
                return ActionResult.OK();
            }
            else
            {
                results = null;
                return ActionResult.Failed(res);
            }
        }

        /// <summary>
        /// Writes a caller-built add request with one retry; the new device appears in Devices only
        /// after a later UpdateDevices pass.
        /// </summary>
        public ActionResult AddDevice(AddDeviceData addDevData)
        {
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(addDevData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(addDevData);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }


        /// <summary>
        /// devId is the gateway's device Id, the key used in Devices; the entry leaves _Devices
        /// when a later UpdateDevices pass no longer finds it.
        /// </summary>
        public ActionResult DeleteDevice(long devId)
        {
            var delDevData = new DeletedDeviceData() { DeleteDeviceId = devId };
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(delDevData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(delDevData);
                }
            }
            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }

        /// <summary>
        /// Changes description and interval of the device with that Id in one write with one retry;
        /// Devices shows the change only after the next UpdateDevices pass.
        /// </summary>
        public bool ChangeDeviceDescriptionAndInterval(long deviceId, string newDesc, UInt16 newIntv)
        {
            var changeData = new ChangeDeviceDescriptionAndIntervalData();
            changeData.ChangeDeviceId = deviceId;
            changeData.DeviceDescription = newDesc;
            changeData.DeviceInterval = newIntv;
            
            var res = RoModbusProtocoll.Status.TimeOut;
            lock (_ComLock)
            {
                res = _Driver.Write(changeData);
                if (res != RoModbusProtocoll.Status.OK)
                {
                    Thread.Sleep(300);
                    res = _Driver.Write(changeData);
                }
            }

            if (res == RoModbusProtocoll.Status.OK)
                return ActionResult.OK();
            else
                return ActionResult.Failed(res);
        }

        /// <summary>
        /// Rebuilds the device list from the gateway in two phases: read everything into new
        /// objects, then merge into _Devices only if the read was complete. The merge keeps
        /// existing objects and their history, so the history grows across passes.
        /// </summary>
        private void UpdateDevices()
        {
            if (!StatusReadDone.IsSet)
                return;

            // Status must be the gateway specific status type, which carries DeviceCount; with any
            // other type nothing is read and no event is raised.
            var status = Status as StatusData_SAG;
            if (status == null)
                return;

            // Reading and merging run under one lock, so a copy taken through Devices never sees a
            // half merged state, and other gateway calls wait until the pass ends.
            lock (_ComLock)
            {
                var newDevices = new List<SAGDevice>();
                for (byte i = 0; i < status.DeviceCount; i++)
                {
                    var devInfo = new DeviceInfoData();
                    devInfo.DeviceIndex = i;
                    // A failed device read is skipped without retry; the completeness check after
                    // the loop then throws away the whole snapshot.
                    if (_Driver.Read(devInfo) != RoModbusProtocoll.Status.OK)
                        continue;

                    var currDev = new SAGDevice()
                    {
                        Id = devInfo.Id,
                        Serial = devInfo.Serial,
                        Description = devInfo.Description,
                        Address = devInfo.Address,
                        Host = devInfo.Host,
                        Slave = devInfo.Slave,
                        Interval = TimeSpan.FromSeconds(devInfo.Interval),
                        Type = devInfo.Type,
                        LastUpdate = devInfo.LastUpdate,
                        ModbusStartAddress = devInfo.ModbusStartAddress,
                        MeasurePoints = new Dictionary<long, SAGMeasurePoint>()
                    };

                    for (byte j = 0; j < devInfo.MeasurePointCount; j++)
                    {
                        var pointInfo = new MeasurePointInfoData();
                        // Points are addressed by the device Id just read and the point index
                        // within that device.
                        pointInfo.DeviceId = devInfo.Id;
                        pointInfo.MeasurePointIndex = j;
                        if (_Driver.Read(pointInfo) != RoModbusProtocoll.Status.OK)
                            continue;

                        var currMp = new SAGMeasurePoint()
                        {
                            Id = pointInfo.Id,
                            PointType = pointInfo.PointType,
                            ProbeIndex = pointInfo.ProbeIndex,
                            PointIndex = pointInfo.PointIndex,
                            LastValue = pointInfo.LastValue,
                            ModbusStartAddress = pointInfo.ModbusStartAddress,
                        };

                        currDev.MeasurePoints.Add(currMp.Id, currMp);
                    }
                    // A device counts only when every one of its points was read; otherwise it is
                    // left out, which also fails the device count check.
                    if (currDev.MeasurePoints.Count == devInfo.MeasurePointCount)
                        newDevices.Add(currDev);
                }

                // The merge runs only when every device was read completely, so a partial read
                // leaves _Devices unchanged until a later pass.
                if (newDevices.Count == status.DeviceCount)
                {
                    // Update
                    foreach (var newDev in newDevices)
                    {
                        SAGDevice oldDev = null;
                        if (!_Devices.TryGetValue(newDev.Id, out oldDev))
                        {
                            // New devices start with an empty point dictionary so the point merge
                            // below can add to it.
                            oldDev = new SAGDevice() { Id = newDev.Id, MeasurePoints = new Dictionary<long, SAGMeasurePoint>() };
                            _Devices.Add(oldDev.Id, oldDev);
                        }
                        oldDev.Serial = newDev.Serial;
                        oldDev.Description = newDev.Description;
                        oldDev.Address = newDev.Address;
                        oldDev.Host = newDev.Host;
                        oldDev.Slave = newDev.Slave;
                        oldDev.Interval = newDev.Interval;
                        oldDev.Type = newDev.Type;
                        oldDev.LastUpdate = newDev.LastUpdate;
                        oldDev.ModbusStartAddress = newDev.ModbusStartAddress;

                        foreach (var newMp in newDev.MeasurePoints.Values)
                        {
                            SAGMeasurePoint oldMp = null;
                            if (!oldDev.MeasurePoints.TryGetValue(newMp.Id, out oldMp))
                            {
                                // New points start with an empty history list, which the append
                                // below needs.
                                oldMp = new SAGMeasurePoint() { Id = newMp.Id, History = new List<Tuple<DateTime, float>>() };
                                oldDev.MeasurePoints.Add(oldMp.Id, oldMp);
                            }
                            oldMp.PointType = newMp.PointType;
                            oldMp.ProbeIndex = newMp.ProbeIndex;
                            oldMp.PointIndex = newMp.PointIndex;
                            oldMp.LastValue = newMp.LastValue;
                            oldMp.ModbusStartAddress = newMp.ModbusStartAddress;

                            // One history entry is added per point on each pass, stamped with the
                            // device's LastUpdate; a LastUpdate that GetUInt turns into zero adds
                            // nothing.
                            if (oldDev.LastUpdate.GetUInt() != 0)
                                oldMp.History.Add(Tuple.Create<DateTime, float>(oldDev.LastUpdate, newMp.LastValue));

                            // Entries are dropped from the front while older than
                            // AppStart.KEEPTIME measured back from the device's LastUpdate, which
                            // relies on history being in time order.
                            while (oldMp.History.Count > 0 && (oldDev.LastUpdate - oldMp.History[0].Item1) > AppStart.KEEPTIME)
                            {
                                oldMp.History.RemoveAt(0);
                            }
                        }
                            // Delete unused MeasurePoints
                        var allMpIds = newDev.MeasurePoints.Keys.ToList();
                        // Keys are copied to a list before removal because a dictionary cannot be
                        // changed while it is being enumerated.
                        foreach (var k in oldDev.MeasurePoints.Keys.ToList().Where(k => !allMpIds.Contains(k)))
                        {
                            oldDev.MeasurePoints.Remove(k);
                        }
                    }

                    // delete unused devices
                    var allDevIds = newDevices.Select(d => d.Id).ToList();
                    // Devices the gateway no longer reports are removed; this again goes through a
                    // copied key list.
                    foreach (var k in _Devices.Keys.ToList().Where(k => !allDevIds.Contains(k)))
                    {
                        _Devices.Remove(k);
                    }
                }
            }
            // Raised outside the lock with null args; a pass that returned early above raises
            // nothing.
            if(SAGDevicesUpdated != null)
                SAGDevicesUpdated(this, null);
        }

        /// <summary>
        /// Deep copies _Devices under _ComLock: every device, point and history entry is a new
        /// object, so callers never share state with the merge in UpdateDevices.
        /// </summary>
        private Dictionary<long, SAGDevice> CopyDeviceDict()
        {
            lock (_ComLock)
            {
                var copyDict = new Dictionary<long, SAGDevice>(_Devices.Count);
                foreach (var k in _Devices)
                {
                    var kDev = k.Value;
                    var copyDev = new SAGDevice()
                    {
                        Id = kDev.Id,
                        Serial = kDev.Serial,
                        Description = kDev.Description,
                        Address = kDev.Address,
                        Host = kDev.Host,
                        Slave = kDev.Slave,
                        Interval = kDev.Interval,
                        LastUpdate = kDev.LastUpdate,
                        Type = kDev.Type,
                        ModbusStartAddress = kDev.ModbusStartAddress,
                        MeasurePoints = new Dictionary<long, SAGMeasurePoint>(kDev.MeasurePoints.Count)
                    };

                    foreach (var m in kDev.MeasurePoints)
                    {
                        var mDev = m.Value;
                        var copyMp = new SAGMeasurePoint()
                        {
                            Id = mDev.Id,
                            ProbeIndex = mDev.ProbeIndex,
                            PointIndex = mDev.PointIndex,
                            LastValue = mDev.LastValue,
                            PointType = mDev.PointType,
                            ModbusStartAddress = mDev.ModbusStartAddress,
                            History = new List<Tuple<DateTime, float>>(mDev.History.Count)
                        };

                        foreach (var h in mDev.History)
                        {
                            copyMp.History.Add(Tuple.Create<DateTime, float>(h.Item1, h.Item2));
                        }

                        copyDev.MeasurePoints.Add(copyMp.Id, copyMp);
                    }

                    copyDict.Add(copyDev.Id, copyDev);
                }
                return copyDict;
            }
        }

        /// <summary>
        /// Saves port address and identification fields, the same fields the saving constructor
        /// restores.
        /// </summary>
        public override SaveDevice ToSaveDevice()
        {
            return new StandaloneGatewaySaveDevice()
            {
                PortAddress = _Driver.PortAddress,
                IdnFormat = _Driver.Identify.IdentifyFormat,
                IdnFirmwareId = _Driver.Identify.FirmwareId,
                IdnPropertyId = _Driver.Identify.PropertyId,
                IdnFactoryId = _Driver.Identify.FactoryId,
                IdnStatusId = _Driver.Identify.StatusId
            };
        }

        /// <summary>
        /// Creates the driver specific data objects the read and write methods fill; UpdateDevices
        /// needs Status to come back as the gateway status type.
        /// </summary>
        private void InitClasses()
        {
            Measure = _Driver.CreateSpecific<MeasurementData>();
            Status = _Driver.CreateSpecific<StatusData>();
            Factory = _Driver.CreateSpecific<FactoryData>();
            Properties = _Driver.CreateSpecific<PropertiesData>();
            MeasurementDefinition = _Driver.CreateSpecific<MeasurementDefinitionData>();
        }

        /// <summary>
        /// Frägt ab ob das Gerät das WebInterface unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät das WebInterface unterstützt, ansonst False</returns>
        public override bool HasWebInterface()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceMeasurement unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasMeasure()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceGeneral unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasInfo()
        {
            return true;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceEditSettings unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasSettings()
        {
            return true;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceLogdataDownload unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasLogData()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceAdjust unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasAdjust()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceReset unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasDeviceReset()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceUpdateFirmware unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasFirmwareUpdate()
        {
            // Answered through the driver's type lookup rather than a fixed value, so it matches
            // what UpdateFirmware can create.
            return _Driver.GetSpecificType<wDevicePortable.Driver.FirmwareUpdate.FirmwareUpdateData>() != null;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceRSSI unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasRSSI()
        {
            return false;
        }

        /// <summary>
        /// Frägt ab ob das Gerät die Funktion wDeviceMeasurementDefinition unterstützt
        /// </summary>
        /// <returns>True wenn das Gerät die Funktion unterstützt, ansonst False</returns>
        public override bool HasMeasurementDefinition()
        {
            return false;
        }

        public bool UpdateMeasurement()
        {
            // Returns true without contacting the gateway.
            return true;
        }

        public override ActionResult ReadEvents()
        {
            // The operations from here on are not offered by this device; each returns
            // Failed(null) or an empty list without using the driver.
            return ActionResult.Failed(null);
        }

        public override ActionResult ReadStateLog()
        {
            return ActionResult.Failed(null);
        }

        public override ActionResult ChangeNetAddress(byte address)
        {
            return ActionResult.Failed(null);
        }

        public override ActionResult SwitchDO(int index, bool value)
        {
            return ActionResult.Failed(null);
        }

        public override ActionResult ReadMeasurementDefinition()
        {
            return ActionResult.Failed(null);
        }
        public override ActionResult WriteMeasurementDefinition()
        {
            return ActionResult.Failed(null);
        }

        public override ActionResult DownloadLogData(DateTime from, DateTime to, ManualResetEventSlim abortRequest, out LogData data, Action<int, int> downloadProgress)
        {
            // data is set to null, and abortRequest and downloadProgress are never used.
            data = null;
            return ActionResult.Failed(null);
        }
        public override ActionResult DeleteLogData()
        {
            return ActionResult.Failed(null);
        }
        public override ActionResult ResetDevice()
        {
            return ActionResult.Failed(null);
        }
        public override List<MeasurePointType> GetSupportedAdjustTypes()
        {
            // An empty list means no adjust types are offered, which matches HasAdjust returning
            // false.
            return new List<MeasurePointType>();
        }
        public override ActionResult ReadAdjustInfo(int index, MeasurePointType valueType, out AdjustInfoData adjustInfo)
        {
            // adjustInfo is set to null so the out parameter is assigned before the failed result
            // returns.
            adjustInfo = null;
            return ActionResult.Failed(null);
        }
        public override ActionResult Acquire(int index, MeasurePointType valueType, float refVal)
        {
            return ActionResult.Failed(null);
        }
        public override ActionResult AcquireWithValue(int index, MeasurePointType valueType, float refVal, float devVal, float tempVal)
        {
            return ActionResult.Failed(null);
        }
        public override ActionResult Adjust(int index, MeasurePointType valueType)
        {
            return ActionResult.Failed(null);
        }
        public override ActionResult RestoreFactoryAdjust(int index, MeasurePointType valueType)
        {
            return ActionResult.Failed(null);
        }

        public override ActionResult DeletePoint(int probe, byte index, MeasurePointType type)
        {
            // Measure points on the gateway are handled per device through DeleteDevice, not
            // through this method.
            return ActionResult.Failed(null);
        }

        public override List<ProbeCalculation> GetSupportedProbeCalculations()
        {
            // An empty list means no probe calculations are offered.
            return new List<ProbeCalculation>();
        }
    }
}
