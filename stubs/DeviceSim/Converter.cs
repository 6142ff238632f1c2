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
   /// </summary>
   public class Converter : SimDevice, IDisposable
   {
      readonly HttpListener _Http = new HttpListener();

      public Converter(uint serial, string ip) : base(FirmwareID.CV602, serial, "CV602")
      {
         Net = Gateway.NetAnswer(DeviceType.ConverterLegacy, serial, ip);
         _Http.Prefixes.Add("http://" + ip + ":80/");
         _Http.Start();
         Link.Start(() =>
         {
            try
            {
               while (true)
               {
                  HttpListenerContext c = _Http.GetContext();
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
