// Stand-in for the device library wDevicePortable: small helpers of the port drivers.
using System;
using System.Globalization;

namespace wDevicePortable.PortDriver
{
   public static class Ticks
   {
      /// <summary>
      /// True when at least timeoutMs have passed since startTickCount (an Environment.TickCount
      /// value). The difference is taken unchecked, so the wrap of TickCount does no harm, and a
      /// start in the future counts as not timed out.
      /// </summary>
      public static bool TimedOut(int startTickCount, int timeoutMs)
      {
         int elapsed = unchecked(Environment.TickCount - startTickCount);
         return elapsed >= timeoutMs;
      }
   }

   public static class StringHelper
   {
      /// <summary>
      /// The integer in s (invariant culture, surrounding blanks allowed), or def.
      /// </summary>
      public static int TryParseIntDef(string s, int def)
      {
         int v;
         if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            return v;
         return def;
      }
   }
}
