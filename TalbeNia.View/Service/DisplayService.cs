/*
 * Loads the display rule file from Projects\DisplayRule beside the program and builds one
 * GadgetFrame per Frame element. Every entity any device unit updates is then passed to each
 * frame's UpdateCondition. If the file is not valid, Frames stays empty, but the update wiring is
 * still set up.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.XPath;
using TalbeNia.Shared;
using TalbeNia.Shared.Gadget;

namespace TalbeNia.Service
{
    /// <summary>
    /// The frames of the display rule file shipped beside the program. Values received from the
    /// units are handed to the frames' conditions.
    /// </summary>
    public class DisplayService
    {
        public List<GadgetFrame> Frames { get; private set; }

        public DisplayService(DeviceUnitService deviceUnitService, Metric metric)
        {
            Frames = new List<GadgetFrame>();
            string fileName = Application.StartupPath + "\\Projects\\DisplayRule\\DisplayRule.xml";
            if (FileControl.ValidDisplayFile(fileName))
            {
                DisplayRuleParser parser = new DisplayRuleParser(fileName, metric);
                foreach (XPathNavigator frame in parser.Select("./ns:Frame"))
                {
                    // The parser is pointed at each frame before that frame is built from it. A
                    // clone is taken because the iterator moves its navigator as it advances.
                    parser.CurrentNavigator = frame.Clone();
                    Frames.Add(new GadgetFrame(parser));
                }
            }

            // Each device is hooked up when DeviceAdded announces it, before its first entity is
            // stored. From then on, none of that device's updates is missed.
            deviceUnitService.DeviceAdded += (sender, e) => e.Device.EntityUpdated += DeviceUnit_EntityUpdated;
        }

        private void DeviceUnit_EntityUpdated(object sender, DataEntityEventArgs e)
        {
            foreach (GadgetFrame frame in Frames)
                frame.UpdateCondition(e.DataEntity);
        }
    }
}
