// Stand-in for the devices: the links that carry request frames to a simulated device (TCP, serial line).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using wDevicePortable.PortDriver;

namespace DeviceSim
{
   public static class Link
   {
      /// <summary>
      /// Reads frames from input until it ends; each request goes to handle(function, data), and a
      /// non-null answer is written back with the request's function and sequence number. Bytes
      /// that are no frame are skipped; a frame may arrive in any number of pieces.
      /// </summary>
      public static void Serve(Stream input, Stream output, Func<byte, byte[], byte[]> handle)
      {
         var buf = new MemoryStream();
         byte[] chunk = new byte[4096];
         int n;
         while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
         {
            buf.Write(chunk, 0, n);
            byte[] b = buf.ToArray();
            int pos = 0;
            while (true)
            {
               bool ok = RoModbusProtocoll.TryReadMessage(b, pos, b.Length - pos, out int len, out bool request, out byte fn, out byte seq, out byte[] data);
               if (len == 0)
                  break;
               pos += len;
               byte[] answer = ok && request ? handle(fn, data) : null;
               if (answer != null)
                  lock (output)
                  {
                     new RoModbusProtocoll().WriteMessageToStream(false, fn, seq, answer, output);
                     output.Flush();
                  }
            }
            buf = new MemoryStream();
            buf.Write(b, pos, b.Length - pos);
         }
      }

      public static Thread Start(ThreadStart run)
      {
         var t = new Thread(run) { IsBackground = true };
         t.Start();
         return t;
      }
   }

   /// <summary>
   /// A device reached over TCP at ip:port (Modbus port 502); one connection at a time is served per client thread.
   /// Made for a SimDevice, it moves to the address that network settings written to the device give it.
   /// </summary>
   public class TcpTransport : IDisposable
   {
      readonly Func<byte, byte[], byte[]> _Handle;
      readonly int _Port;
      TcpListener _Listener;

      public TcpTransport(Func<byte, byte[], byte[]> handle, string ip, int port = 502)
      {
         _Handle = handle;
         _Port = port;
         Listen(ip);
      }

      public TcpTransport(SimDevice dev, int port = 502) : this(dev.Handle, dev.Net.IP.ToString(), port)
      {
         dev.Moved += ip =>
         {
            try
            {
               Listen(ip.ToString());
            }
            catch (SocketException e)
            {
               // e.g. an address this side does not hold: the device is not reachable over TCP
               Console.Error.WriteLine("DeviceSim: no TCP at {0}: {1}", ip, e.Message);
            }
         };
      }

      /// <summary>
      /// Stops listening at the old address and listens at ip; connections made before stay open.
      /// </summary>
      public void Listen(string ip)
      {
         _Listener?.Stop();
         var listener = _Listener = new TcpListener(IPAddress.Parse(ip), _Port);
         listener.Start();
         Link.Start(() =>
         {
            try
            {
               while (true)
               {
                  TcpClient client = listener.AcceptTcpClient();
                  client.NoDelay = true;
                  Link.Start(() =>
                  {
                     try
                     {
                        using (client)
                           Link.Serve(client.GetStream(), client.GetStream(), _Handle);
                     }
                     catch (Exception)
                     {
                        // the PC closed the connection
                     }
                  });
               }
            }
            catch (Exception)
            {
               // stopped
            }
         });
      }

      public void Dispose()
      {
         _Listener.Stop();
      }
   }

   /// <summary>
   /// A device on a serial line: the device end of a pseudo-terminal pair (socat), opened as a file.
   /// </summary>
   public class SerialTransport
   {
      public SerialTransport(Func<byte, byte[], byte[]> handle, string path)
      {
         var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
         var output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
         Link.Start(() =>
         {
            try
            {
               Link.Serve(input, output, handle);
            }
            catch (Exception)
            {
               // the terminal pair went away
            }
         });
      }
   }
}
