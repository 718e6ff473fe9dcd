using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace TalbeNia.Shared.Gadget
{
    /// <summary>
    /// Reads a display rule file (root DisplayRule in the namespace below). Relative selects run
    /// from CurrentNavigator with the prefix ns.
    /// </summary>
    public class DisplayRuleParser
    {
        public const string RuleNamespace = "urn:DisplayRuleSchema";

        private XmlNamespaceManager _namespaceManager;
        private XPathNavigator _rootNavigator;

        public XPathNavigator CurrentNavigator { get; set; }
        public Metric CurrentMetric { get; private set; }

        public DisplayRuleParser(string fileName, Metric metric)
        {
            _rootNavigator = new XPathDocument(fileName).CreateNavigator();
            _namespaceManager = new XmlNamespaceManager(_rootNavigator.NameTable);
            _namespaceManager.AddNamespace("ns", RuleNamespace);
            _rootNavigator = _rootNavigator.SelectSingleNode("/ns:DisplayRule", _namespaceManager);
            CurrentNavigator = _rootNavigator;
            CurrentMetric = metric;
        }

        public XPathNodeIterator Select(string xpath)
        {
            return CurrentNavigator.Select(xpath, _namespaceManager);
        }

        /// <summary>
        /// A Name element holds the text key that LocalText looks up.
        /// </summary>
        public static string GetLocalizedValueFromNameElement(XPathNavigator nameElement, Metric metric)
        {
            return nameElement.Value.Trim();
        }

        /// <summary>
        /// The UserCommand element of the rule that writes the ProtocolID, or null when there is
        /// none.
        /// </summary>
        public UserCommandInfo GetUserCommandInfo(string protocolID)
        {
            XPathNavigator command = _rootNavigator.SelectSingleNode("ns:UserCommand[@ProtocolID='" + protocolID + "']", _namespaceManager);
            if (command == null)
                return null;

            UserCommandInfo info = new UserCommandInfo();
            info.TargetID = int.Parse(command.GetAttribute("TargetID", ""), CultureInfo.InvariantCulture);
            return info;
        }
    }
}
