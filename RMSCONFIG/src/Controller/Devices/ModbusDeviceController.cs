/*
 * Holds the Modbus devices in a dictionary guarded by a lock on itself, and polls them on a
 * background thread. Devices enter through InitDevices for saved settings or AddNewDevice for
 * search results; each gets the lowest free Id counting from 1 and raises DeviceAdded. Start
 * launches MonitoringLoop, which updates all devices in parallel and then waits five seconds. Stop
 * signals _AbortEvent and joins the thread, after which Start may run again.
 */
using RMSCONFIG.Model;
using RMSCONFIG.Model.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RMSCONFIG.Controller.Devices
{
    public class ModbusDeviceController
    {
        #region Fields
        private MainController _Main;
        private Dictionary<uint, ModbusDevice> _Devices;
        private Thread _MonitoringThread;
        private static readonly TimeSpan MONITOR_INTERVAL = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Stop sets this to end the wait between polling rounds; Start resets it so a new thread
        /// does not leave its loop at once.
        /// </summary>
        private ManualResetEventSlim _AbortEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Copy taken under the lock, so the polling loop and callers iterate a snapshot rather
        /// than the live dictionary.
        /// </summary>
        public List<ModbusDevice> Devices { get { lock (_Devices) return _Devices.Values.ToList(); } }
        #endregion

        #region Events
        public event EventHandler<uint> DeviceAdded;
        public event EventHandler<uint> DeviceRemoved;
        #endregion

        #region Init
        public ModbusDeviceController(MainController main)
        {
            _Main = main;
            _Devices = new Dictionary<uint, ModbusDevice>();
            _AbortEvent = new ManualResetEventSlim();
        }
        #endregion

        #region Public Methods
        public void Start()
        {
            if (_MonitoringThread == null || !_MonitoringThread.IsAlive)
            {
                _AbortEvent.Reset();
                _MonitoringThread = new Thread(MonitoringLoop);
                _MonitoringThread.Start();
            }
        }
        public void Stop()
        {
            if (_MonitoringThread != null && _MonitoringThread.IsAlive)
            {
                _AbortEvent.Set();
                // Join waits for the polling round in progress; clearing the field lets the next
                // Start create a fresh thread.
                _MonitoringThread.Join();
                _MonitoringThread = null;
            }
        }
        #endregion

        #region Public Methods
        public void InitDevices(List<SaveDevice> saveDevList)
        {
            // Erstelle Geräte aus gespeicherten Settings
            foreach (var sd in saveDevList)
            {
                // Check if modbus device
                if (sd is ModbusSaveDevice)
                {
                    try
                    {
                        // The Id comes from GetNextId in list order, so three saved devices loaded
                        // at startup get 1, 2 and 3.
                        ModbusDevice dev = new ModbusDevice(GetNextId(), sd as ModbusSaveDevice);
                        AddDevice(dev);
                    }
                    catch (Exception)
                    { }
                }
            }
        }
        public void AddNewDevice(FoundDevice foundDev)
        {
            ModbusDevice dev = new ModbusDevice(GetNextId(), foundDev);
            AddDevice(dev);
        }
        #endregion

        #region Private Methods
        private void AddDevice(ModbusDevice dev)
        {
            // Dictionary.Add throws on a duplicate Id; Ids handed out by GetNextId are free at the
            // moment it returns.
            lock (_Devices)
                _Devices.Add(dev.Id, dev);
            DeviceAdded?.Invoke(this, dev.Id);
        }
        public void RemoveDevice(uint devId)
        {
            lock (_Devices)
            {
                if(_Devices.ContainsKey(devId))
                {
                    _Devices.Remove(devId);
                    DeviceRemoved?.Invoke(this, devId);
                }
            }
        }
        /// <summary>
        /// Counts up from 1 to the first Id not in use: with devices 1, 2 and 4 present it returns
        /// 3.
        /// </summary>
        private uint GetNextId()
        {
            uint nextId = 1;
            lock (_Devices)
                while (_Devices.ContainsKey(nextId))
                    nextId++;
            return nextId;
        }
        #endregion

        #region Monitoring
        private void MonitoringLoop()
        {
            // The do-while runs the first round at once; Wait returns true as soon as Stop sets
            // the event, otherwise false after five seconds, and the loop repeats.
            do
            {
                List<Task> tasks = new List<Task>();
                foreach (ModbusDevice dev in Devices)
                    tasks.Add(Task.Factory.StartNew(() => dev.Update()));
                // If any Update throws, WaitAll raises AggregateException and the thread returns,
                // so polling stays off until Start runs again.
                try { Task.WaitAll(tasks.ToArray()); }
                catch (AggregateException) { return; }
            }
            while (!_AbortEvent.Wait(MONITOR_INTERVAL));
        }
        #endregion
    }
}
