// Stand-in for the device library wDevicePortable: the enumerations of the device data.
namespace wDevicePortable.Driver.Enums
{
   /// <summary>
   /// Firmware of a device, as reported in its identify data. Values 7 to 9 have no name: they are
   /// the ids that firmware files of the SD200_AMB8665_ASP radio carry (see FirmwareRecover).
   /// </summary>
   public enum FirmwareID : ushort
   {
      UNDEFINED = 0,

      Converter = 1,
      HCD = 2,
      TCD = 3,
      ClipDiffPress = 4,
      ClipCO2 = 5,
      SD200_AMB8665_ASP = 6,

      LanLogger = 10,
      LanLoggerDi = 11,
      LanLoggerNTC = 12,
      LanLoggerPT100 = 13,
      LanLoggerD = 14,
      LanLoggerADC = 15,
      LanDo = 16,
      LanGateway = 17,
      LanDisplay = 18,

      RfLogger = 20,
      RfLoggerPT100 = 21,
      RfMiniLogger = 22,
      RfMiniLoggerDi = 23,
      RfMiniLoggerLight = 24,
      RfMiniLoggerAdc = 25,
      RfMiniLoggerBoschHT = 26,
      RfMiniLoggerBoschBT = 27,
      RfDisplay = 28,

      SAG = 30,
      EthernetGatewayV1 = 31,
      CV602 = 32,

      MoistureProbe = 40,
      ATM_RMP = 41,

      RTR500 = 100,
      RTR500M = 101,
      VAD500 = 102,
      RTR503 = 103,
      RTR503BL = 104,
      RTR503A = 105,
      RTR503ABL = 106,
      RTR503B = 107,
      RTR503BBL = 108,
      VAD505 = 109,
      VGD501 = 110,
      RTR502 = 111,
      RTR502M = 112,
      RTR507 = 113,
      RTR507M_SC = 114,
      RTR507M_Cl = 115,
      RTR507M_O = 116,
      RTR507M_E = 117,
      RTR504 = 118,

      RMS100 = 130,
      WLS200 = 131,
      ALM100 = 132,
      RMS101 = 133,
   }

   /// <summary>
   /// Device id of a UDP discovery answer. 0xF8 is the converter generation that is reached over
   /// HTTP only.
   /// </summary>
   public enum DeviceType : byte
   {
      PCTCD = 0x01,

      LanLogger = 0x10,
      LanLoggerDi = 0x11,
      LanLoggerPT100 = 0x12,
      LanLoggerADC = 0x13,
      LanDo = 0x14,
      LanDisplay = 0x15,
      LanGateway = 0x20,

      RfLogger = 0x30,
      RfMiniLogger = 0x31,
      RfMiniLoggerDi = 0x32,
      RfMiniLoggerAdc = 0x33,

      SAG = 0x40,

      Converter = 0xF0,
      Device_gRMS_3332 = 0xF1,
      ConverterLegacy = 0xF8,
   }

   /// <summary>
   /// Kind of a measured value. Temp/Humi are other names of Temperature/RH, and
   /// DigitalInput/DigitalOutput of LogicInput/LogicOutput. TYPE_NONE marks a slot without value.
   /// </summary>
   public enum MeasurePointType : byte
   {
      Temperature = 1,
      Temp = Temperature,
      RH = 2,
      Humi = RH,
      Dewpoint = 3,
      Pressure = 4,
      DiffPressure = 5,
      CO2 = 6,
      Light = 7,
      ADC = 8,
      LogicInput = 9,
      DigitalInput = LogicInput,
      LogicOutput = 10,
      DigitalOutput = LogicOutput,

      TURBO_DIN = 20,
      TURBO_DOUT = 21,

      REF_PERIODE = 30,
      REF_PERIODE_TEMP = 31,

      TYPE_NONE = 0xFF,
   }

   /// <summary>
   /// Value a probe calculates from its raw measurement.
   /// </summary>
   public enum ProbeCalculation
   {
      None = 0,
      DewPoint = 1,
      FrostPoint = 2,
      Dielectric = 3,
      Conductive = 4,
   }

   /// <summary>
   /// Kind of a device behind the standalone gateway. Undefined stands for radio pairing in the
   /// gateway's search dialog.
   /// </summary>
   public enum SAG_SaveDeviceType
   {
      Undefined = 0,
      Wired = 1,
      Wireless = 2,
      Modbus = 3,
      RadioDevice = 4,
      AC3000 = 5,
      AC3000_USBAdapter = 6,
      NewRamsesF = 7,
      RMSRf = 8,
      HLNT = 9,
      FG2 = 10,
   }

   public enum SAG_AC3000SearchMode
   {
      DirectIP = 0,
      ByUSBAdapter = 1,
      ByHostAndDeviceAddr = 2,
      ByNetworkRange = 3,
      DigiMasters = 4,
      SingleMaster = 5,
      SingleSlave = 6,
      SingleSlaveAtAC3011 = 7,
   }

   public enum CO2Filter
   {
      FilteredAndAPC = 0,
      Filtered = 1,
      UnfilteredAndAPC = 2,
      Unfiltered = 3,
   }

   public enum SNMPVersion
   {
      V1andV2c = 0,
      V3 = 1,
   }

   public enum ModbusFloatOrderType
   {
   }

   public enum SNMPPassCrypt
   {
   }

   public enum SNMPCrypCrypt
   {
   }
}
