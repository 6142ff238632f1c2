// Stand-in for the device library wDevicePortable: firmware update commands.
using System;

namespace wDevicePortable.Driver.FirmwareUpdate
{
   /// <summary>
   /// Update the firmware of a wired device from FirmwareFile; ProgressEvent reports the parts sent.
   /// </summary>
   public class FirmwareUpdateData
   {
      public string FirmwareFile { get; set; }

      public event EventHandler<ProgressEventArgs> ProgressEvent;

      internal void RaiseProgress(int count, int max)
      {
         ProgressEvent?.Invoke(this, new ProgressEventArgs(count, max));
      }
   }

   public class ProgressEventArgs : EventArgs
   {
      public ProgressEventArgs(int count, int max)
      {
         Count = count;
         Max = max;
      }

      public int Count { get; }
      public int Max { get; }
   }

   /// <summary>
   /// Tell a radio device to start its boot loader and fetch a new firmware over the air.
   /// </summary>
   public class FirmwareUpdateData_Rf_Init
   {
   }
}
