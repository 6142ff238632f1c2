/*
 * Recovers a device's firmware over the radio link. Scan sets up the radio driver once, switches
 * it to a service configuration and subscribes to its firmware events. Requests that arrive before
 * an update has started are checked to make sure exactly one device is asking, and they fix the
 * firmware ID. LoadFirmwareFile accepts a file only if the ID in its name matches that scanned ID.
 * StartUpdate then gives the image to the driver, which serves the requested parts. Progress and
 * results are reported only through the ViewModel.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using RMSCONFIG.Controller.Devices;
using wDevicePortable;
using wDevicePortable.Wireless.Driver;
using wDevicePortable.Driver.Enums;
using wDeviceWin.PortDrivers;
using wDevicePortable.Wireless.PortDriver;

namespace RMSCONFIG.Tools
{
    public class FirmwareRecover
    {
        /// <summary>
        /// The controller is stopped in the constructor so it does not use the radio while recovery
        /// is running.
        /// </summary>
        private RfDeviceController _RfController;
        private wRfDeviceController _RfDriver;
        /// <summary>
        /// Set by the first request of a scan and reset by StartScanning. LoadFirmwareFile compares
        /// a file's ID against it, and StartUpdate registers the image under it.
        /// </summary>
        private FirmwareID _FirmwareId;
        private ushort _RequestedPart;
        private int _ScanCount;
        private bool _ScanError;
        private string _FileName;
        /// <summary>
        /// Makes sure the event handlers are bound only once. Subscribing again would run each
        /// handler twice for every request.
        /// </summary>
        private bool _InitDone;
        private bool _IsRunning; // start update clicked

        private int _TotalParts;

        public FirmwareRecoverViewModel ViewModel { get; set; }

        public FirmwareRecover(RfDeviceController rfDeviceController)
        {
            ViewModel = new FirmwareRecoverViewModel();

            _RfController = rfDeviceController;
            _RfDriver = _RfController.GetRfController();
            _RfController.Stop();
        }

        public void Scan()
        {
            if (!_IsRunning)
            {
                ViewModel.Clear();

                if (_RfDriver == null) { InitRfController(); }

                // The first scan starts the driver, restarts it on the Amber module's service
                // channel and binds the handlers. Later scans only reset the scan state.
                if (_RfDriver != null && !_InitDone)
                {
                    _RfDriver.Start();
                    _RfDriver.RestartWithOtherConfig(254, _RfDriver.GetAmberModule().ServiceChannel, 1);

                    // bind event handler
                    _RfDriver.FirmwareInfosRequested += RequestReceived;
                    _RfDriver.FirmwarePackageRequested += RequestReceived;
                    _RfDriver.FirmwareUpdateDone += FirmwareUpdateDone;

                    StartScanning();
                }
                else if (_RfDriver != null)
                {
                    StartScanning();
                }
            }
        }

        private void StartScanning()
        {
            _InitDone = true;
            _IsRunning = false;
            _ScanError = false;
            _ScanCount = 0;
            _FirmwareId = 0;
            ViewModel.ScanMessage = "Scanning...";
        }

        public void LoadFirmwareFile(string filename)
        {
            if (!_IsRunning)
            {
                // The ID is taken from the first '_' or '-' separated token of the file name, without
                // folder and extension, containing "ID"; e.g. "fw_ID12_v2.bin" gives "ID12", which
                // parses to 12.
                string fwIdPart = Path.GetFileNameWithoutExtension(filename).Split('_', '-').Where(x => x.Contains("ID")).FirstOrDefault();
                if (fwIdPart != null)
                {
                    int number;
                    if (int.TryParse(fwIdPart.Replace("ID", ""), out number))
                    {
                        // The file's ID has to match the ID requested by the device that was found
                        // during the scan.
                        if (FirmwareIdValid((FirmwareID)(ushort)number))
                        {
                            _FileName = filename;
                            ViewModel.StartUpdateEnabled = true;
                            ViewModel.FileMessage = "File selected: " + Path.GetFileName(_FileName);
                        }
                        else
                            ViewModel.FileMessage = string.Format("Invalid Firmware Id ({0})", number);
                    }
                    else
                        ViewModel.FileMessage = "Invalid Firmware File";
                }
                else
                    ViewModel.FileMessage = "Invalid Firmware File";
            }
        }

        private bool FirmwareIdValid(FirmwareID fwId)
        {
            // The IDs SD200_AMB8665_ASP and 7 through 9 are all treated as SD200_AMB8665_ASP. For
            // example, a file named with ID8 is accepted when the scan found SD200_AMB8665_ASP.
            // Only the file's ID is changed this way.
            if (fwId == FirmwareID.SD200_AMB8665_ASP || ((int)fwId >= 7 && (int)fwId <= 9))
                fwId = FirmwareID.SD200_AMB8665_ASP;

            return fwId == _FirmwareId;
        }

        public void StartUpdate()
        {
            // Expects LoadFirmwareFile to have accepted a file, which is what enables StartUpdate
            // in the view model.
            byte[] firmware = File.ReadAllBytes(_FileName);

            if (!_RfDriver.AddFirmware(_FirmwareId, firmware))
            {
                ViewModel.FileMessage = "Firmware file not valid";
                return;
            }

            // Leaves out the 6 header bytes and counts 64-byte parts. For example, a 1030-byte
            // file gives 1024/64 = 16 parts, and a 1031-byte file gives 17.
            _TotalParts = (ushort)Math.Ceiling((firmware.Length - 6) / 64d); // header len

            byte tmp = 0;
            // TryAdd does not replace an existing entry, so the old part length is removed first
            // to make sure 64 is the value stored.
            _RfDriver._FirmwarePartLength.TryRemove(_FirmwareId, out tmp);
            _RfDriver._FirmwarePartLength.TryAdd(_FirmwareId, 64);

            ViewModel.StartUpdateEnabled = false;
            _IsRunning = true;
        }

        public void Stop()
        {
            if (_RfDriver != null && _InitDone)
                _RfDriver.Stop();
        }

        private void RequestReceived(object sender, wDevicePortable.Wireless.Driver.RfEventArgs e)
        {
            // Every request is logged, whether it comes during scanning or during an update.
            ViewModel.RxData.Enqueue(new FwUpdateReportItem()
            {
                Timestamp = DateTime.Now,
                FirmwareID = e.FirmwareId,
                PartNr = e.PartNr,
                RSSI = e.RSSI
            });

            // Before an update has started, a request counts as a scan sample. During an update,
            // only nonzero part numbers update the progress text.
            if (!_IsRunning)
            {
                InitFirmware(e.FirmwareId, e.PartNr);
            }
            else if (_IsRunning && e.PartNr > 0)
            {
                ViewModel.StatusMessage = string.Format("Processing {0} / {1}", e.PartNr, _TotalParts);
            }
        }

        private void FirmwareUpdateDone(object sender, EventArgs args)
        {
            ViewModel.StatusMessage = "Firmware update successful!";
            // Clearing the running flag sends later requests back to the scan logic, and the
            // loaded firmware is removed from the driver.
            _IsRunning = false;
            _RfDriver.ClearAllFirmwares();
        }

        private void InitFirmware(FirmwareID firmwareId, ushort part)
        {
            // The first sample fixes the ID and the part. A later sample that differs sets the
            // error flag, which stays set until the next StartScanning.
            if (_ScanCount == 0)
            {
                _FirmwareId = firmwareId;
                _RequestedPart = part;
            }
            else if (_FirmwareId != firmwareId)
            {
                ViewModel.ScanMessage = "Different firmware IDs found, only one device must by active";
                _ScanError = true;
            }
            else if (part != _RequestedPart)
            {
                ViewModel.ScanMessage = "Different requested parts found, only one device must by active";
                _ScanError = true;
            }
            else if (_ScanCount > 3 && !_ScanError)
            {
                ViewModel.ScanMessage = "Device found: " + _FirmwareId.ToString();
                ViewModel.LoadFileEnabled = true;
            }

            _ScanCount++;
        }

        private void InitRfController()
        {
            string com8665 = USB_FTDI.GetExactlyOneAmb8665Dongle();
            string com9665 = USB_FTDI.GetExactlyOneAmb9665Dongle();

            // An AMB8665 dongle is used if one is present. The AMB9665 dongle is tried only when
            // there is none. The two cases pass different first numbers to the controller.
            if (!string.IsNullOrWhiteSpace(com8665))
            {
                AmbBase amb = new Amb8626(typeof(USB_FTDI), com8665);
                _RfDriver = new wRfDeviceController(amb, 130, 254, 1);
                _RfDriver.Start();
                return;
            }

            if (!string.IsNullOrWhiteSpace(com9665))
            {
                AmbBase amb = new Amb9625(typeof(USB_FTDI), com9665);
                _RfDriver = new wRfDeviceController(amb, 31, 254, 1);
                _RfDriver.Start();
                return;
            }

            ViewModel.ScanMessage = "Please connect the USB antenna";
        }
    }
}
