/*
 * Keeps report values for one outdoor unit as string key/value pairs, plus the states of 20 dip
 * switches numbered 5 to 24. Setting a key that contains "DipSwitch_K" followed by a number also
 * updates that switch and rewrites the "Switch" entry, which lists every switch that is off.
 */
using System;
using System.Collections.Generic;

namespace TalbeNia.Shared
{
    public class ReportOutdoorData
    {
        private int _outdoorAddr;
        private bool[] _switches;
        private Dictionary<string, string> _data;
        public Dictionary<string, string> ReportData { get { return _data; } }
        
        public int OutdoorAddr
        {
            get { return _outdoorAddr; }
            set { _outdoorAddr = value; }
        }
        //--
        public ReportOutdoorData()
        {
            // default setting
            _data = new Dictionary<string, string>();
            // All switches start on, so the Switch summary starts without any numbers.
            _switches = new bool[20];

            for (int i = 0; i < _switches.Length; i++)
            {
                _switches[i] = true;
            }
        }
        public ReportOutdoorData( int addr)
        {
            // default setting
            _outdoorAddr = addr;
            _data = new Dictionary<string, string>();
            _switches = new bool[20];

            for (int i = 0; i < _switches.Length; i++)
            {
                _switches[i] = true;
            }
        }
        public string GetReportData(string key)
        {
            // A missing key gives "-".
            if (_data.ContainsKey(key))
            {
                return _data[key].ToString();
            }
            else 
                return "-";
        }
        public void SetReportData(string key, string value)
        {
            if (_data.ContainsKey(key))
            {
                _data[key] = value;
            }
            else
            {
                _data.Add(key, value);
            }

            // This runs for every key. For the "Switch" key that it writes itself,
            // ExtractSwitchNumber returns -1, so the recursion stops after one level.
            SetSwitchData(key, value);
        }
        private void SetSwitchData(string key, string value)
        {
            int offset = 5;
            int switchNum = ExtractSwitchNumber(key);
            if (switchNum != -1)
            {
                // Switch K5 maps to index 0 and K24 to index 19; a number outside 5 to 24 throws
                // IndexOutOfRangeException. The value must be integer text; any non-zero value
                // means on, so "0" gives false and "1" gives true.
                int index = switchNum - offset;
                _switches[index] = Convert.ToBoolean(Convert.ToInt32(value));
                string data = GetSwitchData();
                SetReportData("Switch", data);
            }
        }
        private string GetSwitchData()
        {
            int offset = 5;
            // The text starts as "-", and each switch that is off is appended with ", " after it;
            // for example, switches 7 and 9 off give "-7, 9, ", and all on gives "-".
            string data = "-";
            for (int i = 0; i < _switches.Length; i++)
            {
                if (!_switches[i])
                {
                    data += (i + offset).ToString() + ", ";
                }
            }
            return data;
        }

        private int ExtractSwitchNumber(string protocolID)
        {
            string findStr = "DipSwitch_K";
            int number = -1;

            // A key without the marker gives -1, which means it is not a switch.
            if (protocolID.Contains(findStr))
            {
                int index = protocolID.IndexOf(findStr);
                // The number is taken from the text right after "DipSwitch_K", wherever it stands
                // in the key. For example, "DipSwitch_K12" and "ODU_DipSwitch_K12" give 12.
                index += findStr.Length;
                protocolID = protocolID.Substring(index);

                // The whole remainder must be an integer, so text after the number, as in
                // "DipSwitch_K12a", throws FormatException.
                return Convert.ToInt32(protocolID);
            }
            return number;
        }
    }
}
