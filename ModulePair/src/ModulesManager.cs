/*
 * Holds the program's working set: template devices and a probe list read from disk, plus the
 * devices, towers and modules the user builds from them. Construction calls Prepare, which loads
 * the probe file and every .dvx file in the Dev folder relative to the working directory;
 * Directory.GetFiles throws if that folder is missing. AddDevice and AddTower copy templates into
 * DevicePool and TowerPool, and AddModule records indexes into these lists. Removing a device or
 * tower first drops every pairing in userConfig that refers to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;

namespace ModulePair
{
    [Serializable]
    public class ModulesManager
    {
        public Probes ProbStore;
        /// <summary>
        /// Templates loaded from disk; AddDevice copies from here into DevicePool.
        /// </summary>
        public List<Device> DeviceStore = new List<Device>();

        /// <summary>
        /// Devices in use, each a clone of a template with its own Alias.
        /// </summary>
        public List<Device> DevicePool = new List<Device>();
        public UserConfig userConfig = new UserConfig();
        public List<Tower> TowerPool = new List<Tower>();

        public ModulesManager()
        {
            Prepare();
        }

        /// <summary>
        /// Starts from a new manager, which re-reads the files rather than copying DeviceStore and
        /// ProbStore. It then clones each pooled device and tower and the user configuration.
        /// </summary>
        public ModulesManager Clone()
        {
            ModulesManager _clonedManager = new ModulesManager();

            foreach (Device _reference in this.DevicePool)
            {
                _clonedManager.DevicePool.Add(_reference.Clone());
            }

            foreach (Tower _reference in this.TowerPool)
            {
                _clonedManager.TowerPool.Add(_reference.Clone());
            }

            _clonedManager.userConfig = this.userConfig.Clone();
            return _clonedManager;
        }

        /// <summary>
        /// Appends to DeviceStore without clearing it, so a second call would list each device
        /// twice; UpdateStore is the reloading path.
        /// </summary>
        public void Prepare()
        {
            ProbStore = FileManagement.FileManagement.ReadFromXmlFile<Probes>("Pb\\Pbs.dx");
            string[] _deviceFiles = Directory.GetFiles("Dev");

            // EndsWith here is case-sensitive, so a file named X.DVX is skipped.
            foreach (string _device in _deviceFiles.Where(name => name.EndsWith(".dvx")))
            {
                Device _xmlDevice = FileManagement.FileManagement.ReadFromXmlFile<Device>(_device);

                // OwnerDevice is XmlIgnore'd on registers, so the link back to the device is
                // restored after reading.
                foreach (Device.Registers.Register _register in _xmlDevice.RegistersList)
                    _register.OwnerDevice = _xmlDevice;

                this.DeviceStore.Add(_xmlDevice);
            }
        }

        public void UpdateStore()
        {
            ProbStore = FileManagement.FileManagement.ReadFromXmlFile<Probes>("Pb\\Pbs.dx");
            string[] _deviceFiles = Directory.GetFiles("Dev");
            this.DeviceStore.Clear();

            foreach (string _device in _deviceFiles.Where(name => name.EndsWith(".dvx")))
            {
                Device _xmlDevice = FileManagement.FileManagement.ReadFromXmlFile<Device>(_device);

                foreach (Device.Registers.Register _register in _xmlDevice.RegistersList)
                    _register.OwnerDevice = _xmlDevice;

                this.DeviceStore.Add(_xmlDevice);
            }
        }

        /// <summary>
        /// DeviceIndex is the position in DeviceStore and ProbeIndex the probe's position in the
        /// tower at TowerIndex, each cast to byte: one not found gives -1, stored as 255, and
        /// indexes above 255 wrap.
        /// </summary>
        public void AddModule(int TowerIndex, Probes.Probe Probe, Device Device, Device.Registers.Register Register)
        {
            UserConfig.Module _newModule = new UserConfig.Module();

            _newModule.DeviceIndex = (byte)DeviceStore.IndexOf(Device);
            _newModule.ProbeIndex = (byte)TowerPool[TowerIndex].ProbePool.ProbesList.IndexOf(Probe);
            // RegisterIndex stores the register's address, not its position in RegistersList.
            _newModule.RegisterIndex = Register.Address;
            _newModule.GroupIndex = (byte)TowerIndex;

            userConfig.ModuleList.Add(_newModule);
        }

        public void RemoveModule(UserConfig.Module Module)
        {
            userConfig.ModuleList.Remove(Module);
        }

        public void RemoveModuleAt(int Index)
        {
            userConfig.ModuleList.RemoveAt(Index);
        }

        public void AddTower(string Name, string ID)
        {
            Tower _newTower = new Tower(Name, ProbStore.Clone());
            _newTower.ID = ID;
            foreach (Probes.Probe p in _newTower.ProbePool.ProbesList) p.OwnerTower = _newTower;
            this.TowerPool.Add(_newTower);
            // Number is the 1-based position when the tower is added: with two towers already
            // pooled, the new one gets 3. Removing a tower later does not renumber the others.
            _newTower.Number = this.TowerPool.IndexOf(_newTower) + 1;
        }

        public void AddDevice(string Name, Device Source)
        {
            Device _newDevice = Source.Clone();
            _newDevice.RegistersList.OwnerDevice = _newDevice;
            // Alias carries the user's name for this copy, while Name keeps the template's name.
            _newDevice.Alias = Name;
            this.DevicePool.Add(_newDevice);
        }

        public void RemoveDevice(Device device)
        {
            // Bindings are cleared while the device is still in the pool.
            ClearBindings(device);
            this.DevicePool.Remove(device);
        }

        public void RemoveTower(Tower tower)
        {
            ClearBindings(tower);
            this.TowerPool.Remove(tower);
        }

        public bool ClearBindings(Tower tower)
        {
            if (tower != null)
            {
                // ToList takes a snapshot so RemovePaired can change PairedList during the loop.
                // The method returns true even when nothing matched and false only for null.
                foreach (UserConfig.Paired _paired in this.userConfig.PairedList.Where(paired => paired.Tower == tower).ToList())
                {
                    userConfig.RemovePaired(_paired);
                }
                return true;
            }
            return false;
        }

        public bool ClearBindings(Device device)
        {
            if (device != null)
            {
                foreach (UserConfig.Paired _paired in this.userConfig.PairedList.Where(paired => paired.Device == device).ToList())
                {
                    userConfig.RemovePaired(_paired);
                }
                return true;
            }
            return false;
        }
    }
}
