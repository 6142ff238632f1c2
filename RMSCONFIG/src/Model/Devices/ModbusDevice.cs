/*
 * Wraps a bus driver object and exposes a Modbus device's readings, settings, logs, adjustment and
 * maintenance commands as BaseDevice operations. Most operations share one pattern: build or reuse
 * a data object from the driver, take _ComLock, read or write it, retry once after a short pause
 * if the status is not OK, then raise the matching update event and map the status to an
 * ActionResult. Both constructors end in InitClasses, which creates the Measure, Status, Factory,
 * Properties and MeasurementDefinition objects that later reads fill in place. Update polls
 * measurement and status, and reads properties and factory data only while their done flags are
 * unset. Each successful measurement read is appended to a per-type, per-index history trimmed to
 * AppStart.KEEPTIME.
 */
using System;
using System.Linq;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Model;
using wDevicePortable.PortDriver;
using wDevicePortable.Driver.Test;
using System.Threading;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.WriteProtection;
using wDevicePortable.Driver.Properties;
using System.Collections.Generic;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.AcquireUser;
using wDevicePortable.Driver.AdjustUser;
using wDevicePortable.Driver.ResetAdjustUser;
using wDevicePortable.Driver.DeleteAcquiredUser;

namespace RMSCONFIG.Model.Devices
{
	public class ModbusDevice:BaseDevice
	{
		/// <summary>
		/// Every bus transaction in this class goes through this driver, inside _ComLock. The
		/// driver also holds the port type, port address and identify data that ToSaveDevice writes
		/// out.
		/// </summary>
		private wBaseDevice _Driver;

		public override IdentifyData Identify => _Driver.Identify;

		/// <summary>
		/// Rebuilds a device from a saved record without talking to it. The port type is resolved
		/// from the assembly-qualified name that ToSaveDevice stored, and the identify data is
		/// taken from the record rather than queried from the device.
		/// </summary>
		public ModbusDevice(uint id, ModbusSaveDevice sd):base(id)
		{
			_Driver = new wBaseDevice(Type.GetType(sd.PortTypeName), sd.PortAddress);
			_Driver.SetIdentify(new IdentifyData()
			{
				IdentifyFormat = sd.IdnFormat,
				FirmwareId = sd.IdnFirmwareId,
				PropertyId = sd.IdnPropertyId,
				FactoryId = sd.IdnFactoryId,
				StatusId = sd.IdnStatusId
			});
			// Runs last, after the driver and its identify data are set, because InitClasses
			// creates its data objects through _Driver.
			InitClasses();
		}

		/// <summary>
		/// Reuses the driver from discovery as it is, with whatever identify data it already holds.
		/// </summary>
		public ModbusDevice(uint id, FoundDevice foundDev) : base(id)
		{
			_Driver = foundDev.Driver;
			InitClasses();
		}

		public void Update()
		{
			// The && short-circuits, so a failed measurement read skips the status read.
			// Properties and factory data are read only when both reads succeed.
			if (UpdateMeasurement() && UpdateStatus())
			{
				if (!PropertiesReadDone.IsSet)
				{
					ReadProperties();
				}
				if (!FactoryReadDone.IsSet)
				{
					ReadFactory();
				}
			}
		}

		/// <summary>
		/// Returns true when the driver has no measurement type, so that Update still goes on to
		/// read the status.
		/// </summary>
		public bool UpdateMeasurement()
		{
			if (!HasMeasure())
				return true;

			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				// Measurement reads get 5000 added to the driver timeout, and the same amount is
				// taken off after both attempts. Other operations run with the unchanged timeout.
				_Driver.Timeout += 5000;
				ret = _Driver.Read(Measure);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(Measure);
				}
				_Driver.Timeout -= 5000;
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				lock (_ComLock)
				{
					DateTime dt = DateTime.Now;
					// Values are grouped by ValueType, and each value's position inside its group
					// becomes its history index. For example, two temperature values keep their
					// order from Measure.Values and land in hist[0] and hist[1] for that type.
					// Values of type TYPE_NONE are not recorded.
					foreach (var mt in Measure.Values.GroupBy(v => v.ValueType).ToDictionary(g => g.Key, g => g.ToList()))
					{
						var mtype = mt.Key;
						if (mtype != MeasurePointType.TYPE_NONE)
						{
							List<List<Tuple<DateTime, float>>> hist = null;
							if (!_MeasureHistory.TryGetValue(mtype, out hist))
							{
								hist = new List<List<Tuple<DateTime, float>>>();
								_MeasureHistory.Add(mtype, hist);
							}

							for (int i = 0; i < mt.Value.Count; i++)
							{
								// Grows the per-index list on demand, so a device that later
								// reports more values of a type gets new series without losing the
								// existing ones.
								if (hist.Count <= i)
								{
									hist.Add(new List<Tuple<DateTime, float>>());
								}
								var t = hist[i];
								t.Add(Tuple.Create(dt, mt.Value[i].Value));
								// Samples are appended in time order, so the oldest entries sit at
								// the front. Removing from index 0 until the first sample is
								// within KEEPTIME of dt trims the series to that window.
								while (t.Count > 0
									   && dt - t[0].Item1 > AppStart.KEEPTIME)
								{
									t.RemoveAt(0);
								}
							}
						}
					}
				}
				// Raised after the lock is released, so handlers can start their own bus calls
				// without waiting on _ComLock.
				RaiseMeasurementUpdated();
			}
			return ret == RoModbusProtocoll.Status.OK;
		}

		public bool UpdateStatus()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(Status);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					System.Threading.Thread.Sleep(300);
					ret = _Driver.Read(Status);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaiseStatusUpdated();
			}
			return ret == RoModbusProtocoll.Status.OK;
		}

		/// <summary>
		/// Fills the shared Factory object in place. Callers read the result from Factory after
		/// FactoryUpdated is raised, not from the return value.
		/// </summary>
		public override ActionResult ReadFactory()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(Factory);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(Factory);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaiseFactoryUpdated();
				return ActionResult.OK();
			}

			return ActionResult.Failed(ret);
		}

		public override ActionResult ReadProperties()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(Properties);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(Properties);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaisePropertiesUpdated();
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		/// <summary>
		/// On success it raises PropertiesUpdated, just as a read does, so listeners treat written
		/// values the same way as read ones.
		/// </summary>
		public override ActionResult WriteProperties()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(Properties);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(Properties);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaisePropertiesUpdated();
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult SetWriteProtection(bool enable)
		{
			// A new WriteProtectionData is built directly rather than through
			// _Driver.CreateSpecific. Only the enable flag is set before it is written.
			var wp = new WriteProtectionData();
			wp.EnableWriteProtection = enable;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(wp);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(wp);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult ChangeNetAddress(byte address)
		{
			// Sets Address on the shared Properties object before writing. The new address stays
			// in memory whether or not the write succeeds.
			var p = Properties as IPropertiesData_Modbus_RTU;
			p.Address = address;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(p);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(p);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult ResetDevice()
		{
			// Unlike most operations, there is no retry here. A raw status of -1 counts as success
			// as well as OK.
			var reset = _Driver.CreateSpecific<TestDataReset>();
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(reset);
			}
			if (ret == RoModbusProtocoll.Status.OK || (int)ret == -1)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		/// <summary>
		/// Sent once with no retry, holding _ComLock for the whole transfer. The caller's callback
		/// receives the Count and Max values of each ProgressEvent.
		/// </summary>
		public override ActionResult UpdateFirmware(string fileName, Action<int, int> firmwareUpdateProgress)
		{
			var fu = _Driver.CreateSpecific<FirmwareUpdateData>();
			fu.FirmwareFile = fileName;
			if (firmwareUpdateProgress != null)
			{
				fu.ProgressEvent += (s, e) =>
				 {
					 firmwareUpdateProgress(e.Count, e.Max);
				 };
			}
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(fu);
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult SwitchDO(int index, bool value)
		{
			var write = _Driver.CreateSpecific<TestDataSetDigitalOutput>();
			// The index is cast to byte, so values above 255 wrap; for example, 256 selects output
			// 0.
			write.Output = (byte)index;
			write.Enable = value;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(write);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(write);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult ReadMeasurementDefinition()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(MeasurementDefinition);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(MeasurementDefinition);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaiseMeasurementDefinitionUpdated();
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult WriteMeasurementDefinition()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(MeasurementDefinition);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(MeasurementDefinition);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				RaiseMeasurementDefinitionUpdated();
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult ReadEvents()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				// Replaces Events with a new object that asks for the window from five years back
				// to one day ahead. The retry waits 1000 ms instead of the usual 300.
				Events = new EventData2();
				Events.FromTime = DateTime.Now.AddYears(-5);
				Events.ToTime = DateTime.Now.AddDays(1);
				ret = _Driver.Read(Events);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(1000);
					ret = _Driver.Read(Events);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult ReadStateLog()
		{
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				// Same pattern as ReadEvents: StateLog is replaced with a new object covering five
				// years back to one day ahead, and the retry waits 1000 ms.
				StateLog = new StateLog();
				StateLog.FromTime = DateTime.Now.AddYears(-5);
				StateLog.ToTime = DateTime.Now.AddDays(1);
				ret = _Driver.Read(StateLog);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(1000);
					ret = _Driver.Read(StateLog);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult DownloadLogData(DateTime from, DateTime to, ManualResetEventSlim abortRequest, out LogData data, Action<int, int> downloadProgress)
		{
			var fromUtc = from.ToUniversalTime();
			var toUtc = to.ToUniversalTime();
			// The end of the range is capped at the current UTC time. For example, a request
			// ending tomorrow is read only up to now.
			if (toUtc > DateTime.UtcNow)
			{
				toUtc = DateTime.UtcNow;
			}
			LogData logData = _Driver.CreateSpecific<LogData>();
			logData.From = fromUtc;
			logData.To = toUtc;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(logData);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(logData);
				}
			}
			// The abort request is checked only after the read has finished. An abort therefore
			// discards data already fetched, and returns Failed carrying whatever status the read
			// produced, even OK.
			if (ret == RoModbusProtocoll.Status.OK && !abortRequest.IsSet)
			{
				// The returned entries are filtered again to the inclusive UTC range, then
				// converted back to local time in place, so callers get only entries within the
				// range, with local timestamps.
				logData.Data = logData.Data.Where(t => t.Timestamp >= fromUtc && t.Timestamp <= toUtc).ToList();

				foreach (var d in logData.Data)
				{
					d.Timestamp = d.Timestamp.ToLocalTime();
				}
				data = logData;
				return ActionResult.OK();
			}
			else
			{
				data = null;
				return ActionResult.Failed(ret);
			}
		}

		public override ActionResult DeleteLogData()
		{
			var write = _Driver.CreateSpecific<TestDataClearDataLog>();
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(write);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(write);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		/// <summary>
		/// Creates an instance of each supported AdjustInfoData type just to read its ValueType.
		/// The list is sorted, and any duplicates are kept.
		/// </summary>
		public override List<MeasurePointType> GetSupportedAdjustTypes()
		{
			var types = new List<MeasurePointType>();

			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(AdjustInfoData).IsAssignableFrom(t)).ToList())
			{
				var ai = Activator.CreateInstance(t) as AdjustInfoData;
				types.Add(ai.ValueType);
			}
			types.Sort();
			return types;
		}


		public override ActionResult ReadAdjustInfo(int index, MeasurePointType valueType, out AdjustInfoData adjustInfo)
		{
			var info = GetAdjustInfoDataForType(valueType);
			// The index is cast to byte before the request is sent, as in the other adjustment
			// methods.
			info.Index = (byte)index;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Read(info);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Read(info);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				adjustInfo = info;
				return ActionResult.OK();
			}
			adjustInfo = null;
			return ActionResult.Failed(ret);
		}

		public override ActionResult Acquire(int index, MeasurePointType valueType, float refVal)
		{
			var acq = GetAcquireDirectForType(valueType);
			acq.Index = (byte)index;
			acq.RefValue = refVal;
			acq.AcquireDate = DateTime.UtcNow;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(acq);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(acq);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult AcquireWithValue(int index, MeasurePointType valueType, float refVal, float devVal, float tempVal)
		{
			var acq = GetAcquireWithValueForType(valueType);
			// Falls back to a plain Acquire when the driver has no acquire type that carries a
			// device measurement for this value type. In that case devVal and tempVal are not
			// sent.
			if (acq == null)
			{
				return Acquire(index, valueType, refVal);
			}
			acq.Index = (byte)index;
			acq.RefValue = refVal;
			acq.AcquireDate = DateTime.UtcNow;
			(acq as IAcquireDataUserWithMeasure_Base).MeasureValue = devVal;
			// The temperature reading is set only when the chosen type implements the temperature
			// interface. Otherwise tempVal is ignored.
			if (acq is IAcquireDataUserWithTemp_Base)
			{
				(acq as IAcquireDataUserWithTemp_Base).TempMeasureValue = tempVal;
			}


			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(acq);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(acq);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult Adjust(int index, MeasurePointType valueType)
		{
			var adj = GetAdjustForType(valueType);
			adj.Index = (byte)index;
			adj.AdjustDate = DateTime.UtcNow;
			// DeleteAcquired is the inverse of the application setting, so acquired points are
			// cleared on adjust unless the setting keeps them.
			adj.DeleteAcquired = !AppSettings.KeepAcquiredForAdjust();
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(adj);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(adj);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult RestoreFactoryAdjust(int index, MeasurePointType valueType)
		{
			var res = GetRestoreAdjustFor(valueType);
			res.ResetDate = DateTime.UtcNow;
			res.Index = (byte)index;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(res);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(res);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override ActionResult DeletePoint(int probe, byte index, MeasurePointType type)
		{
			var del = GetDeletePointForType(type);
			// The probe number goes into Index and the point number into DeleteIndex, matching how
			// the other adjustment requests use Index.
			del.Index = (byte)probe;
			del.DeleteIndex = index;
			var ret = RoModbusProtocoll.Status.NotImplemented;
			lock (_ComLock)
			{
				ret = _Driver.Write(del);
				if (ret != RoModbusProtocoll.Status.OK)
				{
					Thread.Sleep(300);
					ret = _Driver.Write(del);
				}
			}
			if (ret == RoModbusProtocoll.Status.OK)
			{
				return ActionResult.OK();
			}
			return ActionResult.Failed(ret);
		}

		public override List<ProbeCalculation> GetSupportedProbeCalculations()
		{
			var list = new List<ProbeCalculation>();
			// Only the two moisture probe firmware IDs report Dielectric and Conductive. Every
			// other firmware gets an empty list.
			switch (Identify.FirmwareId)
			{
				case FirmwareID.MoistureProbe:
				case FirmwareID.ATM_RMP:
				{
					list.Add(ProbeCalculation.Dielectric);
					list.Add(ProbeCalculation.Conductive);
					break;
				}
			}
			return list;
		}

		/// <summary>
		/// Scans the driver's supported types in their given order, creates an instance of each
		/// matching type, and returns the first whose ValueType equals the request. Returns null
		/// when none matches. The five helpers below follow the same scheme.
		/// </summary>
		private AdjustInfoData GetAdjustInfoDataForType(MeasurePointType type)
		{
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(AdjustInfoData).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as AdjustInfoData;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		private AcquireDataUser GetAcquireDirectForType(MeasurePointType type)
		{
			// Types that implement IAcquireDataUserWithMeasure_Base are excluded here and required
			// in GetAcquireWithValueForType. This split is what separates Acquire from
			// AcquireWithValue.
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(AcquireDataUser).IsAssignableFrom(t) && !typeof(IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as AcquireDataUser;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		private AcquireDataUser GetAcquireWithValueForType(MeasurePointType type)
		{
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(AcquireDataUser).IsAssignableFrom(t) && typeof(IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as AcquireDataUser;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		private AdjustDataUser GetAdjustForType(MeasurePointType type)
		{
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(AdjustDataUser).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as AdjustDataUser;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		private ResetAdjustDataUser GetRestoreAdjustFor(MeasurePointType type)
		{
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(ResetAdjustDataUser).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as ResetAdjustDataUser;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		private DeleteAcquiredDataUser GetDeletePointForType(MeasurePointType type)
		{
			foreach (var t in _Driver.GetSupportedTypes().Where(t => typeof(DeleteAcquiredDataUser).IsAssignableFrom(t)).ToList())
			{
				var md = Activator.CreateInstance(t) as DeleteAcquiredDataUser;
				if (md.ValueType == type)
				{
					return md;
				}
			}
			return null;
		}

		/// <summary>
		/// Records the same fields that the ModbusSaveDevice constructor reads back. The port type
		/// is stored by its assembly-qualified name so that Type.GetType can resolve it again.
		/// </summary>
		public override SaveDevice ToSaveDevice()
		{
			return new ModbusSaveDevice()
			{
				PortTypeName = _Driver.PortType.AssemblyQualifiedName,
				PortAddress = _Driver.PortAddress,
				IdnFormat = _Driver.Identify.IdentifyFormat,
				IdnFirmwareId = _Driver.Identify.FirmwareId,
				IdnPropertyId = _Driver.Identify.PropertyId,
				IdnFactoryId = _Driver.Identify.FactoryId,
				IdnStatusId = _Driver.Identify.StatusId
			};
		}

		private void InitClasses()
		{
			// Each object is created through the driver, so its concrete type matches the
			// identified device. The read and write methods above fill and send these same
			// instances.
			Measure = _Driver.CreateSpecific<wDevicePortable.Driver.Measurement.MeasurementData>();
			Status = _Driver.CreateSpecific<wDevicePortable.Driver.Status.StatusData>();
			Factory = _Driver.CreateSpecific<wDevicePortable.Driver.Factory.FactoryData>();
			Properties = _Driver.CreateSpecific<wDevicePortable.Driver.Properties.PropertiesData>();
			this.MeasurementDefinition = _Driver.CreateSpecific<wDevicePortable.Driver.MeasurementDefinition.MeasurementDefinitionData>();
		}


		public override bool HasWebInterface()
		{
			return false;
		}

		/// <summary>
		/// Capability checks ask the driver for a specific type of the given data class. A null
		/// result means the device does not support that feature.
		/// </summary>
		public override bool HasMeasure()
		{
			return _Driver.GetSpecificType<wDevicePortable.Driver.Measurement.MeasurementData>() != null;
		}

		public override bool HasInfo()
		{
			return true;
		}

		public override bool HasSettings()
		{
			return true;
		}

		public override bool HasLogData()
		{
			return _Driver.GetSpecificType<wDevicePortable.Driver.Log.LogData>() != null;
		}

		public override bool HasAdjust()
		{
			// Looks at the interfaces each type declares or inherits, rather than at
			// IsAssignableFrom as the lookup helpers do.
			return _Driver.GetSupportedTypes().Any(t => t.GetInterfaces().Contains(typeof(IAcquireDataUser_Base)));
		}

		public override bool HasDeviceReset()
		{
			// The null-conditional operator makes this return false when no driver is set, instead
			// of throwing.
			return _Driver?.GetSpecificType<wDevicePortable.Driver.Test.TestDataReset>() != null;
		}

		public override bool HasFirmwareUpdate()
		{
			return _Driver.GetSpecificType<wDevicePortable.Driver.FirmwareUpdate.FirmwareUpdateData>() != null;
		}

		public override bool HasRSSI()
		{
			return false;
		}

		public override bool HasMeasurementDefinition()
		{
			return _Driver.GetSpecificType<wDevicePortable.Driver.MeasurementDefinition.MeasurementDefinitionData>() != null;
		}
	}
}
