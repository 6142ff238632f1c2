// Stand-in for the device library wDevicePortable: extension methods on framework types (global namespace).
using System;

public static class wDevicePortableExtensions
{
   static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

   /// <summary>
   /// Seconds since 1970-01-01 UTC (local times are converted, unspecified ones taken as UTC);
   /// 0 for DateTime.MinValue and anything not after 1970.
   /// </summary>
   public static uint GetUInt(this DateTime dt)
   {
      if (dt == DateTime.MinValue)
         return 0;
      DateTime utc = dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : dt;
      double s = (utc - UnixEpoch).TotalSeconds;
      if (s <= 0)
         return 0;
      if (s >= uint.MaxValue)
         return uint.MaxValue;
      return (uint)s;
   }

   /// <summary>
   /// True when the value is "not defined" (NaN).
   /// </summary>
   public static bool nDef(this float value)
   {
      return float.IsNaN(value);
   }

   /// <summary>
   /// dt rounded to the nearest multiple of interval (halves round up); Kind is kept.
   /// </summary>
   public static DateTime RoundToNearest(this DateTime dt, TimeSpan interval)
   {
      if (interval.Ticks <= 0)
         return dt;
      long rest = dt.Ticks % interval.Ticks;
      long ticks = dt.Ticks - rest;
      if (rest * 2 >= interval.Ticks)
         ticks += interval.Ticks;
      if (ticks > DateTime.MaxValue.Ticks)
         ticks -= interval.Ticks;
      return new DateTime(ticks, dt.Kind);
   }
}
