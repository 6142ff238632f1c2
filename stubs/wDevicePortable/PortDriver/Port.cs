// Stand-in for the device library wDevicePortable: port bookkeeping shared by all port drivers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace wDevicePortable.PortDriver
{
   public static class Port
   {
      public enum OpenResult
      {
         Success,
         PortProblem
      }

      static readonly List<PortBase> _UsedPorts = new List<PortBase>();

      /// <summary>
      /// Addresses of the ports of the given type (or a type derived from it) that this library
      /// opened and that are still open, e.g. the radio dongle's port while its controller runs.
      /// </summary>
      public static IEnumerable<string> GetUsedPorts(Type portType)
      {
         lock (_UsedPorts)
         {
            _UsedPorts.RemoveAll(p => !IsOpenSafe(p));
            return _UsedPorts.Where(p => portType != null && portType.IsInstanceOfType(p))
               .Select(p => p.Address)
               .Distinct()
               .ToList();
         }
      }

      /// <summary>
      /// Called by the library after it opened a port successfully.
      /// </summary>
      internal static void AddUsedPort(PortBase port)
      {
         lock (_UsedPorts)
         {
            if (!_UsedPorts.Contains(port))
               _UsedPorts.Add(port);
         }
      }

      /// <summary>
      /// Called by the library when it closes a port.
      /// </summary>
      internal static void RemoveUsedPort(PortBase port)
      {
         lock (_UsedPorts)
            _UsedPorts.Remove(port);
      }

      static bool IsOpenSafe(PortBase p)
      {
         try
         {
            return p.IsOpen;
         }
         catch (Exception)
         {
            return false;
         }
      }
   }
}
