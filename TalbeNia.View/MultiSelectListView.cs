/*
 * A ListView in which, once multi-select is on and some item is selected, a left click toggles the
 * clicked item's selection instead of replacing it.
 */
using System.Windows.Forms;

namespace TalbeNia.View
{
    public class MultiSelectListView : ListView
    {
        public const int WM_LBUTTONDOWN = 0x0201;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_LBUTTONDOWN:
                    if (MultiSelect && SelectedItems.Count > 0)
                    {
                        // LParam packs the client click point, x in the low 16 bits and y in the
                        // high 16.
                        int x = m.LParam.ToInt32() & 0xFFFF;
                        int y = (m.LParam.ToInt32() >> 16) & 0xFFFF;


                        ListViewHitTestInfo info = HitTest(x, y);
                        if (info != null && info.Item != null)
                        {
                            info.Item.Selected = !info.Item.Selected;
                        }
                        // Returning skips base.WndProc, so no default click handling runs; a click
                        // on empty space changes nothing.
                        return;
                    }
                    break;
                default:
                    break;
            }
            base.WndProc(ref m);
        }
    }
}
