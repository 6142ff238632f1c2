/*
 * Runs the adb command-line tool found at ADB_PATH to list devices, manage packages, change
 * settings, start activities and read logcat. Each public method builds an argument string and
 * passes it to RunAdbCommand. RunAdbCommand starts adb without a window, collects its standard
 * output line by line into a shared static buffer and returns that text once the process exits.
 * Names that go into shell commands are first checked by IsSafeShellName. Callers judge success by
 * the returned text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace wDeviceWin.Tools
{
   public static class ADBWrapper
   {
      /// <summary>
      /// Used unchanged as the file name of every adb process started here, so it has to be set
      /// before any call.
      /// </summary>
      public static string ADB_PATH { get; set; }

      private static string _ProcOutString = string.Empty;

      public class ADBDevice
      {
         public string Serial { get; set; }
         public string Description { get; set; }
      }
      

      public static List<ADBDevice> ListDevices()
      {
         List<ADBDevice> result = new List<ADBDevice>();

         var sDevices = RunAdbCommand("devices");

         if (sDevices != null)
         {
            // Splitting on both CR and LF, with empty entries dropped, handles either line ending.
            // The first line is the header that adb prints and is skipped.
            var sLines = sDevices.Split( new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries );

            //Erste Zeile ignorieren => wird in Schleife mit i=1 umgesetzt


            for (int i = 1; i < sLines.Length; i++)
            {
               //COULD BE „offline“, „bootloader“ or „no device“
               var sDevice = sLines[i].Split( new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries );

               // Lines without a second tab-separated field are skipped. For example,
               // "ABC123\tdevice" gives Serial ABC123 and Description device.
               if (sDevice.Length < 2)
                  continue;

               ADBDevice d = new ADBDevice(){ Serial = sDevice[0], Description = sDevice[1] };

               result.Add(d);
            }

         }

         return result;
      }

      public static bool ClearPackage(string packageName)
      {
         if (!IsSafeShellName(packageName))
            return false;
         // Returns true only when the whole trimmed output is exactly Success. A name that fails
         // the check returns false without running adb.
         return object.Equals(RunAdbCommand(string.Format("shell pm clear {0}", packageName))?.Trim(), "Success");
      }

      public static bool UninstallPackage(string packageName)
      {
         if (!IsSafeShellName(packageName))
            return false;
         return object.Equals(RunAdbCommand(string.Format("shell pm uninstall {0}", packageName))?.Trim(), "Success");
      }

      public static bool InstallPackage(string apkPath)
      {
         // Returns true when Success appears anywhere in the trimmed output, and false for any
         // other output.
         return RunAdbCommand(string.Format("install {0}", apkPath))?.Trim().Contains("Success") ?? false;
      }

      public static string GetAndroidId()
      {
         string ret = RunAdbCommand("shell settings get secure android_id");
         // Output containing "not found" is treated as no id and gives null. Otherwise the trimmed
         // text is returned.
         if (ret.Contains("not found"))
            return null;

         return ret.Trim();
      }

      public static bool SetMarketAppsOnly(bool enable)
      {
         // Passing true writes 1 and false writes 0. The result is true only when adb printed
         // nothing but whitespace.
         return RunAdbCommand(string.Format("shell settings put secure install_non_market_apps {0}", enable ? 1 : 0)).Trim().Equals(string.Empty);
      }

      public static bool SetMarketAppsOnly2(bool enable)
      {
         // Uses the same setting and the same result rule as SetMarketAppsOnly, but runs the
         // settings command class through app_process.
         return RunAdbCommand(string.Format("shell exec app_process /system/bin com.android.commands.settings.SettingsCmd put secure install_non_market_apps {0}", enable ? 1 : 0)).Trim().Equals(string.Empty);
      }

      public static void StartActivity(string activityFullName, params Tuple<string, string>[] extras)
      {
         if (!IsSafeShellName(activityFullName))
            return;

         string arg = string.Format("shell am start -n {0}", activityFullName);

         if (extras != null && extras.Length > 0)
         {
            foreach (var item in extras)
            {
               // Extras are appended as "-e key value" pairs without quoting, so they are checked
               // like the activity name; an unsafe one runs nothing.
               if (!IsSafeShellName(item.Item1) || !IsSafeShellName(item.Item2))
                  return;
               // Example: activity p/.A with the extra (k, v) gives "shell am start -n p/.A -e k
               // v".
               arg = string.Format("{0} -e {1} {2}", arg, item.Item1, item.Item2);
            }
         }

         RunAdbCommand(arg);
      }

      public static string GetLogcat(string param)
      {
         return RunAdbCommand(string.Format("logcat -d {0}", param));
      }

      private static bool IsSafeShellName(string name)
      {
         // Accepts one or more letters, digits, underscores, dots, dollars or slashes. Null, empty
         // or anything containing a space, quote or semicolon fails. For example, com.x/.Main
         // passes and a;b fails.
         return name != null && Regex.IsMatch(name, @"^[A-Za-z0-9_.$/]+$");
      }

      private static string RunAdbCommand(string arg)
      {
         // The shared buffer is cleared here, so the text returned below holds only this command's
         // output.
         _ProcOutString = string.Empty;

         ProcessStartInfo psi = new ProcessStartInfo();

         psi.FileName = ADB_PATH;
         psi.Arguments = arg;

         psi.CreateNoWindow = true;
         psi.UseShellExecute = false;
         psi.RedirectStandardOutput = true;

         using (Process p = Process.Start(psi))
         {
            p.OutputDataReceived += P_OutputDataReceived;

            p.BeginOutputReadLine();

            // The parameterless WaitForExit also waits for the redirected output to reach its end,
            // so the buffer holds every line when it returns.
            p.WaitForExit();

            return _ProcOutString;
         }
      }

      static void P_OutputDataReceived(object sender, DataReceivedEventArgs e)
      {
         // A null Data marks the end of the stream and adds nothing. Each other line is trimmed at
         // the end and followed by NewLine.
         if (e.Data != null)
         {
            _ProcOutString += e.Data.TrimEnd();
            _ProcOutString += Environment.NewLine;
         }
      }

   }



  
}
