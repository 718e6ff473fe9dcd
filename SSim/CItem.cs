using System;

namespace SSim
{
    /// <summary>
    /// Base of every item of the cycle: the state at its inlet and outlet, its share of the flow,
    /// and the refrigerant it holds.
    /// </summary>
    [Serializable]
    public class CItem
    {
        private State _inlet = new State();
        private State _outlet = new State();
        private double _flowRatio = 1;
        private double _refCharge;

        public virtual State Inlet
        {
            get { return _inlet; }
            set { _inlet = value; }
        }

        public virtual State Outlet
        {
            get { return _outlet; }
            set { _outlet = value; }
        }

        public virtual double FlowRatio
        {
            get { return _flowRatio; }
            set { _flowRatio = value; }
        }

        public virtual double RefCharge
        {
            get { return _refCharge; }
            set { _refCharge = value; }
        }
    }

    /// <summary>
    /// The state of the flow at a point of the cycle.
    /// </summary>
    [Serializable]
    public class State
    {
    }
}
