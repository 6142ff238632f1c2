/*
 * Represents one radio device, known by its serial number, and joins a wRfDevice driver to the
 * application's BaseDevice model. Each MeasurementUpdated event from the driver runs Update.
 * Update copies the measurement, appends RSSI and per-type value history trimmed to
 * AppStart.KEEPTIME, and may start one background read of identify, factory, properties or status
 * data. The public operations turn the driver's callback-based BeginReadObject and
 * BeginWriteObject calls into blocking calls by waiting on an event with a timeout. SetDriver must
 * be called before the driver-backed operations, and those that check for a driver return failure
 * until it is. The identify values survive a restart through RfSaveDevice and ToSaveDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WriteProtection;
using wDevicePortable.Wireless.Driver;

namespace RMSCONFIG.Model.Devices
{
    public class RfDevice : BaseDevice
    {
        /// <summary>
        /// Stays null until SetDriver runs, which is why most operations and the Has… checks test
        /// it first.
        /// </summary>
        private wRfDevice _Driver;
        /// <summary>
        /// Used only by UpdateFirmware; it is assigned through SetRfController.
        /// </summary>
        private wRfDeviceController _RfCont;
        /// <summary>
        /// Identify snapshot. It starts from the constructor defaults or from the saved definition,
        /// is handed to the driver in SetDriver, and is replaced after a successful identify read.
        /// ToSaveDevice persists it.
        /// </summary>
        private IdentifyData _SavedIdentify;

        public override IdentifyData Identify { get { return _SavedIdentify; } }

        /// <summary>
        /// Serves as a busy flag rather than something to wait on. While it is set, a background
        /// read started by Update is in flight, and no further read is started. Each read callback
        /// resets it.
        /// </summary>
        private ManualResetEventSlim _ReadLock;

        /// <summary>
        /// RSSI Values with timestamps
        /// </summary>
        public List<System.Tuple<DateTime, float>> RssiHistory { get; private set; }

        /// <summary>
        /// Last processed measurement
        /// </summary>
        public DateTime LastMeasureUpdate { get; private set; }

        /// <summary>
        /// Builds a device with no identify knowledge yet. The UNDEFINED firmware id is the value
        /// Update tests on the driver's identify to decide whether identify must be read.
        /// </summary>
        public RfDevice(uint serial)
            : base(serial)
        {
            _SavedIdentify = new IdentifyData()
            {
                IdentifyFormat = 1,
                FirmwareId = FirmwareID.UNDEFINED,
                PropertyId = 0,
                FactoryId = 0,
                StatusId = 0
            };
            _ReadLock = new ManualResetEventSlim();

            RssiHistory = new List<System.Tuple<DateTime, float>>();
            // MinValue means no measurement has been processed yet.
            LastMeasureUpdate = DateTime.MinValue;
        }

        /// <summary>
        /// Chains to the serial constructor first, so the history lists and the lock exist, and
        /// then replaces the default identify with the persisted values.
        /// </summary>
        public RfDevice(RfSaveDevice saveDef) : this(saveDef.Serial)
        {
            _SavedIdentify = new IdentifyData()
            {
                IdentifyFormat = saveDef.IdnFormat,
                FirmwareId = saveDef.IdnFirmwareId,
                PropertyId = saveDef.IdnPropertyId,
                FactoryId = saveDef.IdnFactoryId,
                StatusId = saveDef.IdnStatusId
            };
        }

        #region Interface

        /// <summary>
        /// Does nothing when the same driver is passed again. Otherwise it detaches from the
        /// previous driver, so that driver's events no longer reach Update. It then subscribes to
        /// the new one, gives it the saved identify, and recreates the Status, Factory and
        /// Properties objects through it.
        /// </summary>
        internal void SetDriver(wRfDevice wRfDevice)
        {
            if (_Driver != wRfDevice)
            {
                if (_Driver != null)
                {
                    _Driver.MeasurementUpdated -= Driver_MeasurementUpdated;
                }
                _Driver = wRfDevice;
                _Driver.MeasurementUpdated += Driver_MeasurementUpdated;
                _Driver.SetIdentify(_SavedIdentify);
                InitClasses();
            }
        }
        /// <summary>
        /// Set RF communication controller
        /// </summary>
        /// <param name="cont"></param>
        internal void SetRfController(wRfDeviceController cont)
        {
            _RfCont = cont;
        }

        /// <summary>
        /// Runs on whatever thread the driver raises MeasurementUpdated on, so Update and
        /// everything it starts run there too.
        /// </summary>
        private void Driver_MeasurementUpdated(object sender, EventArgs e)
        {
            Update();
        }

        #endregion

        #region Update

        /// <summary>
        /// Each call starts at most one background read. Identify has priority, then factory,
        /// properties and status, because every later block sees _ReadLock already set and skips.
        /// Objects still unread are tried again on later measurement events, until the matching
        /// ReadDone flag from the base class is set.
        /// </summary>
        private void Update()
        {
            Measure = _Driver.Measure;

            TakeRSSI();
            TakeMeasurement();

            // Identify is read only while the driver still reports an undefined firmware id.
            if (_Driver.Identify.FirmwareId == FirmwareID.UNDEFINED && !_ReadLock.IsSet)
            {
                _ReadLock.Set();

                _Driver.BeginReadObject(_Driver.Identify, (s, o) =>
                {
                    if (s == wRfDevice.CommandStatus.OK)
                    {
                        // On success the driver's identify becomes the saved one, and the data
                        // objects are recreated through the driver before IdentifyUpdated is
                        // raised with null event arguments.
                        _SavedIdentify = _Driver.Identify;
                        InitClasses();
                        IdentifyUpdated?.Invoke(this, null);
                    }
                    // Resets whatever the status is, so a failed read is simply retried on the
                    // next measurement event.
                    _ReadLock.Reset();
                    return;
                });
            }
            // The Factory object exists only after InitClasses has run, so this read happens only
            // once a driver is set.
            if (Factory != null && !FactoryReadDone.IsSet)
            {
                if (!_ReadLock.IsSet)
                {
                    _ReadLock.Set();

                    _Driver.BeginReadObject(Factory, (s, o) =>
                    {
                        if (s == wRfDevice.CommandStatus.OK)
                        {
                            RaiseFactoryUpdated();
                        }
                        _ReadLock.Reset();
                        return;
                    });
                }
            }
            // Properties are read the same way as factory data and are skipped while another read
            // holds the flag.
            if (Properties != null && !PropertiesReadDone.IsSet)
            {
                if (!_ReadLock.IsSet)
                {
                    _ReadLock.Set();

                    _Driver.BeginReadObject(Properties, (s, o) =>
                    {
                        if (s == wRfDevice.CommandStatus.OK)
                        {
                            RaisePropertiesUpdated();
                        }
                        _ReadLock.Reset();
                        return;
                    });
                }
            }

            // Status comes last in priority. UpdateFirmware resets StatusReadDone, which makes
            // this block read status again.
            if (Status != null && !StatusReadDone.IsSet)
            {
                if (!_ReadLock.IsSet)
                {
                    _ReadLock.Set();

                    _Driver.BeginReadObject(Status, (s, o) =>
                    {
                        if (s == wRfDevice.CommandStatus.OK)
                        {
                            RaiseStatusUpdated();
                        }
                        _ReadLock.Reset();
                        return;
                    });
                }
            }
        }

        /// <summary>
        /// Appends the current RSSI with a timestamp. If more than 5 s passed since the last
        /// sample, two NaN points are inserted first. Example: last sample at 10:00:00 and now
        /// 10:00:07 adds NaN at 10:00:00.001 and at 10:00:06.999, then the real value, so a plotted
        /// line breaks across the gap.
        /// </summary>
        private void TakeRSSI()
        {
            DateTime now = DateTime.Now;
            float rssi = _Driver.Rssi;

            if (RssiHistory.Count > 0)
            {
                if ((now - RssiHistory[RssiHistory.Count - 1].Item1).TotalSeconds > 5)
                {
                    RssiHistory.Add(Tuple.Create(RssiHistory[RssiHistory.Count - 1].Item1.AddMilliseconds(1), float.NaN));
                    RssiHistory.Add(Tuple.Create(now.AddMilliseconds(-1), float.NaN));
                }
            }
            RssiHistory.Add(Tuple.Create(now, rssi));

            // Trimming from the front works because samples are always appended in time order. It
            // stops at the first sample that is still within KEEPTIME.
            while (RssiHistory.Count > 0 && now - RssiHistory[0].Item1 > AppStart.KEEPTIME)
            {
                RssiHistory.RemoveAt(0);
            }
        }

        /// <summary>
        /// Stores each measured value under its ValueType. The i-th value of a type goes into the
        /// i-th list, so two values of one type produce two parallel histories. It works under the
        /// base class's _ComLock, which guards _MeasureHistory, and raises MeasurementUpdated only
        /// after the lock is released.
        /// </summary>
        private void TakeMeasurement()
        {
            lock(_ComLock)
            {
                DateTime now = DateTime.Now;
                LastMeasureUpdate = now;

                // GroupBy keeps the original order within each group. A value's index therefore
                // stays the same between updates as long as the device reports its values in the
                // same order.
                Dictionary<MeasurePointType, List<MeasurementValue>> didMeasurements = Measure.Values.GroupBy(v => v.ValueType).ToDictionary(g => g.Key, g => g.ToList());

                foreach(var pair in didMeasurements)
                {
                    MeasurePointType type = pair.Key;
                    // Values without a type are not recorded.
                    if (type == MeasurePointType.TYPE_NONE)
                    {
                        continue;
                    }

                    List<List<System.Tuple<DateTime, float>>> valLists = null;
                    if (!_MeasureHistory.TryGetValue(type, out valLists))
                    {
                        valLists = new List<List<Tuple<DateTime, float>>>();
                        _MeasureHistory.Add(type, valLists);
                    }

                    List<MeasurementValue> values = pair.Value;
                    for(int i=0; i<values.Count; i++)
                    {
                        // Per-index lists are created lazily. If a later update brings fewer
                        // values of a type, the higher-index lists receive no new points and are
                        // not trimmed in that call.
                        if (valLists.Count <= i)
                        {
                            valLists.Add(new List<Tuple<DateTime, float>>());
                        }
                        var valList = valLists[i];
                        valList.Add(System.Tuple.Create(now, values[i].Value));

                        while (valList.Count > 0 && now - valList[0].Item1 > AppStart.KEEPTIME)
                        {
                            valList.RemoveAt(0);
                        }
                    }
                }
            }
            RaiseMeasurementUpdated();
        }

        #endregion

        /// <summary>
        /// Blocking factory read. Without a driver it fails with no status. Otherwise it waits up
        /// to 15 s for the callback. A timeout leaves readSta at CRITICAL_ERROR unless the callback
        /// already wrote it, and that status is returned with the failure.
        /// </summary>
        public override ActionResult ReadFactory()
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }
            ManualResetEventSlim readDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus readSta = wRfDevice.CommandStatus.CRITICAL_ERROR;
            if (Properties != null)
            {
                _Driver.BeginReadObject(Factory, (s, o) =>
                {
                    if (s == wRfDevice.CommandStatus.OK)
                    {
                        RaiseFactoryUpdated();
                    }
                    readSta = s;
                    readDone.Set();
                    return;
                });
            }
            if (readDone.Wait(TimeSpan.FromSeconds(15)))
            {
                if (readSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(readSta);
        }

        /// <summary>
        /// Same blocking pattern for properties. When Properties is null, no request is sent and
        /// the wait runs the full 15 s before returning Failed with CRITICAL_ERROR.
        /// </summary>
        public override ActionResult ReadProperties()
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }
            ManualResetEventSlim readDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus readSta = wRfDevice.CommandStatus.CRITICAL_ERROR;
            if (Properties != null)
            {
                _Driver.BeginReadObject(Properties, (s, o) =>
                {
                    if (s == wRfDevice.CommandStatus.OK)
                    {
                        RaisePropertiesUpdated();
                    }
                    readSta = s;
                    readDone.Set();
                    return;
                });
            }
            if (readDone.Wait(TimeSpan.FromSeconds(15)))
            {
                if (readSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(readSta);
        }

        /// <summary>
        /// Writes the current Properties object and raises PropertiesUpdated on success, so
        /// listeners see the values that were accepted.
        /// </summary>
        public override ActionResult WriteProperties()
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }
            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;
            if (Properties != null)
            {
                _Driver.BeginWriteObject(Properties, (s, o) =>
                {
                    if (s == wRfDevice.CommandStatus.OK)
                    {
                        RaisePropertiesUpdated();
                    }
                    writeSta = s;
                    writeDone.Set();
                    return;
                });
            }
            if (writeDone.Wait(TimeSpan.FromSeconds(15)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Changing the network address is not offered for radio devices and always fails.
        /// </summary>
        public override ActionResult ChangeNetAddress(byte address)
        {
            return ActionResult.Failed();
        }

        /// <summary>
        /// Write protection cannot be switched here; the method always fails.
        /// </summary>
        public override ActionResult SetWriteProtection(bool enable)
        {
            return ActionResult.Failed();
        }

        /// <summary>
        /// Sends a driver-created TestDataReset object and waits up to 15 s for its status.
        /// </summary>
        public override ActionResult ResetDevice()
        {
            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            TestDataReset data = _Driver.CreateSpecific<TestDataReset>();
            _Driver.BeginWriteObject(data, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(15)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Firmware update sequence. The file bytes are registered with the controller under the
        /// current firmware id, and the init command is written. The controller is then restarted
        /// with another configuration on the module's service channel. The method waits up to 10 s
        /// for the first sent package and up to 2 min for completion. The handlers are declared
        /// before the try so finally can detach them.
        /// </summary>
        public override ActionResult UpdateFirmware(string fileName, Action<int, int> firmwareUpdateProgress)
        {
            EventHandler<Tuple<int, int>> onPackageSend = null;
            EventHandler<Tuple<int, int>> onPackageProgress = null;
            EventHandler onDone = null;
            try
            {
                var id = _Driver.Identify.FirmwareId;
                // A false result from AddFirmware is reported as an invalid file. Read errors on
                // the file throw and end in the catch.
                if (!_RfCont.AddFirmware(id, System.IO.File.ReadAllBytes(fileName)))
                {
                    return ActionResult.Failed("invalid file");
                }

                ManualResetEventSlim writeDone = new ManualResetEventSlim();
                bool writeRes = false;

                var cmd_init = _Driver.CreateSpecific<wDevicePortable.Driver.FirmwareUpdate.FirmwareUpdateData_Rf_Init>();
                _Driver.BeginWriteObject(cmd_init, (s, o) =>
                {
                    writeRes = (s == wRfDevice.CommandStatus.OK);
                    writeDone.Set();
                    return;
                });
                // A timeout counts as failure even if the callback had already set writeRes to
                // true.
                writeRes = writeDone.Wait(TimeSpan.FromSeconds(15)) && writeRes;

                if (!writeRes)
                {
                    return ActionResult.Failed();
                }

                // Progress is reported only through the controller's events from here on, not
                // through the device driver.
                _RfCont.RestartWithOtherConfig(254, _RfCont.GetAmberModule().ServiceChannel, 0x01);

                System.Threading.ManualResetEventSlim atLeastOneReceived = new System.Threading.ManualResetEventSlim();
                System.Threading.ManualResetEventSlim doneReceived = new System.Threading.ManualResetEventSlim();
                onPackageSend = (s, e) => {
                    atLeastOneReceived.Set();
                };
                onPackageProgress = (s, e) =>
                {
                    firmwareUpdateProgress.Invoke(e.Item1, e.Item2);
                };
                onDone = (s, e) => {
                    doneReceived.Set();
                };
                _RfCont.FirmwarePackageSent += onPackageSend;
                _RfCont.FirmwarePackageSent += onPackageProgress;
                _RfCont.FirmwareUpdateDone += onDone;

                if(!atLeastOneReceived.Wait(TimeSpan.FromSeconds(10)))
                {
                    return ActionResult.Failed();
                }
                if (!doneReceived.Wait(TimeSpan.FromMinutes(2)))
                {
                    return ActionResult.Failed();
                }
                // Clearing StatusReadDone makes Update read status again after the new firmware is
                // running.
                StatusReadDone.Reset();
                return ActionResult.OK();
            }
            catch (Exception)
            {
                return ActionResult.Failed();
            }
            finally
            {
                // Runs on every path, including early returns and exceptions. It restarts the
                // controller with a different last argument and removes the three handlers.
                _RfCont.RestartWithOtherConfig(254, _RfCont.GetAmberModule().ServiceChannel, 123);
                _RfCont.FirmwarePackageSent -= onPackageSend;
                _RfCont.FirmwarePackageSent -= onPackageProgress;
                _RfCont.FirmwareUpdateDone -= onDone;
            }
        }

        /// <summary>
        /// Digital outputs cannot be switched on radio devices.
        /// </summary>
        public override ActionResult SwitchDO(int index, bool value)
        {
            return ActionResult.Failed();
        }

        /// <summary>
        /// Sends an unpair command and reports success as a bool instead of an ActionResult. It is
        /// false when there is no driver, on a non-OK status, or on a 15 s timeout, because the
        /// callback result is ANDed with the wait result.
        /// </summary>
        public bool Unpair()
        {
            if (_Driver == null)
            {
                return false;
            }

            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            bool writeRes = false;

            var cmd_unpair = _Driver.CreateSpecific<wDevicePortable.Driver.RfUnpair.RfUnpairData>();
            _Driver.BeginWriteObject(cmd_unpair, (s, o) =>
            {
                writeRes = (s == wRfDevice.CommandStatus.OK);
                writeDone.Set();
                return;
            });
            writeRes &= writeDone.Wait(TimeSpan.FromSeconds(15));

           

            return writeRes;
        }

        /// <summary>
        /// Measurement definitions are not supported; both directions always fail.
        /// </summary>
        public override ActionResult ReadMeasurementDefinition() { return ActionResult.Failed(); }
        public override ActionResult WriteMeasurementDefinition() { return ActionResult.Failed(); }

        /// <summary>
        /// Downloads log data in chunks between from and to. The request is converted to UTC, and
        /// the end is clamped to the current time, rounded to whole seconds. Each chunk gets up to
        /// 10 attempts of 30 s each. An abort leaves resultDone false, so the result is Failed
        /// carrying the last read status. On success the entries are converted back to local time.
        /// </summary>
        public override ActionResult DownloadLogData(DateTime from, DateTime to, ManualResetEventSlim abortRequest, out LogData data, Action<int, int> downloadProgress)
        {
            if(_Driver == null)
            {
                data = null;
                return ActionResult.Failed();
            }

            DateTime fromUtc = from.ToUniversalTime();
            DateTime toUtc = to.ToUniversalTime();
            if(toUtc > DateTime.UtcNow)
            {
                toUtc = DateTime.UtcNow.RoundToNearest(TimeSpan.FromSeconds(1));
            }

            LogData completeData = _Driver.CreateSpecific<LogData>();
            LogData currentData = _Driver.CreateSpecific<LogData>();
            completeData.From = fromUtc;
            completeData.To = toUtc;
            currentData.From = fromUtc;
            currentData.To = toUtc;

            bool resultDone = false;
            wRfDevice.CommandStatus readSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            do
            {
                if (abortRequest.IsSet)
                {
                    break;
                }

                // Retries the same chunk request; the first OK status stops the attempts.
                for(int i=0; i<10; i++)
                {
                    ManualResetEventSlim readDone = new ManualResetEventSlim();
                    _Driver.BeginReadObject(currentData, (s, o) =>
                    {
                        readSta = s;
                        readDone.Set();
                        return;
                    });
                    readDone.Wait(TimeSpan.FromSeconds(30));

                    if (readSta == wRfDevice.CommandStatus.OK)
                    {
                        break;
                    }
                }

                // After ten failed attempts the download stops with that status.
                if (readSta != wRfDevice.CommandStatus.OK)
                {
                    break;
                }

                if (currentData.Data.Count > 0)
                {
                    DateTime lastTs = currentData.Data.Last().Timestamp;
                    // Before anything is collected the lower bound is one second before from, so
                    // an entry exactly at from passes the strict greater-than test. Later chunks
                    // keep only entries newer than the last collected one, which drops overlapping
                    // entries.
                    DateTime minTs = completeData.Data.Any() ? completeData.Data.Last().Timestamp : fromUtc.AddSeconds(-1);

                    var valid = currentData.Data.Where(ent => ent.Timestamp > minTs && ent.Timestamp <= toUtc).ToList();
                    completeData.Data.AddRange(valid);

                    // The download continues only while the newest kept entry lies before the end.
                    // Example: from 10:00:00 to 10:05:00, a chunk ending at 10:02:00 sets the next
                    // From to 10:02:01. A chunk reaching 10:05:00 ends the loop, and so does a
                    // chunk that adds no new entries.
                    bool next = valid.Any() && valid.Last().Timestamp < toUtc;

                    if (next)
                    {
                        currentData.From = lastTs.AddSeconds(1);
                        if (currentData.From > toUtc)
                        {
                            next = false;
                        }
                    }
                    resultDone = !next;

                    CalcAndUpdateProgress(fromUtc, toUtc, completeData, downloadProgress);
                }
                else
                {
                    // An empty chunk is taken as the end of the available log.
                    resultDone = true;
                }
            }
            while (!resultDone);

            if (resultDone && !abortRequest.IsSet)
            {
                foreach (LogDataEntry entry in completeData.Data)
                {
                    entry.Timestamp = entry.Timestamp.ToLocalTime();
                }
                data = completeData;
                return ActionResult.OK();
            }
            else
            {
                data = null;
                return ActionResult.Failed(readSta);
            }
        }
        /// <summary>
        /// Reports percent progress from the span covered so far. Example: first entry 10:00:00, to
        /// 10:10:00 gives 600 s needed. A last entry at 10:03:00 gives 180/600*100 = 30. The value
        /// is held at 99 until it reaches 100. Max(…, 1) prevents division by zero, and with fewer
        /// than two entries nothing is reported.
        /// </summary>
        private void CalcAndUpdateProgress(DateTime fromUtc, DateTime toUtc, LogData completeData, Action<int, int> downloadProgress)
        {
            if (completeData.Data.Count >= 2)
            {
                LogDataEntry first = completeData.Data.First();
                LogDataEntry last = completeData.Data.Last();
                double totalNeeded = (toUtc - first.Timestamp).TotalSeconds;
                double currentDone = Math.Max((last.Timestamp - first.Timestamp).TotalSeconds, 1) / Math.Max(totalNeeded, 1) * 100;
                if (currentDone < 100)
                {
                    currentDone = Math.Min(currentDone, 99);
                }
                int nSteps = Convert.ToInt32(currentDone);
                downloadProgress.Invoke(nSteps, 100);
            }
        }

        /// <summary>
        /// Sends a driver-created delete-log command and waits up to 30 s.
        /// </summary>
        public override ActionResult DeleteLogData()
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }
            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            wDevicePortable.Driver.DeleteLogData.DeleteLogDataData data = _Driver.CreateSpecific<wDevicePortable.Driver.DeleteLogData.DeleteLogDataData>();
            _Driver.BeginWriteObject(data, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(30)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Builds one instance of every AdjustInfoData subtype the driver supports, using its
        /// parameterless constructor, only to read its ValueType. The list is sorted and duplicates
        /// are kept.
        /// </summary>
        public override List<MeasurePointType> GetSupportedAdjustTypes()
        {
            List<MeasurePointType> res = new List<MeasurePointType>();
            foreach (var type in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.AdjustInfo.AdjustInfoData).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(type) as wDevicePortable.Driver.AdjustInfo.AdjustInfoData;
                res.Add(data.ValueType);
            }
            res.Sort();
            return res;
        }

        /// <summary>
        /// Reads the adjust info for one probe index and value type. The wait has no timeout, so
        /// the method returns only after the driver invokes the callback.
        /// </summary>
        public override ActionResult ReadAdjustInfo(int index, MeasurePointType valueType, out wDevicePortable.Driver.AdjustInfo.AdjustInfoData adjustInfo)
        {
            if (_Driver == null)
            {
                adjustInfo = null;
                return ActionResult.Failed();
            }

            var info = GetAdjustInfoDataForType(valueType);
            // The int index is cast to byte, so values above 255 wrap, for example 256 becomes 0.
            info.Index = (byte)index;
            ManualResetEventSlim readDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus readSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            _Driver.BeginReadObject(info, (s, o) => {

                readSta = s;
                readDone.Set();
                return;
            });

            readDone.Wait();
            if (readSta == wRfDevice.CommandStatus.OK)
            {
                adjustInfo = info;
                return ActionResult.OK();
            }
            else
            {
                adjustInfo = null;
                return ActionResult.Failed(readSta);
            }
        }

        /// <summary>
        /// Picks the acquire type that carries no device value and stamps it with the reference
        /// value and the current UTC time.
        /// </summary>
        public override ActionResult Acquire(int index, MeasurePointType valueType, float refVal)
        {
            var acquire = GetAcquireDirectForType(valueType);
            acquire.Index = (byte)index;
            acquire.RefValue = refVal;
            acquire.AcquireDate = DateTime.UtcNow;
            return Acquire(acquire);
        }

        /// <summary>
        /// Picks an acquire type that has a measure field and stores devVal in it. The type check
        /// guards the cast.
        /// </summary>
        public override ActionResult AcquireWithValue(int index, MeasurePointType valueType, float refVal, float devVal, float tempVal)
        {
            var acquire = GetAcquireWithValueForType(valueType);
            acquire.Index = (byte)index;
            acquire.RefValue = refVal;
            acquire.AcquireDate = DateTime.UtcNow;
            if (acquire is wDevicePortable.Driver.AcquireUser.IAcquireDataUserWithMeasure_Base)
            {
                (acquire as wDevicePortable.Driver.AcquireUser.IAcquireDataUserWithMeasure_Base).MeasureValue = devVal;
            }
            return Acquire(acquire);
        }

        /// <summary>
        /// Shared write step for both acquire variants, with a 30 s timeout.
        /// </summary>
        private ActionResult Acquire(wDevicePortable.Driver.AcquireUser.AcquireDataUser acquire)
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }

            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            _Driver.BeginWriteObject(acquire, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(30)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Writes an adjust command for one index and type. DeleteAcquired is the inverse of the
        /// KeepAcquiredForAdjust setting, so acquired points are kept only when that setting is on.
        /// </summary>
        public override ActionResult Adjust(int index, MeasurePointType valueType)
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }

            var adjust = GetAdjustForType(valueType);
            adjust.Index = (byte)index;
            adjust.AdjustDate = DateTime.UtcNow;
            adjust.DeleteAcquired = !AppSettings.KeepAcquiredForAdjust();
            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            _Driver.BeginWriteObject(adjust, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(30)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Writes a reset-adjust command stamped with the current UTC time and waits up to 30 s.
        /// </summary>
        public override ActionResult RestoreFactoryAdjust(int index, MeasurePointType valueType)
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }

            var adjust = GetRestoreAdjustFor(valueType);
            adjust.Index = (byte)index;
            adjust.ResetDate = DateTime.UtcNow;

            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            _Driver.BeginWriteObject(adjust, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(30)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// probe goes into Index and index into DeleteIndex. As with the other index casts, a probe
        /// above 255 wraps.
        /// </summary>
        public override ActionResult DeletePoint(int probe, byte index, MeasurePointType type)
        {
            if (_Driver == null)
            {
                return ActionResult.Failed();
            }

            var data = GetDeletePointForType(type);
            data.Index = (byte)probe;
            data.DeleteIndex = index;

            ManualResetEventSlim writeDone = new ManualResetEventSlim();
            wRfDevice.CommandStatus writeSta = wRfDevice.CommandStatus.CRITICAL_ERROR;

            _Driver.BeginWriteObject(data, (s, o) => {

                writeSta = s;
                writeDone.Set();
                return;
            });
            if (writeDone.Wait(TimeSpan.FromSeconds(30)))
            {
                if (writeSta == wRfDevice.CommandStatus.OK)
                {
                    return ActionResult.OK();
                }
            }
            return ActionResult.Failed(writeSta);
        }

        /// <summary>
        /// Event and state logs are not read from radio devices.
        /// </summary>
        public override ActionResult ReadEvents()
        {
            return ActionResult.Failed();
        }

        public override ActionResult ReadStateLog()
        {
            return ActionResult.Failed();
        }

        /// <summary>
        /// These factory helpers share one pattern. They filter the driver's supported types by
        /// base type, instantiate each candidate to read its ValueType, and return the first match
        /// in the driver's order, or null if none matches.
        /// </summary>
        private wDevicePortable.Driver.AdjustInfo.AdjustInfoData GetAdjustInfoDataForType(MeasurePointType type)
        {
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.AdjustInfo.AdjustInfoData).IsAssignableFrom(t)).ToList())
            {
                var adjustInfo = Activator.CreateInstance(t) as wDevicePortable.Driver.AdjustInfo.AdjustInfoData;
                if (adjustInfo.ValueType == type)
                {
                    return adjustInfo;
                }
            }
            return null;
        }

        private wDevicePortable.Driver.AcquireUser.AcquireDataUser GetAcquireDirectForType(MeasurePointType type)
        {
            // Excludes the types with a measure field. The helper below requires them, so the two
            // sets never overlap and the calling method decides which variant is used.
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.AcquireUser.AcquireDataUser).IsAssignableFrom(t) && !typeof(wDevicePortable.Driver.AcquireUser.IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(t) as wDevicePortable.Driver.AcquireUser.AcquireDataUser;
                if (data.ValueType == type)
                {
                    return data;
                }
            }
            return null;
        }

        private wDevicePortable.Driver.AcquireUser.AcquireDataUser GetAcquireWithValueForType(MeasurePointType type)
        {
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.AcquireUser.AcquireDataUser).IsAssignableFrom(t) && typeof(wDevicePortable.Driver.AcquireUser.IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(t) as wDevicePortable.Driver.AcquireUser.AcquireDataUser;
                if (data.ValueType == type)
                {
                    return data;
                }
            }
            return null;
        }

        private wDevicePortable.Driver.AdjustUser.AdjustDataUser GetAdjustForType(MeasurePointType type)
        {
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.AdjustUser.AdjustDataUser).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(t) as wDevicePortable.Driver.AdjustUser.AdjustDataUser;
                if (data.ValueType == type)
                {
                    return data;
                }
            }
            return null;
        }

        private wDevicePortable.Driver.ResetAdjustUser.ResetAdjustDataUser GetRestoreAdjustFor(MeasurePointType type)
        {
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.ResetAdjustUser.ResetAdjustDataUser).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(t) as wDevicePortable.Driver.ResetAdjustUser.ResetAdjustDataUser;
                if (data.ValueType == type)
                {
                    return data;
                }
            }
            return null;
        }

        private wDevicePortable.Driver.DeleteAcquiredUser.DeleteAcquiredDataUser GetDeletePointForType(MeasurePointType type)
        {
            foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(wDevicePortable.Driver.DeleteAcquiredUser.DeleteAcquiredDataUser).IsAssignableFrom(t)).ToList())
            {
                var data = Activator.CreateInstance(t) as wDevicePortable.Driver.DeleteAcquiredUser.DeleteAcquiredDataUser;
                if (data.ValueType == type)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Captures the base-class Id and the current identify. The RfSaveDevice constructor
        /// rebuilds the same identify from these fields.
        /// </summary>
        public override SaveDevice ToSaveDevice()
        {
            return new RfSaveDevice()
            {
                Serial = Id,
                IdnFormat = _SavedIdentify.IdentifyFormat,
                IdnFirmwareId = _SavedIdentify.FirmwareId,
                IdnPropertyId = _SavedIdentify.PropertyId,
                IdnFactoryId = _SavedIdentify.FactoryId,
                IdnStatusId = _SavedIdentify.StatusId,
            };
        }

        /// <summary>
        /// Each call replaces the three objects with new ones from the driver, discarding any
        /// values the previous ones held.
        /// </summary>
        private void InitClasses()
        {
            Status = _Driver.CreateSpecific<StatusData>();
            Factory = _Driver.CreateSpecific<FactoryData>();
            this.Properties = _Driver.CreateSpecific<PropertiesData>();
        }

        public override bool HasWebInterface() { return false; }
        /// <summary>
        /// The ?. checks return false when no driver is set, except for the capabilities that are
        /// always reported.
        /// </summary>
        public override bool HasMeasure() { return _Driver?.GetSpecificType<MeasurementData>() != null; }
        public override bool HasInfo() { return true; }
        public override bool HasSettings() { return true; }
        public override bool HasLogData() { return _Driver?.GetSpecificType<LogData>() != null; }
        /// <summary>
        /// Adjust counts as supported when some supported type directly lists IAcquireDataUser_Base
        /// among its interfaces.
        /// </summary>
        public override bool HasAdjust() { return _Driver?.GetSupportedTypes()?.Any(t => t.GetInterfaces().Contains(typeof(wDevicePortable.Driver.AcquireUser.IAcquireDataUser_Base))) == true; }
        public override bool HasDeviceReset() { return _Driver?.GetSpecificType<TestDataReset>() != null; }
        public override bool HasFirmwareUpdate() { return _Driver?.GetSpecificType<wDevicePortable.Driver.FirmwareUpdate.FirmwareUpdateData_Rf_Init>() != null; }
        public override bool HasRSSI() { return true; }
        public override bool HasMeasurementDefinition() { return false; }

        /// <summary>
        /// No probe calculations are offered for radio devices.
        /// </summary>
        public override List<ProbeCalculation> GetSupportedProbeCalculations()
        {
            return new List<ProbeCalculation>();
        }

        /// <summary>
        /// Raised from the driver's callback thread after a successful identify read, with null
        /// event arguments.
        /// </summary>
        public event EventHandler IdentifyUpdated;
    }
}
