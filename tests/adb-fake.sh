#!/bin/sh
# Test stand-in for the adb program: logs each command to ADB_FAKE_LOG and answers like adb does.
echo "$*" >> "${ADB_FAKE_LOG:-/dev/null}"
case "$*" in
  "devices") printf 'List of devices attached\nemulator-5554\tdevice\nR58M123\toffline\n\n* daemon started successfully\n' ;;
  "shell pm clear com.example.app"|"shell pm uninstall com.example.app") echo "Success" ;;
  "shell pm clear"*|"shell pm uninstall"*) echo "Failure [DELETE_FAILED_INTERNAL_ERROR]" ;;
  "install "*) printf 'Performing Streamed Install\nSuccess\n' ;;
  "shell settings get secure android_id") echo "9774d56d682e549c" ;;
  "shell settings put secure install_non_market_apps 1") ;;
  "shell settings put secure install_non_market_apps 0") echo "Error: permission denied" ;;
  "logcat -d "*) echo "I/ActivityManager: args ${*#logcat -d }" ;;
esac
