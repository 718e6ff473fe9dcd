/*
 * Opens several of the library's dialogs one after another on a single STA thread and writes what
 * each reports to the console, then prints one humidity figure. Each window sits in a using block,
 * so it is disposed once ShowDialog returns, and the next opens only after that. The handlers that
 * print read the dialog's properties before calling Close.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SSim;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;
using TalbeNia.View;

namespace LibraryExample
{
    /// <summary>
    /// Opens the library's small dialogs one after another, as a caller would, and prints what
    /// each hands back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms expects the thread that shows its forms to be a single-threaded apartment,
        /// and some controls and common dialogs fail without it.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            DataEntity relay = new DataEntity();
            relay.NumericValue = 0x0203;
            relay.NSenderAddress = new NAddress(NAddress.AddressClass.EHS, 1, 0);
            using (UserMCCAddress mcc = new UserMCCAddress(relay))
            {
                // The handler reads GroupAddress and ModuleAddress before calling Close, so the
                // values come from the dialog while it is still open.
                mcc.OKClicked += (sender, e) =>
                {
                    Console.WriteLine("UserMCCAddress: group " + mcc.GroupAddress + ", module " + mcc.ModuleAddress);
                    mcc.Close();
                };
                mcc.ShowDialog();
            }

            using (MCUPortInputDialog port = new MCUPortInputDialog(2, 11))
            {
                // Only an OK result prints; any other result, such as closing the window from its
                // title bar, prints nothing.
                if (port.ShowDialog() == DialogResult.OK)
                    Console.WriteLine("MCUPortInputDialog: " + port.SetAddress);
            }

            using (UserClearForm clear = new UserClearForm())
            {
                clear.OKClicked += (sender, e) =>
                {
                    Console.WriteLine("UserClearForm: clear clicked");
                    clear.Close();
                };
                clear.ShowDialog();
            }

            using (UserCommandUpdate update = new UserCommandUpdate())
            {
                update.OKClicked += (sender, e) =>
                {
                    Console.WriteLine("UserCommandUpdate: update clicked");
                    update.Close();
                };
                update.ShowDialog();
            }

            using (Form window = new Form())
            {
                MultiSelectListView list = new MultiSelectListView();
                list.View = View.List;
                list.Dock = DockStyle.Fill;
                list.Items.AddRange(new[] { new ListViewItem("20.00.01"), new ListViewItem("21.00.01"), new ListViewItem("21.00.02") });
                window.Text = "MultiSelectListView";
                window.Controls.Add(list);
                // FormClosed runs before the using block disposes the window, so the list and its
                // selection can still be read here; with nothing selected, the line ends right
                // after the colon.
                window.FormClosed += (sender, e) => Console.WriteLine("MultiSelectListView: " + string.Join(", ", list.SelectedItems.Cast<ListViewItem>().Select(item => item.Text)));
                window.ShowDialog();
            }

            // "F1" rounds RH to one decimal place, so 62.47 prints as "62.5".
            Console.WriteLine("CAir(27, 19): relative humidity " + new CAir(27, 19).RH.ToString("F1") + " %");
        }
    }
}
