/*
 * Keeps one DeviceUnit per sender address seen on the bus. Entities from the parser are posted to
 * the synchronization context of the thread that built the service. There, an unknown sender gets
 * a new unit and DeviceAdded is raised; then the unit stores the entity and raises EntityUpdated.
 * Every change to the units happens on that one thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using TalbeNia.Communicator.NASA;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;

namespace TalbeNia.Service
{
    /// <summary>
    /// One DeviceUnit per sender found on the bus. Received values are handed to the thread that
    /// created the service, so handlers may set a window's controls.
    /// </summary>
    public class DeviceUnitService
    {
        private readonly SynchronizationContext _windowContext;
        private readonly Dictionary<int, DeviceUnit> _deviceUnits = new Dictionary<int, DeviceUnit>();

        public event EventHandler<DeviceAddedEventArgs> DeviceAdded;

        public DeviceUnitService(NPacketParser parser)
        {
            // The context belongs to the constructing thread, which must run a Windows Forms
            // message loop for posted entities to be handled.
            _windowContext = new WindowsFormsSynchronizationContext();
            // Post returns at once, so the parser's thread is not held up by handlers. The entity
            // travels as the post's state object.
            parser.EntityReceived += (sender, e) => _windowContext.Post(state => OnEntityReceived((DataEntity)state), e.DataEntity);
        }

        public IEnumerable<DeviceUnit> DeviceUnits
        {
            get { return _deviceUnits.Values; }
        }

        /// <summary>
        /// Returns null for an address that has sent nothing yet.
        /// </summary>
        public DeviceUnit GetDeviceUnit(NAddress address)
        {
            DeviceUnit unit;
            // TryGetValue leaves unit null when the key is absent.
            _deviceUnits.TryGetValue(address.Key, out unit);
            return unit;
        }

        /// <summary>
        /// A new list is built on each call, so the caller may change it without affecting the
        /// service.
        /// </summary>
        public List<DeviceUnit> FindDeviceUnits(NAddress.AddressClass addressClass)
        {
            List<DeviceUnit> found = new List<DeviceUnit>();
            foreach (DeviceUnit unit in _deviceUnits.Values)
            {
                if (unit.Address.Class == addressClass)
                    found.Add(unit);
            }
            return found;
        }

        private void OnEntityReceived(DataEntity entity)
        {
            DeviceUnit unit = GetDeviceUnit(entity.NSenderAddress);
            if (unit == null)
            {
                unit = new DeviceUnit(entity.NSenderAddress.Clone());
                // The unit is added before DeviceAdded is raised, so handlers already see it in
                // DeviceUnits. Its first entity is stored only after those handlers return.
                _deviceUnits.Add(unit.Address.Key, unit);
                if (DeviceAdded != null)
                    DeviceAdded(this, new DeviceAddedEventArgs(unit));
            }
            // Update also runs for a new unit's first entity, after DeviceAdded. Handlers that
            // subscribe to EntityUpdated during DeviceAdded therefore receive that entity.
            unit.Update(entity);
        }
    }

    public class DeviceUnit
    {
        private readonly Dictionary<string, DataEntity> _dataEntities = new Dictionary<string, DataEntity>();

        public event EventHandler<DataEntityEventArgs> EntityUpdated;

        public NAddress Address { get; private set; }

        public Dictionary<string, DataEntity> DataEntities
        {
            get { return _dataEntities; }
        }

        public DeviceUnit(NAddress address)
        {
            Address = address;
        }

        public void Update(DataEntity entity)
        {
            // An entity with an ID already stored replaces the earlier one, and the event fires on
            // every update.
            _dataEntities[entity.ID] = entity;
            if (EntityUpdated != null)
                EntityUpdated(this, new DataEntityEventArgs(entity));
        }
    }

    public class DeviceAddedEventArgs : EventArgs
    {
        public DeviceUnit Device { get; private set; }

        public DeviceAddedEventArgs(DeviceUnit device)
        {
            Device = device;
        }
    }
}
