/*
 * Checks that a Modbus device rebuilt from saved settings offers the firmware file filter matching
 * its saved firmware id: "*.bin" for RTR500, "*.hex" for RMS101, and the "*.INVALID" filter for
 * the LAN logger.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using wDevicePortable.Driver.Enums;
using Xunit;

namespace RMSCONFIG.Tests
{
    public class BaseDeviceTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so TestSetup.Init runs before each one.
        /// </summary>
        public BaseDeviceTests() { TestSetup.Init(); }

        static ModbusDevice Saved(FirmwareID fw)
        {
            // Only the firmware id differs between the devices; the port type is saved by its
            // assembly-qualified name together with a TCP address and port.
            return new ModbusDevice(1, new ModbusSaveDevice()
            {
                PortTypeName = typeof(wDeviceWin.PortDrivers.TCP_AutoClose).AssemblyQualifiedName,
                PortAddress = "127.0.0.1:1",
                IdnFirmwareId = fw,
            });
        }

        [Fact]
        public void FirmwareFileFilterFollowsTheFirmware()
        {
            Assert.Equal("*.bin", Saved(FirmwareID.RTR500).GetFirmwareUpdateExtensions());
            Assert.Equal("*.hex", Saved(FirmwareID.RMS101).GetFirmwareUpdateExtensions());
            Assert.Equal("*.INVALID", Saved(FirmwareID.LanLogger).GetFirmwareUpdateExtensions());
        }
    }
}
