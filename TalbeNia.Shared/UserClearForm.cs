/*
 * A dialog with a single Clear button that raises OKClicked when it is pressed.
 */
using System.Windows.Forms;

namespace TalbeNia.Shared
{
    public partial class UserClearForm : Form
    {
        public UserClearForm()
        {
            InitializeComponent();
        }
    }
}
