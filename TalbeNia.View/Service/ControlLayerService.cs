/*
 * Picks the control unit from the devices that DeviceUnitService discovers. The first outdoor unit
 * to appear becomes SelectedControlUnit and is never replaced. Every device on its channel,
 * whether seen before or after, is then filed under it by address key.
 */
using System.Collections.Generic;
using TalbeNia.Shared.NASA;

namespace TalbeNia.Service
{
    /// <summary>
    /// The control layer: the first outdoor unit found is the selected control unit, and every
    /// unit on its channel belongs to it.
    /// </summary>
    public class ControlLayerService
    {
        private readonly DeviceUnitService _deviceUnitService;

        public ControlUnit SelectedControlUnit { get; private set; }

        public ControlLayerService(DeviceUnitService deviceUnitService)
        {
            _deviceUnitService = deviceUnitService;
            _deviceUnitService.DeviceAdded += DeviceUnitService_DeviceAdded;
        }

        private void DeviceUnitService_DeviceAdded(object sender, DeviceAddedEventArgs e)
        {
            // Devices added before an outdoor unit exists are not placed yet. The loop below picks
            // them up once the control unit is chosen.
            if (SelectedControlUnit == null && e.Device.Address.Class == NAddress.AddressClass.OuterUnit)
            {
                SelectedControlUnit = new ControlUnit(e.Device.Address);
                // The service adds a unit to DeviceUnits before raising DeviceAdded. So this loop
                // places the outdoor unit itself as well as every earlier unit on its channel.
                foreach (DeviceUnit unit in _deviceUnitService.DeviceUnits)
                    Place(unit);
            }
            else if (SelectedControlUnit != null)
            {
                Place(e.Device);
            }
        }

        private void Place(DeviceUnit unit)
        {
            // The dictionary is indexed by key, so placing the same unit again replaces its entry
            // instead of throwing.
            if (unit.Address.Channel == SelectedControlUnit.Address.Channel)
                SelectedControlUnit.DeviceUnits[unit.Address.Key] = unit;
        }
    }

    public class ControlUnit
    {
        public NAddress Address { get; private set; }
        public Dictionary<int, DeviceUnit> DeviceUnits { get; private set; }

        public ControlUnit(NAddress address)
        {
            Address = address;
            DeviceUnits = new Dictionary<int, DeviceUnit>();
        }
    }
}
