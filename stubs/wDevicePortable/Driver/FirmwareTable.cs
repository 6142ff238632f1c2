// Stand-in for the device library wDevicePortable: which data classes each firmware supports.
using System;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Driver.AcquireUser;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.AdjustUser;
using wDevicePortable.Driver.DeleteAcquiredUser;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.MeasurementDefinition;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.ResetAdjustUser;
using wDevicePortable.Driver.RfInit;
using wDevicePortable.Driver.SAG;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WriteProtection;

namespace wDevicePortable.Driver
{
   /// <summary>
   /// Firmware id to the data classes a device with that firmware supports. IdentifyData is
   /// supported by every device and not listed. Unknown firmwares support nothing else.
   /// </summary>
   public static class FirmwareTable
   {
      static readonly Type[] AdjustTempRH =
      {
         typeof(AdjustInfoData_Temp), typeof(AdjustInfoData_RH),
         typeof(AcquireDataUser_Temp), typeof(AcquireDataUser_RH),
         typeof(AcquireDataUserWithMeasure_Temp), typeof(AcquireDataUserWithMeasure_RH),
         typeof(AdjustDataUser_Temp), typeof(AdjustDataUser_RH),
         typeof(ResetAdjustDataUser_Temp), typeof(ResetAdjustDataUser_RH),
         typeof(DeleteAcquiredDataUser_Temp), typeof(DeleteAcquiredDataUser_RH),
      };

      static readonly Dictionary<FirmwareID, Type[]> _Table = new Dictionary<FirmwareID, Type[]>
      {
         // LAN logger (TCP)
         [FirmwareID.LanLogger] = new[]
         {
            typeof(MeasurementData), typeof(StatusData), typeof(FactoryData), typeof(PropertiesData),
            typeof(MeasurementDefinitionData), typeof(EventData2), typeof(StateLog), typeof(LogData),
            typeof(TestDataReset), typeof(TestDataClearDataLog), typeof(TestDataSetDigitalOutput),
            typeof(FirmwareUpdateData), typeof(WriteProtectionData),
         }.Concat(AdjustTempRH).ToArray(),

         // serial logger (Modbus RTU over RS232 / USB)
         [FirmwareID.HCD] = new[]
         {
            typeof(MeasurementData), typeof(StatusData), typeof(FactoryData), typeof(PropertiesData_Modbus_RTU),
            typeof(EventData2), typeof(LogData), typeof(TestDataReset), typeof(TestDataClearDataLog),
            typeof(FirmwareUpdateData), typeof(WriteProtectionData),
         }.Concat(AdjustTempRH).ToArray(),

         // radio logger (behind the radio dongle)
         [FirmwareID.RfMiniLogger] = new[]
         {
            typeof(MeasurementData), typeof(StatusData), typeof(FactoryData), typeof(PropertiesData),
            typeof(LogData), typeof(TestDataReset), typeof(FirmwareUpdateData_Rf_Init),
            typeof(Driver.RfUnpair.RfUnpairData), typeof(Driver.DeleteLogData.DeleteLogDataData),
         }.Concat(AdjustTempRH).ToArray(),

         // standalone gateway
         [FirmwareID.EthernetGatewayV1] = new[]
         {
            typeof(StatusData_SAG), typeof(FactoryData), typeof(PropertiesData), typeof(FirmwareUpdateData),
            typeof(WriteProtectionData), typeof(SearchDeviceData), typeof(DeviceInfoData), typeof(MeasurePointInfoData),
            typeof(AddDeviceData), typeof(DeletedDeviceData), typeof(ChangeDeviceDescriptionAndIntervalData),
            typeof(EnableRespondPairingData), typeof(PollReceivedRfInitData), typeof(SendRfDeviceInitData),
            typeof(AddRfDeviceData),
         },
      };

      public static IEnumerable<Type> GetSupportedTypes(FirmwareID firmwareId)
      {
         Type[] types;
         if (_Table.TryGetValue(firmwareId, out types))
            return types.ToList();
         return new List<Type>();
      }

      /// <summary>
      /// The first supported type that is T or derives from (implements) T; null when none.
      /// </summary>
      public static Type GetSpecificType<T>(FirmwareID firmwareId)
      {
         return GetSupportedTypes(firmwareId).FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
      }

      /// <summary>
      /// A new instance of GetSpecificType; null when the firmware has no such type.
      /// </summary>
      public static T CreateSpecific<T>(FirmwareID firmwareId) where T : class
      {
         Type t = GetSpecificType<T>(firmwareId);
         return t == null ? null : (T)Activator.CreateInstance(t);
      }
   }
}
