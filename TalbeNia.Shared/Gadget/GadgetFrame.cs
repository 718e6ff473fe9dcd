using System.Collections.Generic;
using System.Xml.XPath;

namespace TalbeNia.Shared.Gadget
{
    /// <summary>
    /// One Frame element of a display rule: its gadgets, and the conditions that make it visible.
    /// A frame without conditions is visible at once.
    /// </summary>
    public class GadgetFrame
    {
        private List<GadgetBase> _childGadgets = new List<GadgetBase>();
        private List<FrameCondition> _conditions = new List<FrameCondition>();

        public string ID { get; private set; }
        public bool Visible { get; private set; }

        public List<GadgetBase> ChildGadgets
        {
            get { return _childGadgets; }
        }

        /// <summary>
        /// The parser's CurrentNavigator must stand on the Frame element.
        /// </summary>
        public GadgetFrame(DisplayRuleParser parser)
        {
            XPathNavigator frame = parser.CurrentNavigator.Clone();
            ID = frame.GetAttribute("ID", "");
            foreach (XPathNavigator condition in parser.Select("./ns:Condition"))
            {
                _conditions.Add(new FrameCondition(condition));
            }
            Visible = _conditions.Count == 0;

            foreach (XPathNavigator table in parser.Select("./ns:PairTable"))
            {
                parser.CurrentNavigator = table.Clone();
                _childGadgets.Add(new PairTableGadget(parser, parser.CurrentMetric));
            }
            parser.CurrentNavigator = frame;
        }

        /// <summary>
        /// Hands a received value to the conditions on its ProtocolID; one that holds and creates
        /// the frame makes it visible.
        /// </summary>
        public void UpdateCondition(DataEntity data)
        {
            foreach (FrameCondition condition in _conditions)
            {
                if (condition.ProtocolID == data.ID && condition.Operation == FrameOperation.Visible && condition.Evaluate(data))
                    Visible = true;
            }
        }
    }
}
