using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Wireless.Driver;
using wDevicePortable.Wireless.PortDriver;
using wDeviceWin.PortDrivers;

namespace RMSCONFIG.Controller.Devices
{
    public class RfDeviceController
    {
        /// <summary>
        /// The Owning instance
        /// </summary>
        private MainController _Main = null;
        /// <summary>
        /// The Rf Controller bound to the radio dongle
        /// </summary>
        private wRfDeviceController _Rf = null;
        /// <summary>
        /// All the paired Devices 
        /// </summary>
        private ConcurrentDictionary<uint, RfDevice> _Devices = null;

        /// <summary>
        /// Snapshot of all known devices
        /// </summary>
        public List<RfDevice> Devices
        {
            get
            {
                // This copy can be enumerated while the dictionary changes.
                return _Devices.Values.ToList();
            }
        }

        #region Lifecycle Management
        /// <summary>
        /// Construct the device controller
        /// </summary>
        /// <param name="main"></param>
        public RfDeviceController(MainController main)
        {
            _Main = main;

            // Construct/Reset the global state of historical radios/groups 
            _Devices = new ConcurrentDictionary<uint, RfDevice>();
        }
        public wRfDeviceController GetRfController()
        {
            return _Rf;
        }
        /// <summary>
        /// Ensures that the wRfDeviceController object has been constructed and is bound to a detected dongle
        /// </summary>
        public void CheckInit()
        {
            // If already running, stop it before creating a new one
            if (_Rf != null)
            {
                // Handlers come off before Stop so the old controller can no longer call back into
                // this instance. Every path that drops a controller has to do this, or each
                // restart would add another subscription.
                _Rf.DevicePaired -= Rf_DevicePaired;
                _Rf.DeviceUnPaired -= Rf_DeviceUnPaired;
                _Rf.Stop();
            }

            string a8665port = USB_FTDI.GetExactlyOneAmb8665Dongle();
            string a9665port = USB_FTDI.GetExactlyOneAmb9665Dongle();

            // An Amb8665 dongle wins when both kinds are found. If neither is found, the old
            // controller stays in _Rf after being stopped.
            if (!String.IsNullOrWhiteSpace(a8665port))
            {
                _Rf = new wRfDeviceController(
                    new Amb8626(typeof(USB_FTDI), a8665port),
                    0x82,
                    0xFE,
                    123);
                // Start then re-registers every known device with the new controller.
                Start();
            }
            else if (!String.IsNullOrWhiteSpace(a9665port))
            {
                _Rf = new wRfDeviceController(
                    new Amb9625(typeof(USB_FTDI), a9665port),
                    0x1F,
                    0xFE,
                    123);
                Start();
            }
        }
        /// <summary>
        /// Ensures that the wRfDeviceController object has been constructed and is bound to a port
        /// </summary>
        /// <param name="port">The port to bind to</param>
        public void CheckInit(string port)
        {
            // If it hasn't been started yet and a port has been supplied then start it up
            if (_Rf == null && !string.IsNullOrWhiteSpace(port))
            {
                _Rf = new wRfDeviceController(
                    new Amb8626(typeof(USB_FTDI), port),
                    0x82,
                    0xFE,
                    123);
                Start();
            }
            // In the event an ACTUAL port has been provided and the current port does not match 
            // this new one then destroy and create a new object
            else if (_Rf != null &&
                     !string.IsNullOrWhiteSpace(port) &&
                     !Equals(port, _Rf.ModulePort))
            {
                Restart(port);
            }
        }
        /// <summary>
        /// Performs all the routines necessary to fully start the Rf Controller
        /// </summary>
        private void Start()
        {
            _Rf.Start();
            SyncDevices();
            // Handlers are attached only after SyncDevices, so events from the radio cannot run a
            // sync while the first one is still going.
            _Rf.DevicePaired += Rf_DevicePaired;
            _Rf.DeviceUnPaired += Rf_DeviceUnPaired;
        }
        /// <summary>
        /// Performs all the routines necessary to fully reconstruct the Rf Controller on a possibly new port
        /// </summary>
        /// <param name="port">The port to bind to</param>
        private void Restart(string port)
        {
            _Rf.DevicePaired -= Rf_DevicePaired;
            _Rf.DeviceUnPaired -= Rf_DeviceUnPaired;
            _Rf.Stop();
            _Rf = null;

            // _Rf is null here, so CheckInit takes its first branch and builds a new controller on
            // the port.
            CheckInit(port);
        }
        /// <summary>
        /// Call this during shutdown
        /// </summary>
        public void Stop()
        {
            if (_Rf != null)
                _Rf.Stop();
        }
        #endregion

        #region Init From Production
        /// <summary>
        /// Creates the saved Rf devices and adds them to the list
        /// </summary>
        /// <param name="deviceList"></param>
        public void InitDevices(List<SaveDevice> deviceList)
        {
            // Create the handlers 
            foreach (var d in deviceList)
            {
                if (d is RfSaveDevice)
                {
                    // A saved device that fails to build is skipped so the others still load.
                    try
                    {
                        var newDevice = new RfDevice(d as RfSaveDevice);
                        AddDevice(newDevice);
                    }
                    catch (Exception) { }
                }
            }

            // Assure sync
            SyncDevices();
        }
        #endregion

        #region Control
        public void EnablePairing(bool enable)
        {
            if (_Rf == null)
                return;

            // Always set the state
            _Rf.IsResponsingInitRequests = enable;

            // Set Address
            _Rf.ResponseInitAddress = GetNextFreeRFAddress();

            // Set Interval
            _Rf.ResponseInitInterval = 0x02;
        }

        /// <summary>
        /// Unpairs a device then removes it from the list and raises an event that it was removed
        /// </summary>
        /// <param name="serial"></param>
        public void RemoveDevice(uint serial)
        {
            RfDevice aged = null;
            // pull the device from the global list by serial number
            if (_Devices.TryGetValue(serial, out aged))
            {
                // We are active we need to unpair
                if (DateTime.Now - aged.LastMeasureUpdate < TimeSpan.FromSeconds(30))
                {
                    aged.Unpair();
                }

                // Remove the device from the unit where everyone can see
                _Devices.TryRemove(serial, out aged);
                if (_Rf != null)
                    _Rf.RemoveSerialFromPairedDevices(serial);
                DeviceRemoved?.Invoke(this, serial);
            }
        }
        private byte GetNextFreeRFAddress()
        {
            if (_Rf == null)
                return 0;

            // First compute the address value
            var used = _Rf.PairedDevices.Values.Select((d) => { return d.Address; }).ToList();

            // Picks the lowest address from 1 to 254 not used by a paired device. If all are
            // taken, DefaultIfEmpty yields 0, the same value returned when there is no controller.
            // Example: addresses 1, 2 and 4 in use give 3.
            return (from a in Enumerable.Range(1, 254).Select((i) => { return (byte)i; }).ToList()
                    where !used.Contains(a)
                    select a).DefaultIfEmpty().FirstOrDefault();
        }
        #endregion

        #region Events and Delegates
        public event EventHandler DevicePaired;
        public event EventHandler<uint> DeviceAdded;
        private void Rf_DevicePaired(object sender, uint e)
        {
            // The event carries no serial; the new device is reported through DeviceAdded during
            // the sync that follows.
            DevicePaired?.Invoke(this, null);
            SyncDevices();
        }
        public event EventHandler<uint> DeviceRemoved;
        private void Rf_DeviceUnPaired(object sender, uint e)
        {
            SyncDevices();
        }
        private void SyncDevices()
        {
            // Make sure every known device is registered as paired with the RF Controller
            if (_Rf != null)
            {
                foreach (var d in _Devices)
                {
                    if (!_Rf.PairedDevices.ContainsKey(d.Key))
                        _Rf.AddSerialAsPairedDevice(d.Key);
                }
            }

            // Assure all devices in list are bound to their driver --- just in case
            if (_Rf != null)
            {
                foreach (var d in _Devices)
                {
                    // The indexer assumes every key in _Devices is now in PairedDevices; this
                    // holds only because the first loop registered any missing serial just before.
                    d.Value.SetDriver(_Rf.PairedDevices[d.Key]);
                    d.Value.SetRfController(_Rf);
                }
            }

            // Assure all paired devices unknown to the list are allocated
            if (_Rf != null)
            {
                // ToList copies the matching pairs first, since AddDevice writes to _Devices,
                // which the filter reads while the sequence is walked.
                foreach (var d in _Rf.PairedDevices
                    .Where((pd) =>
                    {
                        return !_Devices.ContainsKey(pd.Key);
                    })
                    .ToList())
                {
                    // Create the device and add it to the list
                    RfDevice dev = new RfDevice(d.Key);
                    dev.SetDriver(d.Value);
                    dev.SetRfController(_Rf);

                    // Add to the list
                    AddDevice(dev);
                }
            }
        }
        private void AddDevice(RfDevice dev)
        {
            // Add to the list
            if (_Devices.TryAdd(dev.Id, dev))
                DeviceAdded?.Invoke(this, dev.Id);
        }
        #endregion
    }
}
