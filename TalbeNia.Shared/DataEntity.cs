/*
 * Holds one received data item: its ID, timestamp, unit, range flag, security class, numeric and
 * text value, FSV settings, and the sender and destination addresses plus the command packet. A
 * numeric value of NaN means no number is present. TextValue and FsvID derive their text from
 * NumericValue on first read and keep that text afterwards. Clone builds a partial copy for reuse,
 * and ToString gives a one-line summary built from the ID and both addresses.
 */
using System;
using System.Linq;
using System.Text;

using TalbeNia.Shared.NASA;

namespace TalbeNia.Shared
{
    public class DataEntity
    {
        private int _securityClass = 0;
        private string _id;
        
        private MeasureType _unit = MeasureType.None;
        private DateTime _timeStamp;
        private bool _outOfRange = false;

        private string _textValue = string.Empty;
        /// <summary>
        /// NaN is the "no number" state. ConvertToString turns it into "N/A", and
        /// FrameCondition.Evaluate refuses to evaluate an entity whose NumericValue is NaN.
        /// </summary>
        private double _numericValue = Double.NaN;
        private string fsvId = string.Empty;
        private bool fsvUsed = false;
        private FSVDataType fsvDataType = FSVDataType.None;
        private double fsvStepOfValue = Double.NaN;
        private double fsvMinValue = Double.NaN;
        private double fsvMaxValue = Double.NaN;
        private double fsvValue = Double.NaN;
        private FsvInfo fsvInfo;

        public NAddress NSenderAddress;
        public NAddress NDestAddress;
        public NCommand NCommandPacket;

        
        public double NumericValue
        {
            get { return _numericValue; }
            set { _numericValue = value; }
        }

        public string FsvID 
        {
            get
            {
                // The derived text is stored in fsvId, so a later change to NumericValue does not
                // refresh it. It is rebuilt only if the property is set back to an empty string.
                if (fsvId == string.Empty)
                {
                    fsvId = ConvertToString(_numericValue);
                }

                return fsvId; 
            }
            set { fsvId = value; }
        }

        public bool FsvUsed
        {
            get { return fsvUsed; }
            set { fsvUsed = value; }
        }

        public double FsvMinValue
        {
            get { return fsvMinValue; }
            set { fsvMinValue = value; }
        }

        public double FsvMaxValue
        {
            get { return fsvMaxValue; }
            set { fsvMaxValue = value; }
        }

        public double FsvValue
        {
            get { return fsvValue; }
            set { fsvValue = value; }
        }

        public double FsvStepOfValue
        {
            get { return fsvStepOfValue; }
            set { fsvStepOfValue = value; }
        }

        public FSVDataType FsvDataType
        {
            get { return fsvDataType; }
            set { fsvDataType = value; }
        }

        public FsvInfo FsvInfo
        {
            get { return fsvInfo; }
            set { fsvInfo = value; }
        }

        public string TextValue
        {
            get
            {
                // The text is cached after the first read. If it is read before NumericValue is
                // set, "N/A" is stored and stays. For example, reading TextValue, then setting
                // NumericValue to 12.36, still returns "N/A". Setting TextValue to an empty string
                // makes the next read give "12.4".
                if (_textValue == string.Empty)
                {
                    _textValue = ConvertToString(_numericValue);
                }

                return _textValue;
            }
            set { _textValue = value; }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public MeasureType Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public bool OutOfRange
        {
            get { return _outOfRange; }
            set { _outOfRange = value; }
        }

        public int SecurityClass
        {
            get { return _securityClass; }
            set { _securityClass = value; }
        }

        public DataEntity()
        {
            _id = "";
            _unit = MeasureType.None;
            _timeStamp = DateTime.MinValue;
            // A new NCommand is created here. The two address fields are not assigned by the
            // constructor.
            NCommandPacket = new NCommand();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ID : " + _id);
            // Both addresses must be assigned before ToString is called, because their ToString is
            // called directly.
            sb.Append("   Sender : " + NSenderAddress.ToString());
            sb.Append("   Destination : " + NDestAddress.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// The addresses go through their own Clone. NCommandPacket and FsvInfo are assigned
        /// directly. The FSV fields and OutOfRange are not copied and keep their defaults.
        /// </summary>
        public DataEntity Clone()
        {
            DataEntity returnEntity = new DataEntity();

            returnEntity._securityClass = this._securityClass;
            returnEntity._id = this._id;
            returnEntity._timeStamp = this._timeStamp;
            returnEntity._unit = this._unit;
            returnEntity._numericValue = this._numericValue;
            // The cached text is copied as it stands, so the clone shows the same text even if its
            // NumericValue is changed later.
            returnEntity._textValue = this._textValue;
            returnEntity.NSenderAddress = this.NSenderAddress.Clone();
            returnEntity.NDestAddress = this.NDestAddress.Clone();
            returnEntity.NCommandPacket = this.NCommandPacket;
            returnEntity.FsvInfo = this.FsvInfo;

            return returnEntity;
        }

        private string ConvertToString(double value)
        {
            if (double.IsNaN(value))
            {
                return "N/A";
            }
            // The "0.#" format keeps at most one rounded decimal and uses the current culture's
            // separator. For example, 12.36 gives "12.4" and 12.0 gives "12".
            return value.ToString("0.#");
        }
    }
}
