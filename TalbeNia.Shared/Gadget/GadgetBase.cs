using System;
using System.Collections.Generic;

namespace TalbeNia.Shared.Gadget
{
    /// <summary>
    /// A part of a frame that shows values; GadgetEntities holds one entry per value it shows.
    /// </summary>
    public abstract class GadgetBase
    {
        private List<GadgetEntity> _gadgetEntities = new List<GadgetEntity>();

        public event EventHandler GadgetChanged;
        public event EventHandler ControlUIChanged;

        public List<GadgetEntity> GadgetEntities
        {
            get { return _gadgetEntities; }
        }

        protected void OnGadgetChangedEvent()
        {
            if (GadgetChanged != null)
                GadgetChanged(this, EventArgs.Empty);
        }

        protected void OnControlUIChangedEvent()
        {
            if (ControlUIChanged != null)
                ControlUIChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The value shown in one table cell: which ProtocolID from which address, and the command
    /// that writes it, if any.
    /// </summary>
    public class GadgetEntity
    {
        public string ProtocolID { get; set; }
        public int Address { get; set; }
        public UserCommandInfo UserCommandInfo { get; set; }
    }

    public class UserCommandInfo
    {
        /// <summary>
        /// The message number that writes the value.
        /// </summary>
        public int TargetID { get; set; }
    }

    public enum FrameOperation
    {
        NoOperation,
        Visible
    }
}
