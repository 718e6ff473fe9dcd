/*
 * Drives the program's dialogs and its multi-select list view on their own, with no connection.
 * Each test builds a form directly and shows it where a click needs a live handle. It then presses
 * buttons through PerformClick and reads back the properties or events the form exposes. Controls
 * are located by name through ProgramTests.Find, so a renamed control makes a test throw rather
 * than fail an assertion. A list-view subclass feeds a raw left-button message into the control's
 * own WndProc, so selection can be checked without a real mouse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;
using TalbeNia.View;
using Xunit;

namespace TalbeNia.Tests
{
    public class DialogTests
    {
        private class ClickableListView : MultiSelectListView
        {
            public void LeftButtonDown(Point point)
            {
                // lParam packs the client coordinates the way Win32 expects, with Y in the high 16
                // bits and X in the low 16 bits; the point (12, 5) becomes 0x0005000C.
                Message message = Message.Create(Handle, WM_LBUTTONDOWN, IntPtr.Zero, (IntPtr)((point.Y << 16) | point.X));
                // Calling WndProc directly runs the list view's own click handling synchronously,
                // so the next line can assert the selection without pumping messages.
                WndProc(ref message);
            }
        }

        [Fact]
        public void UserMCCAddressPreselectsGroupAndModule()
        {
            // The test expects the relay's numeric value 0x0203 to split into group 2 and module
            // 3, and the sender's unit number 1 to appear at the end of the title.
            DataEntity relay = new DataEntity { NumericValue = 0x0203, NSenderAddress = new NAddress(NAddress.AddressClass.EHS, 1, 0) };
            using (UserMCCAddress dialog = new UserMCCAddress(relay))
            {
                Assert.Equal(2, dialog.GroupAddress);
                Assert.Equal(3, dialog.ModuleAddress);
                Assert.EndsWith(" - Unit : 1", dialog.Text);
            }
        }

        private static string McuAddress(int mcuID, int mcuPort)
        {
            using (MCUPortInputDialog dialog = new MCUPortInputDialog(mcuID, mcuPort))
            {
                // Show creates the handle, which PerformClick needs to raise Click; after OK the
                // helper hands back whatever the dialog put in SetAddress.
                dialog.Show();
                ProgramTests.Find<Button>(dialog, "_uiOKButton").PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                return dialog.SetAddress;
            }
        }

        [Fact]
        public void MCUPortInputDialogHandsBackIdAndPort()
        {
            // The two calls differ only in port: port 11 is expected to give B and port 5 to give
            // A for the same ID.
            Assert.Equal("2/B", McuAddress(2, 11));
            Assert.Equal("2/A", McuAddress(2, 5));
        }

        [Fact]
        public void ClearAndUpdateFormsRaiseOKClicked()
        {
            // The two handlers add different weights, so a total of 11 is expected when each form
            // raises OKClicked once.
            int clicks = 0;
            using (UserClearForm clear = new UserClearForm())
            using (UserCommandUpdate update = new UserCommandUpdate())
            {
                clear.OKClicked += (sender, e) => clicks++;
                update.OKClicked += (sender, e) => clicks += 10;
                clear.Show();
                update.Show();
                ProgramTests.Find<Button>(clear, "btn_clear").PerformClick();
                ProgramTests.Find<Button>(update, "btn_update").PerformClick();
            }
            Assert.Equal(11, clicks);
        }

        [Fact]
        public void MultiSelectListViewTogglesOneItemPerClick()
        {
            using (Form window = new Form())
            {
                ClickableListView list = new ClickableListView { View = System.Windows.Forms.View.List, Dock = DockStyle.Fill };
                list.Items.AddRange(new[] { new ListViewItem("20.00.01"), new ListViewItem("21.00.01"), new ListViewItem("21.00.02") });
                window.Controls.Add(list);
                window.Show();
                // Item 0 is selected in code before any click, so the first simulated click shows
                // whether a click adds to the selection rather than replacing it.
                list.Items[0].Selected = true;

                list.LeftButtonDown(Center(list.GetItemRect(2)));
                Assert.Equal(new[] { true, false, true }, new[] { list.Items[0].Selected, list.Items[1].Selected, list.Items[2].Selected });
                // Clicking an item that is already selected is expected to deselect only that item
                // and leave item 2 selected.
                list.LeftButtonDown(Center(list.GetItemRect(0)));
                Assert.Equal(new[] { false, false, true }, new[] { list.Items[0].Selected, list.Items[1].Selected, list.Items[2].Selected });
            }
        }

        private static Point Center(Rectangle rectangle)
        {
            // Integer division: a rectangle at (0, 16) sized 75 by 15 gives the point (37, 23).
            return new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);
        }
    }
}
