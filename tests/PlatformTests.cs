using System.Net.NetworkInformation;
using RMSCONFIG.Model;
using wDevicePortable.PlattformImplementations;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// wDeviceWin's implementations behind OSImpl and its address conversions.
    /// </summary>
    public class PlatformTests
    {
        public PlatformTests() { TestSetup.Init(); }

        [Fact]
        public void CompressedXmlRoundTripsAndClonesAreDeep()
        {
            var settings = new AppSettings() { Language = "en", TempUnit = AppSettings.UnitTemp.Fahrenheit };
            settings.DeviceList.Add(new RfSaveDevice() { Serial = 77 });

            byte[] packed = OSImpl.XMLSerialization.XMLSerialize(true, settings);
            byte[] plain = OSImpl.XMLSerialization.XMLSerialize(false, settings);
            Assert.True(packed.Length < plain.Length);
            Assert.Equal(plain, OSImpl.XMLSerialization.Decompress(packed));
            var back = OSImpl.XMLSerialization.XMLDeSerialize<AppSettings>(true, packed);
            Assert.Equal(AppSettings.UnitTemp.Fahrenheit, back.TempUnit);
            Assert.Equal(77u, Assert.IsType<RfSaveDevice>(Assert.Single(back.DeviceList)).Serial);

            AppSettings clone = settings.XMLCloneObject();
            clone.DeviceList.Clear();
            Assert.Single(settings.DeviceList);
            Assert.Null(((AppSettings)null).XMLCloneObject());
        }

        [Fact]
        public void AddressesConvertBothWaysAndNullBecomesAnyOrNone()
        {
            var ip = System.Net.IPAddress.Parse("192.0.2.17");
            Assert.Equal(ip, ip.RMSIP().WinIP());
            Assert.Equal("192.0.2.17", ip.RMSIP().ToString());
            Assert.Equal(System.Net.IPAddress.Any, ((wDevicePortable.Model.IPAddress)null).WinIP());
            Assert.Equal(wDevicePortable.Model.IPAddress.Any, ((System.Net.IPAddress)null).RMSIP());

            var mac = PhysicalAddress.Parse("00-11-22-33-44-55");
            Assert.Equal(mac, mac.RMSMAC().WinMAC());
            Assert.Equal(PhysicalAddress.None, ((wDevicePortable.Model.PhysicalAddress)null).WinMAC());
        }
    }
}
