// Stand-in for the devices: their answers to the UDP network search and network settings written to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using wDevicePortable.Driver;
using wDevicePortable.PortDriver;

namespace DeviceSim
{
   /// <summary>
   /// Listens on UDP port 502: a discovery request (function 101) gets one answer per device
   /// with network settings; a write (function 103) sets the network settings of the device whose
   /// serial and MAC it names.
   /// </summary>
   public class DiscoveryResponder : IDisposable
   {
      readonly UdpClient _Udp;

      public DiscoveryResponder(IEnumerable<SimDevice> devices, string bindIp = "0.0.0.0", int port = 502)
      {
         var devs = devices.Where(d => d.Net != null).ToList();
         _Udp = new UdpClient(new IPEndPoint(IPAddress.Parse(bindIp), port)) { EnableBroadcast = true };
         Link.Start(() =>
         {
            try
            {
               while (true)
               {
                  var from = new IPEndPoint(IPAddress.Any, 0);
                  byte[] b = _Udp.Receive(ref from);
                  if (!RoModbusProtocoll.TryReadMessage(b, 0, b.Length, out _, out bool request, out byte fn, out _, out byte[] data) || !request)
                     continue;
                  if (fn == RoModbusProtocoll.FunctionDiscover)
                     foreach (SimDevice d in devs)
                     {
                        byte[] answer;
                        lock (d)
                           answer = Frame(fn, d.Net.SerializeWriteParameter());
                        _Udp.Send(answer, answer.Length, from);
                     }
                  else if (fn == RoModbusProtocoll.FunctionWriteNetworkSettings && data.Length == UdpDiscoveryAnswer.DataLength)
                     Apply(devs, data);
               }
            }
            catch (Exception)
            {
               // stopped
            }
         });
      }

      static void Apply(List<SimDevice> devs, byte[] data)
      {
         var cfg = new UdpDiscoveryAnswer();
         cfg.DeserializeReadAnswer(data);
         foreach (SimDevice d in devs.Where(d => d.Net.Serial == cfg.Serial && d.Net.MAC.Equals(cfg.MAC)))
            lock (d)
               d.SetNet(cfg);
      }

      static byte[] Frame(byte function, byte[] data)
      {
         using (var m = new MemoryStream())
         {
            new RoModbusProtocoll().WriteMessageToStream(false, function, data, m);
            return m.ToArray();
         }
      }

      public void Dispose()
      {
         _Udp.Close();
      }
   }
}
