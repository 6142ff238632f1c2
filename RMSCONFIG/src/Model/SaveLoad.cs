/*
 * Describes devices for XML saving and loading. An abstract base holds the identification fields,
 * and each connection kind has a subclass holding what is needed to reach the device again, such
 * as port type and address or a serial number. The XmlInclude attributes let XmlSerializer write
 * and read these subclasses through the base type.
 */
using System;
using System.Xml.Serialization;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.Model
{
    /// <summary>
    /// Every concrete subclass must be listed here, or serializing it as a SaveDevice fails.
    /// </summary>
    [XmlInclude(typeof(ModbusSaveDevice))]
    [XmlInclude(typeof(RfSaveDevice))]
    [XmlInclude(typeof(ConverterSaveDevice))]
    [XmlInclude(typeof(StandaloneGatewaySaveDevice))]
    public abstract class SaveDevice 
    {
        public byte IdnFormat { get; set; }
        public FirmwareID IdnFirmwareId { get; set; }
        public UInt16 IdnPropertyId { get; set; }
        public UInt16 IdnFactoryId { get; set; }
        public UInt16 IdnStatusId { get; set; }
    }

    public class ModbusSaveDevice : SaveDevice 
    {
        public string PortTypeName { get; set; }
        public string PortAddress { get; set; }
    }

    public class RfSaveDevice : SaveDevice
    {
        public UInt32 Serial { get; set; }
    }

    public class ConverterSaveDevice : SaveDevice
    {
        public UInt32 Serial { get; set; }
        public string PortAddress { get; set; }
    }

    public class StandaloneGatewaySaveDevice : SaveDevice
    {
        public string PortAddress { get; set; }
    }
}
