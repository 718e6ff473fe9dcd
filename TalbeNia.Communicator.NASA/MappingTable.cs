/*
 * Builds named lookup maps from an XPath selection of mapping-table elements. Each child element
 * of a table is a map named by its Name attribute, and each of that map's child elements gives one
 * Key and Value pair. GetValue then reads from these maps, which are filled only by the
 * constructor.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace TalbeNia.Communicator.NASA
{
    /// <summary>
    /// The rule's MappingTable section: named maps of Item Key to Value texts.
    /// </summary>
    public class MappingTable
    {
        private Dictionary<string, Dictionary<string, string>> _maps = new Dictionary<string, Dictionary<string, string>>();

        public MappingTable(XPathNodeIterator mappingTables)
        {
            foreach (XPathNavigator table in mappingTables)
            {
                foreach (XPathNavigator map in table.SelectChildren(XPathNodeType.Element))
                {
                    Dictionary<string, string> items = new Dictionary<string, string>();
                    // A Key repeated within one map keeps its last Value, because the indexer
                    // overwrites. A missing attribute reads as the empty string from GetAttribute.
                    foreach (XPathNavigator item in map.SelectChildren(XPathNodeType.Element))
                        items[item.GetAttribute("Key", "")] = item.GetAttribute("Value", "");
                    // Maps with the same Name replace one another, even across tables, and the
                    // later one wins.
                    _maps[map.GetAttribute("Name", "")] = items;
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown map or key.
        /// </summary>
        public string GetValue(string mapName, string key)
        {
            Dictionary<string, string> items;
            string value;
            // Both lookups must succeed to return a value. A null mapName or key makes TryGetValue
            // throw rather than return null.
            if (_maps.TryGetValue(mapName, out items) && items.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
