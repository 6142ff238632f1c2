// Stand-in for the devices: a network converter, found by the discovery and used through its web page.
using System;
using System.Net;
using System.Text;
using wDevicePortable.Driver.Enums;

namespace DeviceSim
{
   /// <summary>
   /// A converter: answers the discovery with device id 0xF8 (no Modbus over TCP) and serves
   /// HTTP on port 80 of its address: /cmd/getsn its serial, any other path a small status page.
   /// Network settings written to it move the web server to the new address.
   /// </summary>
   public class Converter : SimDevice, IDisposable
   {
      HttpListener _Http;

      public Converter(uint serial, string ip) : base(FirmwareID.CV602, serial, "CV602")
      {
         Net = Gateway.NetAnswer(DeviceType.ConverterLegacy, serial, ip);
         Listen(ip);
         Moved += a =>
         {
            try
            {
               Listen(a.ToString());
            }
            catch (Exception e)
            {
               // e.g. an address this side does not hold (a SocketException under Mono)
               Console.Error.WriteLine("DeviceSim: no HTTP at {0}: {1}", a, e.Message);
            }
         };
      }

      void Listen(string ip)
      {
         _Http?.Close();
         var http = _Http = new HttpListener();
         http.Prefixes.Add("http://" + ip + ":80/");
         http.Start();
         Link.Start(() =>
         {
            try
            {
               while (true)
               {
                  HttpListenerContext c = http.GetContext();
                  string body = c.Request.Url.AbsolutePath == "/cmd/getsn" ? Serial.ToString()
                     : "<html><head><title>Converter " + Serial + "</title></head><body><h1>Converter</h1><p>Serial " + Serial + "</p><p>IP " + ip + "</p></body></html>";
                  byte[] b = Encoding.UTF8.GetBytes(body);
                  c.Response.ContentType = body.StartsWith("<") ? "text/html" : "text/plain";
                  c.Response.OutputStream.Write(b, 0, b.Length);
                  c.Response.Close();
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
         _Http.Close();
      }
   }
}
