using System;
using System.Linq;
using System.Xml.XPath;
using System.Globalization;

using TalbeNia.Shared.Localize;
namespace TalbeNia.Shared.Gadget
{
     /// <summary>
     /// This class evaluates a condition element in the FrameGadget XML element.
     /// The condition element must be in the following format:
     ///     <Condition Name="Development-Data" ProtocolID="STR_jr_test">
	 ///    <Operation>Create</Operation>
	 ///    <Equal>0</Equal> (or <Range from="0" to="1" />
	 ///    </Condition>
     /// </summary>
    public class FrameCondition
    {
        private string _protocolID;
        private FrameOperation _operation = FrameOperation.NoOperation;
        private Range _range;
        private Value _value;


        public FrameOperation Operation
        {
            get { return _operation; }
        }

        public string ProtocolID
        {
            get { return _protocolID; }
        }

        /// <summary>
        /// A later Equal or Range element overrides an earlier one. If neither is present, From and
        /// To both stay 0.
        /// </summary>
        public FrameCondition(XPathNavigator condition)
        {
            _protocolID = condition.GetAttribute("ProtocolID", "");
            // scan over all child nodes of the condition element
            // and retrieve the data for evaluation
            XPathNodeIterator childElementIterator = condition.SelectChildren(XPathNodeType.Element);
            _range = new Range();
            _range._Equal = Double.NaN;
            _value = new Value();

            foreach (XPathNavigator childElement in childElementIterator)
            {
                switch (childElement.Name)
                {
                    case "Operation":
                        if (childElement.Value == "Create")
                        {
                            // Any text other than "Create" leaves the operation as NoOperation.
                            _operation = FrameOperation.Visible;
                        }
                        break;
                    case "Equal":
                        // Equal sets both bounds to the same value, so the range test becomes an
                        // exact match.
                        _range._From = childElement.ValueAsDouble;
                        _range._To = childElement.ValueAsDouble;
                        break;
                    case "Range":
                        // Invariant culture means '.' is always the decimal separator. A missing
                        // from or to attribute makes Double.Parse throw.
                        _range._From = Double.Parse(childElement.GetAttribute("from", ""), CultureInfo.InvariantCulture);
                        _range._To = Double.Parse(childElement.GetAttribute("to", ""), CultureInfo.InvariantCulture);
                        if (childElement.GetAttribute("equal", "") != string.Empty)
                            _range._Equal = Double.Parse(childElement.GetAttribute("equal", ""), CultureInfo.InvariantCulture);
                        break;
                    case "Value":
                        _value._TextValue = childElement.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        internal bool Evaluate(DataEntity data)
        {
            // value condition
            if (_protocolID.Equals("STR_ad_dbcode_micom_main"))      // for the dash board code condition 
            {
                if (data.TextValue != "N/A")
                {
                    // The dashboard code compares only its first 11 characters with the Value
                    // text; a shorter TextValue never matches. On a mismatch, evaluation falls
                    // through to the numeric test.
                    if (data.TextValue.Length >= 11 && data.TextValue.Substring(0, 11) == _value._TextValue)
                        return true;
                }                
            }
            
            // NaN is what DataEntity holds when there is no value, so such data never passes.
            if (_protocolID != data.ID || Double.IsNaN(data.NumericValue))
            {
                return false; // error (unable to evaluate)
            }

            // && binds tighter than ||. The test passes inside [From, To] inclusive, or on an
            // exact match with _Equal. _Equal stays NaN when no equal attribute is given, so it
            // then matches nothing.
            if (data.NumericValue >= _range._From
                && data.NumericValue <= _range._To
               || _range._Equal == data.NumericValue)
            {
                // the _Equal is for more accurate implementation of Pass/OverLimit.
                return true;
            }

            return false;
        }

        private struct Range
        {
            public double _From, _To, _Equal;
        }

        private struct Value
        {
            public string _TextValue;
        }
    }
}
