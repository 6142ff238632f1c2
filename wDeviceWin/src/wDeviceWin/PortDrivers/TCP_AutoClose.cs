/*
 * A Modbus TCP client port that opens on demand and closes itself once traffic stops. Open
 * connects without blocking and waits up to maxWait ms for the socket to become writable, then
 * arms a one-shot timer. Write, Read and ReadAvailable push _LastComTime ahead, and TimerCloseCb
 * keeps re-arming the timer until Ticks.TimedOut reports a second past that stamp, then drops the
 * connection. All state is guarded by _Sync, so the timer callback never closes the socket in the
 * middle of a transfer. Only Close(bool) closes from outside; a later Open reconnects.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers
{
   /// <summary>
   /// TCP client port to the Modbus port 502 of a host; like RS232_AutoClose it closes
   /// itself after about a second with no traffic, and outside Close calls are ignored.
   /// </summary>
   public class TCP_AutoClose : PortBase
   {
      /// <summary>
      /// Host name or IP text; resolved again on every Open.
      /// </summary>
      string _Address;
      Socket _Client;
      NetworkStream _Stream;
      Timer _CloseTimer;
      /// <summary>
      /// Tick stamp for TimerCloseCb; it may lie in the future while a reply is awaited.
      /// </summary>
      int _LastComTime;
      object _Sync = new object();

      public override string Address
      {
         get { return _Address; }
      }

      public override bool IsOpen
      {
         get
         {
            lock (_Sync)
            {
               return _Client != null && _Client.Connected;
            }
         }
      }

      public TCP_AutoClose(int hnd, string address)
         : base(hnd)
      {
         _Address = address;
         _CloseTimer = new Timer(TimerCloseCb);
      }

      public override Port.OpenResult Open(int maxWait)
      {
         lock (_Sync)
         {
            if (_Client != null && _Client.Connected)
               return Port.OpenResult.Success;
            // Drops a socket that is no longer connected before a new one is made.
            InternalClose();
            try
            {
               // The connect waits on this thread, not on the thread pool, which the search's
               // blocking tasks may hold.
               Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { Blocking = false };
               try
               {
                  // Takes the first IPv4 address; if none exists Find yields null, the endpoint
                  // constructor throws, and the outer catch returns PortProblem.
                  client.Connect(new IPEndPoint(Array.Find(Dns.GetHostAddresses(_Address), a => a.AddressFamily == AddressFamily.InterNetwork), 502));
               }
               catch (SocketException e)
               {
                  // On a non-blocking socket WouldBlock or InProgress means the connect is still
                  // running, not that it failed.
                  if (e.SocketErrorCode != SocketError.WouldBlock && e.SocketErrorCode != SocketError.InProgress)
                  {
                     client.Close();
                     return Port.OpenResult.PortProblem;
                  }
               }
               // Poll takes microseconds, so maxWait of 500 waits 500 000 µs, that is half a
               // second; writability alone is not success, so Connected is checked too.
               if (!client.Poll(maxWait * 1000, SelectMode.SelectWrite) || !client.Connected)
               {
                  client.Close();
                  return Port.OpenResult.PortProblem;
               }
               client.Blocking = true;
               client.NoDelay = true;
               _Client = client;
               // The stream owns the socket, so disposing it also closes the socket.
               _Stream = new NetworkStream(client, true);
               _LastComTime = Environment.TickCount;
               // One-shot timer; TimerCloseCb re-arms it while traffic continues.
               _CloseTimer.Change(1000, -1);
               return Port.OpenResult.Success;
            }
            catch
            {
               // Unknown hosts, refused connections and time-outs are all port problems.
               return Port.OpenResult.PortProblem;
            }
         }
      }

      public override void Close()
      {
         //discard close from outside
      }

      public override void Close(bool forced)
      {
         lock (_Sync)
         {
            InternalClose();
         }
      }

      void InternalClose()
      {
         if (_Client == null)
            return;
         _Stream.Dispose();
         _Client.Close();
         _Stream = null;
         _Client = null;
      }

      public override void SetConfig(string config)
      {
         // A TCP connection has no line settings.
      }

      public override int Write(byte[] data)
      {
         lock (_Sync)
         {
            if (_Stream == null)
               return -1;
            try
            {
               // Discards stale bytes, such as a late earlier reply, so the next Read sees only
               // the answer to this request.
               while (_Stream.DataAvailable)
                  _Stream.Read(new byte[_Client.Available], 0, _Client.Available);
               // Keeps the port open for at least a second after the write, covering the device's
               // reply time.
               _LastComTime = Environment.TickCount + 1000;
               _Stream.Write(data, 0, data.Length);
               return data.Length;
            }
            catch
            {
               // A failed write leaves the connection unusable, so it is dropped and the next Open
               // reconnects.
               InternalClose();
               return -1;
            }
         }
      }

      /// <summary>
      /// Returns -1 when fewer than length bytes arrive within timeout ms.
      /// </summary>
      public override int Read(int length, ref byte[] data, int timeout)
      {
         lock (_Sync)
         {
            if (_Stream == null)
               return -1;
            // Extends the idle deadline by the wait, so the timer cannot close during it.
            _LastComTime = Environment.TickCount + timeout;
            int time = Environment.TickCount;
            // Polls every 1 ms, holding _Sync meanwhile.
            while (_Client.Available < length && !Ticks.TimedOut(time, timeout))
               Thread.Sleep(1);
            if (_Client.Available < length)
               return -1;
            return _Stream.Read(data, 0, length);
         }
      }

      /// <summary>
      /// Waits up to timeout ms for the first byte, then returns all buffered bytes; never null.
      /// </summary>
      public override byte[] ReadAvailable(int timeout)
      {
         lock (_Sync)
         {
            if (_Stream == null)
               return new byte[0];
            _LastComTime = Environment.TickCount + timeout;
            int time = Environment.TickCount;
            while (_Client.Available < 1 && !Ticks.TimedOut(time, timeout))
               Thread.Sleep(1);
            byte[] res = new byte[_Client.Available];
            if (res.Length > 0)
               _Stream.Read(res, 0, res.Length);
            return res;
         }
      }

      void TimerCloseCb(object state)
      {
         lock (_Sync)
         {
            if (_Client == null)
               return;
            // Otherwise traffic happened recently, so the check is repeated a second later.
            if (Ticks.TimedOut(_LastComTime, 1000))
               InternalClose();
            else
               _CloseTimer.Change(1000, -1);
         }
      }
   }
}
