using System.Collections.Generic;
using System.Globalization;
using System.Xml.XPath;
using TalbeNia.Shared;

namespace TalbeNia.Communicator.NASA
{
    /// <summary>
    /// The rule's variables: declared in its VariableList, set by a message's VariableAssign
    /// elements, and kept per sender address.
    /// </summary>
    public static class Variables
    {
        private static readonly object _lock = new object();
        private static HashSet<string> _names = new HashSet<string>();
        private static Dictionary<string, VariableContent> _contents = new Dictionary<string, VariableContent>();

        /// <summary>
        /// Declares the variables of the list and forgets every stored value.
        /// </summary>
        public static void ParseRule(XPathNodeIterator variableList)
        {
            lock (_lock)
            {
                _names.Clear();
                _contents.Clear();
                foreach (XPathNavigator list in variableList)
                {
                    foreach (XPathNavigator declaration in list.SelectChildren(XPathNodeType.Element))
                        _names.Add(declaration.GetAttribute("Name", ""));
                }
            }
        }

        /// <summary>
        /// Stores the entity's value, as invariant text, under each declared variable that a
        /// VariableAssign element names. A value that is not a number is stored as its text.
        /// </summary>
        public static void UpdateValue(DataEntity entity, XPathNodeIterator variableAssigns)
        {
            string data = double.IsNaN(entity.NumericValue) ? entity.TextValue : entity.NumericValue.ToString(CultureInfo.InvariantCulture);
            lock (_lock)
            {
                foreach (XPathNavigator assign in variableAssigns)
                {
                    string name = assign.GetAttribute("Name", "");
                    if (_names.Contains(name))
                        _contents[name + "@" + entity.NSenderAddress.ToString()] = new VariableContent(data);
                }
            }
        }

        /// <summary>
        /// Returns null when the variable has no value from that address.
        /// </summary>
        public static VariableContent GetContent(string name, string address)
        {
            VariableContent content;
            lock (_lock)
            {
                _contents.TryGetValue(name + "@" + address, out content);
            }
            return content;
        }
    }

    public class VariableContent
    {
        public string Data { get; private set; }

        public VariableContent(string data)
        {
            Data = data;
        }
    }
}
