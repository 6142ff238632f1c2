/*
 * Manages the standalone gateway devices with a lock-guarded dictionary, Ids handed out by
 * GetNextId, DeviceAdded and DeviceRemoved events, and a background thread that polls every
 * device. Ids here start at 1000, so they are counted apart from the Modbus Ids. Start and Stop
 * bracket the polling thread, and _AbortEvent carries the stop request into the five-second wait
 * between rounds.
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
    public class StandaloneGatewayDeviceController
    {
        #region Fields
        private MainController _Main;
        /// <summary>
        /// Every access goes through lock(_Devices), including the Devices snapshot and GetNextId.
        /// </summary>
        private Dictionary<uint, StandaloneGatewayDevice> _Devices;
        private Thread _MonitoringThread;
        private static readonly TimeSpan MONITOR_INTERVAL = TimeSpan.FromSeconds(5);
        private ManualResetEventSlim _AbortEvent;
        #endregion

        #region Properties
        public List<StandaloneGatewayDevice> Devices { get { lock (_Devices) return _Devices.Values.ToList(); } }
        #endregion

        #region Events
        public event EventHandler<uint> DeviceAdded;
        public event EventHandler<uint> DeviceRemoved;
        #endregion

        #region Init
        public StandaloneGatewayDeviceController(MainController main)
        {
            _Main = main;
            _Devices = new Dictionary<uint, StandaloneGatewayDevice>();
            _AbortEvent = new ManualResetEventSlim();
        }
        #endregion

        #region Public Methods
        public void Start()
        {
            // A thread that is still running is left alone, so calling Start twice leaves a single
            // poller.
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
                // Join returns only after the current round of Update tasks has finished.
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
                // Check if StandaloneGatewaySaveDevice
                if (sd is StandaloneGatewaySaveDevice)
                {
                    try
                    {
                        // Each saved gateway gets the next free Id in list order, starting at
                        // 1000; an entry whose construction throws is skipped.
                        StandaloneGatewayDevice dev = new StandaloneGatewayDevice(GetNextId(), sd as StandaloneGatewaySaveDevice);
                        AddDevice(dev);
                    }
                    catch (Exception)
                    { }
                }
            }
        }
        public void AddNewDevice(FoundDevice foundDev)
        {
            StandaloneGatewayDevice dev = new StandaloneGatewayDevice(GetNextId(), foundDev);
            AddDevice(dev);
        }
        #endregion

        #region Private Methods
        private void AddDevice(StandaloneGatewayDevice dev)
        {
            lock (_Devices)
                _Devices.Add(dev.Id, dev);
            // DeviceAdded is raised after the lock has been released.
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
        private uint GetNextId()
        {
            // With 1000 and 1001 in use the loop stops at 1002; an empty dictionary gives 1000.
            uint nextId = 1000;
            lock (_Devices)
                while (_Devices.ContainsKey(nextId))
                    nextId++;
            return nextId;
        }
        #endregion

        #region Monitoring
        private void MonitoringLoop()
        {
            do
            {
                List<Task> tasks = new List<Task>();
                // Each device in the snapshot runs Update on its own task, so a slow device delays
                // only the end of the round, not the other updates.
                foreach (StandaloneGatewayDevice dev in Devices)
                    tasks.Add(Task.Factory.StartNew(() => dev.Update()));
                // An exception from any Update ends the loop and the thread; Start can launch it
                // again because IsAlive is then false.
                try { Task.WaitAll(tasks.ToArray()); }
                catch (AggregateException) { return; }
            }
            while (!_AbortEvent.Wait(MONITOR_INTERVAL));
        }
        #endregion
    }
}
