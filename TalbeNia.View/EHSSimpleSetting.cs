/*
 * A form that reads and writes one numbered setting on a chosen EHS device unit. The constructor
 * fills the combo box with the known EHS units and subscribes to the service's DeviceAdded and to
 * each unit's EntityUpdated; OnFormClosed takes those handlers off again. Read sends a request for
 * a four-digit id and keeps a fresh FsvInfo for it. The reply comes back later through
 * DeviceEntityUpdated, which replaces fsvInfo and fills the labels. Write checks the typed value
 * against that fsvInfo's Min, Max and Step and sends an update, so it relies on fsvInfo and
 * ehsUnit having been set by Read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;
using TalbeNia.Communicator.NASA;
using TalbeNia.Service;

namespace TalbeNia.View
{
    public partial class EHSSimpleSetting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created by Read with only the id, then replaced by the matching reply; Write takes its
        /// limits from here and sends it back.
        /// </summary>
        private FsvInfo fsvInfo;
        /// <summary>
        /// The unit Read addressed; Write sends to this unit, not to whatever the combo box shows
        /// now.
        /// </summary>
        private DeviceUnit ehsUnit;
        /// <summary>
        /// Keyed by Address.Key; it holds every unit this form subscribed to, so repeated
        /// DeviceAdded events are skipped and OnFormClosed can unsubscribe each one.
        /// </summary>
        private Dictionary<int, DeviceUnit> _foundIndoorUnits = new Dictionary<int, DeviceUnit>();
        private List<DeviceUnit> lstofEHSDevice;

        public EHSSimpleSetting()
        {
            InitializeComponent();
            lstofEHSDevice = ServiceManager.DeviceUnitService.FindDeviceUnits(NAddress.AddressClass.EHS);
            // Units found after the form opens are added to the list too.
            ServiceManager.DeviceUnitService.DeviceAdded += new EventHandler<DeviceAddedEventArgs>(DeviceUnitService_DeviceAdded);
            
            // With no units the combo box stays empty and no index is selected.
            if (lstofEHSDevice.Count == 0)
            {
                MessageBox.Show("Please wait until find a indoor unit", "Warning", MessageBoxButtons.OK);
            }
            else
            {
                // add EHS Device Unit
                foreach (DeviceUnit du in lstofEHSDevice)
                {
                    cmbbx_EHSDeviceUnits.Items.Add(GetComboBoxItem(du));
                    _foundIndoorUnits.Add(du.Address.Key, du);
                    du.EntityUpdated += new EventHandler<DataEntityEventArgs>(DeviceEntityUpdated);
                }
                // Selects the first unit so that Read has an item to use.
                cmbbx_EHSDeviceUnits.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Turns two hex digits into at least two decimal digits, e.g. "0A" gives 10 and "05" gives
        /// "05"; non-hex text makes Parse throw.
        /// </summary>
        private string ConvertToDecimal(string addr)
        {
            int val = Int32.Parse(addr, System.Globalization.NumberStyles.HexNumber);            
            return val.ToString("D2");
        }

        private void btn_Read_Click(object sender, EventArgs e)
        {
            tb_ChangeValue.Text = "";

            // The address is parsed from the selected item's string form; ehsUnit is set before
            // the id is checked, so even a rejected id changes the unit Write will use.
            ehsUnit = ServiceManager.DeviceUnitService.GetDeviceUnit(NAddress.Parse(cmbbx_EHSDeviceUnits.SelectedItem.ToString(), false));

            // Exactly four digits, leading zeros allowed, so "0123" is read as id 123.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^\d{4}$");
            if (!regex.IsMatch(tb_fsvID.Text))
            {
                MessageBox.Show("Please enter a 4-digit number.", "Warning", MessageBoxButtons.OK);
                return;
            }
            int readAddr;
            if (Int32.TryParse(tb_fsvID.Text, out readAddr))
            {                
                // A new FsvInfo holding only the id, so DeviceEntityUpdated will accept replies
                // for this id alone.
                fsvInfo = new FsvInfo(readAddr);
                // The id goes big-endian into the first two bytes and the other eleven stay zero,
                // e.g. 2011 = 0x07DB gives data[0] = 0x07 and data[1] = 0xDB.
                byte[] data = new byte[13];
                data[0] = (byte)((readAddr >> 8) & 0xFF);
                data[1] = (byte)((readAddr) & 0xFF);
                NPacket packet = NPacket.Create(ehsUnit.Address, NPacketType.Request, NDataType.NValue, (ushort)EnumIdTable.STR_IN_FSV_TABLE_INFORMATION, data);
                //Command send                
                CrpResult result = ServiceManager.CommunicationService.NSend(packet);
                // Only the sending is checked here; the setting's values arrive later through
                // DeviceEntityUpdated.
                if (result.State != CrpState.SUCCESS)
                {
                    MessageBox.Show("Command Failed");
                }
            }
        }

        private void btn_Write_Click(object sender, EventArgs e)
        {
            double changeValue;
            if (double.TryParse(this.tb_ChangeValue.Text, out changeValue))
            {
                // Both limits are inclusive, so Min and Max themselves pass.
                if (changeValue < fsvInfo.Min || changeValue > fsvInfo.Max)
                {

                    MessageBox.Show("Please enter a value between " + fsvInfo.Min + " ~ " + fsvInfo.Max);
                    this.tb_ChangeValue.Text = "";
                    return;
                }
                // The value is counted in steps, rounded to six places, so that exact multiples of
                // a step such as 0.1 pass despite the floating-point error.
                if (Math.Round(changeValue / fsvInfo.Step, 6) % 1 != 0)
                {
                    // For a Step of 0.5, 2.3 gives 4.6 steps and ends here, while 2.5 gives 5 and
                    // passes.
                    MessageBox.Show("Please enter the value in step of " + fsvInfo.Step);
                    this.tb_ChangeValue.Text = "";
                    return;
                }
                // Stored before MakeWriteData so that the packet carries the new value.
                fsvInfo.ChangeValue = changeValue;
                // Same id as Read, but sent with the Update data type instead of NValue.
                NPacket packet = NPacket.Create(ehsUnit.Address, NPacketType.Request, NDataType.Update, (ushort)EnumIdTable.STR_IN_FSV_TABLE_INFORMATION, fsvInfo.MakeWriteData());

                CrpResult result = ServiceManager.CommunicationService.NSend(packet);
                if (result.State != CrpState.SUCCESS)
                {
                    MessageBox.Show("Command Failed");
                }
                else
                {
                    // The box is cleared only on success, so a failed value stays for another try.
                    this.tb_ChangeValue.Text = "";
                }
            }
            else
            {
                MessageBox.Show("Please enter a valid value");
                this.tb_ChangeValue.Text = "";
            }

        }

        private void DeviceEntityUpdated(object sender, DataEntityEventArgs e)
        {
            // Updates from every subscribed unit come here; the sender is not checked, so only the
            // entity ID and the setting id decide whether a reply is taken.
            if (e.DataEntity.ID == "STR_IN_FSV_TABLE_INFORMATION")
            {
                if (e.DataEntity.FsvInfo.Id == fsvInfo.Id)
                {
                    // From here on Write uses the Min, Max and Step reported by the device.
                    fsvInfo = e.DataEntity.FsvInfo;
                    if (fsvInfo.Used)
                    {
                        // Write is enabled only while the device reports the setting as used.
                        this.btn_Write.Enabled = true;
                        lbl_Used.Text = "Used";
                        lbl_CurrentValue.Text = fsvInfo.GetCurrentValueString();
                        lbl_Type.Text = fsvInfo.Type + "";
                        lbl_Step.Text = Convert.ToString(fsvInfo.Step);
                        lbl_MinMax.Text = GetMinMaxRangeString(fsvInfo);
                    }
                    else
                    {
                        // An unused setting blanks its details and disables Write.
                        this.btn_Write.Enabled = false;
                        lbl_Used.Text = "Not Used";
                        lbl_CurrentValue.Text = "";
                        lbl_MinMax.Text = "";
                        lbl_Type.Text = "";
                        lbl_Step.Text = "";

                    }
                }
            }
        }

        private void DeviceUnitService_DeviceAdded(object sender, DeviceAddedEventArgs e)
        {
            // Only EHS units on the channel of the selected control unit are added; before a control
            // unit is found, every EHS unit is, as in the constructor.
            ControlUnit controlUnit = ServiceManager.ControlLayerService.SelectedControlUnit;
            if (e.Device.Address.Class != NAddress.AddressClass.EHS || (controlUnit != null && e.Device.Address.Channel != controlUnit.Address.Channel))
                return;

            // A unit already in the dictionary is skipped, so it is neither subscribed nor listed
            // twice.
            if (!_foundIndoorUnits.ContainsKey(e.Device.Address.Key))
            {
                _foundIndoorUnits.Add(e.Device.Address.Key, e.Device);
                e.Device.EntityUpdated += new EventHandler<DataEntityEventArgs>(DeviceEntityUpdated);
                // Appended without changing the current selection.
                cmbbx_EHSDeviceUnits.Items.Add(GetComboBoxItem(e.Device));
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The services outlive this form, so its handlers are taken off them; else a closed
            // form would still take the replies meant for the next one.
            ServiceManager.DeviceUnitService.DeviceAdded -= new EventHandler<DeviceAddedEventArgs>(DeviceUnitService_DeviceAdded);
            // Covers units from the constructor and those added later alike.
            foreach (DeviceUnit du in _foundIndoorUnits.Values)
                du.EntityUpdated -= new EventHandler<DataEntityEventArgs>(DeviceEntityUpdated);
            base.OnFormClosed(e);
        }

        private ComboboxItem GetComboBoxItem(DeviceUnit device)
        {
            ComboboxItem item = new ComboboxItem();
            string deviceInfo = device.Address.ToString();
            // Takes the two hex characters after the last dot and the two after the first, then
            // keeps the first three characters of the text, e.g. "20.00.0A" becomes "20.00.10".
            string addressHex = deviceInfo.Substring(deviceInfo.LastIndexOf(".") + 1, 2);
            string channelHex = deviceInfo.Substring(deviceInfo.IndexOf(".") + 1, 2);
            deviceInfo = deviceInfo.Substring(0, 3) + ConvertToDecimal(channelHex) + "." + ConvertToDecimal(addressHex);
            item.Text = deviceInfo;
            item.Value = device;
            return item;
        }

        private String GetMinMaxRangeString(FsvInfo fsvInfo)
        {
            string str = "";
            // Enum limits are shown by their value names through GetValueString, not as numbers.
            if (fsvInfo.Type == FSVDataType.Enum)
            {
                str = fsvInfo.GetValueString(fsvInfo.Min) + " ~ " + fsvInfo.GetValueString(fsvInfo.Max);
            }
            else if (fsvInfo.Type == FSVDataType.Temperature)
            {
                // The unit suffix follows the current configuration, so the range is shown in the
                // unit the user has chosen.
                var tmpUnit = ServiceManager.ConfigService.CurrentMetric.Temperature;
                var sunit = Metric.ToString(tmpUnit);
                str = fsvInfo.Min + sunit + " ~ " + fsvInfo.Max + sunit;

            }
            else if (fsvInfo.Type == FSVDataType.Power)
            {
                var tmpUnit = ServiceManager.ConfigService.CurrentMetric.Power;
                var sunit = Metric.ToString(tmpUnit);
                str = fsvInfo.Min + sunit + " ~ " + fsvInfo.Max + sunit;
            }
            else
            {
                // Any other type shows the bare numbers.
                str = fsvInfo.Min + " ~ " + fsvInfo.Max;
            }
            return str;
        }
    }
}
