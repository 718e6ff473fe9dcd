using System;

namespace SSim
{
    /// <summary>
    /// Moist air properties (temperatures in °C, pressures in Pa).
    /// </summary>
    public static class CAirProp
    {
        private const double WaterToAirMassRatio = 0.621945;

        /// <summary>
        /// Saturation pressure of water vapour over water (Magnus form).
        /// </summary>
        public static double SaturationPressure(double temperature)
        {
            return 610.94 * Math.Exp(17.625 * temperature / (temperature + 243.04));
        }

        /// <summary>
        /// From dry and wet bulb temperatures: the humidity ratio (kg/kg dry air) and the relative
        /// humidity in %.
        /// </summary>
        public static void humid(ref double db, ref double wb, double pressure, ref double humidityRatio, ref double relativeHumidity)
        {
            double pwsWetBulb = SaturationPressure(wb);
            double saturatedRatio = WaterToAirMassRatio * pwsWetBulb / (pressure - pwsWetBulb);
            humidityRatio = ((2501 - 2.326 * wb) * saturatedRatio - 1.006 * (db - wb)) / (2501 + 1.86 * db - 4.186 * wb);

            double vapourPressure = pressure * humidityRatio / (WaterToAirMassRatio + humidityRatio);
            relativeHumidity = 100 * vapourPressure / SaturationPressure(db);
        }
    }
}
