using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using wDevicePortable;
using wDevicePortable.PortDriver;


namespace wDeviceWin.PortDrivers
{
   /// <summary>
   /// Closes the port itself after about a second with no traffic; outside Close calls are ignored.
   /// </summary>
   public class RS232_AutoClose : RS232
   {
      Timer _CloseTimer;
      int _LastComTime;
      object _Sync;
      //Class um den RS232 Port zu schließen nachdem keine Kommunikation während der letzten Sekunde passierte

      public override bool IsOpen
      {
         get
         {
            lock (_Sync)
            {
               return base.IsOpen;
            }
         }
      }

      public RS232_AutoClose(int hnd, string address)
         : base(hnd, address)
      {
         // Created before _Sync, but with no due time it cannot fire until Open arms it.
         _CloseTimer = new Timer(TimerCloseCb);
         _Sync = new object();

         AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
      }

      public override Port.OpenResult Open(int maxWait)
      {
         lock (_Sync)
         {
            Port.OpenResult res = base.Open(maxWait);
            if (res == Port.OpenResult.Success)
               _CloseTimer.Change(5000, -1);
            return res;
         }
      }

      public override void Close()
      {
         //discard close from outside
      }

      public override int Read(int length, ref byte[] data, int timeout)
      {
         lock (_Sync)
         {
            // Activity is dated to the end of the read timeout, so a long read does not trigger
            // closing.
            _LastComTime = Environment.TickCount + timeout; //geht immer mit viel timeout rein
            return base.Read(length, ref data, timeout);
         }
      }

      public override int Write(byte[] data)
      {
         lock (_Sync)
         {
            _LastComTime = Environment.TickCount + 1000;
            return base.Write(data);
         }
      }

      void TimerCloseCb(object state)
      {
         lock (_Sync)
         {
            bool renew = true;
            try
            {
               // Closes once more than 1000 ms have passed since the last recorded activity.
               if (IsOpen && Ticks.TimedOut(_LastComTime, 1000))
               {
                  renew = false;
                  InternalClose();
               }
               // If the port is already closed, the timer is not rearmed; the next successful Open
               // starts it again.
               if (!IsOpen & renew)
               {
                  renew = false;
                  InternalClose();
               }
            }
            catch (Exception)
            {
            }

            if (renew)
               _CloseTimer.Change(1000, -1);
         }

      }


      private void CurrentDomain_ProcessExit(object sender, EventArgs e)
      {
         // Dates the last activity well in the past, even after a read whose timeout still lies
         // ahead, so that the forced timer pass sees a timeout and closes the port.
         _LastComTime = Environment.TickCount - 5000;//Force closing immediately
         TimerCloseCb(null);
         _CloseTimer.Dispose();
      }

   }
}
