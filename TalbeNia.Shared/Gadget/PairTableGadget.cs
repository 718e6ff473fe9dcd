/*
 * Builds the one-row table of a pair-table gadget from display-rule XML. Column 0 is a localized
 * address column. One more column is added for each PairRow under each Column element, and each
 * records its name, protocol ID, optional value settings, widths and grid position. After parsing,
 * a single row is added. Its first cell holds the address text and each other cell is handed to
 * AllocateGadgetEntityForFoundDevice. ResetDataField refills that same row 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml.XPath;
using System.Windows.Forms;

using System.Data;
using TalbeNia.Shared.Localize;

namespace TalbeNia.Shared.Gadget
{
    public class PairTableGadget : TableGadgetBase
    {
        public PairTableGadget(DisplayRuleParser parser, Metric thisMetric)
            : base(parser, thisMetric)
        {
            // Parsing runs before the UI-changed event is raised, so the columns and the row
            // already exist when the event fires.
            ParseTableStructure();
            OnControlUIChangedEvent();
        }

        protected override void ParseTableStructure()
        {
            this._columnInfos.Add(new ColumnInfo(LocalText.GetInstance().GetAppText("Idiom_Address")));

            XPathNodeIterator parentIterator = _parser.Select("./ns:Column");

            int headerX = 0;
            foreach (XPathNavigator parent in parentIterator)
            {
                // Pointing the parser at this Column makes the relative "./ns:PairRow" selection
                // search only inside it. Each PairRow then becomes the current node for its own
                // Name and Value lookups.
                _parser.CurrentNavigator = parent;

                // ChildElemnetIterator must be processed along with the Parent element.
                int nameWidth = 0;
                if (parent.GetAttribute("NameWidth", "") != string.Empty)
                {
                    // A missing width attribute leaves the width at 0. A value that is not a
                    // number, or is outside the Int16 range, makes Convert throw.
                    nameWidth = Convert.ToInt16(parent.GetAttribute("NameWidth", ""));
                }

                int valueWidth = 0;
                if (parent.GetAttribute("ValueWidth", "") != string.Empty)
                {
                    valueWidth = Convert.ToInt16(parent.GetAttribute("ValueWidth", ""));
                }

                XPathNodeIterator childElementIterator = _parser.Select("./ns:PairRow");
                int headerY = 0;
                foreach (XPathNavigator childElement in childElementIterator)
                {
                    _parser.CurrentNavigator = childElement;
                    XPathNodeIterator tempXPathIterator = _parser.Select("./ns:Name");
                    // Each PairRow is expected to have a Name child. Only the first one is used.
                    tempXPathIterator.MoveNext();
                    string headerName = DisplayRuleParser.GetLocalizedValueFromNameElement(tempXPathIterator.Current, _parser.CurrentMetric);
                    // GetDomainText returns the key unchanged when no resource matches, so an
                    // unknown name is shown as it stands.
                    headerName = LocalText.GetInstance().GetDomainText(headerName);

                    ColumnInfo pairColumnInfo = new ColumnInfo(headerName);

                    string metricInfo = childElement.GetAttribute("DisplayValueMetric", "");
                    if (metricInfo != string.Empty)
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any letter case. When the
                        // attribute is absent, the metric is shown.
                        pairColumnInfo.IsMetricShowed = Convert.ToBoolean(metricInfo);
                    }
                    else
                    {
                        pairColumnInfo.IsMetricShowed = true;
                    }

                    pairColumnInfo.ProtocolID = childElement.GetAttribute("ProtocolID", "");

                    // MultiValue and Type are optional. When present, only the first match is
                    // used.
                    tempXPathIterator = _parser.Select("./ns:Value/ns:MultiValue");
                    if (tempXPathIterator.Count > 0)
                    {
                        tempXPathIterator.MoveNext();
                        pairColumnInfo.MultiValue = Convert.ToInt16(tempXPathIterator.Current.Value);
                    }

                    tempXPathIterator = _parser.Select("./ns:Value/ns:Type");
                    if (tempXPathIterator.Count > 0)
                    {
                        tempXPathIterator.MoveNext();
                        pairColumnInfo.Type = tempXPathIterator.Current.Value;
                    }

                    // OriginalX is the Column index and OriginalY is the row index inside that
                    // Column. For example, the third PairRow of the second Column gets X 1 and Y
                    // 2.
                    pairColumnInfo.OriginalX = headerX;
                    pairColumnInfo.OriginalY = headerY;
                    pairColumnInfo.NameWidth = nameWidth;
                    pairColumnInfo.Width = valueWidth;

                    _columnInfos.Add(pairColumnInfo);

                    ++headerY;
                }

                ++headerX;
            }

            foreach (ColumnInfo ci in _columnInfos)
            {
                // Column names come from the header names. A header that is already a column name
                // gets a generated name and keeps the header as its caption.
                DataColumn columnData = new DataColumn(_dataSourceTable.Columns.Contains(ci.Name) ? null : ci.Name, typeof(object));
                columnData.Caption = ci.Name;
                _dataSourceTable.Columns.Add(columnData);
            }

            // With one device address, the row uses it, and with none it uses -1. With more than
            // one, the assert fires in debug builds and no row is added.
            if (_validDeviceAddressRange.Count > 1)
            {
                Debug.Assert(false, "PairTableGadget should not have device address range.");
            }
            else if (_validDeviceAddressRange.Count == 1)
            {
                AddDummyDataRow(_validDeviceAddressRange[0]);
            }
            else
            {
                AddDummyDataRow(-1);
            }
        }

        public override void ResetDataField()
        {
            int validAddress = -1; // for PairTable, we display all of the Entity information, so we don't need to display detail for one

            int columnIndex = 0;
            foreach (ColumnInfo ci in _columnInfos)
            {
                if (columnIndex.Equals(0))
                {
                    // Format "{0:D2}" of -1 gives "-01". Only row 0 exists, so it is the only row
                    // refilled.
                    _dataSourceTable.Rows[0][columnIndex] = string.Format("{0:D2}", validAddress);
                }
                else
                {
                    AllocateGadgetEntityForFoundDevice(validAddress, 0, columnIndex, ci);
                }
                ++columnIndex;
            }
        }

        private void AddDummyDataRow(int address)
        {
            // One placeholder object per column makes the new row's width match the column count.
            // The cells are overwritten just below.
            List<object> valueList = new List<object>(_columnInfos.Count);
            for (int i = 0; i < _columnInfos.Count; ++i)
            {
                valueList.Add(new object());
            }

            this._dataSourceTable.Rows.Add(valueList.ToArray());

            int columnIndex = 0;
            foreach (ColumnInfo ci in _columnInfos)
            {
                if (columnIndex.Equals(0))
                {
                    // The address cell always shows "-01". The address argument only reaches the
                    // entity allocation for the other columns.
                    _dataSourceTable.Rows[0][columnIndex] = string.Format("{0:D2}", -1);
                }
                else
                {
                    AllocateGadgetEntityForFoundDevice(address, 0, columnIndex, ci);
                }
                ++columnIndex;
            }

            // The gadget-changed event is raised only after every cell of the row is filled.
            OnGadgetChangedEvent();
        }
    }
}
