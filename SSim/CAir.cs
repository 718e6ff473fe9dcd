/*
 * Holds an air stream's state as a simulation item: dry-bulb and wet-bulb temperature, relative
 * humidity, pressure and flow rate live in public fields. Wrapper properties show these in a
 * property grid, but their setters discard the assigned value, so changes must go through the
 * fields. Inherited inlet, outlet, flow-ratio and charge properties are overridden only to hide
 * them from the grid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SSim
{
    [Serializable]
    public class CAir : CItem
    {
        /// <summary>
        /// These raw fields hold the state; code that changes the air condition writes them
        /// directly, because the display properties below ignore assignments.
        /// </summary>
        public double DB;
        public double WB;
        public double RH;
        public double Pres;
        public double Flowrate;
        
        [Category("Air Condition")]
        [DisplayName("Dry Bulb T.")]
        [Description("건구온도 입니다.")]
        public double pDB
        {
            get { return DB; }
            // The setter returns without storing value, so an edit made in the grid leaves DB
            // unchanged.
            set { return ; }
        }
        [Category("Air Condition")]
        [DisplayName("Wet Bulb T.")]
        [Description("습구온도 입니다.")]
        public double pWB
        {
            get { return WB; }
            set { return; }
        }
        [Category("Air Condition")]
        [DisplayName("Relative humidity")]
        [Description("상대습도 입니다.")]
        public double pRH
        {
            get { return RH; }
            set { return; }
        }
        [Category("Air Condition")]
        [DisplayName("Barometric pressure")]
        [Browsable(false)]
        [Description("온도 입니다.\n계산된 온도입니다.")]
        public double pPres
        {
            get { return Pres ; }
            set { return ; }
        }
        [Category("Air Condition")]
        [DisplayName("Air flowrate")]
        [Description("풍량 입니다.")]
        public double pFlowrate
        {
            get { return Flowrate ; }
            set { return ; }
        }
        /// <summary>
        /// This override passes straight through to the base and exists to attach Browsable(false);
        /// Outlet, FlowRatio and RefCharge below follow the same pattern.
        /// </summary>
        [Browsable(false)]
        public override State Inlet
        {
            get
            {
                return base.Inlet;
            }

            set
            {
                base.Inlet = value;
            }
        }

        [Browsable(false)]
        public override State Outlet
        {
            get
            {
                return base.Outlet;
            }

            set
            {
                base.Outlet = value;
            }
        }

        [Browsable(false)]
        public override double FlowRatio
        {
            get
            {
                return base.FlowRatio;
            }

            set
            {
                base.FlowRatio = value;
            }
        }

        [Browsable(false)]
        public override double RefCharge
        {
            get
            {
                return base.RefCharge;
            }

            set
            {
                base.RefCharge = value;
            }
        }

        public CAir()
        {
        }

        public CAir(double db,double wb)
        {
            DB = db;
            WB = wb;
            double humidityRatio = 0, relativeHumidity = 0;
            // Humidity is evaluated at a fixed 101325 Pa (standard atmosphere). DB and WB are
            // passed by ref, so humid can change them, and only the relative-humidity result is
            // stored.
            CAirProp.humid(ref DB, ref WB, 101325, ref humidityRatio, ref relativeHumidity);
            this.RH = relativeHumidity;
        }
    }
}
