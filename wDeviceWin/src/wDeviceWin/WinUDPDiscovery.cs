/*
 * Finds devices by sending a RoModbusProtocoll request with code 101 as a UDP broadcast and
 * collecting 37-byte replies, and sends configuration back with code 103. Discover covers, in
 * parallel, every Ethernet or Wi-Fi interface that is up and has an IPv4 address. Each interface
 * gets its own UdpClient bound to its first IPv4 address, and all answers go into one list under a
 * lock. Each answer records the local address it came in on, and WriteConfig uses that address to
 * choose the interface it sends from. Receiving stops at the first exception, normally the receive
 * timeout.
 */
using System;
using System.IO;
using System.Net.Sockets;
using wDevicePortable.PlattformImplementations;
using System.Net;
using System.Net.NetworkInformation;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using wDevicePortable.PortDriver;
using wDevicePortable.Driver;



namespace wDeviceWin
{
   class WinUDPDiscovery : IUdpDiscovery
   {
      static readonly int MCPORT = 502;

      static readonly IPAddress MCIP = IPAddress.Parse("224.0.5.128");


      public List<UdpDiscoveryAnswer> Discover()
      {
         // Keeps the default send timeout and waits up to 2000 ms for each reply.
         return Discover(0, 2000);
      }

      public List<UdpDiscoveryAnswer> Discover(int sendTimeout, int receiveTimeout)
      {
         var ifaces = NetworkInterface.GetAllNetworkInterfaces();
         List<UdpDiscoveryAnswer> result = new List<UdpDiscoveryAnswer>();

         // Interfaces are handled in parallel, so several can wait for replies at the same time.
         // The shared result list is only added to under its lock.
         Parallel.ForEach(ifaces, iface =>
             {
                if (iface.NetworkInterfaceType != NetworkInterfaceType.Ethernet && iface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211/*wifi*/)
                   return;
                if (iface.OperationalStatus != OperationalStatus.Up)
                   return;
                var ipprops = iface.GetIPProperties().GetIPv4Properties();
                if (ipprops == null)
                   return;

                // Only the first IPv4 unicast address is used. An interface without one is
                // skipped.
                var ifip = iface.GetIPProperties().UnicastAddresses.Where(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
                if (ifip == null)
                   return;

                using (UdpClient sender = new UdpClient())
                {
                   ConfigureUdpClientForMulticast(sender, ipprops, ifip);

                  byte[] msg = SetupDiscoveryPackage();

                  // A sendTimeout of 0 or less leaves the socket's default in place.
                  if (sendTimeout > 0)
                     sender.Client.SendTimeout = sendTimeout;
                   sender.Send(msg, msg.Length, new IPEndPoint(IPAddress.Broadcast, MCPORT));

                  // The timeout applies to each Receive call, so collecting stops once no reply
                  // arrives for that long. A value of 0 makes the socket wait without limit.
                  sender.Client.ReceiveTimeout = receiveTimeout;
                  ReceiveAnswer(sender, ifip, result);

                  sender.Close();
                }


            });

         return result;
      }

      private static void ConfigureUdpClientForMulticast(UdpClient sender, IPv4InterfaceProperties props, UnicastIPAddressInformation ip)
      {
         sender.EnableBroadcast = true;
         // The MulticastInterface option takes the interface index in network byte order. Binding
         // to port 0 lets the system pick a free local port on this address.
         sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.HostToNetworkOrder(props.Index));
         sender.JoinMulticastGroup(MCIP, ip.Address);
         sender.Client.Bind(new IPEndPoint(ip.Address, 0));
         sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);
      }

      private static byte[] SetupDiscoveryPackage()
      {
         byte[] msg;

         using (MemoryStream m = new MemoryStream())
         {
            RoModbusProtocoll prot = new RoModbusProtocoll();

            // Builds a request with code 101 and an empty payload, then returns the bytes written
            // to the stream.
            prot.WriteMessageToStream(true, 101, new byte[0], m);

            msg = m.ToArray();
         }

         return msg;
      }

      private static void ReceiveAnswer(UdpClient sender, UnicastIPAddressInformation ip, List<UdpDiscoveryAnswer> result)
      {
         // Loops until Receive throws. A timeout, a closed socket or any other error ends the loop
         // after the exception is printed.
         while (true)
         {
            try
            {
               IPEndPoint sep = new IPEndPoint(IPAddress.Any, 0);
               byte[] b = sender.Receive(ref sep);

               // Replies of any other length are ignored. For a 37-byte reply the copy starts at 1
               // + 10 = 11, and 11 + 26 = 37, so the last 26 bytes go to DeserializeReadAnswer.
               if (b.Length == 37)
               {
                  //Check if a valid answer is received

                  byte[] ans = new byte[26];
                  Array.Copy(b, 1 + 10, ans, 0, 26);

                  UdpDiscoveryAnswer a = new UdpDiscoveryAnswer();
                  // The interface address is copied into the portable type so that WriteConfig can
                  // later find this interface from the answer.
                  a.LocalInterfaceAddres = new wDevicePortable.Model.IPAddress(ip.Address.GetAddressBytes());
                  a.DeserializeReadAnswer(ans);

                  lock (result)
                     result.Add(a);
               }

            }
            catch (Exception e)
            {
               Console.WriteLine(string.Format("Exception happened : {0}", e));
               break;
            }
         }
      }

      /// <summary>
      /// Does the same exchange as Discover, but only on the Ethernet or Wi-Fi interface that is up
      /// and holds interfaceAddr. Without such an interface the list comes back empty.
      /// </summary>
      public List<UdpDiscoveryAnswer> DiscoverOnSpecificInterfaceIp(wDevicePortable.Model.IPAddress interfaceAddr)
      {
         List<UdpDiscoveryAnswer> result = new List<UdpDiscoveryAnswer>();

         var iface = NetworkInterface.GetAllNetworkInterfaces().
            Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Ethernet || i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211/*wifi*/).
            Where(i => i.OperationalStatus == OperationalStatus.Up).
            Where(i => i.GetIPProperties().GetIPv4Properties() != null).
            Where(i => i.GetIPProperties().UnicastAddresses.Any(ua => ua.Address.Equals(new IPAddress(interfaceAddr.GetAddressBytes())))).FirstOrDefault();

         if (iface != null)
         {
            using (UdpClient sender = new UdpClient())
            {
               // Unlike Discover, this socket only enables broadcast and binds to the given
               // address. It joins no multicast group and uses a fixed 2000 ms receive timeout.
               sender.EnableBroadcast = true;


               sender.Client.Bind(new IPEndPoint(new IPAddress(interfaceAddr.GetAddressBytes()), 0));

               byte[] msg = null;
               using (MemoryStream m = new MemoryStream())
               {
                  RoModbusProtocoll prot = new RoModbusProtocoll();

                  prot.WriteMessageToStream(true, 101, new byte[0], m);

                  msg = m.ToArray();
               }



               sender.Send(msg, msg.Length, new IPEndPoint(IPAddress.Broadcast, MCPORT));

               sender.Client.ReceiveTimeout = 2000;

               while (true)
               {
                  try
                  {
                     IPEndPoint sep = new IPEndPoint(IPAddress.Any, 0);
                     byte[] b = sender.Receive(ref sep);

                     if (b.Length == 37)
                     {
                        //Check if a valid answer is received

                        byte[] ans = new byte[26];
                        Array.Copy(b, 1 + 10, ans, 0, 26);

                        UdpDiscoveryAnswer a = new UdpDiscoveryAnswer();
                        // The caller's address object is stored as it is, not copied.
                        a.LocalInterfaceAddres = interfaceAddr;
                        a.DeserializeReadAnswer(ans);

                        lock (result)
                           result.Add(a);
                     }

                  }
                  catch (Exception)
                  {
                     // Any exception, including the timeout, ends receiving without being logged.
                     break;
                  }
               }

               sender.Close();
            }


         }

         return result;
      }

      /// <summary>
      /// Sends the serialized write parameters of cfg with code 103 from the interface holding
      /// cfg.LocalInterfaceAddres, so cfg needs that address set, as discovery answers have it. No
      /// reply is read. Nothing is sent when no matching interface is up.
      /// </summary>
      public void WriteConfig(UdpDiscoveryAnswer cfg)
      {
         var iface = NetworkInterface.GetAllNetworkInterfaces().
           Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Ethernet || i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211/*wifi*/).
           Where(i => i.OperationalStatus == OperationalStatus.Up).
           Where(i => i.GetIPProperties().GetIPv4Properties() != null).
           Where(i => i.GetIPProperties().UnicastAddresses.Any(ua => ua.Address.Equals(new System.Net.IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes())))).
           FirstOrDefault();


         if (iface != null)
         {
            using (UdpClient sender = new UdpClient())
            {
               sender.EnableBroadcast = true;

               // This setup matches ConfigureUdpClientForMulticast, using the interface found by
               // its address.
               sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.HostToNetworkOrder(iface.GetIPProperties().GetIPv4Properties().Index));
               sender.JoinMulticastGroup(MCIP, new IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes()));
               sender.Client.Bind(new IPEndPoint(new IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes()), 0));
               sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);



               byte[] msg = null;

               using (MemoryStream m = new MemoryStream())
               {
                  RoModbusProtocoll prot = new RoModbusProtocoll();
                  byte[] param = cfg.SerializeWriteParameter();

                  prot.WriteMessageToStream(true, 103, param, m);

                  msg = m.ToArray();
               }

               sender.Send(msg, msg.Length, new IPEndPoint(IPAddress.Broadcast, MCPORT));

               // The socket closes right after the send, so any reply to the configuration is not
               // received.
               sender.Close();
            }
         }
      }
   }    
}
