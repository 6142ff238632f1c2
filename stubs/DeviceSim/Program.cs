// Stand-in for the devices: builds the simulated devices named on the command line and serves them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DeviceSim
{
   public static class Program
   {
      /// <summary>
      /// --bench DIR: the bench's devices on its device side: LAN loggers at 10.213.0.2 and .3, a
      /// LAN logger at .4 that answers the discovery but not TCP, a serial logger on DIR/sim-serial,
      /// the standalone gateway at .5, a converter at .6, and the radio dongle on DIR/sim-dongle
      /// with two radio loggers and a device stuck in its boot loader.
      /// Writes DIR/devicesim.ready when all listen, then runs until killed.
      /// </summary>
      public static int Main(string[] args)
      {
         wDeviceWin.OSInit.InitWindows();
         int b = Array.IndexOf(args, "--bench");
         if (b < 0 || b + 1 >= args.Length)
         {
            Console.Error.WriteLine("usage: DeviceSim --bench DIR");
            return 2;
         }
         string dir = args[b + 1];
         var devices = new List<SimDevice>();

         foreach (var lan in new[] { SimDevice.LanLogger(2100001, "10.213.0.2"), SimDevice.LanLogger(2100002, "10.213.0.3") })
         {
            devices.Add(lan);
            new TcpTransport(lan);
         }
         devices.Add(SimDevice.LanLogger(2100003, "10.213.0.4"));
         var serial = SimDevice.SerialLogger(3100001);
         devices.Add(serial);
         new SerialTransport(serial.Handle, Path.Combine(dir, "sim-serial"));
         var gateway = new Gateway(5100001, "10.213.0.5");
         devices.Add(gateway);
         new TcpTransport(gateway);
         devices.Add(new Converter(5200001, "10.213.0.6"));
         new DiscoveryResponder(devices);
         new RadioDongle(Path.Combine(dir, "sim-dongle"), new[] { RadioDongle.Logger(4100001), RadioDongle.Logger(4100002),
            RadioDongle.StuckInBootLoader(wDevicePortable.Driver.Enums.FirmwareID.RfMiniLogger) });

         File.WriteAllText(Path.Combine(dir, "devicesim.ready"), "");
         Console.WriteLine("DeviceSim: {0} devices ready", devices.Count);
         Thread.Sleep(Timeout.Infinite);
         return 0;
      }
   }
}
