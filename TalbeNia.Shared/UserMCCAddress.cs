/*
 * Opens the group and module address dialog preset from a stored value. The high byte of the
 * value's integer part selects the group and the low byte selects the module, and the title shows
 * the sender's channel.
 */
using System.Windows.Forms;

namespace TalbeNia.Shared
{
    public partial class UserMCCAddress : Form
    {
        public UserMCCAddress(DataEntity dataEntity)
        {
            InitializeComponent();

            int groupAddress = 0;
            int moduleAddress = 0;

            // For example, 0x0203 gives group 2 and module 3.
            groupAddress = (((int)dataEntity.NumericValue) & 0xFF00) >> 8;
            moduleAddress = ((int)dataEntity.NumericValue) & 0xFF;

            this.Text += " - Unit : "+ dataEntity.NSenderAddress.Channel.ToString();
            label1.Text = "Group " + LocalText.GetInstance().GetDomainText("Idiom_Address");
            label2.Text = "Module " + LocalText.GetInstance().GetDomainText("Idiom_Address");

            // The group list holds 0 to 4 and the module list holds 0 to 8, so a larger byte makes
            // SelectedIndex throw ArgumentOutOfRangeException.
            cb_GroupAddress.SelectedIndex = groupAddress;
            cb_ModuleAddress.SelectedIndex = moduleAddress;
        }
    }
}
