/*
 * Keeps the program's converter devices in a dictionary keyed by device Id, and reports each
 * addition or removal through DeviceAdded and DeviceRemoved. Devices come from saved settings
 * through InitDevices at startup, or from a search result through AddNewDevice. Both paths build a
 * ConverterDevice with the serial as first argument and pass it to AddDevice, which skips any Id
 * already held.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using wDevicePortable.Driver.Enums;

namespace RMSCONFIG.Controller.Devices
{
    public class ConverterDeviceController
    {
        #region Fields
        private MainController _Main;
        private Dictionary<uint, ConverterDevice> _Devices;
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new list on every call, so a caller can keep it while the dictionary changes.
        /// </summary>
        public List<ConverterDevice> Devices { get { return _Devices.Values.ToList(); } }
        #endregion

        #region Events
        public event EventHandler<uint> DeviceAdded;
        public event EventHandler<uint> DeviceRemoved;
        #endregion

        #region Init
        public ConverterDeviceController(MainController main)
        {
            _Main = main;
            _Devices = new Dictionary<uint, ConverterDevice>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A saved entry whose construction throws is skipped so the remaining entries still load;
        /// entries of other device kinds are ignored.
        /// </summary>
        public void InitDevices(List<SaveDevice> saveDevList)
        {
            // Erstelle Geräte aus gespeicherten Settings
            foreach (var sd in saveDevList)
            {
                if (sd is ConverterSaveDevice)
                {
                    try
                    {
                        ConverterSaveDevice conSaveDev = sd as ConverterSaveDevice;
                        ConverterDevice dev = new ConverterDevice(conSaveDev.Serial, conSaveDev);
                        AddDevice(dev);
                    }
                    catch (Exception)
                    { }
                }
            }
        }
        public void AddNewDevice(FoundDevice foundDev)
        {
            ConverterDevice dev = new ConverterDevice(foundDev.Serial, foundDev);
            AddDevice(dev);
        }
        /// <summary>
        /// An Id not in the dictionary does nothing and raises no event.
        /// </summary>
        public void RemoveDevice(uint devId)
        {
            if (_Devices.ContainsKey(devId))
            {
                _Devices.Remove(devId);
                DeviceRemoved?.Invoke(this, devId);
            }
        }
        #endregion

        #region Private Methods
        private void AddDevice(ConverterDevice dev)
        {
            // A duplicate Id leaves the existing device in place and raises no DeviceAdded.
            if (!_Devices.ContainsKey(dev.Id))
            {
                _Devices.Add(dev.Id, dev);
                DeviceAdded?.Invoke(this, dev.Id);
            }
        }
        #endregion
    }
}
