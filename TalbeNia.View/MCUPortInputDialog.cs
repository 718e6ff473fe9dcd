using System;
using System.Windows.Forms;

namespace TalbeNia.View {
	public partial class MCUPortInputDialog : Form {
		public string SetAddress;

		public MCUPortInputDialog(int mcuID, int mcuPort) {
			InitializeComponent();
			Initialize();

			// mcuID is used directly as the index of the list "0" to "15".
			this.cb_McuID.SelectedIndex = mcuID;
			// Ports below 10 are raised to 10, so ports 10 to 15 map to "A" to "F".
			if (mcuPort < 10)
				mcuPort = 10;
			this.cb_McuPort.SelectedIndex = mcuPort - 10;
		}
		private void Initialize() {
		}
		private void _uiOKButton_Click(object sender, EventArgs e) {
			// The dialog stays open while either box is empty. When both have text, SetAddress
			// becomes "id/port" and the result is OK.
			if (this.cb_McuID.Text.Equals(string.Empty) || this.cb_McuPort.Text.Equals(string.Empty)) {

			} else {
				this.SetAddress = this.cb_McuID.Text + "/" + this.cb_McuPort.Text;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
	}
}
