/*
 * Turns raw packets from a tokenizer into DataEntity values, driven by an XML rule file that maps
 * each 16-bit message number to a rule element. Setting PacketTokenizer subscribes to the
 * tokenizer's PacketReceived event and loads the rule file, which fills the message table, the
 * static namespace manager, the Variables store and the optional mapping table. Each received
 * packet not sent by this tool is decoded and announced through NasaPacketReceived. Every message
 * that has a rule then goes through ParsePacket, which walks the rule's children in order over one
 * entity and hands Enum, Variable, Structure, Condition and Range work to the Process methods.
 * Values leave through EntityReceived, some raised directly inside the Process methods and the
 * rest collected and raised at the end of ParsePacket. State carried from one message to the next
 * includes the Variables store, updated after each message, and the last outdoor micom DB code,
 * which changes how a later EEPROM code is printed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;
using System.Text;

namespace TalbeNia.Communicator.NASA
{
    /// <summary>
    /// 1. Parse the NasaRule.(xml format)
    /// 2. Parse nasa packet and save as a DataEntity, using NasaRule.
    /// </summary>
    public class NPacketParser
    {
        #region Member Variables
        /// <summary>
        /// Kept so the setter can unsubscribe from the old tokenizer. Change it only through
        /// PacketTokenizer, because assigning the field directly would skip both the event wiring
        /// and the rule reload.
        /// </summary>
        private NPacketTokenizer _packetTokenizer;

        /// <summary>
        /// This is raised for each decoded value. Some values are raised from inside the Process
        /// methods before ParsePacket raises its collected list.
        /// </summary>
        public event EventHandler<DataEntityEventArgs> EntityReceived = delegate { };
        /// <summary>
        /// This is raised once per received packet not sent by this tool, before its messages are
        /// decoded.
        /// </summary>
        public event EventHandler<NPacketReceivedEventArgs> NasaPacketReceived;

        /// <summary>
        /// This is shared by all instances and is null until a rule file has been loaded. The
        /// static helpers below depend on it.
        /// </summary>
        private static XmlNamespaceManager _namespaceManager;
        /// <summary>
        /// It's a collection that you can look up an MessageInfo(PTC) by MessageNumber(NPacketParser.ParsePacket)
        /// </summary>
        private Dictionary<ushort, XPathNavigator> _protocolByMessage;

        /// <summary>
        /// This is null when the rule file has no MappingTable section.
        /// </summary>
        private MappingTable _mappingTable;
        /// <summary>
        /// This holds the last micom DB code reported by any outdoor unit, as one value for all of
        /// them.
        /// </summary>
        private string OutdoorMicomDBCode;
        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Lets outside code run XPath with the ns prefix on navigators returned by GetMessageInfo.
        /// Every instance shares this one manager, and it stays null until the first rule file has
        /// loaded.
        /// </summary>
        public static XmlNamespaceManager NamespaceManager
        {
            get { return NPacketParser._namespaceManager; }
        }
        /// <summary>
        /// Xml 파일을 파싱하며, 적합하지 않을 경우 Exception를 throw함.
        /// </summary>
        public NPacketTokenizer PacketTokenizer
        {
            get { return _packetTokenizer; }
            set
            {
                // This detaches from the previous tokenizer so its packets stop reaching this
                // parser.
                if (_packetTokenizer != null)
                    _packetTokenizer.PacketReceived -= new EventHandler<BytesReceiveEventArgs>(Event_PacketTokenizer_PacketReceived);

                // The new value is stored between detaching and attaching, so assigning the same
                // tokenizer again leaves it subscribed exactly once rather than twice.
                _packetTokenizer = value;
                if (_packetTokenizer != null)
                    _packetTokenizer.PacketReceived += new EventHandler<BytesReceiveEventArgs>(Event_PacketTokenizer_PacketReceived);

                // Setting the tokenizer, even to null, reloads the rule file from disk.
                LoadProtocolRule();
            }
        }

        #endregion Properties

        #region NASA Packet Parser

        /// <summary>
        /// This rebuilds the message table and the shared namespace manager from NASA.ptc,
        /// validated against AirKitRuleSchema.xsd. A schema error throws through
        /// Event_ValidationError, which stops the load.
        /// </summary>
        private void LoadProtocolRule()
        {
            // The schema is registered under the target namespace used by the rule file's
            // elements. A missing or malformed xsd file throws from Add before the rule file is
            // touched.
            XmlSchemaSet protocolSchemaSet = new XmlSchemaSet();
            protocolSchemaSet.Add("urn:AirKitRuleSchema", Application.StartupPath + "\\Projects\\RuleScript\\AirKitRuleSchema.xsd");

            XmlReaderSettings protocolSchemaSettings = new XmlReaderSettings();
            // A DOCTYPE in the rule file is accepted instead of rejected while the file is read.
            protocolSchemaSettings.ProhibitDtd = false;
            // With no resolver, external resources referenced by the rule file are not fetched.
            protocolSchemaSettings.XmlResolver = null;
            // Validation happens while the XPathDocument consumes the reader, so schema errors
            // come out of its constructor through Event_ValidationError, not out of
            // XmlReader.Create.
            protocolSchemaSettings.ValidationType = ValidationType.Schema;
            protocolSchemaSettings.Schemas = protocolSchemaSet;
            protocolSchemaSettings.ValidationEventHandler += new ValidationEventHandler(Event_ValidationError);
            // The whole rule file is read into a byte array and parsed from memory. The file must
            // exist under the application's start path when the tokenizer is set, or the setter
            // throws.
            byte[] ruleBytes = GetBufferProtocolXml(Application.StartupPath + "\\Projects\\RuleScript\\NASA.ptc");
            Stream ruleStream = new MemoryStream(ruleBytes);
            XmlReader protocolXmlReader = XmlReader.Create(ruleStream, protocolSchemaSettings);

            // The XPathDocument is the only copy of the rules. The navigators kept in the message
            // table point into it and stay usable after this method returns.
            XPathDocument ruleDocument = new XPathDocument(protocolXmlReader);
            XPathNavigator navigator = ruleDocument.CreateNavigator();
            // The namespace manager is static, so every instance and the static helpers use the
            // one from the rule file loaded last.
            NPacketParser._namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            // Every XPath in this class uses the ns prefix, so it must stay bound to the schema
            // namespace.
            NPacketParser._namespaceManager.AddNamespace("ns", "urn:AirKitRuleSchema");


            // The root must be NasaProtocol in the schema namespace. Its element children are the
            // message rules plus the VariableList and MappingTable sections.
            XPathNodeIterator rootElement = navigator.Select("/ns:NasaProtocol", NPacketParser._namespaceManager);
            rootElement.MoveNext();


            // The table must be created before ParseDeviceModel, which fills it.
            _protocolByMessage = new Dictionary<ushort, XPathNavigator>();
            // If this throws, for example on an Index that is not hex or is repeated, the message
            // table is left partly filled. The rules from any earlier load are already gone, and
            // the namespace manager is already the new one.
            ParseDeviceModel(rootElement.Current);
            // The VariableList section seeds the Variables store. ParsePacket updates the store
            // after each message, and Condition operands read it back for the sender's address.
            Variables.ParseRule(navigator.Select("/ns:NasaProtocol/ns:VariableList", NPacketParser._namespaceManager));

            // The mapping table is optional; without it _mappingTable is null.
            XPathNodeIterator tmpMappingTable = navigator.Select("/ns:NasaProtocol/ns:MappingTable", NPacketParser._namespaceManager);
            if (tmpMappingTable.Count != 0)
                _mappingTable = new MappingTable(tmpMappingTable);
            else
                _mappingTable = null;
          
        }

        /// <summary>
        /// Registers every message element under its hex Index. The stored navigator is the message
        /// element itself, and ParsePacket walks its children later.
        /// </summary>
        private void ParseDeviceModel(XPathNavigator deviceModel)
        {
            // Only direct children of the root are visited, so message rules nested deeper are not
            // registered.
            XPathNodeIterator messageElementList = deviceModel.SelectChildren(XPathNodeType.Element);

            string protocolID;
            ushort messageIndex;

            foreach (XPathNavigator messageElement in messageElementList)
            {
                // Only these two sections are skipped. Every other child of the root is taken as a
                // message and must carry a hex Index attribute.
                if (messageElement.Name == "MappingTable" || messageElement.Name == "VariableList")
                {
                    continue;
                }

                protocolID = messageElement.GetAttribute("ProtocolID", "");
                // Index is hex text, so "4203" means 0x4203.
                messageIndex = ushort.Parse(messageElement.GetAttribute("Index", ""), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);

                // A duplicate Index throws from Add and stops the rule load.
                _protocolByMessage.Add(messageIndex, messageElement);
            }
        }

        /// <summary>
        /// Returns the raw bytes of the rule file. FileMode.Open throws for a missing file, and the
        /// array size comes from the stream length taken before reading.
        /// </summary>
        private byte[] GetBufferProtocolXml(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            byte[] b = new byte[fs.Length];
            fs.Read(b, 0, b.Length);
            
                fs.Close();

                return b;
        }

        /// <summary>
        /// ParsePacket calls this for every message, so each message rule needs a Unit child whose
        /// text Metric.Parse accepts. The result is the entity's starting unit, and several
        /// ID-specific branches later override it.
        /// </summary>
        public static MeasureType GetUnit(XPathNavigator thisNavigator)
        {
            // A Unit child is required, and its text is handed to Metric.Parse.
            XPathNodeIterator iterator = thisNavigator.Select("./ns:Unit", NPacketParser._namespaceManager);
            iterator.MoveNext();
            string unitString = iterator.Current.Value;
            return Metric.Parse(unitString);
        }

        /// <summary>
        /// Only the first Arithmatic child counts, and only when it is a Division; anything else
        /// gives 1. This is not the full chain that ProcessArithmaticElement applies.
        /// </summary>
        public static double GetScale(XPathNavigator thisNavigator)
        {
            XPathNavigator navigator = thisNavigator.SelectSingleNode("./ns:Arithmatic", NPacketParser._namespaceManager);
            if (navigator != null)
            {
                // The attribute is compared case-sensitively, so "DIVISION" or "Div", which
                // ProcessArithmaticElement accepts, gives 1 here. ValueAsDouble follows XML number
                // rules, so a non-numeric text throws.
                if (navigator.GetAttribute("Operation", "") == "Division")
                    return navigator.ValueAsDouble;
            }
            return 1;
        }

        /// <summary>
        /// Reports which value child a rule element carries, using the same element names
        /// ParsePacket dispatches on. The result is one of three names, not a System.Type.
        /// </summary>
        public static string GetType(XPathNavigator thisNavigator)
        {
            // Enum is checked before Variable, and an element with neither counts as Structure.
            if (thisNavigator.SelectSingleNode("./ns:Enum", NPacketParser._namespaceManager) != null)
                return "Enum";

            else if (thisNavigator.SelectSingleNode("./ns:Variable", NPacketParser._namespaceManager) != null)
                return "Variable";

            else
                return "Structure";
        }

        /// <summary>
        /// Builds a value-to-text table from a rule element's Enum items. The texts are taken as
        /// written, while GetEnumString passes exact-match texts through the localizer, so the two
        /// can differ for the same item.
        /// </summary>
        public static Dictionary<int, string> GetEnumItems(XPathNavigator thisNavigator)
        {
            XPathNodeIterator enumItems = thisNavigator.Select("./ns:Enum/ns:Item", NPacketParser._namespaceManager);

            // This returns null, not an empty dictionary, when there are no items. Item values
            // must be decimal, and a repeated value throws from Add.
            if (enumItems.Count == 0) return null;

            Dictionary<int, string> itemSet = new Dictionary<int, string>();
            int key;
            string value;
            foreach (XPathNavigator source in enumItems)
            {
                // Every Item under Enum must carry a decimal Value here. Items written with
                // ValueFrom and ValueTo are understood only by GetEnumString, and here they would
                // make the parse throw.
                key = int.Parse(source.GetAttribute("Value", ""));
                // Each item needs a String child. Without one, SelectSingleNode returns null and
                // reading Value throws.
                value = source.SelectSingleNode("./ns:String", NPacketParser._namespaceManager).Value;
                itemSet.Add(key, value);
            }

            return itemSet;
        }


        /// <summary>
        /// This builds a response entity addressed to this tool that holds one version string;
        /// NumericValue keeps the raw MsgValue.
        /// </summary>
        private DataEntity CreateVersionInfoDataEntity(NMessageSet thisMessage, NAddress senderAddress, string id, int[] infoDigits)
        {
            DataEntity entity = new DataEntity();
            entity.ID = id;
            // NumericValue is the raw MsgValue of the message, not a number decoded from the
            // version bytes. Only TextValue carries the version.
            entity.NumericValue = thisMessage.MsgValue;
            entity.NSenderAddress = senderAddress;
            // The destination is this tool's address, not the packet's destination, and the type
            // is Response whatever the incoming command was. Listeners therefore see these version
            // entities as answers addressed to this tool.
            entity.NDestAddress = NAddress.GetMyAddress();
            entity.NCommandPacket.PacketType = NPacketType.Response;
            // The text is built from the byte positions the caller passes. Every caller checks the
            // structure length first so that all seven positions exist.
            entity.TextValue = GetVersionInfoFromMessage(thisMessage, infoDigits);

            return entity;
        }

        private string GetVersionInfoFromMessage(NMessageSet thisMessage, int[] infoDigits)
        {
            StringBuilder sb = new StringBuilder();

            // The layout is "DB" + byte[0] + "-" + bytes[1..3] + " " + byte[4] + bytes[5..6],
            // taking positions from infoDigits. Example: digits 0..6 over bytes 12 34 56 78 05 9A
            // BC give "DB12-345678 *59ABC". infoDigits must hold seven indexes that exist in
            // Structure.
            sb.Append("DB");
            sb.Append(thisMessage.Structure[infoDigits[0]].ToString("X2"));
            sb.Append("-");
            sb.Append(thisMessage.Structure[infoDigits[1]].ToString("X2"));
            sb.Append(thisMessage.Structure[infoDigits[2]].ToString("X2"));
            sb.Append(thisMessage.Structure[infoDigits[3]].ToString("X2"));
            sb.Append(" ");
            // A byte below 0x10 is printed as '*' followed by its one hex digit, so 0x05 becomes
            // "*5" and 0x0A "*A". From 0x10 up it is two hex digits.
            if (thisMessage.Structure[infoDigits[4]] < 16)
            {
                // X2 of a byte below 16 always starts with '0', so Substring(1) leaves exactly the
                // one remaining hex digit.
                string version = thisMessage.Structure[infoDigits[4]].ToString("X2");
                string conversion = "*" + version.Substring(1);
                sb.Append(conversion);
            }
            else
            {
                sb.Append(thisMessage.Structure[infoDigits[4]].ToString("X2"));
            }
            // The last two bytes are always printed as two hex digits, with no '*' form, so 0x05
            // here stays "05".
            sb.Append(thisMessage.Structure[infoDigits[5]].ToString("X2"));
            sb.Append(thisMessage.Structure[infoDigits[6]].ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// Builds the DB-style version text with a different middle field. ProcessStructureElement
        /// uses it for the EEPROM code only when the remembered outdoor micom code contains one
        /// fixed string. Example: bytes 12 01 23 4A 05 9A BC at positions 0 to 6 give "DB12-04660A
        /// *59ABC".
        /// </summary>
        private string GetEEPROMVersionForInitalOutdoorModel(NMessageSet thisMessage, int[] infoDigits)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("DB");
            sb.Append(thisMessage.Structure[infoDigits[0]].ToString("X2"));
            sb.Append("-");
            // Three X2 pairs always make six characters, so both Substring calls below stay in
            // range.
            string tempNumber = thisMessage.Structure[infoDigits[1]].ToString("X2") + thisMessage.Structure[infoDigits[2]].ToString("X2") + thisMessage.Structure[infoDigits[3]].ToString("X2");
            // The sixth digit is taken before tempNumber is cut down to its first five.
            string tempCode = tempNumber.Substring(5, 1);
            tempNumber = tempNumber.Substring(0, 5);
            // The six hex digits of bytes 1 to 3 are split in two. The first five are read as one
            // hex number and printed in decimal, and the sixth is kept as a hex letter. Example:
            // 0x01 0x23 0x4A give "01234A"; 0x01234 is 4660, so the field becomes "04660A".
            int tempNumberParseInt = Convert.ToInt32(tempNumber, 16);
            string zero = "";
            // This pads the decimal number with zeros to five digits. A larger number, up to
            // 1048575 for FFFFF, is printed unpadded and the field grows.
            for (int i = tempNumberParseInt.ToString().Length; i < 5; i++)
            {
                zero += "0";
            }
            sb.Append(zero);
            sb.Append(tempNumberParseInt);
            sb.Append(tempCode);
            sb.Append(" ");
            // The version part is printed exactly as in GetVersionInfoFromMessage, including the
            // '*' form for a byte below 0x10.
            if (thisMessage.Structure[infoDigits[4]] < 16)
            {
                string version = thisMessage.Structure[infoDigits[4]].ToString("X2");
                string conversion = "*" + version.Substring(1);
                sb.Append(conversion);
            }
            else
            {
                sb.Append(thisMessage.Structure[infoDigits[4]].ToString("X2"));
            }
            sb.Append(thisMessage.Structure[infoDigits[5]].ToString("X2"));
            sb.Append(thisMessage.Structure[infoDigits[6]].ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// Formats the structure as a colon-separated address for STR_AD_PRODUCT_MAC_ADDRESS. That
        /// caller needs at least six bytes, so the result has at least five hex pairs.
        /// </summary>
        private string GetMacAddressInfoFromMessage(NMessageSet thisMessage)
        {
            StringBuilder sb = new StringBuilder();
            // Byte 0 is skipped, and the rest are printed as colon-separated hex pairs, so 00 AA
            // BB CC gives "AA:BB:CC". A one-byte structure yields an empty string.
            int i = 1;
            // An empty structure also gives an empty string, because the loop starts at index 1.
            while (i < thisMessage.Structure.Length)
            {
                sb.Append(thisMessage.Structure[i].ToString("X2"));
                if (i != thisMessage.Structure.Length - 1)
                {
                    sb.Append(":");
                }
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// This returns null for a message number that has no rule.
        /// </summary>
        public XPathNavigator GetMessageInfo(ushort messageNumber)
        {
            // The table is created only by LoadProtocolRule, which runs when PacketTokenizer is
            // set. This must not be called before that, because a null table throws here.
            if (_protocolByMessage.ContainsKey(messageNumber))
            {
                return _protocolByMessage[messageNumber];
            }

            return null;
        }

        /// <summary>
        /// Decodes one message set of a packet with the rule stored under its message number and
        /// raises the resulting entities. The packet handler calls it once for each message that
        /// has a rule, and every message of the packet gets the same timestamp.
        /// </summary>
        private void ParsePacket(NPacket packet, NMessageSet thisMessage, DateTime timeStamp)
        {
            // Any exception drops every entity of this message not yet raised, but events already
            // raised from inside the Process methods stay sent. Other messages of the same packet
            // are still parsed, because the caller loops over them.
            try
            {
                // The caller only passes message numbers that have a rule, so this lookup finds an
                // entry.
                XPathNavigator thisNavigator = _protocolByMessage[thisMessage.MessageNumber];
                // VariableAssign children are selected now but applied only after every element
                // has run, so the variables see the entity's final ID, value and text.
                XPathNodeIterator variablesNode = thisNavigator.Select("./ns:VariableAssign", _namespaceManager);

                #region Fundamental Properies
                // This one entity is shared by every rule child of the message. Wherever a
                // separate output is needed, the Process methods clone it.
                DataEntity entity = new DataEntity();
                // NaN means no value yet. A message handled only as a Structure keeps NaN unless
                // its case sets a number, and a Range check then leaves it unchanged.
                entity.NumericValue = double.NaN;
                // Addresses and packet type come from the received packet. The version and
                // test-run entities differ: they are addressed to this tool and marked Response.
                entity.NSenderAddress = packet.Sa;
                entity.NDestAddress = packet.Da;
                entity.NCommandPacket.PacketType = packet.Command.PacketType;
                // The rule's ProtocolID becomes the entity ID, and every ID-specific branch in the
                // Process methods compares against it. A Condition with replaceID can change it
                // for the elements that follow.
                entity.ID = thisNavigator.GetAttribute("ProtocolID", "");
                entity.Unit = GetUnit(thisNavigator);
                #endregion Fundamental Properies

                // This flag only gates Range elements. It starts true, so a message without any
                // Condition still has its Range checks applied.
                bool conditionHolds = true;

                // The same instance can be added more than once, for example inside a Structure
                // case and again after it, or by a Value element and then by a passing Range. It
                // is then raised once for each addition.
                List<DataEntity> resultEntities = new List<DataEntity>();

                // Every direct element child is visited, so Unit, Arithmatic and VariableAssign
                // children also pass through the switch and fall to the default branch.
                XPathNodeIterator operationElementList = thisNavigator.SelectChildren(XPathNodeType.Element);

                foreach (XPathNavigator subElement in operationElementList)
                {
                    // Children are handled in rule-file order and all work on the same entity, so
                    // a later element sees what earlier ones wrote. Enum, Variable and Structure
                    // each add that same instance to the list.
                    switch (subElement.Name)
                    {
                        case "Enum":
                            // The Enum element is passed both as thisElement and as element.
                            // GetEnumString searches the Item children of thisElement for the
                            // text.
                            ProcessEnumElement(subElement, thisMessage, thisNavigator, entity, subElement, timeStamp);
                            resultEntities.Add(entity);
                            break;
                        case "Variable":
                            ProcessVariableElement(thisMessage, thisNavigator, entity, subElement, timeStamp);
                            resultEntities.Add(entity);
                            break;
                        case "Structure":
                            // Derived entities may be added to the list inside the call, so they
                            // are raised before the main entity, which is added right after the
                            // call.
                            ProcessStructureElement(thisMessage, thisNavigator, entity, subElement, resultEntities, timeStamp);
                            resultEntities.Add(entity);
                            break;
                        case "Condition":
                            // A failed condition drops only the entities collected so far and
                            // blocks later Range checks. Value elements placed after it in the
                            // rule still add the entity.
                            if (ProcessConditionElement(subElement, entity, thisMessage) == false)
                            {
                                resultEntities.Clear();
                                conditionHolds = false;
                            }
                            break;
                        case "Range":

                            // A Range placed before any Condition is still checked, because
                            // conditionHolds is cleared only by a failed Condition.
                            if (conditionHolds == false)
                                break;

                            // The entity is added after the check whether or not the value was in
                            // range. Only its text and unit change when it is out of range.
                            ProcessRangeElement(entity, subElement);
                            resultEntities.Add(entity);
                            break;

                        default:
                            break;

                    }
                }


                // Variables are updated from the entity's final state after every element has run,
                // whether or not a condition failed.
                Variables.UpdateValue(entity, variablesNode);

                foreach (DataEntity resultEntity in resultEntities)
                {
                // Every collected entity gets this message's timestamp here, overwriting any set
                // earlier. Entities raised from inside the Process methods have already gone out
                // before this loop.
                resultEntity.TimeStamp = timeStamp;
                    if (EntityReceived != null)
                    {
                        EntityReceived(this, new DataEntityEventArgs(resultEntity));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text reaches the debug output. Nothing is rethrown, so neither
                // the packet handler nor the tokenizer sees a parse failure.
                Debug.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Marks an out-of-range value for display without dropping the entity. A Min or Max that
        /// is missing or not an integer makes int.Parse throw, and ParsePacket then drops the
        /// message.
        /// </summary>
        private void ProcessRangeElement(DataEntity entity, XPathNavigator element)
        {
            // Min and Max are integer attributes and the bounds are inclusive. An out-of-range
            // value keeps its number but shows "-" with no unit. NaN fails both tests and passes
            // unchanged.
            if (int.Parse(element.GetAttribute("Min", "")) > entity.NumericValue || int.Parse(element.GetAttribute("Max", "")) < entity.NumericValue)
            {
                // Any text set earlier, such as an enum string, is replaced by "-".
                entity.TextValue = "-";
                entity.Unit = MeasureType.Absolute;
            }
        }

        /// <summary>
        /// Decodes byte-array payloads chosen by the entity's current ID and appends the message
        /// entity and any derived entities to resultEntities. An ID with no case leaves both
        /// untouched. Each derived entity starts as a clone and then gets its own ID, timestamp,
        /// value and unit.
        /// </summary>
        private void ProcessStructureElement(NMessageSet thisMessage, XPathNavigator thisNavigator, DataEntity entity, XPathNavigator thisElement, List<DataEntity> resultEntities, DateTime timeStamp)
        {
            #region If.. else..

            // Each case reads fixed byte positions of Structure. A structure shorter than a case
            // needs throws, and ParsePacket then drops the whole message. ParsePacket also adds
            // the entity after this returns, whatever the case did.
            switch (entity.ID)
            {
                case "STR_ad_id_serial_number":
                    {
                        // ASCII decoding turns any byte above 0x7F into '?', so removing '?' drops
                        // those bytes as well as real question marks.
                        entity.TextValue = Encoding.ASCII.GetString(thisMessage.Structure);
                        entity.TextValue = entity.TextValue.Replace("?", "");
                        resultEntities.Add(entity);

                        // The model code is a second entity built from the same payload. A clone
                        // is used so the serial text on the original entity stays as it is.
                        DataEntity modelCodeEntity = entity.Clone();
                        modelCodeEntity.TimeStamp = timeStamp;
                        modelCodeEntity.ID = "STR_AD_MODEL_CODE";
                        // The model code comes from the first four characters of the cleaned
                        // serial, and fewer than four characters throws.
                        modelCodeEntity.TextValue = GetModelCode(entity.TextValue.Substring(0, 4));
                        modelCodeEntity.Unit = MeasureType.Absolute;
                        resultEntities.Add(modelCodeEntity);

                        break;
                    }
                case "STR_AD_ID_MODEL_NAME":
                    // Unlike the serial number, this text also loses tab, NUL and newline
                    // characters, while spaces and carriage returns stay.
                    entity.TextValue = Encoding.ASCII.GetString(thisMessage.Structure);
                    entity.TextValue = entity.TextValue.Replace("\t", "").Replace("\0", "").Replace("\n", "").Replace("?", "");
                    resultEntities.Add(entity);
                    break;
                case "STR_ad_info_equip_position":
                    // UTF-8 keeps multi-byte text such as non-Latin letters. An invalid byte
                    // sequence decodes to the U+FFFD replacement character, not '?', so the
                    // replace below does not touch it.
                    entity.TextValue = Encoding.UTF8.GetString(thisMessage.Structure);
                    // Here '?' is replaced with a space, not removed.
                    entity.TextValue = entity.TextValue.Replace("?", " ");
                    resultEntities.Add(entity);
                    break;

                case "STR_ad_option_basic":
                case "STR_ad_option_install":
                case "STR_ad_option_install_2":
                case "STR_ad_option_cycle":
                   
                    // Option structures must be exactly 10 bytes. Any other length leaves the
                    // entity without text and emits no derived values.
                    if (thisMessage.Structure.Length == 10)
                    {
                        // IndoorOptionCode.ToString renders the ten bytes as the option text. The
                        // derived values below each read single nibbles or bits of those same
                        // bytes.
                        entity.TextValue = IndoorOptionCode.ToString(thisMessage.Structure);
                        resultEntities.Add(entity);

                        // Only the basic option yields chassis size, capacities, fan type,
                        // refrigerant id and operation type. The two install options are decoded
                        // in the blocks further down.
                        if (entity.ID == "STR_ad_option_basic")
                        {
                            //IN_SIZE
                            int inchassisSize = (thisMessage.Structure[9] & 0xf0) >> 4;
                            // The chassis size is the high nibble of byte 9, from 0 to 15.
                            DataEntity chassisSizeEntity = entity.Clone();
                            chassisSizeEntity.TimeStamp = timeStamp;
                            chassisSizeEntity.ID = "ENUM_in_chassis_size";
                            chassisSizeEntity.NumericValue = inchassisSize;
                            chassisSizeEntity.TextValue = string.Empty;
                            chassisSizeEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(chassisSizeEntity);


                            
                            // Cool capacity is the low nibble of byte 5 followed by the high
                            // nibble of byte 6, read as one 8-bit value in tenths. Heat capacity
                            // is the low nibble of byte 6 followed by the high nibble of byte 7.
                            // Example: bytes 5-7 = 0x15, 0x6A, 0x30 give cool 0x56 = 86 → 8.6 and
                            // heat 0xA3 = 163 → 16.3.
                            double cool = ((thisMessage.Structure[5] & 0xf) << 4) + ((thisMessage.Structure[6] & 0xf0) >> 4);
                            double heat = ((thisMessage.Structure[6] & 0xf) << 4) + ((thisMessage.Structure[7] & 0xf0) >> 4);
                            cool /= 10;
                            heat /= 10;
                            

                            // The high nibble of byte 5 undoes the division by ten. Type 1 applies
                            // to cool, 2 to heat, 3 to both, and any other type keeps both values
                            // in tenths. With the example bytes above, type 1 turns cool back into
                            // 86.
                            int inChassisType = thisMessage.Structure[5] >> 4;
                            if(inChassisType == 1)
                            {
                            	cool *= 10;
                            }else if( inChassisType == 2){
                                heat *= 10;
                            }else if(inChassisType == 3){
                                cool *= 10;
                                heat *= 10;
                            }
                           
                                // Cool and heat go out as two separate entities, cool first. Both
                                // get the Absolute unit, whatever the rule's Unit was.
                                DataEntity inCapacityCoolAbsoluteEntity = entity.Clone();
                                inCapacityCoolAbsoluteEntity.TimeStamp = timeStamp;
                                inCapacityCoolAbsoluteEntity.ID = "VAR_in_capacity_cool_absolute";
                                inCapacityCoolAbsoluteEntity.NumericValue = cool;
                                inCapacityCoolAbsoluteEntity.Unit = MeasureType.Absolute;
                                resultEntities.Add(inCapacityCoolAbsoluteEntity);

                                DataEntity inCapacityHeatAbsoluteEntity = entity.Clone();
                                inCapacityHeatAbsoluteEntity.TimeStamp = timeStamp;
                                inCapacityHeatAbsoluteEntity.ID = "VAR_in_capacity_heat_absolute";
                                inCapacityHeatAbsoluteEntity.NumericValue = heat;
                                inCapacityHeatAbsoluteEntity.Unit = MeasureType.Absolute;
                                resultEntities.Add(inCapacityHeatAbsoluteEntity);


                            //IN_FAN TYPE
                            int inFanType = thisMessage.Structure[2] & 0xf;
                            // The fan type is the low nibble of byte 2; it is also packed into the
                            // refrigerant id below.
                            DataEntity inFanTypeEntity = entity.Clone();
                            inFanTypeEntity.TimeStamp = timeStamp;
                            inFanTypeEntity.ID = "ENUM_in_fan_type";
                            inFanTypeEntity.NumericValue = inFanType;
                            inFanTypeEntity.TextValue = string.Empty;
                            inFanTypeEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(inFanTypeEntity);

                            //IN_REF
                            int inRefrigerant = ((thisMessage.Structure[0] & 0xf) << 16) + (inFanType << 12) + ((thisMessage.Structure[5] & 0xf) << 8) + ((thisMessage.Structure[6] & 0xf0)) + inchassisSize;
                          

                            // The refrigerant id is packed from several fields: byte 0's low
                            // nibble in bits 16-19, the fan type in bits 12-15, byte 5's low
                            // nibble in bits 8-11, byte 6's high nibble left in bits 4-7, and the
                            // chassis size in bits 0-3. Example: byte0 = 0x02, fan 3, byte5 =
                            // 0x15, byte6 = 0x6A and size 4 give 0x23564 = 144740.
                            DataEntity inRefrigerantEntity = entity.Clone();
                            inRefrigerantEntity.TimeStamp = timeStamp;
                            inRefrigerantEntity.ID = "VAR_in_refrigerant_id";
                            inRefrigerantEntity.NumericValue = inRefrigerant;
                            inRefrigerantEntity.TextValue = string.Empty;
                            inRefrigerantEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(inRefrigerantEntity);

                            //IN_OPERATION_TYPE
                            int inOperationType = thisMessage.Structure[8] >> 4;
                            // The operation type is the high nibble of byte 8.
                            DataEntity operationTypeEntity = entity.Clone();
                            operationTypeEntity.TimeStamp = timeStamp;
                            operationTypeEntity.ID = "ENUM_IN_OPERATION_TYPE";
                            operationTypeEntity.NumericValue = inOperationType;
                            operationTypeEntity.TextValue = string.Empty;
                            operationTypeEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(operationTypeEntity);


                        }
                        if (entity.ID == "STR_ad_option_install")
                        {
                            //indoor type
                            int UckType = thisMessage.Structure[9] & 0x1;
                            // Bits 0, 1 and 2 of byte 9 carry the indoor type, enthalpy sensor use
                            // and fan speed control.
                            DataEntity uckTypeEntity = entity.Clone();
                            uckTypeEntity.TimeStamp = timeStamp;
                            uckTypeEntity.ID = "ENUM_IN_UCK_INDOOR_TYPE";
                            uckTypeEntity.NumericValue = UckType;

                            // Masking bit 0 leaves only 0 or 1, so the two cases cover every
                            // value.
                            switch (UckType)
                            {
                                case 0:
                                    uckTypeEntity.TextValue = "Common";
                                    break;
                                case 1:
                                    uckTypeEntity.TextValue = "DOAS";
                                    break;
                            }

                            uckTypeEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(uckTypeEntity);

                            //enthalpy sensor 사용 유무
                            int UckEnthalpy = (thisMessage.Structure[9] & 0x2) >> 1;
                            // Bit 1 shifted down gives 0 or 1. This entity carries the number
                            // only, with an empty text.
                            DataEntity uckEnthalpyEntity = entity.Clone();
                            uckEnthalpyEntity.TimeStamp = timeStamp;
                            uckEnthalpyEntity.ID = "ENUM_IN_UCK_ENTHALPY_SENSOR_USE";
                            uckEnthalpyEntity.NumericValue = UckEnthalpy;
                            uckEnthalpyEntity.TextValue = string.Empty;
                            uckEnthalpyEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(uckEnthalpyEntity);

                            //fan speed control
                            string uckFanControl = "";
                            // Bit 2 shifted down gives 0 or 1, so one of the two texts is always
                            // chosen.
                            int UckFanSpeedControl = (thisMessage.Structure[9] & 0x4) >> 2;
                            switch (UckFanSpeedControl)
                            {
                                case 0:
                                    uckFanControl = "Fixed(High)";
                                    break;
                                case 1:
                                    uckFanControl = "Variable(H/M/L)";
                                    break;
                            }
                            DataEntity uckFanControlEntity = entity.Clone();
                            uckFanControlEntity.TimeStamp = timeStamp;
                            uckFanControlEntity.ID = "ENUM_IN_UCK_FAN_SPEED_CONTROL";
                            uckFanControlEntity.NumericValue = UckFanSpeedControl;
                            uckFanControlEntity.TextValue = uckFanControl;
                            uckFanControlEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(uckFanControlEntity);
                        }

                        // The second install option reads bytes 4, 5 and 9 and emits five
                        // entities: enthalpy criterion, damper output, damper temperature and the
                        // two sensor types.
                        if (entity.ID == "STR_ad_option_install_2")
                        {

                            //criterion of enthalpy
                            int UckEnthalpy = (thisMessage.Structure[4] & 0xf) * 5 + 35;
                            // The enthalpy criterion is the low nibble of byte 4 times 5 plus 35,
                            // so 0 gives 35 and 15 gives 110.
                            DataEntity uckEnthalpyEntity = entity.Clone();
                            uckEnthalpyEntity.TimeStamp = timeStamp;
                            uckEnthalpyEntity.ID = "ENUM_IN_UCK_CRITERION_ENTHALPY";
                            uckEnthalpyEntity.NumericValue = UckEnthalpy;
                            uckEnthalpyEntity.TextValue = string.Empty;
                            uckEnthalpyEntity.Unit = MeasureType.JouleperGram;
                            resultEntities.Add(uckEnthalpyEntity);

                            //damper min output
                            int UckDamper = ((thisMessage.Structure[5] & 0xf0) >> 4) * 10 + 10;
                            // The damper minimum is the high nibble of byte 5 times 10 plus 10, so
                            // 0 gives 10 and 9 gives 100.
                            DataEntity uckDamperEntity = entity.Clone();
                            uckDamperEntity.TimeStamp = timeStamp;
                            uckDamperEntity.ID = "ENUM_IN_UCK_DAMPER_MINIMUM_OUTPUT";
                            uckDamperEntity.NumericValue = UckDamper;
                            uckDamperEntity.TextValue = string.Empty;
                            uckDamperEntity.Unit = MeasureType.Percent;
                            resultEntities.Add(uckDamperEntity);

                            //damper opening min OA temp
                            int UckDamperTemp = (thisMessage.Structure[5] & 0xf) * -5 + 20;
                            // The damper temperature is 20 minus 5 per step of byte 5's low
                            // nibble, so 4 gives 0 and 15 gives -55.
                            DataEntity uckDamperTempEntity = entity.Clone();
                            uckDamperTempEntity.TimeStamp = timeStamp;
                            uckDamperTempEntity.ID = "ENUM_IN_UCK_DAMPER_OPENING_MINIMUM_TEMP";
                            uckDamperTempEntity.NumericValue = UckDamperTemp;
                            uckDamperTempEntity.TextValue = string.Empty;
                            uckDamperTempEntity.Unit = MeasureType.Temperature;
                            resultEntities.Add(uckDamperTempEntity);

                            //sensor option
                            int UckTempSensor = thisMessage.Structure[9] & 0xf;

                            // The low nibble of byte 9 selects the room and discharge sensor pair.
                            // Values 5 to 9 repeat the texts of 0 to 4, and 11 to 15 leave both
                            // texts unset.
                            DataEntity uckRoomTempSensorTypeEntity = entity.Clone();
                            DataEntity uckDischargeTempSensorTypeEntity = entity.Clone();
                            uckRoomTempSensorTypeEntity.TimeStamp = timeStamp;
                            uckDischargeTempSensorTypeEntity.TimeStamp = timeStamp;
                            uckRoomTempSensorTypeEntity.ID = "ENUM_IN_UCK_ROOM_TEMP_SENSOR_TYPE";
                            uckDischargeTempSensorTypeEntity.ID = "ENUM_IN_UCK_DISCHARGE_TEMP_SENSOR_TYPE";
                            uckRoomTempSensorTypeEntity.NumericValue = UckTempSensor;
                            uckDischargeTempSensorTypeEntity.NumericValue = UckTempSensor;

                            // Values 0 to 4 and 5 to 9 give the same pairs, so only 10 stands
                            // apart, with Master Indoor for both sensors.
                            switch (UckTempSensor)
                            {
                                case 0:
                                    uckRoomTempSensorTypeEntity.TextValue = "Supplied";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 1:
                                    uckRoomTempSensorTypeEntity.TextValue = "PT1000";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 2:
                                    uckRoomTempSensorTypeEntity.TextValue = "Supplied";
                                    uckDischargeTempSensorTypeEntity.TextValue = "PT1000";
                                    break;
                                case 3:
                                    uckRoomTempSensorTypeEntity.TextValue = "Wired remote controller";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 4:
                                    uckRoomTempSensorTypeEntity.TextValue = "Wired remote controller";
                                    uckDischargeTempSensorTypeEntity.TextValue = "PT1000";
                                    break;
                                case 5:
                                    uckRoomTempSensorTypeEntity.TextValue = "Supplied";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 6:
                                    uckRoomTempSensorTypeEntity.TextValue = "PT1000";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 7:
                                    uckRoomTempSensorTypeEntity.TextValue = "Supplied";
                                    uckDischargeTempSensorTypeEntity.TextValue = "PT1000";
                                    break;
                                case 8:
                                    uckRoomTempSensorTypeEntity.TextValue = "Wired remote controller";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Supplied";
                                    break;
                                case 9:
                                    uckRoomTempSensorTypeEntity.TextValue = "Wired remote controller";
                                    uckDischargeTempSensorTypeEntity.TextValue = "PT1000";
                                    break;
                                case 10:
                                    uckRoomTempSensorTypeEntity.TextValue = "Master Indoor";
                                    uckDischargeTempSensorTypeEntity.TextValue = "Master Indoor";
                                    break;
                            }


                            // Both sensor entities are added even when the value left their texts
                            // unset.
                            uckRoomTempSensorTypeEntity.Unit = MeasureType.Absolute;
                            uckDischargeTempSensorTypeEntity.Unit = MeasureType.Absolute;
                            resultEntities.Add(uckRoomTempSensorTypeEntity);
                            resultEntities.Add(uckDischargeTempSensorTypeEntity);

                        }
                    }
                    break;

                // The main micom code is printed like the other versions, so a byte 4 below 0x10
                // gets the '*' form.
                case "STR_ad_dbcode_micom_main":
                    //S/W, CSN Information(년월일변경) 옛날 방식
                    if (thisMessage.Structure.Length > 6)
                    {
                        // At least seven bytes are needed for the DB-style version text.
                        entity.TextValue = GetVersionInfoFromMessage(thisMessage, new[] { 0, 1, 2, 3, 4, 5, 6 });
                        resultEntities.Add(entity);
                    }
                    //EEPROM outdoor db 추출하기 위한 소스
                    if (entity.NSenderAddress.Class == NAddress.AddressClass.OuterUnit)
                    {
                        // This is remembered from the last outdoor unit that sent it, even when no
                        // text was built. The EEPROM case below reads it, so this message must
                        // arrive first for the special EEPROM layout to apply.
                        OutdoorMicomDBCode = entity.TextValue;
                    }
                    break;
                // The EEPROM code is first built in the usual layout and then rebuilt when the
                // remembered outdoor code matches, so the usual text is discarded in that case. A
                // structure of six bytes or fewer adds nothing here, though ParsePacket still adds
                // the entity.
                case "STR_ad_dbcode_eeprom":
                    if (thisMessage.Structure.Length > 6)
                    {
                        entity.TextValue = GetVersionInfoFromMessage(thisMessage, new int[] { 0, 1, 2, 3, 4, 5, 6 });
                        // When the remembered outdoor code contains this string, the EEPROM
                        // version uses the layout of GetEEPROMVersionForInitalOutdoorModel.
                        if (OutdoorMicomDBCode != null && OutdoorMicomDBCode.Contains("DB91-01472A"))
                        {
                            //IMC의 EEPROM 주소에 데이터(92013)가 없기때문에 특수처리
                            entity.TextValue = GetEEPROMVersionForInitalOutdoorModel(thisMessage, new int[] { 0, 1, 2, 3, 4, 5, 6 });
                        }
                        resultEntities.Add(entity);
                    }
                    break;

                case "STR_out_Base_Option":

                    for (int i = 0; i < thisMessage.Structure.Length; i++)
                    {

                        // Each byte position is one option, and the position decides its meaning.
                        // Some positions also add an extra CDU entity to resultEntities before the
                        // returned one.
                        DataEntity baseOptionEntity = ParseOutdoorBasicOption(i, thisMessage.Structure[i], entity.NSenderAddress, entity, resultEntities);
                        baseOptionEntity.TimeStamp = timeStamp;
                        if (baseOptionEntity != null)
                        {
                            resultEntities.Add(baseOptionEntity);
                        }
                    }

                    break;

                // Nothing is derived from 35 or fewer bytes. The entity itself is still added by
                // ParsePacket.
                case "STR_out_install_inverter_and_bootloader_info":
                    //자동 주소 할당 과정에서 sw 버전 파싱
                    if (thisMessage.Structure.Length > 34)
                    {
                        // More than 34 bytes carry five micom versions, each built from seven
                        // fixed positions: four code bytes, then three version bytes.
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "SubMicomInfo", new int[] { 28, 29, 30, 31, 32, 33, 34 }));
                        // SubMicomInfo above is the only entry that reads seven bytes in a row, 28
                        // to 34. Each inverter and fan entry takes four code bytes from one block
                        // and three version bytes from another; InverterMicom1Info, for example,
                        // uses bytes 0 to 3 and 8 to 10.
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "InverterMicom1Info", new int[] { 0, 1, 2, 3, 8, 9, 10 }));
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "InverterMicom2Info", new int[] { 4, 5, 6, 7, 11, 12, 13 }));
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "FanMicom1Info", new int[] { 14, 15, 16, 17, 22, 23, 24 }));
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "FanMicom2Info", new int[] { 18, 19, 20, 21, 25, 26, 27 }));
                    }

                    // A 42-byte structure also passes the check above, so it yields six version
                    // entities in all.
                    if (thisMessage.Structure.Length == 42)
                    {
                        // The hub version exists only in the exact 42-byte form.
                        resultEntities.Add(CreateVersionInfoDataEntity(thisMessage, entity.NSenderAddress, "HubMicom2Info", new int[] { 35, 36, 37, 38, 39, 40, 41 }));
                    }
                    break;

                case "STR_IN_INSTALL_INDOOR_SETUP_INFO":

                    // Twelve bytes are needed to read bit 3 of byte 8 and bit 6 of byte 11.
                    if (thisMessage.Structure.Length >= 12)
                    {
                        // Bit 3 of byte 8 becomes a 0 or 1 flag with no text. The two-zone flag
                        // below also gets its digit as text.
                        DataEntity entityMtfc = entity.Clone();
                        entityMtfc.TimeStamp = timeStamp;
                        entityMtfc.ID = "Enum_Mtfc_Exist";
                        int existMTFC = (thisMessage.Structure[8] & 0x08) >> 3;
                        entityMtfc.NumericValue = existMTFC;
                        resultEntities.Add(entityMtfc);


                        DataEntity entityUseTwoZone = entity.Clone();
                        entityUseTwoZone.TimeStamp = timeStamp;
                        entityUseTwoZone.ID = "ENUM_IN_USE_TWO_ZONE";
                        int UseTwoZone = (thisMessage.Structure[11] & 0x40) >> 6;
                        entityUseTwoZone.NumericValue = UseTwoZone;
                        entityUseTwoZone.TextValue = UseTwoZone.ToString();
                        resultEntities.Add(entityUseTwoZone);
                    }

                    break;
                case "STR_OUT_INSTALL_MODEL_INFO":
                    // Byte 4 goes into the text in decimal and byte 3 into the number.
                    entity.TextValue = thisMessage.Structure[4].ToString();
                    // Byte 3 is taken as an unsigned number from 0 to 255.
                    entity.NumericValue = thisMessage.Structure[3];
                    resultEntities.Add(entity);

                    DataEntity entityHeatCoolType = entity.Clone();
                    entityHeatCoolType.TimeStamp = timeStamp;
                    entityHeatCoolType.ID = "ENUM_OUT_HEAT_COOL_TYPE";
                    // The heat/cool type is bit 1 of byte 0, and the EHS type below is bit 3 of
                    // byte 1.
                    int heatCoolType = (thisMessage.Structure[0] & 0x02) >> 1;
                    entityHeatCoolType.NumericValue = heatCoolType;
                    entityHeatCoolType.TextValue = heatCoolType.ToString();
                    resultEntities.Add(entityHeatCoolType);

                    DataEntity entityEhsType = entity.Clone();
                    entityEhsType.TimeStamp = timeStamp;
                    entityEhsType.ID = "ENUM_OUT_EHS_TYPE";
                    int ehsType = (thisMessage.Structure[1] & 0x08) >> 3;
                    entityEhsType.NumericValue = ehsType;
                    entityEhsType.TextValue = ehsType.ToString();
                    resultEntities.Add(entityEhsType);

                    break;
                case "STR_AD_PRODUCT_MODEL_NAME":
                    for (int i = 0; i < thisMessage.Structure.Length; i++)
                    {
                        // Bytes outside 0x20..0x7A are zeroed in place, which changes the message
                        // buffer itself and also drops characters above 'z'. The zeros are removed
                        // below.
                        if (thisMessage.Structure[i] < 0x20 || thisMessage.Structure[i] >0x7a)
                            thisMessage.Structure[i] = 0x00;
                    }
                    // After the filter every byte is between 0x20 and 0x7A, so ASCII decoding
                    // produces no replacement '?'. Any '?' left in the text was sent as a
                    // character.
                    entity.TextValue = Encoding.ASCII.GetString(thisMessage.Structure);
                    entity.TimeStamp = timeStamp;
                    entity.TextValue = entity.TextValue.Replace("\t", "").Replace("\0", "").Replace("\n", "");
                    // Only a run of exactly sixteen '?' is removed as a whole; single '?'
                    // characters stay.
                    entity.TextValue = entity.TextValue.Replace("????????????????", "");
                    
                    resultEntities.Add(entity);

                    break;

                case "STR_AD_PRODUCT_MAC_ADDRESS":
                    //production MAC address 처리
                    if (thisMessage.Structure.Length > 5)
                    {
                        // GetMacAddressInfoFromMessage skips byte 0, so the six-byte minimum gives
                        // at least five hex pairs.
                        entity.TextValue = GetMacAddressInfoFromMessage(thisMessage);
                        resultEntities.Add(entity);
                    }

                    break;
                case "STR_OUT_INSTALL_OUTDOOR_SETUP_INFO":
                    if (thisMessage.Structure.Length > 0)
                    {
                        DataEntity entityDoubleStep = entity.Clone();
                        entityDoubleStep.TimeStamp = timeStamp;
                        entityDoubleStep.ID = "ENUM_OUT_EXIST_4WAY_VALVE";
                        // The non-empty branch reads bytes 5 and 12. An empty structure reports
                        // only the main EEV2 flag, as 0.
                        int outValveType = (thisMessage.Structure[5] & 0x04) >> 2;
                        entityDoubleStep.NumericValue = outValveType;
                        resultEntities.Add(entityDoubleStep);


                        DataEntity entityEEV2Type = entity.Clone();
                        entityEEV2Type.TimeStamp = timeStamp;
                        entityEEV2Type.ID = "ENUM_OUT_EXIST_MAIN_EEV2";
                        // Bit 1 of byte 12 is the main EEV2 flag and bit 5 the EVI EEV flag. Both
                        // come out as 0 or 1.
                        int eev2Type = (thisMessage.Structure[12] & 0x02) >> 1;
                        entityEEV2Type.NumericValue = eev2Type;
                        resultEntities.Add(entityEEV2Type);

                        DataEntity entityEVIEEVType = entity.Clone();
                        entityEVIEEVType.TimeStamp = timeStamp;
                        entityEVIEEVType.ID = "ENUM_OUT_EXIST_EVI_EEV";
                        int eviEEVType = (thisMessage.Structure[12] & 0x20) >> 5;
                        entityEVIEEVType.NumericValue = eviEEVType;
                        resultEntities.Add(entityEVIEEVType);
                    }
                    else
                    {
                        DataEntity entityEEV2Type = entity.Clone();
                        entityEEV2Type.TimeStamp = timeStamp;
                        entityEEV2Type.ID = "ENUM_OUT_EXIST_MAIN_EEV2";
                        int eev2Type = 0;
                        entityEEV2Type.NumericValue = eev2Type;
                        resultEntities.Add(entityEEV2Type);
                    }
                    break;
                case "STR_OUT_REF_CHECK_INFO":
                    if (thisMessage.Structure.Length > 0)
                    {
                        DataEntity entityPipeRefRate = entity.Clone();
                        entityPipeRefRate.TimeStamp = timeStamp;
                        entityPipeRefRate.ID = "VAR_OUT_PIPE_REF_RATE";
                        // Byte 1 is taken as a plain number from 0 to 255. The four amounts below
                        // read up to byte 25, so this branch needs at least 26 bytes.
                        int pipeRefRate = thisMessage.Structure[1];
                        entityPipeRefRate.NumericValue = pipeRefRate;
                        resultEntities.Add(entityPipeRefRate);

                        DataEntity entityRefMainA = entity.Clone();
                        entityRefMainA.TimeStamp = timeStamp;
                        entityRefMainA.ID = "VAR_OUT_REF_MAIN_A";
                        // Values are big-endian 16-bit numbers in tenths at bytes 3-4, 10-11,
                        // 17-18 and 24-25, so 0x01 0x2C gives 300, shown as 30.0.
                        double refMainA = ((thisMessage.Structure[3] << 8) | (thisMessage.Structure[4])) / 10D;
                        entityRefMainA.NumericValue = refMainA;
                        resultEntities.Add(entityRefMainA);


                        DataEntity entityRefSub1A = entity.Clone();
                        entityRefSub1A.TimeStamp = timeStamp;
                        entityRefSub1A.ID = "VAR_OUT_REF_SUB1_A";
                        double refSub1A = ((thisMessage.Structure[10] << 8) | (thisMessage.Structure[11])) / 10D;
                        entityRefSub1A.NumericValue = refSub1A;
                        resultEntities.Add(entityRefSub1A);

                        DataEntity entityRefSub2A = entity.Clone();
                        entityRefSub2A.TimeStamp = timeStamp;
                        entityRefSub2A.ID = "VAR_OUT_REF_SUB2_A";
                        double refSub2A = ((thisMessage.Structure[17] << 8) | (thisMessage.Structure[18])) / 10D;
                        entityRefSub2A.NumericValue = refSub2A;
                        resultEntities.Add(entityRefSub2A);

                        DataEntity entityRefSub3A = entity.Clone();
                        entityRefSub3A.TimeStamp = timeStamp;
                        entityRefSub3A.ID = "VAR_OUT_REF_SUB3_A";
                        double refSub3A = ((thisMessage.Structure[24] << 8) | (thisMessage.Structure[25])) / 10D;
                        entityRefSub3A.NumericValue = refSub3A;
                        resultEntities.Add(entityRefSub3A);
                    }

                    break;
                case "STR_IN_ERROR_HISTORY_FOR_HASS":
                    // The five entities read bytes 0-1, 2-3, 4-5, 6-7 and 8-9 in that order, so
                    // this case needs at least ten bytes.
                    DataEntity entityError1 = entity.Clone();
                    entityError1.TimeStamp = timeStamp;
                    entityError1.ID = "VAR_IN_LATEST_ERROR1";
                    // Each error takes two bytes printed as four hex digits and keeps the last
                    // three, so 0x01 0x23 gives "123".
                    entityError1.TextValue =(thisMessage.Structure[0].ToString("X2")+ thisMessage.Structure[1].ToString("X2")).Substring(1,3);
                   
                    resultEntities.Add(entityError1);

                    DataEntity entityError2 = entity.Clone();
                    entityError2.TimeStamp = timeStamp;
                    entityError2.ID = "VAR_IN_LATEST_ERROR2";
                    // Two X2 pairs always give four hex digits, so Substring(1, 3) stays in range.
                    // The first digit is dropped, so 0x1F 0xFF gives "FFF", the same as 0x0F 0xFF.
                    entityError2.TextValue = (thisMessage.Structure[2].ToString("X2") + thisMessage.Structure[3].ToString("X2")).Substring(1, 3);
                    resultEntities.Add(entityError2);

                    DataEntity entityError3 = entity.Clone();
                    entityError3.TimeStamp = timeStamp;
                    entityError3.ID = "VAR_IN_LATEST_ERROR3";
                    entityError3.TextValue = (thisMessage.Structure[4].ToString("X2") + thisMessage.Structure[5].ToString("X2")).Substring(1, 3);
                    resultEntities.Add(entityError3);

                    DataEntity entityError4 = entity.Clone();
                    entityError4.TimeStamp = timeStamp;
                    entityError4.ID = "VAR_IN_LATEST_ERROR4";
                    entityError4.TextValue = (thisMessage.Structure[6].ToString("X2") + thisMessage.Structure[7].ToString("X2")).Substring(1, 3);
                    resultEntities.Add(entityError4);

                    DataEntity entityError5 = entity.Clone();
                    entityError5.TimeStamp = timeStamp;
                    entityError5.ID = "VAR_IN_LATEST_ERROR5";
                    entityError5.TextValue = (thisMessage.Structure[8].ToString("X2") + thisMessage.Structure[9].ToString("X2")).Substring(1, 3);
                    resultEntities.Add(entityError5);

                    break;

                case "STR_IN_FSV_TABLE_INFORMATION":
                    // The FSV number is big-endian in bytes 0-1, so 0x07 0xD1 is 2001.
                    int fsvId = thisMessage.Structure[0] << 8 | thisMessage.Structure[1];
                    // FsvInfo parses the whole structure. It is kept on the entity so
                    // ParseFSVtableInformation can read the limits, current value and used flag
                    // from it.
                    FsvInfo newFsv = new FsvInfo(fsvId);
                    newFsv.Parse(thisMessage.Structure);
                    entity.FsvInfo = newFsv;

                    //FSV Address Request 응답
                    if (thisMessage.Structure[2] == 1)
                    {
                        // Byte 2 equal to 1 marks an answer to an FSV address request, and only
                        // then is a table entity built.
                        DataEntity fsvEntity = ParseFSVtableInformation(thisMessage.Structure, entity.NSenderAddress, entity, resultEntities);
                        fsvEntity.TimeStamp = timeStamp;
                        if (fsvEntity != null)
                        {
                            resultEntities.Add(fsvEntity);
                        }
                    }
                    break;

                default:

                    break;
            }
            #endregion END IF
        }

        /// <summary>
        /// Turns the message's integer MsgValue into the entity's number, applying the Signed flag
        /// first and the rule's Arithmatic steps after. For a long list of special IDs it then
        /// derives extra entities from the raw MsgValue and raises them directly.
        /// </summary>
        private void ProcessVariableElement(NMessageSet thisMessage, XPathNavigator thisNavigator, DataEntity entity, XPathNavigator element, DateTime timeStamp)
        {
            // 65535 is the no-value marker. NaN stays NaN through Add, Sub, Mul and Div steps and
            // passes Range checks unchanged. Example: under a Division 10 rule, 65535 stays NaN
            // while 650 becomes 65.
            if (thisMessage.MsgValue == 65535)
            {
                entity.NumericValue = double.NaN;
            }
            // For this error code, 65535 is turned into 0, and MsgValue itself is changed for the
            // steps that follow.
            if (entity.ID == "VAR_ad_error_code1" && thisMessage.MsgValue == 65535)
            {
                thisMessage.MsgValue = 0;
            }

            // For VAR_ad_error_code1 the value is now 0, so this writes 0 over the NaN set above.
            if (thisMessage.MsgValue != 65535)
                entity.NumericValue = thisMessage.MsgValue;

            // Signed is optional. The text is compared upper-cased, so "true" and "True" both
            // enable it, and any other text leaves the value unsigned.
            if (element.GetAttribute("Signed", "") != string.Empty)
            {
                if (element.GetAttribute("Signed", "").ToUpper() == "TRUE")
                {
                    if (entity.NumericValue > 32767D)
                    {
                        // This is a 16-bit two's-complement reading, so 65526 becomes -10. It runs
                        // before the Arithmatic steps, so a following Division by 10 gives -1.0.
                        entity.NumericValue = entity.NumericValue - 65535D - 1;
                    }
                }
            }
            // The rule's Arithmatic steps apply to NumericValue only. The special IDs below mostly
            // read the raw MsgValue again, not this scaled value.
            entity.NumericValue = ProcessArithmaticElement(thisNavigator, entity.NumericValue);



            // The ID branches below exclude each other and run after the arithmetic. Most raise
            // clones built from the raw MsgValue, and the entity itself is still added afterwards
            // by ParsePacket.
            if (entity.ID == "LVAR_OUT_AUTO_INSPECT_RESULT0")
            {
                if (EntityReceived != null)
                {
                    // Each check result is a two-bit field at bit offsets 0, 2, 4 and 6 of bytes 0
                    // to 3 of MsgValue. These entities are raised directly with this tool as
                    // destination and never pass through ParsePacket's list.
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_SvcValve", 0, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_PressureSensor", 0, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_RunComp1", 0, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_RunComp2", 0, 6)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_RunComp3", 1, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_HighPressure", 1, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_LowPressure", 1, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_IndoorSensor", 1, 6)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_OutSensor", 2, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_CurrentComp1", 2, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_CurrentComp2", 2, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_CurrentComp3", 2, 6)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_Dsh", 3, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_PwmValve", 3, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_LiquidValve", 3, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_OilGasValve", 3, 6)));
                }
            }
            else if (entity.ID == "LVAR_OUT_AUTO_INSPECT_RESULT1")
            {
                if (EntityReceived != null)
                {
                    // This uses the same layout as RESULT0, and this message fills byte 0, byte 1
                    // and the first field of byte 2.
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_HotGasValve", 0, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_EviEev", 0, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_MainEev", 0, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_4wayValve", 0, 6)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_DischargeSensor", 1, 0)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_CondoutSensor", 1, 2)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_IndoorEevOpen", 1, 4)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_IndoorEevClose", 1, 6)));
                    EntityReceived(this, new DataEntityEventArgs(CreateTestRunDataEntity(thisMessage, entity.NSenderAddress, "AutoCheck_TwSensor", 2, 0)));
                }
            }
            else if (entity.ID == "LVAR_IN_EMPTY_ROOM_CONTROL_DATA")
            {
                if (EntityReceived != null)
                {
                    // Bits 0-7 hold the operation mode, bits 8-15 the fan mode, and bits 16-31 the
                    // set temperature in tenths, read unsigned. Example: 0x00FA0301 gives Cool,
                    // High and 25.0.
                    DataEntity emptyRoomOperationModeEntity = entity.Clone();

                    emptyRoomOperationModeEntity.ID = "Enum_in_Empty_Room_Operation_Mode";
                    // With the example value 0x00FA0301, the low byte is 1, which gives "Cool".
                    emptyRoomOperationModeEntity.NumericValue = thisMessage.MsgValue & 0x000000FF;
                    emptyRoomOperationModeEntity.TimeStamp = timeStamp;
                    switch ((int)emptyRoomOperationModeEntity.NumericValue)
                    {
                        case 0x0: emptyRoomOperationModeEntity.TextValue = "Auto"; break;
                        case 0x1: emptyRoomOperationModeEntity.TextValue = "Cool"; break;
                        case 0x2: emptyRoomOperationModeEntity.TextValue = "Dry"; break;
                        case 0x3: emptyRoomOperationModeEntity.TextValue = "Fan"; break;
                        case 0x4: emptyRoomOperationModeEntity.TextValue = "Heat"; break;
                        default: emptyRoomOperationModeEntity.TextValue = "Unknown"; break;
                    }

                    EntityReceived(this, new DataEntityEventArgs(emptyRoomOperationModeEntity));

                    DataEntity emptyRoomFanModeEntity = entity.Clone();
                    emptyRoomFanModeEntity.TimeStamp = timeStamp;
                    emptyRoomFanModeEntity.ID = "Enum_in_Empty_Room_Fan_Mode";
                    // For the same example value, the fan byte is 3, which gives "High".
                    emptyRoomFanModeEntity.NumericValue = (thisMessage.MsgValue & 0x0000FF00) >> 8;

                    switch ((int)emptyRoomFanModeEntity.NumericValue)
                    {
                        case 0x0: emptyRoomFanModeEntity.TextValue = "Auto"; break;
                        case 0x1: emptyRoomFanModeEntity.TextValue = "Low"; break;
                        case 0x2: emptyRoomFanModeEntity.TextValue = "Mid"; break;
                        case 0x3: emptyRoomFanModeEntity.TextValue = "High"; break;
                        case 0x4: emptyRoomFanModeEntity.TextValue = "Turbo"; break;
                        default: emptyRoomFanModeEntity.TextValue = "Unknown"; break;
                    }
                    EntityReceived(this, new DataEntityEventArgs(emptyRoomFanModeEntity));

                    DataEntity emptyRoomSetTempEntity = entity.Clone();
                    emptyRoomSetTempEntity.TimeStamp = timeStamp;
                    emptyRoomSetTempEntity.ID = "VAR_in_Empty_Room_Set_Temp";
                    // The mask is a uint constant, so the int MsgValue is widened to long and the
                    // upper half comes out unsigned: 0x00FA gives 250, then 25.0.
                    emptyRoomSetTempEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                    emptyRoomSetTempEntity.Unit = MeasureType.Temperature;

                    EntityReceived(this, new DataEntityEventArgs(emptyRoomSetTempEntity));
                }
            }
            else if (entity.ID == "LVAR_IN_ENTER_ROOM_CONTROL_DATA")
            {
                if (EntityReceived != null)
                {
                    // The enter-room data uses the same layout as the empty-room data above.
                    DataEntity enterRoomOperationModeEntity = entity.Clone();
                    enterRoomOperationModeEntity.TimeStamp = timeStamp;
                    enterRoomOperationModeEntity.ID = "Enum_in_Enter_Room_Operation_Mode";
                    // The three fields are read exactly as for the empty-room data, under the
                    // Enter_Room IDs.
                    enterRoomOperationModeEntity.NumericValue = thisMessage.MsgValue & 0x000000FF;
                    switch ((int)enterRoomOperationModeEntity.NumericValue)
                    {
                        case 0x0: enterRoomOperationModeEntity.TextValue = "Auto"; break;
                        case 0x1: enterRoomOperationModeEntity.TextValue = "Cool"; break;
                        case 0x2: enterRoomOperationModeEntity.TextValue = "Dry"; break;
                        case 0x3: enterRoomOperationModeEntity.TextValue = "Fan"; break;
                        case 0x4: enterRoomOperationModeEntity.TextValue = "Heat"; break;
                        default: enterRoomOperationModeEntity.TextValue = "Unknown"; break;
                    }

                    EntityReceived(this, new DataEntityEventArgs(enterRoomOperationModeEntity));

                    DataEntity enterRoomFanModeEntity = entity.Clone();
                    enterRoomFanModeEntity.TimeStamp = timeStamp;
                    enterRoomFanModeEntity.ID = "Enum_in_Enter_Room_Fan_Mode";
                    enterRoomFanModeEntity.NumericValue = (thisMessage.MsgValue & 0x0000FF00) >> 8;

                    switch ((int)enterRoomFanModeEntity.NumericValue)
                    {
                        case 0x0: enterRoomFanModeEntity.TextValue = "Auto"; break;
                        case 0x1: enterRoomFanModeEntity.TextValue = "Low"; break;
                        case 0x2: enterRoomFanModeEntity.TextValue = "Mid"; break;
                        case 0x3: enterRoomFanModeEntity.TextValue = "High"; break;
                        case 0x4: enterRoomFanModeEntity.TextValue = "Turbo"; break;
                        default: enterRoomFanModeEntity.TextValue = "Unknown"; break;
                    }
                    EntityReceived(this, new DataEntityEventArgs(enterRoomFanModeEntity));

                    DataEntity enterRoomSetTempEntity = entity.Clone();
                    enterRoomSetTempEntity.TimeStamp = timeStamp;
                    enterRoomSetTempEntity.ID = "VAR_in_Enter_Room_Set_Temp";
                    enterRoomSetTempEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                    enterRoomSetTempEntity.Unit = MeasureType.Temperature;

                    EntityReceived(this, new DataEntityEventArgs(enterRoomSetTempEntity));
                }
            }
            else if (entity.ID == "LVAR_IN_ETO_COOL_CONTROL_DATA")
            {
                if (EntityReceived != null)
                {
                    DataEntity emergencyUsedCoolEntity = entity.Clone();
                    emergencyUsedCoolEntity.ID = "ENUM_IN_EMERGENCY_TEMPERATURE_OUTPUT_COOL_USED";
                    emergencyUsedCoolEntity.NumericValue = thisMessage.MsgValue & 0x000000FF;
                    // Only a low byte of exactly 1 reads "Enable"; the heat variant below treats
                    // any non-zero low byte as enabled.
                    emergencyUsedCoolEntity.TextValue = ((int)emergencyUsedCoolEntity.NumericValue == 0x0001) ? "Enable" : "Disable";
                    emergencyUsedCoolEntity.TimeStamp = timeStamp;
                    EntityReceived(this, new DataEntityEventArgs(emergencyUsedCoolEntity));

                    DataEntity emergencyCoolSetTimeEntity = entity.Clone();
                    emergencyCoolSetTimeEntity.TimeStamp = timeStamp;
                    emergencyCoolSetTimeEntity.ID = "VAR_IN_EMERGENCY_TEMPERATURE_OUTPUT_COOL_SET_TIME";
                    // The set time is bits 8-15 times 10, so 0x0C gives 120.
                    emergencyCoolSetTimeEntity.NumericValue = ((thisMessage.MsgValue & 0x0000FF00) >> 8) * 10;
                    EntityReceived(this, new DataEntityEventArgs(emergencyCoolSetTimeEntity));

                    DataEntity emergencyCoolSetTempEntity = entity.Clone();
                    emergencyCoolSetTempEntity.TimeStamp = timeStamp;
                    emergencyCoolSetTempEntity.ID = "VAR_IN_EMERGENCY_TEMPERATURE_OUTPUT_COOL_SET_TEMP";
                    // The temperature uses the same unsigned tenths rule as the room control data,
                    // so 0x00FA gives 25.0.
                    emergencyCoolSetTempEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                    emergencyCoolSetTempEntity.Unit = MeasureType.Temperature;
                    EntityReceived(this, new DataEntityEventArgs(emergencyCoolSetTempEntity));
                }
            }
            else if (entity.ID == "LVAR_IN_ETO_HEAT_CONTROL_DATA")
            {
                if (EntityReceived != null)
                {
                    DataEntity emergencyUsedHeatEntity = entity.Clone();
                    emergencyUsedHeatEntity.ID = "ENUM_IN_EMERGENCY_TEMPERATURE_OUTPUT_HEAT_USED";
                    emergencyUsedHeatEntity.NumericValue = thisMessage.MsgValue & 0x000000FF;
                    // Here any non-zero low byte is "Enable", unlike the cool variant, which needs
                    // exactly 1.
                    emergencyUsedHeatEntity.TextValue = ((int)emergencyUsedHeatEntity.NumericValue == 0x0000) ? "Disable" : "Enable";
                    emergencyUsedHeatEntity.TimeStamp = timeStamp;
                    EntityReceived(this, new DataEntityEventArgs(emergencyUsedHeatEntity));

                    DataEntity emergencyHeatSetTimeEntity = entity.Clone();
                    emergencyHeatSetTimeEntity.TimeStamp = timeStamp;
                    emergencyHeatSetTimeEntity.ID = "VAR_IN_EMERGENCY_TEMPERATURE_OUTPUT_HEAT_SET_TIME";
                    // As for cool, the set time is the second byte times 10.
                    emergencyHeatSetTimeEntity.NumericValue = ((thisMessage.MsgValue & 0x0000FF00) >> 8) * 10;
                    EntityReceived(this, new DataEntityEventArgs(emergencyHeatSetTimeEntity));

                    DataEntity emergencyHeatSetTempEntity = entity.Clone();
                    emergencyHeatSetTempEntity.TimeStamp = timeStamp;
                    emergencyHeatSetTempEntity.ID = "VAR_IN_EMERGENCY_TEMPERATURE_OUTPUT_HEAT_SET_TEMP";
                    emergencyHeatSetTempEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                    emergencyHeatSetTempEntity.Unit = MeasureType.Temperature;
                    EntityReceived(this, new DataEntityEventArgs(emergencyHeatSetTempEntity));
                }
            }
            else if (entity.ID == "LVAR_OUT_CONTROL_WATTMETER_1W_1MIN_SUM")
            {
                // The already scaled NumericValue is copied into the text under a Display ID.
                DataEntity hemsSumOfPowerConsumpt = entity.Clone();
                hemsSumOfPowerConsumpt.TimeStamp = timeStamp;
                hemsSumOfPowerConsumpt.ID = "LVAR_OUT_CONTROL_WATTMETER_1W_1MIN_SUM_Display";
                hemsSumOfPowerConsumpt.Unit = MeasureType.KiloWatt;
                // The number becomes text with the current culture's default formatting.
                hemsSumOfPowerConsumpt.TextValue = hemsSumOfPowerConsumpt.NumericValue.ToString();
                EntityReceived(this, new DataEntityEventArgs(hemsSumOfPowerConsumpt));
            }
            else if (entity.ID == "LVAR_In_Device_staus_Heatpump_Boiler")
            {
                DataEntity deviceStatus = entity.Clone();
                deviceStatus.TimeStamp = timeStamp;
                // Only bit 1 is reported, and the ID stays the same.
                deviceStatus.NumericValue = (thisMessage.MsgValue & 0x00000002) >> 1;
                deviceStatus.TextValue = deviceStatus.NumericValue.ToString();
                EntityReceived(this, new DataEntityEventArgs(deviceStatus));
            }
            else if (entity.ID == "VAR_IN_MCC_GROUP_MODULE_ADDRESS")
            {
                // Bits 8-15 hold the group and bits 0-7 the module, and 0 means not set. Example:
                // 0x0305 gives "Group:3 / Module:5".
                int mccAddress = (thisMessage.MsgValue & 0x0000FF00) >> 8;
                int moduleAddress = thisMessage.MsgValue & 0x000000FF;
                string groupString =string.Empty;
                if(mccAddress == 0)
                {
                    groupString = "Group:Not setting";
                }else{
                    groupString = "Group:" + mccAddress;
                }
                
                string moduleString = string.Empty;
                if (moduleAddress == 0)
                {
                    moduleString = "Module:Not setting";
                }
                else
                {
                    moduleString = "Module:" + moduleAddress;
                }
                
                string message = groupString + " / " + moduleString;

               // The entity itself gets the text and is raised here. ParsePacket later raises the
               // same instance again from its list, so listeners see it twice.
               entity.TextValue=message;               
                EntityReceived(this, new DataEntityEventArgs(entity));


                DataEntity moduleChillerChannel = entity.Clone();
                moduleChillerChannel.TimeStamp = timeStamp;
                moduleChillerChannel.ID = "ModuleChiller_ChannelAddress";
                // The channel comes from the sender's address, not from the payload.
                moduleChillerChannel.NumericValue = entity.NSenderAddress.Channel;              
                moduleChillerChannel.TextValue = entity.NSenderAddress.Channel.ToString();
                
                EntityReceived(this, new DataEntityEventArgs(moduleChillerChannel));
            }


            else if (entity.ID == "VAR_IN_MCC_GROUP_MAIN")
            {
                // Bits 8-15 act as the activation flag and bits 0-7 as the channel compared with
                // the sender's. Example: 0x0103 from channel 3 gives "Main", and from channel 2
                // gives "no".
                int activation = (thisMessage.MsgValue & 0x0000FF00) >> 8;
                int mccAddress = thisMessage.MsgValue & 0x000000FF;
                string message = null;
                // The result is "Main" only when the activation byte is non-zero and the low byte
                // equals the sender's channel.
                if (activation != 0 && entity.NSenderAddress.Channel == mccAddress)
                {
                    message = "Main";
                }
                else
                {
                    message = "no";
                }

                entity.TextValue = message;

                // Raised here with its text. ParsePacket raises the same instance again later.
                EntityReceived(this, new DataEntityEventArgs(entity));
            }


            else if (entity.ID == "VAR_IN_MCC_MODULE_MAIN")
            {
                // The same rule as the group check above is applied to the module byte.
                int activation = (thisMessage.MsgValue & 0x0000FF00) >> 8;
                int moduleAddress = thisMessage.MsgValue & 0x000000FF;
                string message = null;
                if (activation != 0 && entity.NSenderAddress.Channel == moduleAddress)
                {
                    message = "Main";
                }
                else
                {
                    message = "no";
                }

                entity.TextValue = message;

                EntityReceived(this, new DataEntityEventArgs(entity));
            }

            else if (entity.ID == "VAR_IN_TEMP_WATER_OUT_F")
            {
                // The clone is raised now under the original ID. The entity itself is renamed and
                // raised later from ParsePacket's list, so one reading comes out under both IDs.
                DataEntity temp_water_outF = entity.Clone();
                temp_water_outF.TimeStamp = timeStamp;
                entity.ID = "VAR_IN_TEMP_WATER_OUT_EXTERNAL_F";
                EntityReceived(this, new DataEntityEventArgs(temp_water_outF));
            }

            else if (entity.ID == "VAR_IN_CHILLER_PHE_IN_P" || entity.ID == "VAR_IN_CHILLER_PHE_OUT_P")
            {
                // These pressures are raised now with the scaled number as text, and again from
                // ParsePacket's list.
                entity.TextValue = entity.NumericValue.ToString();
                EntityReceived(this, new DataEntityEventArgs(entity));
            }

            else if (entity.ID == "VAR_out_sensor_highpress" || entity.ID == "VAR_out_sensor_lowpress")
            {
                // A clone carries the saturated temperature, so the pressure entity keeps its own
                // value and ID.
                DataEntity saturatedTemp = entity.Clone();
                saturatedTemp.TimeStamp = timeStamp;
                if (entity.ID == "VAR_out_sensor_highpress")
                {
                    saturatedTemp.ID = "Saturated T_Pd";
                }
                else
                {
                    saturatedTemp.ID = "Saturated T_Ps";
                }

                // The key is the scaled pressure in its default ToString form, so it must match
                // how the mapping table writes its keys. This needs the rule file's MappingTable;
                // without it the call throws and ParsePacket drops the message.
                string saturatedText = _mappingTable.GetValue("SaturatedPressTempMap", entity.NumericValue.ToString());

                double saturatedValue;
                // The saturated temperature is raised only when the looked-up text parses as a
                // number.
                if (double.TryParse(saturatedText, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out saturatedValue))
                {
                    saturatedTemp.NumericValue = saturatedValue;


                    // The saturated entity keeps the reading's addresses but is marked as a
                    // Response, with a temperature unit.
                    saturatedTemp.NSenderAddress = entity.NSenderAddress;
                    saturatedTemp.NDestAddress = entity.NDestAddress;
                    saturatedTemp.NCommandPacket.PacketType = NPacketType.Response;
                    saturatedTemp.Unit = MeasureType.Temperature;

                    if (EntityReceived != null)
                    {
                        EntityReceived(this, new DataEntityEventArgs(saturatedTemp));
                    }
                }
            }

            else if (entity.ID == "LVAR_AD_MCU_PORT_SETUP")
            {
                DataEntity entityMcuID = entity.Clone();
                DataEntity entityMcuPort = entity.Clone();
                entityMcuID.TimeStamp = timeStamp;
                entityMcuPort.TimeStamp = timeStamp;
                entityMcuID.ID = "ENUM_IN_MCU_ID";
                entityMcuPort.ID = "ENUM_IN_MCU_PORT";

                // The high nibble of the low byte is the MCU id, shown in decimal, and the low
                // nibble is the port, shown in hex. Example: 0x2B gives "2" and "B".
                entityMcuID.NumericValue = (thisMessage.MsgValue & 0xF0) >> 4;
                entityMcuID.TextValue = ((int)entityMcuID.NumericValue).ToString();
                entityMcuPort.NumericValue = thisMessage.MsgValue & 0x0F;
                entityMcuPort.TextValue = ((int)entityMcuPort.NumericValue).ToString("X");
                EntityReceived(this, new DataEntityEventArgs(entityMcuID));
                EntityReceived(this, new DataEntityEventArgs(entityMcuPort));
            }

            else if (entity.ID == "LVAR_IN_AUTO_STATIC_PRESSURE")
            {
                if (EntityReceived != null)
                {
                    // Any non-zero low byte is "Enable".
                    DataEntity autoESPUsedEntity = entity.Clone();
                    autoESPUsedEntity.ID = "ENUM_IN_AUTO_ESP_USED";
                    autoESPUsedEntity.NumericValue = thisMessage.MsgValue & 0x000000FF;
                    autoESPUsedEntity.TextValue = ((int)autoESPUsedEntity.NumericValue == 0x0000) ? "Disable" : "Enable";
                    autoESPUsedEntity.TimeStamp = timeStamp;
                    EntityReceived(this, new DataEntityEventArgs(autoESPUsedEntity));
                }
            }

            else if (entity.ID == "LVAR_AD_INSTALL_LEVEL_COOL_MODE_UPPER")
            {
                DataEntity coolModeUpperEntity = entity.Clone();
                coolModeUpperEntity.TimeStamp = timeStamp;
                coolModeUpperEntity.ID = "VAR_IN_COOL_MODE_UPPER";
                // The upper 16 bits are taken unsigned in tenths, so 0x00FA gives 25.0. Only the
                // LOWER variants apply a sign step.
                coolModeUpperEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                coolModeUpperEntity.Unit = MeasureType.Temperature;
                EntityReceived(this, new DataEntityEventArgs(coolModeUpperEntity));
            }

            else if (entity.ID == "LVAR_AD_INSTALL_LEVEL_COOL_MODE_LOWER")
            {
                DataEntity coolModeLowerEntity = entity.Clone();

                coolModeLowerEntity.TimeStamp = timeStamp;
                coolModeLowerEntity.ID = "VAR_IN_COOL_MODE_LOWER";

                // The upper 16 bits are a signed value in tenths: 0xFFEC is 65516, minus 65536
                // gives -20, shown as -2.0.
                coolModeLowerEntity.NumericValue = (thisMessage.MsgValue & 0xFFFF0000) >> 16;
                if (coolModeLowerEntity.NumericValue > 32767D)
                {
                    coolModeLowerEntity.NumericValue = coolModeLowerEntity.NumericValue - 65535D - 1;
                }
                coolModeLowerEntity.NumericValue /= 10D;
                coolModeLowerEntity.Unit = MeasureType.Temperature;
                EntityReceived(this, new DataEntityEventArgs(coolModeLowerEntity));
            }

            else if (entity.ID == "LVAR_AD_INSTALL_LEVEL_HEAT_MODE_UPPER")
            {
                DataEntity heatModeUpperEntity = entity.Clone();
                heatModeUpperEntity.TimeStamp = timeStamp;
                heatModeUpperEntity.ID = "VAR_IN_HEAT_MODE_UPPER";
                // The same unsigned tenths rule as the cool upper limit applies.
                heatModeUpperEntity.NumericValue = ((thisMessage.MsgValue & 0xFFFF0000) >> 16) / 10D;
                heatModeUpperEntity.Unit = MeasureType.Temperature;
                EntityReceived(this, new DataEntityEventArgs(heatModeUpperEntity));
            }

            else if (entity.ID == "LVAR_AD_INSTALL_LEVEL_HEAT_MODE_LOWER")
            {
                DataEntity heatModeLowerEntity = entity.Clone();
                heatModeLowerEntity.TimeStamp = timeStamp;
                heatModeLowerEntity.ID = "VAR_IN_HEAT_MODE_LOWER";
                // The same signed tenths rule applies as for the cool lower limit.
                heatModeLowerEntity.NumericValue = (thisMessage.MsgValue & 0xFFFF0000) >> 16;

                if (heatModeLowerEntity.NumericValue > 32767D)
                {
                    heatModeLowerEntity.NumericValue = heatModeLowerEntity.NumericValue - 65535D - 1;
                }
                heatModeLowerEntity.NumericValue /= 10D;
                heatModeLowerEntity.Unit = MeasureType.Temperature;
                EntityReceived(this, new DataEntityEventArgs(heatModeLowerEntity));
            }

            else if (entity.ID == "LVAR_AD_ADDRESS_SETUP")
            {
                // Only the low byte is compared. Example: a low byte of 0x05 from a sender whose
                // SetAddress is 3 raises ENUM_IN_ADDRESS_SETUP_DUPLICATED with 5, and a low byte
                // of 3 raises nothing.
                long receivedAddress = thisMessage.MsgValue & 0x000000FF;
                // A low byte of 255 is ignored. Any other value that differs from the sender's own
                // SetAddress is reported.
                if (receivedAddress != 255 && receivedAddress != entity.NSenderAddress.SetAddress)
                {
                    DataEntity addressErrorEntity = entity.Clone();
                    addressErrorEntity.TimeStamp = timeStamp;
                    addressErrorEntity.ID = "ENUM_IN_ADDRESS_SETUP_DUPLICATED";
                    addressErrorEntity.NumericValue = receivedAddress;
                    addressErrorEntity.TextValue = receivedAddress.ToString();
                    EntityReceived(this, new DataEntityEventArgs(addressErrorEntity));
                }
            }
            else if (entity.ID == "VAR_OUT_HIGH_OVERLOAD_DETECT")
            {
                DataEntity entityCount = entity.Clone();
                DataEntity entityStatus = entity.Clone();
                entityCount.TimeStamp = timeStamp;
                entityStatus.TimeStamp = timeStamp;
                entityCount.ID = "ENUM_OUT_HIGH_OUTDOOR_TEMP_COUNT";
                entityStatus.ID = "ENUM_OUT_HIGH_OUTDOOR_TEMP_STATUS";

                // Bits 8-15 are the count and bits 0-7 the status.
                entityCount.NumericValue = (thisMessage.MsgValue & 0x0000FF00) >> 8;
                entityCount.TextValue = ((int)entityCount.NumericValue).ToString();
                entityStatus.NumericValue = (thisMessage.MsgValue & 0x000000FF);
                entityStatus.TextValue = ((int)entityStatus.NumericValue).ToString();
                // Count is raised before status, and both carry their number as decimal text.
                EntityReceived(this, new DataEntityEventArgs(entityCount));
                EntityReceived(this, new DataEntityEventArgs(entityStatus));
            }
            else if (entity.ID == "VAR_IN_DEFROST_SCHEDULE_1"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_2"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_3"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_4"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_5"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_6"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_7"
                || entity.ID == "VAR_IN_DEFROST_SCHEDULE_8"
                || entity.ID == "VAR_IN_NIGHT_START_SCHEDULE"
                || entity.ID == "VAR_IN_NIGHT_END_SCHEDULE"
                || entity.ID == "VAR_IN_CURRENT_TIME")
            {
                // The ID gets an ENUM_ prefix, and the text joins bits 8-15 and bits 0-7 with ':'
                // without padding, so 0x0805 gives "8:5".
                DataEntity newEntity = entity.Clone();
                newEntity.ID = "ENUM_" + entity.ID;
                double hour = (thisMessage.MsgValue & 0x0000FF00) >> 8;
                double minute = (thisMessage.MsgValue & 0x000000FF);
                newEntity.TextValue = hour + ":" + minute;
                EntityReceived(this, new DataEntityEventArgs(newEntity));
            }
            else if (entity.ID == "VAR_IN_THERMOSTAT_OUTPUT_STATUS")
            {
                // Bits 0-5 are outputs R1 to R6 and bit 8 is DI1; bits 6 and 7 are not read.
                DataEntity entityOP1 = entity.Clone();
                entityOP1.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R1";
                // Each output is one bit shifted down to 0 or 1. Example: 0x0105 gives R1 = 1, R3
                // = 1 and DI1 = 1, and the rest 0.
                entityOP1.NumericValue = (thisMessage.MsgValue & 0x00000001);
                entityOP1.TextValue = ((int)entityOP1.NumericValue).ToString();
                DataEntity entityOP2 = entity.Clone();
                entityOP2.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R2";
                entityOP2.NumericValue = (thisMessage.MsgValue & 0x00000002) >> 1;
                entityOP2.TextValue = ((int)entityOP2.NumericValue).ToString();
                DataEntity entityOP3 = entity.Clone();
                entityOP3.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R3";
                entityOP3.NumericValue = (thisMessage.MsgValue & 0x00000004) >> 2;
                entityOP3.TextValue = ((int)entityOP3.NumericValue).ToString();
                DataEntity entityOP4 = entity.Clone();
                entityOP4.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R4";
                entityOP4.NumericValue = (thisMessage.MsgValue & 0x00000008) >> 3;
                entityOP4.TextValue = ((int)entityOP4.NumericValue).ToString();
                DataEntity entityOP5 = entity.Clone();
                entityOP5.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R5";
                entityOP5.NumericValue = (thisMessage.MsgValue & 0x00000010) >> 4;
                entityOP5.TextValue = ((int)entityOP5.NumericValue).ToString();
                DataEntity entityOP6 = entity.Clone();
                entityOP6.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_R6";
                entityOP6.NumericValue = (thisMessage.MsgValue & 0x00000020) >> 5;
                entityOP6.TextValue = ((int)entityOP6.NumericValue).ToString();
                DataEntity entityDI1 = entity.Clone();
                entityDI1.ID = "VAR_IN_THERMOSTAT_OUTPUT_STATUS_DI1";
                entityDI1.NumericValue = (thisMessage.MsgValue & 0x00000100) >> 8;
                entityDI1.TextValue = ((int)entityDI1.NumericValue).ToString();
                // All seven flags are built first and then raised in order, R1 to R6 and DI1 last.
                EntityReceived(this, new DataEntityEventArgs(entityOP1));
                EntityReceived(this, new DataEntityEventArgs(entityOP2));
                EntityReceived(this, new DataEntityEventArgs(entityOP3));
                EntityReceived(this, new DataEntityEventArgs(entityOP4));
                EntityReceived(this, new DataEntityEventArgs(entityOP5));
                EntityReceived(this, new DataEntityEventArgs(entityOP6));
                EntityReceived(this, new DataEntityEventArgs(entityDI1));
            }
        }

        /// <summary>
        /// Sets the entity's number from MsgValue and its text from the Enum element's items, then
        /// raises extra entities for a few IDs. The entity itself is added by ParsePacket
        /// afterwards.
        /// </summary>
        private void ProcessEnumElement(XPathNavigator thisElement, NMessageSet thisMessage, XPathNavigator thisNavigator, DataEntity entity, XPathNavigator element, DateTime timeStamp)
        {
            if (entity.ID == "VAR_in_model_information")
            {
                // For model information, only the low byte is the enum value.
                entity.NumericValue = thisMessage.MsgValue & 0x000000FF;
            }
            else
            {
                // Every other enum ID uses the whole MsgValue as the lookup value.
                entity.NumericValue = thisMessage.MsgValue;
            }

            // The cast is exact because MsgValue is a whole number. GetEnumString searches the
            // Item children of the Enum element passed as thisElement.
            entity.TextValue = GetEnumString(thisElement, (int)entity.NumericValue);

            // The percent unit stays on the entity, so the event ParsePacket raises later for it
            // carries the unit too.
            if (entity.ID == "ENUM_IN_STATE_HUMIDITY_PERCENT")
            {
                entity.Unit = MeasureType.Percent;
                EntityReceived(this, new DataEntityEventArgs(entity));
            }

            if (entity.ID == "ENUM_IN_ALTERNATIVE_MODE")
            {
                // Value 9 sets the wind-free flag and 8 the sleep flag; any other value clears
                // both. Both flags are always raised.
                if (entity.NumericValue == 0x0009)
                {
                    DataEntity WindFreeEntity = entity.Clone();
                    WindFreeEntity.TimeStamp = timeStamp;
                    WindFreeEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_WINDFREE";
                    WindFreeEntity.NumericValue = 0x0001;
                    EntityReceived(this, new DataEntityEventArgs(WindFreeEntity));

                    DataEntity SleepEntity = entity.Clone();
                    SleepEntity.TimeStamp = timeStamp;
                    SleepEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_SLEEP";
                    SleepEntity.NumericValue = 0x0000;
                    EntityReceived(this, new DataEntityEventArgs(SleepEntity));
                }
                else if (entity.NumericValue == 0x0008)
                {
                    DataEntity WindFreeEntity = entity.Clone();
                    WindFreeEntity.TimeStamp = timeStamp;
                    WindFreeEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_WINDFREE";
                    WindFreeEntity.NumericValue = 0x0000;
                    EntityReceived(this, new DataEntityEventArgs(WindFreeEntity));

                    DataEntity SleepEntity = entity.Clone();
                    SleepEntity.TimeStamp = timeStamp;
                    SleepEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_SLEEP";
                    SleepEntity.NumericValue = 0x0001;
                    EntityReceived(this, new DataEntityEventArgs(SleepEntity));
                }
                else
                {
                    DataEntity WindFreeEntity = entity.Clone();
                    WindFreeEntity.TimeStamp = timeStamp;
                    WindFreeEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_WINDFREE";
                    WindFreeEntity.NumericValue = 0x0000;
                    EntityReceived(this, new DataEntityEventArgs(WindFreeEntity));

                    DataEntity SleepEntity = entity.Clone();
                    SleepEntity.TimeStamp = timeStamp;
                    SleepEntity.ID = "ENUM_IN_ALTERNATIVE_MODE_SLEEP";
                    SleepEntity.NumericValue = 0x0000;
                    EntityReceived(this, new DataEntityEventArgs(SleepEntity));
                }
            }

            if (entity.ID == "ENUM_IN_STATE_SH_PLUS16")
            {
                // The changed value is raised as a separate clone, so the entity keeps the raw
                // number for ParsePacket.
                DataEntity entitySH = entity.Clone();
                entitySH.ID = "ENUM_IN_STATE_SH_PLUS16_CHANGE";
                // The value carries an offset of 16, so 20 becomes 4.
                entitySH.NumericValue = (entity.NumericValue - 16);
                entitySH.TextValue = entitySH.NumericValue.ToString();
                EntityReceived(this, new DataEntityEventArgs(entitySH));
            }
        }

        /// <summary>
        /// Evaluates a Condition's LogicalOperation children into one result and then applies its
        /// Action. A false return makes ParsePacket discard what it had collected and skip later
        /// Range elements.
        /// </summary>
        private bool ProcessConditionElement(XPathNavigator conditionElement, DataEntity entity, NMessageSet thisMessage)
        {
            // retBool starts true, so an unknown KindOfAction, or a replace action whose condition
            // failed, keeps what has been collected.
            bool retBool = true;

            XPathNodeIterator logicalOperations = conditionElement.Select("./ns:LogicalOperation", NPacketParser._namespaceManager);
            // validCondition starts true, so a Condition without any LogicalOperation holds.
            bool validCondition = true;
            double[] operandValues = null;
            string[] addressValues = null;
            string[] stringValues = null;
            bool destinationMatched = false;
            foreach (XPathNavigator logicalOperationElement in logicalOperations)
            {
                string oper = logicalOperationElement.GetAttribute("Operator", "");
                XPathNodeIterator operands = logicalOperationElement.SelectChildren(XPathNodeType.Element);
                // All three are reset for each operation, and exactly one is filled below, which
                // picks the comparison branch.
                operandValues = null; addressValues = null; stringValues = null;
                // The operand kind is found by a substring search in the markup, so one operand
                // typed addressvariable or stringvariable decides the kind for the whole
                // operation. Address is checked before string, and numeric is the fallback.
                if (operands.Current.InnerXml.Contains("addressvariable"))
                    addressValues = GetAddressValue(operands, entity.NSenderAddress);
                else if (operands.Current.InnerXml.Contains("stringvariable"))
                    stringValues = GetStringValue(operands, entity.NSenderAddress);
                else
                    operandValues = GetOperandValue(operands, entity.NSenderAddress);





                if (operandValues != null)
                {
                    // Equal is always evaluated and replaces the result so far. Greater Than and
                    // Less Than are evaluated only while the result is still true. The operations
                    // therefore act as an AND, except that a later Equal can turn an earlier
                    // failure back to true.
                    if (oper == "Equal")
                    {
                        // A NaN operand from a missing variable makes every numeric comparison
                        // false.
                        if (operandValues[0] == operandValues[1])
                        {
                            validCondition = true;
                            continue;
                        }
                        else
                        {
                            validCondition = false;
                            continue;
                        }
                    }
                    else if ((oper == "Greater Than") && (validCondition == true))
                    {
                        // Operands compare first against second, so [5, 3] passes Greater Than and
                        // fails Less Than.
                        if (operandValues[0] > operandValues[1])
                        {
                            validCondition = true;
                            continue;
                        }
                        else
                        {
                            validCondition = false;
                            continue;
                        }
                    }
                    else if ((oper == "Less Than") && (validCondition == true))
                    {
                        if (operandValues[0] < operandValues[1])
                        {
                            validCondition = true;
                            continue;
                        }
                        else
                        {
                            validCondition = false;
                            continue;
                        }
                    }
                }
                else if (stringValues != null)
                {
                    // Equal is the only string operator. Any other leaves validCondition as it
                    // was.
                    if (oper == "Equal")
                    {
                        // String Equal is a containment test: the first value must contain the
                        // second. An empty second value always matches, and a missing variable
                        // reads as empty.
                        if (stringValues[0].Contains(stringValues[1]))
                        {
                            validCondition = true;
                            continue;
                        }
                        else
                        {
                            validCondition = false;
                            continue;
                        }
                    }
                }
                else
                {
                    // This branch runs when an operand was typed addressvariable. Only Equal is
                    // handled, and other operators leave the condition unchanged.
                    if (oper == "Equal")
                    {
                        // Only a first operand of "DA" is handled; it compares the packet's
                        // destination text with the second operand. The condition stays true
                        // either way, and the match is kept in destinationMatched for replaceID.
                        switch (addressValues[0])
                        {
                            case "DA":
                                // The destination is compared through NAddress.ToString, so the
                                // rule's constant must be written in exactly that form.
                                if (entity.NDestAddress.ToString() == addressValues[1])
                                {
                                    validCondition = true;
                                    destinationMatched = true;
                                }
                                else
                                {
                                    validCondition = true;
                                    destinationMatched = false;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

            }

            // Every Condition needs an Action child. Without one this is null, the next call
            // throws, and ParsePacket drops the message.
            XPathNavigator action = conditionElement.SelectSingleNode("./ns:Action", NPacketParser._namespaceManager);
            // enable returns the condition result. replaceValue and replaceID act only when the
            // condition holds; otherwise they return true and leave the entity as it is.
            if (action.GetAttribute("KindOfAction", "") == "enable")
            {
                if (validCondition == true)
                    retBool = true;
                else
                    retBool = false;
            }
            else if (action.GetAttribute("KindOfAction", "") == "replaceValue" && validCondition == true)
            {
                // The variable is looked up per sender address and parsed with the invariant
                // culture. If it is missing, the method returns false and ParsePacket discards
                // what it collected.
                VariableContent thisVariable = Variables.GetContent(action.Value, entity.NSenderAddress.ToString());
                if (thisVariable != null)
                {
                    // The stored text must parse as a number with '.' as the decimal point, or
                    // double.Parse throws and the message is dropped.
                    entity.NumericValue = double.Parse(thisVariable.Data, CultureInfo.InvariantCulture);
                }
                else
                    retBool = false;
            }
            else if (action.GetAttribute("KindOfAction", "") == "replaceID" && validCondition == true)
            {
                // replaceID renames the entity only when the DA comparison matched; it returns
                // true in both cases.
                if (destinationMatched == true)
                {
                    // The Action's text becomes the ID, and rule elements after this Condition see
                    // the new ID in their ID-specific branches.
                    entity.ID = action.Value;
                }
                retBool = true;
            }

            return retBool;
        }

        /// <summary>
        /// Folds the message rule's Arithmatic children into the value and returns it.
        /// ProcessVariableElement stores the result in NumericValue after the Signed step. Example:
        /// LogicalAnd 0x0F00 then RightShift 8 turn 0x0A35 into 0x0A, which is 10.
        /// </summary>
        private double ProcessArithmaticElement(XPathNavigator thisNavigator, double value)
        {
            XPathNodeIterator arithmaticElements = thisNavigator.Select("ns:Arithmatic", NPacketParser._namespaceManager);

            // All Arithmatic children are applied in document order to one running value, so their
            // order in the rule file matters. Example: Division 10 then Add -40 turn 650 into 25.
            double ret = value;
            foreach (XPathNavigator navi in arithmaticElements)
            {

                double scale;
                string tmpAHex = null;
                string operation = navi.GetAttribute("Operation", "");

                // This test is case-sensitive, while the switch below is not. A LogicalAnd operand
                // must be written as "0x" hex, e.g. "0x00FF".
                if (operation.Equals("LogicalAnd"))
                {
                    if (navi.Value.Contains("0x"))
                    {
                        tmpAHex = navi.Value;
                        tmpAHex = tmpAHex.Substring(2, tmpAHex.Length - 2);
                    }
                    scale = int.Parse(tmpAHex, NumberStyles.HexNumber);
                }
                else
                {
                    // Every other operation text is parsed with the invariant culture, so "0.1"
                    // means one tenth on any system.
                    scale = double.Parse(navi.Value, CultureInfo.InvariantCulture);
                }

                // Operation names are matched upper-cased, in short and long forms. An unknown
                // name is skipped and leaves the value unchanged.
                operation = operation.ToUpper(CultureInfo.InvariantCulture);
                switch (operation)
                {
                    case "ADD":
                    case "ADDITION":
                        ret += scale;
                        break;
                    case "SUB":
                    case "SUBTRACT":
                        ret -= scale;
                        break;
                    case "MUL":
                    case "MULTIPLY":
                        ret *= scale;
                        break;
                    case "DIV":
                    case "DIVISION":
                        ret /= scale;
                        break;
                    case "SUBSTITUTION":
                        // Substitution discards the received number and puts the constant in its
                        // place.
                        ret = scale;
                        break;
                    case "LOGICALAND":
                        // Bitwise steps truncate the running value to int first, so a fraction
                        // from an earlier division is lost.
                        ret = (int)ret & (int)scale;
                        break;
                    case "RIGHTSHIFT":
                        // Example: 0x1234 shifted right by 8 gives 0x12, which is 18.
                        ret = (int)ret >> (int)scale;
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds one auto-inspection entity from a two-bit field of MsgValue.
        /// ProcessVariableElement raises each one directly.
        /// </summary>
        private DataEntity CreateTestRunDataEntity(NMessageSet thisMessage, NAddress senderAddress, string id, int byteIndex, int bitIndex)
        {
            DataEntity entity = new DataEntity();
            // byteIndex picks one byte of MsgValue (0 is the lowest) and bitIndex a two-bit field
            // inside it. Example: MsgValue 0x24 gives 1 at bitIndex 2 and 2 at bitIndex 4.
            int checkByte = (thisMessage.MsgValue & (0x000000FF << (byteIndex * 8))) >> (byteIndex * 8);
            // For byteIndex 3 the mask reaches the sign bit of checkByte, but this step keeps only
            // bits 0 to 7, so the field comes out the same.
            int checkResult = (checkByte & (0x00000003 << bitIndex)) >> bitIndex;
            entity.ID = id;
            entity.NumericValue = checkResult;
            entity.NSenderAddress = senderAddress;
            entity.NCommandPacket.PacketType = NPacketType.Response;
            // Like the version entities, these are addressed to this tool and marked Response.
            entity.NDestAddress = NAddress.GetMyAddress();
            // Only 1 and 2 have fixed texts. Both 0 and 3 show the localized undetermined text.
            switch (checkResult)
            {
                case 1:
                    entity.TextValue = "OK";
                    break;

                case 2:
                    entity.TextValue = "NG";
                    break;

                default:
                    entity.TextValue = LocalText.GetInstance().GetAppText("TestRun_Undetermined");
                    break;
            }

            return entity;
        }

        /// <summary>
        /// Operand texts are returned in document order, and both address types are taken as
        /// written. An operand of any other type yields an empty string so positions stay aligned.
        /// </summary>
        private string[] GetAddressValue(XPathNodeIterator operands, NAddress targetAddress)
        {
            List<string> retList = new List<string>();
            foreach (XPathNavigator source in operands)
            {
                string addressValue = "";
                string type = source.GetAttribute("Type", "");

                if (type == "addressvariable")
                {

                    // For an addressvariable the text is a keyword, such as "DA", that
                    // ProcessConditionElement switches on. It is not a value looked up from
                    // Variables.
                    addressValue = source.Value;

                }
                else if (type == "addressconstant")
                {
                    addressValue = source.Value;
                }

                retList.Add(addressValue);
            }
            // There is one entry for each operand element, so the comparison reads positions 0 and
            // 1 only when the operation has at least two children.
            return retList.ToArray();
        }

        /// <summary>
        /// A missing string variable reads as empty, and another type yields an empty string.
        /// </summary>
        private string[] GetStringValue(XPathNodeIterator operands, NAddress targetAddress)
        {
            List<string> retList = new List<string>();
            foreach (XPathNavigator source in operands)
            {
                string stringValue = string.Empty;
                string type = source.GetAttribute("Type", "");
                if (type == "stringvariable")
                {
                    // The variable is looked up by name together with the sender's address text,
                    // so one name can hold different data for each unit.
                    VariableContent variable = Variables.GetContent(source.Value, targetAddress.ToString());
                    if (variable == null)
                        stringValue = string.Empty;
                    else
                        stringValue = variable.Data;
                }
                else if (type == "stringconstant")
                {
                    stringValue = source.Value;
                }

                retList.Add(stringValue);
            }
            return retList.ToArray();
        }

        /// <summary>
        /// A missing variable yields NaN. A present one is parsed with the invariant culture and
        /// must be numeric. Operands of other types count as 0.
        /// </summary>
        private double[] GetOperandValue(XPathNodeIterator operands, NAddress targetAddress)
        {
            List<double> retList = new List<double>();
            foreach (XPathNavigator source in operands)
            {
                double operandValue = 0;
                string type = source.GetAttribute("Type", "");
                if (type == "variable")
                {
                    // The lookup uses the sender's address, as for string variables.
                    VariableContent variable = Variables.GetContent(source.Value, targetAddress.ToString());
                    if (variable == null)
                        operandValue = double.NaN;
                    else
                        operandValue = double.Parse(variable.Data, CultureInfo.InvariantCulture);
                }
                else if (type == "constant")
                {
                    // ValueAsDouble follows XML number rules, so a constant must use '.' for
                    // decimals and no grouping.
                    operandValue = source.ValueAsDouble;
                }

                retList.Add(operandValue);
            }
            // As with the other operand readers, the array has one entry for each operand, in
            // document order.
            return retList.ToArray();
        }

        /// <summary>
        /// This maps one option byte by its position. The returned entity is a clone of entity, so
        /// a position without a case keeps the message ID and is still returned.
        /// </summary>
        private DataEntity ParseOutdoorBasicOption(int index, byte value, NAddress nAddress, DataEntity entity, List<DataEntity> resultEntities)
        {
            // Every position gets its own clone, and NumericValue holds the raw byte except at
            // position 35, which scales it.
            DataEntity dataEntity = entity.Clone();
            dataEntity.NumericValue = value;

            switch (index)
            {
                // Example: position 3 with value 2 gives BoptID_CurLimit with "90%", and position
                // 0 with value 5 gives BoptID_CompCut with "Undefined".
                case 0:
                    dataEntity.ID = "BoptID_CompCut";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Comp1 Cut";
                            break;
                        case 2:
                            dataEntity.TextValue = "Comp2 Cut";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 1:
                    DataEntity cduEntity = entity.Clone();
                    cduEntity.ID = "BoptID_CDUTemp";
                    // Position 1 also yields the CDU temperature as the negated byte, so 5 gives
                    // -5.
                    cduEntity.NumericValue = value * -1;
                    cduEntity.TextValue = cduEntity.NumericValue.ToString();
                    // The CDU entity's number is the negated byte, while the entity returned for
                    // this position keeps the raw byte.
                    resultEntities.Add(cduEntity);
                    dataEntity.ID = "BoptID_CapaRevC";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "7~9°";
                            break;
                        case 1:
                            dataEntity.TextValue = "5~7°";
                            break;
                        case 2:
                            dataEntity.TextValue = "9~11°";
                            break;
                        case 3:
                            dataEntity.TextValue = "10~12°";
                            break;
                        case 4:
                            dataEntity.TextValue = "11~13°";
                            break;
                        case 5:
                            dataEntity.TextValue = "12~14°";
                            break;
                        case 6:
                            dataEntity.TextValue = "13~15°";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 2:
                    dataEntity.ID = "BoptID_CapaRevH";
                    // The texts do not follow the byte order: 0 is "30", 1 to 5 count up from "25"
                    // to "29", and 6 to 8 go on from "31".
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "30";
                            break;
                        case 1:
                            dataEntity.TextValue = "25";
                            break;
                        case 2:
                            dataEntity.TextValue = "26";
                            break;
                        case 3:
                            dataEntity.TextValue = "27";
                            break;
                        case 4:
                            dataEntity.TextValue = "28";
                            break;
                        case 5:
                            dataEntity.TextValue = "29";
                            break;
                        case 6:
                            dataEntity.TextValue = "31";
                            break;
                        case 7:
                            dataEntity.TextValue = "32";
                            break;
                        case 8:
                            dataEntity.TextValue = "33";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 3:
                    dataEntity.ID = "BoptID_CurLimit";
                    // The limit falls by 5 percent per step, from "100%" at 0 to "50%" at 10, and
                    // 11 means no limit.
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "100%";
                            break;
                        case 1:
                            dataEntity.TextValue = "95%";
                            break;
                        case 2:
                            dataEntity.TextValue = "90%";
                            break;
                        case 3:
                            dataEntity.TextValue = "85%";
                            break;
                        case 4:
                            dataEntity.TextValue = "80%";
                            break;
                        case 5:
                            dataEntity.TextValue = "75%";
                            break;
                        case 6:
                            dataEntity.TextValue = "70%";
                            break;
                        case 7:
                            dataEntity.TextValue = "65%";
                            break;
                        case 8:
                            dataEntity.TextValue = "60%";
                            break;
                        case 9:
                            dataEntity.TextValue = "55%";
                            break;
                        case 10:
                            dataEntity.TextValue = "50%";
                            break;
                        case 11:
                            dataEntity.TextValue = "No Limit";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 4:
                    dataEntity.ID = "BoptID_OilRec";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 5:
                    dataEntity.ID = "BoptID_Defrost";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 6:
                    // Values 0 to 20 have fixed texts, and anything higher is "Undefined".
                    dataEntity.ID = "BoptID_FanRev";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                        case 2:
                            dataEntity.TextValue = "상시 2 Step";
                            break;
                        case 3:
                            dataEntity.TextValue = "상시 3 Step";
                            break;
                        case 4:
                            dataEntity.TextValue = "상시 4Step";
                            break;
                        case 5:
                            dataEntity.TextValue = "상시 5 Step";
                            break;
                        case 6:
                            dataEntity.TextValue = "상시 6 Step";
                            break;
                        case 7:
                            dataEntity.TextValue = "상시 7 Step";
                            break;
                        case 8:
                            dataEntity.TextValue = "상시 8 Step";
                            break;
                        case 9:
                            dataEntity.TextValue = "상시 9 Step";
                            break;
                        case 10:
                            dataEntity.TextValue = "상시 10 Step";
                            break;
                        case 11:
                            dataEntity.TextValue = "정음모드 1 Step";
                            break;
                        case 12:
                            dataEntity.TextValue = "정음모드 2 Step";
                            break;
                        case 13:
                            dataEntity.TextValue = "정음모드 3 Step";
                            break;
                        case 14:
                            dataEntity.TextValue = "정음모드 4 Step";
                            break;
                        case 15:
                            dataEntity.TextValue = "정음모드 5 Step";
                            break;
                        case 16:
                            dataEntity.TextValue = "정음모드 6 Step";
                            break;
                        case 17:
                            dataEntity.TextValue = "정음모드 7 Step";
                            break;
                        case 18:
                            dataEntity.TextValue = "정음모드 8 Step";
                            break;
                        case 19:
                            dataEntity.TextValue = "정음모드 9 Step";
                            break;
                        case 20:
                            dataEntity.TextValue = "정음모드 10 Step";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 7:
                    DataEntity cduSilenceEntity = entity.Clone();
                    // Position 7 also yields a CDU silence entity; for values 7 to 9 it gets short
                    // fixed texts instead of localized ones.
                    cduSilenceEntity.ID = "BoptID_CDU_Silence";
                    // The returned entity is the Silence one. The CDU entity is added to the list
                    // even for an undefined value.
                    dataEntity.ID = "BoptID_Silence";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            cduSilenceEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level1");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level1");
                            break;
                        case 2:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level2");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level2");
                            break;
                        case 3:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level3");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level3");
                            break;
                        case 4:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level1_External");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level1_External");
                            break;
                        case 5:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level2_External");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level2_External");
                            break;
                        case 6:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level3_External");
                            cduSilenceEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level3_External");
                            break;
                        case 7:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level1_All");
                            cduSilenceEntity.TextValue = "Level1/RTC";
                            break;
                        case 8:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level2_All");
                            cduSilenceEntity.TextValue = "Level2/RTC";
                            break;
                        case 9:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableSilence_Level3_All");
                            cduSilenceEntity.TextValue = "Level3/RTC";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            cduSilenceEntity.TextValue = "Undefined";
                            break;
                    }
                    // Only the CDU entity's ID and text are set here.
                    resultEntities.Add(cduSilenceEntity);
                    break;

                case 8:
                    dataEntity.ID = "BoptID_Drop";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Reverse Head Level1";
                            break;
                        case 2:
                            dataEntity.TextValue = "Reverse Head Level2";
                            break;
                        case 3:
                            dataEntity.TextValue = "Forward Head";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 9:
                    dataEntity.ID = "BoptID_PipeLen";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Level1";
                            break;
                        case 2:
                            dataEntity.TextValue = "Level2";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 10:
                    dataEntity.ID = "BoptID_PowerSav";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 11:
                    dataEntity.ID = "BoptID_RotatDefrost";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 12:
                    dataEntity.ID = "BoptID_CoolingLowTempArea";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 13:
                    dataEntity.ID = "BoptID_CurLimit_UPL";
                    // The texts match position 1's table, with 0x7F added as "No Apply".
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "7~9°";
                            break;
                        case 1:
                            dataEntity.TextValue = "5~7°";
                            break;
                        case 2:
                            dataEntity.TextValue = "9~11°";
                            break;
                        case 3:
                            dataEntity.TextValue = "10~12°";
                            break;
                        case 4:
                            dataEntity.TextValue = "11~13°";
                            break;
                        case 5:
                            dataEntity.TextValue = "12~14°";
                            break;
                        case 6:
                            dataEntity.TextValue = "13~15°";
                            break;
                        case 0x7f:
                            dataEntity.TextValue = "No Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 14:
                    dataEntity.ID = "BoptID_CapaRevH_UPL";
                    // The values match position 2's table written with a percent sign, with 0x7F
                    // added as "No Apply".
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "30%";
                            break;
                        case 1:
                            dataEntity.TextValue = "25%";
                            break;
                        case 2:
                            dataEntity.TextValue = "26%";
                            break;
                        case 3:
                            dataEntity.TextValue = "27%";
                            break;
                        case 4:
                            dataEntity.TextValue = "28%";
                            break;
                        case 5:
                            dataEntity.TextValue = "29%";
                            break;
                        case 6:
                            dataEntity.TextValue = "31%";
                            break;
                        case 7:
                            dataEntity.TextValue = "32%";
                            break;
                        case 8:
                            dataEntity.TextValue = "33%";
                            break;
                        case 0x7f:
                            dataEntity.TextValue = "No Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 15:
                    dataEntity.ID = "BoptID_CapaRevC_UPL";
                    // The texts match position 3's percentage table, with 0x7F added as "No
                    // Apply".
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "100%";
                            break;
                        case 1:
                            dataEntity.TextValue = "95%";
                            break;
                        case 2:
                            dataEntity.TextValue = "90%";
                            break;
                        case 3:
                            dataEntity.TextValue = "85%";
                            break;
                        case 4:
                            dataEntity.TextValue = "80%";
                            break;
                        case 5:
                            dataEntity.TextValue = "75%";
                            break;
                        case 6:
                            dataEntity.TextValue = "70%";
                            break;
                        case 7:
                            dataEntity.TextValue = "65%";
                            break;
                        case 8:
                            dataEntity.TextValue = "60%";
                            break;
                        case 9:
                            dataEntity.TextValue = "55%";
                            break;
                        case 10:
                            dataEntity.TextValue = "50%";
                            break;
                        case 11:
                            dataEntity.TextValue = "No Limit";
                            break;
                        case 0x7f:
                            dataEntity.TextValue = "No Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 16:
                    dataEntity.ID = "BoptID_NasaChannel";
                    // Values below 0x10 are a manual channel, and 0x10 means auto addressing.
                    if (value < 0x10)
                    {
                        // Example: 5 gives "Manual Setting : 5", and any value above 0x10 is
                        // "Undefined".
                        dataEntity.TextValue = "Manual Setting : " + value.ToString();
                    }
                    else if (value == 0x10)
                    {
                        dataEntity.TextValue = "Auto Addressing";
                    }
                    else
                    {
                        dataEntity.TextValue = "Undefined";
                    }
                    break;

                case 17:
                    dataEntity.ID = "BoptID_SnowProtectionControl";
                    // Here 0 means Apply and 1 No Apply, the reverse of the other Apply flags in
                    // this table.
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "No Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 18:
                    dataEntity.ID = "BoptID_FlowWaterControl";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "N/A";
                            break;
                        case 1:
                            dataEntity.TextValue = "7~10V";
                            break;
                        case 2:
                            dataEntity.TextValue = "5~10V";
                            break;
                        case 3:
                            dataEntity.TextValue = "3~10V";
                            break;
                        default:
                            // Unknown values here read "Value:Out of bound" rather than
                            // "Undefined".
                            dataEntity.TextValue = "Value:Out of bound";
                            break;
                    }
                    break;
                case 19:
                    dataEntity.ID = "BoptID_ForcedSilence";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Level1";
                            break;
                        case 2:
                            dataEntity.TextValue = "Level2";
                            break;
                        case 3:
                            dataEntity.TextValue = "Level3";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 20:
                    // Positions 20 to 22 have no default, so other values keep the text cloned
                    // from entity.
                    dataEntity.ID = "BoptID_FastStart";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                    }
                    break;
                case 21:
                    dataEntity.ID = "BoptID_LimitMaximumCoolCapa";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                    }
                    break;
                case 22:
                    dataEntity.ID = "BoptID_GasLeakRefrigerantRecovery";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option";
                            break;
                    }
                    break;
                case 23:
                    dataEntity.ID = "BoptID_FlowWaterSetting";
                    // Values 0 and 3 both show the water setting.
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableCirculationSetting_Water");
                            break;
                        case 1:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableCirculationSetting_AntiFreeze1");
                            break;
                        case 2:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableCirculationSetting_AntiFreeze2");
                            break;
                        case 3:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("OutdoorTableCirculationSetting_Water");
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 24:
                    dataEntity.ID = "BoptID_LAKitSetting";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 25:
                    DataEntity cduEmergencyEntity = entity.Clone();
                    // Position 25 also yields a CDU entity with its own texts.
                    cduEmergencyEntity.ID = "BoptID_CDU_EmergencyOperation";
                    // The returned entity gets the plain texts, and the CDU entity its own texts
                    // for values 1 and 2.
                    dataEntity.ID = "BoptID_EmergencyOperation";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            cduEmergencyEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "High humidity";
                            cduEmergencyEntity.TextValue = "펌프배수";
                            break;
                        case 2:
                            dataEntity.TextValue = "Low humidity";
                            cduEmergencyEntity.TextValue = "자연배수";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            cduEmergencyEntity.TextValue = "Undefined";
                            break;
                    }
                    resultEntities.Add(cduEmergencyEntity);
                    break;
                case 26:
                    dataEntity.ID = "BoptID_BaseHeater";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 27:
                    dataEntity.ID = "BoptID_CarrierFrequency";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Default";
                            break;
                        case 1:
                            dataEntity.TextValue = "Option1";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;

                case 28:
                    dataEntity.ID = "BoptID_AuxHeater";
                    // Values 1 to 4 are fixed minute texts, and 5 is looked up in the localized
                    // texts.
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "30 min.";
                            break;
                        case 2:
                            dataEntity.TextValue = "15 min.";
                            break;
                        case 3:
                            dataEntity.TextValue = "10 min.";
                            break;
                        case 4:
                            dataEntity.TextValue = "5 min.";
                            break;
                        case 5:
                            dataEntity.TextValue = LocalText.GetInstance().GetAppText("Idiom_Immediately");
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 29:
                    dataEntity.ID = "BoptID_AutoChangeOver";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 30:
                    dataEntity.ID = "BoptID_EmergencyDefrost";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                case 31:
                    dataEntity.ID = "BoptID_ReductionDiameterPipe";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "No Apply";
                            break;
                        case 1:
                            dataEntity.TextValue = "Apply";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
                // Positions 32 to 34, and 37 onward, have no case and come back as clones with the
                // message ID and the raw byte.
                case 35:
                    dataEntity.ID = "BoptID_StopTime";
                    // Position 35 is stored times 10, so 6 gives 60.
                    dataEntity.NumericValue = value * 10;
                    dataEntity.TextValue = dataEntity.NumericValue.ToString();
                    break;
                case 36:
                    dataEntity.ID = "BoptID_LiquidTubeTemp";
                    switch (value)
                    {
                        case 0:
                            dataEntity.TextValue = "Basic";
                            break;
                        case 1:
                            dataEntity.TextValue = "단열 미실시(△T -6℃)";
                            break;
                        case 2:
                            dataEntity.TextValue = "단열 미실시(△T -4℃)";
                            break;
                        case 3:
                            dataEntity.TextValue = "단열 미실시(△T -2℃)";
                            break;
                        case 4:
                            dataEntity.TextValue = "단열 미실시(△T 0℃)";
                            break;
                        case 5:
                            dataEntity.TextValue = "단열 미실시(△T +2℃)";
                            break;
                        case 6:
                            dataEntity.TextValue = "단열 미실시(△T +4℃)";
                            break;
                        case 7:
                            dataEntity.TextValue = "단열 미실시(△T +6℃)";
                            break;
                        case 8:
                            dataEntity.TextValue = "단열 미실시(△T +8℃)";
                            break;
                        case 9:
                            dataEntity.TextValue = "단열 미실시(△T +10℃)";
                            break;
                        case 10:
                            dataEntity.TextValue = "단열 미실시(고습조건)";
                            break;
                        default:
                            dataEntity.TextValue = "Undefined";
                            break;
                    }
                    break;
            }

            // This returns null only when the clone's ID is empty, which can happen only at a
            // position with no case.
            if (string.IsNullOrEmpty(dataEntity.ID))
            {
                return null;
            }
            return dataEntity;
        }

        /// <summary>
        /// Builds the table entity for one FSV address answer: the id from bytes 0-1, the step from
        /// byte 3, the data type from byte 4, and the limits, value and used flag from
        /// entity.FsvInfo, which the caller must have set.
        /// </summary>
        private DataEntity ParseFSVtableInformation(byte[] structure, NAddress nAddress, DataEntity entity, List<DataEntity> resultEntities)
        {
            int fsvId = structure[0] << 8 | structure[1];

            DataEntity dataEntity = entity.Clone();
            // Numbers from 1001 to 6999 are named FSV_n and all others COLD_CHAIN_OPTION_n. For
            // example, 2001 gives FSV_2001 and 40021 gives COLD_CHAIN_OPTION_40021.
            dataEntity.FsvID = "COLD_CHAIN_OPTION_" + fsvId.ToString();
            // Both bounds are exclusive, so 1000 and 7000 themselves keep the COLD_CHAIN_OPTION_
            // name.
            if (fsvId > 1000 && fsvId < 7000)
                dataEntity.FsvID = "FSV_" + fsvId.ToString();

            dataEntity.ID = dataEntity.FsvID;
            // Byte 3 is the step and byte 4 the data type. Min, max, current value and the used
            // flag come from the FsvInfo the caller parsed.
            dataEntity.FsvStepOfValue = structure[3];
            // The byte is cast straight to the enum, so a value with no named member is kept as a
            // number.
            dataEntity.FsvDataType = (FSVDataType)structure[4];
            dataEntity.FsvMinValue = entity.FsvInfo.Min;
            dataEntity.FsvMaxValue = entity.FsvInfo.Max;
            dataEntity.FsvValue = entity.FsvInfo.CurrentValue;
            dataEntity.FsvUsed = entity.FsvInfo.Used;

            // The text switch uses the current value truncated to int.
            int valueInt = (int)dataEntity.FsvValue;

            // The text tables are chosen by id. Ids 7, 8, 10, 527 and 626 lie outside 1001 to
            // 6999, so they are named COLD_CHAIN_OPTION_ even though they share the Normal/Timer
            // text with 4041 and 5009. Example: id 4062 with value 2 reads "7min close/3min.
            // open".
            switch (fsvId)
            {
                case 7:
                case 8:
                case 10:
                case 527:
                case 626:
                case 4041:
                case 5009:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "Normal";
                            break;

                        case 1:
                            dataEntity.TextValue = "Timer";
                            break;

                        default:
                            dataEntity.TextValue = "-";
                            break;
                    }

                    break;

                // These cases have no default, so other values keep the text cloned from entity.
                case 4062:
                case 4063:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "Close";
                            break;

                        case 1:
                            dataEntity.TextValue = "Open";
                            break;

                        case 2:
                            dataEntity.TextValue = "7min close/3min. open";
                            break;
                    }
                    break;

                case 6041:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "2Way valve";
                            break;

                        case 1:
                            dataEntity.TextValue = "Water pump";
                            break;

                    }
                    break;

                case 40001:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "Aux1";
                            break;

                        case 1:
                            dataEntity.TextValue = "조명";
                            break;

                        default:
                            dataEntity.TextValue = "-";
                            break;
                    }
                    break;

                case 40003:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "조명";
                            break;

                        case 1:
                            dataEntity.TextValue = "Aux1";
                            break;

                        case 2:
                            dataEntity.TextValue = "Aux2";
                            break;

                        default:
                            dataEntity.TextValue = "-";
                            break;
                    }
                    break;

                case 40016:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "미사용";
                            break;

                        case 1:
                            dataEntity.TextValue = "운전";
                            break;

                        case 2:
                            dataEntity.TextValue = "Door";
                            break;

                        default:
                            dataEntity.TextValue = "-";
                            break;
                    }
                    break;

                case 40017:
                    switch (valueInt)
                    {
                        case 0:
                            dataEntity.TextValue = "고내 출구";
                            break;

                        case 1:
                            dataEntity.TextValue = "배관 입구";
                            break;

                        case 2:
                            dataEntity.TextValue = "배관 출구";
                            break;
                        case 3:
                            dataEntity.TextValue = "제상";
                            break;

                        default:
                            dataEntity.TextValue = "-";
                            break;
                    }
                    break;

                case 40021:
                case 40052:
                    // These two are stored in tenths, so 235 becomes 23.5.
                    dataEntity.FsvValue = dataEntity.FsvValue / 10;
                    dataEntity.Unit = MeasureType.Temperature;
                    break;


                case 40047:
                    // 40047 gets only the temperature unit, and its value is not divided.
                    dataEntity.Unit = MeasureType.Temperature;
                    break;

                case 40061:
                    dataEntity.Unit = MeasureType.Percent;
                    break;

                default:

                    break;

            }

            // NumericValue follows FsvValue after any scaling above.
            dataEntity.NumericValue = dataEntity.FsvValue;


            if (string.IsNullOrEmpty(dataEntity.ID))
            {
                return null;
            }
            return dataEntity;
        }


        /// <summary>
        /// Finds the display text for an enum value in an Enum rule element: an exact Item first,
        /// then the first range Item that holds the value, then Default. Example: items 0 and 1, a
        /// range 2..9 with text "Level" and Default "-" give "Level" for 5 and "-" for 12.
        /// </summary>
        private string GetEnumString(XPathNavigator xPathNavigator, int matchingValue)
        {
            string editCaption = string.Empty;

            // An exact Item match is looked up by decimal value, and its text goes through the
            // localizer.
            XPathNavigator enumStringNode = xPathNavigator.SelectSingleNode("child::ns:Item[@Value='" + matchingValue.ToString() + "']/ns:String", NPacketParser._namespaceManager);
            if (enumStringNode != null)
            {
                editCaption = LocalText.GetInstance().GetAppText(enumStringNode.Value);
            }
            else
            {
                // Without an exact match, range items are scanned in order and the first whose
                // ValueFrom..ValueTo range (both ends inclusive) holds the value wins. Its text is
                // used as written, not localized.
                XPathNodeIterator enumValueRangeNode = xPathNavigator.Select("child::ns:Item[@ValueFrom]", NPacketParser._namespaceManager);
                foreach (XPathNavigator getValueRangeNode in enumValueRangeNode)
                {
                    // Range bounds must be decimal integers. A missing or non-numeric bound
                    // throws, and ParsePacket drops the message.
                    int valueFrom = int.Parse(getValueRangeNode.GetAttribute("ValueFrom", ""));
                    int valueTo = int.Parse(getValueRangeNode.GetAttribute("ValueTo", ""));

                    if (matchingValue >= valueFrom && matchingValue <= valueTo)
                    {
                        // An element's Value is all of its text content, so the range item's text
                        // includes the text of any child elements.
                        editCaption = getValueRangeNode.Value;
                        break;
                    }
                }
            }

            // The Default string is used when nothing matched or the matched text is empty;
            // otherwise the result stays empty.
            if (editCaption == string.Empty)
            {
                XPathNavigator defaultNode = xPathNavigator.SelectSingleNode("child::ns:Default/ns:String", NPacketParser._namespaceManager);
                if (defaultNode != null)
                {
                    // The default text is used as written, without the localizer.
                    editCaption = defaultNode.Value;

                }
            }

            return editCaption;
        }
        #endregion NASA Packet Parser

        #region Modular Chiller Features
        public int InstallPacketCount { get; set; }
        public bool isNormalconnectionEstd = false;
        #endregion Modular Chiller Features

        #region Event Handler
        //
        // NASA Packet Received
        //
        private void Event_PacketTokenizer_PacketReceived(object sender, BytesReceiveEventArgs e)
        {
            Debug.WriteLineIf(false, "RCV: " + ByteUtility.ToString(e.Data, e.Data.Length));
            // Decode turns the raw bytes into addresses, command and message sets. An exception
            // from it is not caught here and goes back to whoever raised PacketReceived.
            NPacket nPacket = NPacket.Decode(e.Data);
            // Packets sent from this tool's own address are ignored.
            if (nPacket.Sa.Key == NAddress.GetMyAddress().Key)
                return;

            {
                // The raw packet event fires for every other packet, whether or not any of its
                // messages has a rule.
                if (NasaPacketReceived != null)
                {
                    NasaPacketReceived(this, new NPacketReceivedEventArgs(nPacket, e.TimeStamp));
                }

                // Messages are parsed in packet order, so a micom DB code message earlier in a
                // packet is remembered before an EEPROM code message later in the same packet.
                foreach (NMessageSet thisMessage in nPacket.MessageSetList)
                {
                    // Messages with no rule are skipped, and each known one is parsed on its own.
                    if (_protocolByMessage.ContainsKey(thisMessage.MessageNumber) == false) continue;
                    
                    // All messages of a packet get the tokenizer's timestamp for that packet.
                    ParsePacket(nPacket, thisMessage, e.TimeStamp);
                }
            }
        }

        /// <summary>
        /// This turns a schema validation error into an exception, so LoadProtocolRule fails on an
        /// invalid rule file.
        /// </summary>
        private void Event_ValidationError(object sender, ValidationEventArgs e)
        {
            // The validation message and inner exception are kept, so the caller of the
            // PacketTokenizer setter sees where the rule file broke the schema.
            throw new ApplicationException(e.Message, e.Exception);
        }

        /// <summary>
        /// The file is read on every call, and the method returns the Code text of the Model whose
        /// id matches. A missing file, no matching Model or any load error gives "-".
        /// </summary>
        private string GetModelCode(string id)
        {
            // The code table is in the ReportTemplate folder under the application start path,
            // apart from the rule files.
            string path = System.Windows.Forms.Application.StartupPath + @"\ReportTemplate\ModelCode.xml";
            if (System.IO.File.Exists(path) == true)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                try
                {
                    xmlDocument.Load(path);
                    XmlNode rootNode = xmlDocument.DocumentElement;
                    // The id is placed inside the XPath literal, so an id containing an apostrophe
                    // makes the query invalid. That exception is caught below and also gives "-".
                    XmlNode curNode = rootNode.SelectSingleNode("./Model[@id='" + id + "']/Code");
                    return curNode.InnerText;
                }
                catch (Exception)
                {
                    return "-";
                }
                
            
            }
            else
            return "-";
        }

        #endregion Event Handler
    }
}
