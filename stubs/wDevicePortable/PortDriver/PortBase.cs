// Stand-in for the device library wDevicePortable: base class of every port driver (RS232, TCP, USB).
namespace wDevicePortable.PortDriver
{
   /// <summary>
   /// A byte link to one device or dongle. Port drivers have a (int handle, string address)
   /// constructor, through which the library creates them; the handle is not used.
   /// </summary>
   public abstract class PortBase
   {
      protected PortBase(int hnd)
      {
      }

      public abstract string Address { get; }

      public abstract bool IsOpen { get; }

      public abstract Port.OpenResult Open(int maxWait);

      public abstract void Close();

      public abstract void Close(bool forced);

      /// <summary>
      /// Driver specific settings, e.g. "19200,e,8,1" for a serial port.
      /// </summary>
      public abstract void SetConfig(string config);

      /// <summary>
      /// Returns the number of bytes written, or -1 when the port is not open.
      /// </summary>
      public abstract int Write(byte[] data);

      /// <summary>
      /// Reads exactly length bytes into data within timeout ms; returns the count or -1.
      /// </summary>
      public abstract int Read(int length, ref byte[] data, int timeout);

      /// <summary>
      /// Waits up to timeout ms for data and returns what is there (empty array when nothing).
      /// </summary>
      public abstract byte[] ReadAvailable(int timeout);
   }
}
