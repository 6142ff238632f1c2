// Stand-in for the device library wDevicePortable: firmware update commands.
using System;
using System.Linq;
using wDevicePortable.PlattformImplementations;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Driver.FirmwareUpdate
{
   /// <summary>
   /// Update the firmware of a wired device from FirmwareFile. The image travels in parts of
   /// PartSize bytes, one write per part (PartNr of PartCount, from 0); the device takes the new
   /// firmware once it has the last part. ProgressEvent reports each part sent.
   /// </summary>
   public class FirmwareUpdateData
   {
      public const int PartSize = 1024;

      public string FirmwareFile { get; set; }
      public int PartNr { get; set; }
      public int PartCount { get; set; }
      public byte[] Part { get; set; }

      public event EventHandler<ProgressEventArgs> ProgressEvent;

      internal void RaiseProgress(int count, int max)
      {
         ProgressEvent?.Invoke(this, new ProgressEventArgs(count, max));
      }

      /// <summary>
      /// Sends the file part by part through write; stops at the first part that fails.
      /// </summary>
      internal RoModbusProtocoll.Status WriteParts(Func<object, RoModbusProtocoll.Status> write)
      {
         byte[] image = OSImpl.File.ReadAllBytes(FirmwareFile);
         int count = Math.Max((image.Length + PartSize - 1) / PartSize, 1);
         for (int nr = 0; nr < count; nr++)
         {
            PartNr = nr;
            PartCount = count;
            Part = image.Skip(nr * PartSize).Take(PartSize).ToArray();
            var ret = write(this);
            if (ret != RoModbusProtocoll.Status.OK)
               return ret;
            RaiseProgress(nr + 1, count);
         }
         return RoModbusProtocoll.Status.OK;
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
