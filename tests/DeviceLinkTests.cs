using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DeviceSim;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.Status;
using wDevicePortable.PortDriver;
using wDeviceWin.PortDrivers;
using Xunit;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// The rules of the device link the searches and the device tabs rest on: answers fill the
    /// caller's object, an unknown data type is not implemented, silence is a time-out, and an
    /// answer may arrive in pieces.
    /// </summary>
    public class DeviceLinkTests
    {
        public DeviceLinkTests() { TestSetup.Init(); }

        [Fact]
        public void AnswerFillsTheCallersObjectAndAnUnknownTypeIsNotImplemented()
        {
            var sim = SimDevice.LanLogger(4300001, "127.0.0.12");
            using (new TcpTransport(sim.Handle, "127.0.0.12"))
            {
                var drv = new wBaseDevice(typeof(TCP_AutoClose), "127.0.0.12");
                Assert.Equal(RoModbusProtocoll.Status.OK, drv.ReadIdentify());
                FactoryData factory = drv.CreateSpecific<FactoryData>();
                FactoryData same = factory;
                Assert.Equal(RoModbusProtocoll.Status.OK, drv.ReadSpecific(ref factory));
                Assert.Same(same, factory);
                Assert.Equal(4300001u, factory.Serial);
                Assert.Equal(RoModbusProtocoll.Status.NotImplemented, drv.Read(new StatusData_SAG()));
            }
        }

        [Fact]
        public void SilentDeviceTimesOut()
        {
            var listener = new TcpListener(IPAddress.Parse("127.0.0.13"), 502);
            listener.Start();
            try
            {
                var drv = new wBaseDevice(typeof(TCP_AutoClose), "127.0.0.13") { Timeout = 500 };
                Assert.Equal(RoModbusProtocoll.Status.TimeOut, drv.ReadIdentify());
                Assert.Equal(FirmwareID.UNDEFINED, drv.Identify.FirmwareId);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void AnswerSplitAcrossReadsIsPutTogether()
        {
            var sim = SimDevice.SerialLogger(4300002);
            var listener = new TcpListener(IPAddress.Parse("127.0.0.14"), 502);
            listener.Start();
            Task device = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream s = client.GetStream();
                    byte[] buf = new byte[4096];
                    int n = 0, len;
                    bool request;
                    byte fn, seq;
                    byte[] data;
                    do n += s.Read(buf, n, buf.Length - n);
                    while (!RoModbusProtocoll.TryReadMessage(buf, 0, n, out len, out request, out fn, out seq, out data));
                    var answer = new MemoryStream();
                    new RoModbusProtocoll().WriteMessageToStream(false, fn, seq, sim.Handle(fn, data), answer);
                    byte[] frame = answer.ToArray();
                    foreach (var piece in new[] { frame.Take(1), frame.Skip(1).Take(7), frame.Skip(8).Take(20), frame.Skip(28) })
                    {
                        s.Write(piece.ToArray(), 0, piece.Count());
                        Thread.Sleep(150);
                    }
                }
            });
            try
            {
                var drv = new wBaseDevice(typeof(TCP_AutoClose), "127.0.0.14");
                Assert.Equal(RoModbusProtocoll.Status.OK, drv.ReadIdentify());
                Assert.Equal(FirmwareID.HCD, drv.Identify.FirmwareId);
                device.Wait();
            }
            finally { listener.Stop(); }
        }
    }
}
