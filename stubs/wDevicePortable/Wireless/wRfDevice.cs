// Stand-in for the device library wDevicePortable: one radio device paired with the dongle.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Measurement;

namespace wDevicePortable.Wireless.Driver
{
   /// <summary>
   /// A paired radio device, known by its serial number. Its measurements arrive as broadcasts
   /// (MeasurementUpdated); data objects are read and written through the controller's dongle.
   /// </summary>
   public class wRfDevice
   {
      public enum CommandStatus
      {
         OK,
         CRITICAL_ERROR
      }

      readonly wRfDeviceController _Controller;

      internal wRfDevice(uint serial, wRfDeviceController controller)
      {
         Serial = serial;
         _Controller = controller;
         Identify = new IdentifyData();
         Measure = new MeasurementData();
         Rssi = float.NaN;
      }

      public event EventHandler MeasurementUpdated;

      internal uint Serial { get; }

      public IdentifyData Identify { get; private set; }

      public MeasurementData Measure { get; private set; }

      /// <summary>
      /// Signal strength of the last broadcast in dBm; NaN before the first one.
      /// </summary>
      public float Rssi { get; private set; }

      /// <summary>
      /// Radio address the device got when it paired.
      /// </summary>
      public byte Address { get; internal set; }

      public void SetIdentify(IdentifyData identify)
      {
         Identify = identify ?? new IdentifyData();
      }

      /// <summary>
      /// Reads data from the device; done gets the status and the (filled) data object, always,
      /// on a worker thread.
      /// </summary>
      public void BeginReadObject(object data, Action<CommandStatus, object> done)
      {
         Complete(_Controller.ReadObject(this, data), data, done);
      }

      /// <summary>
      /// Writes data to the device; done gets the status and the data object, always, on a worker
      /// thread.
      /// </summary>
      public void BeginWriteObject(object data, Action<CommandStatus, object> done)
      {
         Complete(_Controller.WriteObject(this, data), data, done);
      }

      public T CreateSpecific<T>() where T : class
      {
         // Unpairing is a radio command every device takes, known before its identify is read.
         if (typeof(T) == typeof(wDevicePortable.Driver.RfUnpair.RfUnpairData))
            return new wDevicePortable.Driver.RfUnpair.RfUnpairData() as T;
         return FirmwareTable.CreateSpecific<T>(Identify?.FirmwareId ?? FirmwareID.UNDEFINED);
      }

      public Type GetSpecificType<T>()
      {
         return FirmwareTable.GetSpecificType<T>(Identify?.FirmwareId ?? FirmwareID.UNDEFINED);
      }

      public IEnumerable<Type> GetSupportedTypes()
      {
         return FirmwareTable.GetSupportedTypes(Identify?.FirmwareId ?? FirmwareID.UNDEFINED);
      }

      /// <summary>
      /// Takes a measurement broadcast of this device.
      /// </summary>
      internal void SetMeasurement(MeasurementData measure, float rssi)
      {
         Measure = measure;
         Rssi = rssi;
         MeasurementUpdated?.Invoke(this, EventArgs.Empty);
      }

      static void Complete(Task<CommandStatus> op, object data, Action<CommandStatus, object> done)
      {
         op.ContinueWith(t =>
         {
            CommandStatus s = t.Status == TaskStatus.RanToCompletion ? t.Result : CommandStatus.CRITICAL_ERROR;
            done?.Invoke(s, data);
         }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
      }
   }
}
