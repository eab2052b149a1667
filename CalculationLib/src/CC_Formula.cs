using System;

namespace RENMENO.EvbeZa.CalculationLib
{
    /// <summary>
    /// Formulas of the yield, voltage and cable calculation. Units: angles in rad (unless named
    /// degree), irradiance in W/m², temperatures in °C, V, A, W, lengths in m, cross-sections in mm²,
    /// resistivity in Ohm mm²/m. Azimuths (sun and generator): south 0, east positive, west negative.
    /// </summary>
    public static class CC_Formula
    {
        /// <summary>Cell temperature of the standard test conditions (°C).</summary>
        public const double TEMPKORR = 25.0;
        private const double SolarConstant = 1367.0;
        private const double StcIrradiance = 1000.0;
        private const double Albedo = 0.2;
        private const double MinSinAltitude = 0.01745;
        private const double AllowedCableLoss = 0.01;

        /// <summary>Day number (1..365) of each day of the year.</summary>
        public static readonly double[] dayNumberYear = new double[CalculationConstants.DaysPerYear];
        /// <summary>Solar declination (rad) of each day of the year (Cooper).</summary>
        public static readonly double[] deltaYear = new double[CalculationConstants.DaysPerYear];

        static CC_Formula()
        {
            for (int i = 0; i < CalculationConstants.DaysPerYear; i++)
            {
                dayNumberYear[i] = i + 1;
                deltaYear[i] = DegreeToRad(23.45 * Math.Sin(2.0 * Math.PI * (284.0 + i + 1) / 365.0));
            }
        }

        private static double Clamp1(double x)
        {
            return Math.Max(-1.0, Math.Min(1.0, x));
        }

        #region Solar geometry and radiation

        public static double DegreeToRad(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double RadToDegree(double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        /// <summary>Equation of time (min) of a day number: solar time minus mean local time.</summary>
        public static double calcLocalTime(double dayNumber)
        {
            double b = 2.0 * Math.PI * (dayNumber - 81.0) / 364.0;
            return 9.87 * Math.Sin(2.0 * b) - 7.53 * Math.Cos(b) - 1.5 * Math.Sin(b);
        }

        /// <summary>Sunset hour angle: 0 in polar night, pi in midnight sun.</summary>
        public static double calcSunsetHourAngle(double declination, double latitude)
        {
            return Math.Acos(Clamp1(-Math.Tan(latitude) * Math.Tan(declination)));
        }

        /// <summary>
        /// Hour angle (rad, -pi..pi, negative before solar noon) at a clock minute of the day, with
        /// the longitude difference to the time zone meridian (degree, east positive) and the
        /// equation of time (min).
        /// </summary>
        public static double calcHourAngle(int minuteOfDay, double deltaLongitude, double equationOfTime)
        {
            double w = DegreeToRad((minuteOfDay + 4.0 * deltaLongitude + equationOfTime) / 4.0 - 180.0);
            return Math.Atan2(Math.Sin(w), Math.Cos(w));
        }

        /// <summary>Solar altitude above the horizon (negative at night).</summary>
        public static double calcSolarAltitudeAngle(double declination, double latitude, double hourAngle)
        {
            return Math.Asin(Clamp1(Math.Sin(latitude) * Math.Sin(declination)
                + Math.Cos(latitude) * Math.Cos(declination) * Math.Cos(hourAngle)));
        }

        /// <summary>Solar azimuth from south, east positive; afternoon values are west (negative).</summary>
        public static double calcSolarAzimuthAngle(double declination, double latitude, double altitude, bool afterNoon)
        {
            double d = Math.Cos(altitude) * Math.Cos(latitude);
            if (Math.Abs(d) < 1e-12)
                return 0.0;
            double a = Math.Acos(Clamp1((Math.Sin(altitude) * Math.Sin(latitude) - Math.Sin(declination)) / d));
            return afterNoon ? -a : a;
        }

        /// <summary>Cosine of the angle between the sun ray and the normal of the tilted plane.</summary>
        public static double calcAngleIncidence(double altitude, double solarAzimuth, double planeAzimuth, double inclination)
        {
            return Math.Sin(altitude) * Math.Cos(inclination)
                + Math.Cos(altitude) * Math.Sin(inclination) * Math.Cos(solarAzimuth - planeAzimuth);
        }

        /// <summary>Diffuse part of the global horizontal irradiance (Erbs correlation of the clearness index).</summary>
        public static double calcRadiationDiffusionHorizontal(double globalHorizontal, double altitude)
        {
            double sinG = Math.Sin(altitude);
            if (sinG <= 0.0)
                return globalHorizontal;
            double kt = globalHorizontal / (SolarConstant * sinG);
            double fd = kt <= 0.22 ? 1.0 - 0.09 * kt
                : kt <= 0.8 ? 0.9511 - 0.1604 * kt + 4.388 * kt * kt - 16.638 * Math.Pow(kt, 3) + 12.336 * Math.Pow(kt, 4)
                : 0.165;
            return globalHorizontal * fd;
        }

        public static double calcRadiationDirectHorizontal(double globalHorizontal, double diffuseHorizontal)
        {
            return globalHorizontal - diffuseHorizontal;
        }

        /// <summary>
        /// Diffuse irradiance on the tilted plane: sky part by Hay-Davies (circumsolar share by the
        /// anisotropy index, isotropic rest) plus ground reflection with albedo 0.2.
        /// </summary>
        public static double calcRadiationDiffusionGenerator(double diffuseHorizontal, double globalHorizontal,
            double altitude, double cosIncidence, double inclination)
        {
            double sinG = Math.Max(Math.Sin(altitude), MinSinAltitude);
            double ai = Math.Min(Math.Max(globalHorizontal - diffuseHorizontal, 0.0) / sinG, SolarConstant) / SolarConstant;
            double sky = diffuseHorizontal * ((1.0 - ai) * (1.0 + Math.Cos(inclination)) / 2.0 + ai * Math.Max(cosIncidence, 0.0) / sinG);
            return sky + Albedo * globalHorizontal * (1.0 - Math.Cos(inclination)) / 2.0;
        }

        /// <summary>Beam irradiance on the tilted plane; beam normal irradiance limited to the solar constant.</summary>
        public static double calcRadiationDirectGenerator(double directHorizontal, double altitude, double cosIncidence)
        {
            double sinG = Math.Sin(altitude);
            if (sinG <= 0.0 || cosIncidence <= 0.0)
                return 0.0;
            return Math.Min(directHorizontal / sinG, SolarConstant) * cosIncidence;
        }

        public static double calcRadiationGenerator(double directGenerator, double diffuseGenerator, double factor)
        {
            return (directGenerator + diffuseGenerator) * factor;
        }

        #endregion

        #region PV module

        /// <summary>Voltage at a temperature difference to STC (K) with a coefficient in %/K.</summary>
        public static double CalcTempVoltage(double voltage, double deltaTemperature, double coeffPercentPerK)
        {
            return voltage * (1.0 + coeffPercentPerK / 100.0 * deltaTemperature);
        }

        /// <summary>Open-circuit voltage raised by its tolerance in %; no tolerance leaves it unchanged.</summary>
        public static double CalcLeerlaufSpgMitToleranz(double u0, double? tolerancePercent)
        {
            return tolerancePercent.HasValue ? u0 * (1.0 + tolerancePercent.Value / 100.0) : u0;
        }

        /// <summary>
        /// Shape coefficient C2 of the explicit one-diode model
        /// I = Isc - I0 (exp(U / (C2 U0)) - 1); null unless 0 &lt; UMPP &lt; U0 and 0 &lt; IMPP &lt; Isc.
        /// </summary>
        public static double? CalcModuleCoeff(double uMPP, double u0, double iMPP, double iSC)
        {
            if (uMPP <= 0.0 || u0 <= uMPP || iMPP <= 0.0 || iSC <= iMPP)
                return null;
            return (uMPP / u0 - 1.0) / Math.Log(1.0 - iMPP / iSC);
        }

        /// <summary>
        /// Diode saturation current I0 = (Isc - IMPP) exp(-UMPP / (C2 U0)) of the model above (STC
        /// values); null without irradiance or with invalid module data.
        /// </summary>
        public static double? CalcSaturationCurrent(double u0, double iMPP, double iSC, double uMPP, double irradiance, double moduleCoeff)
        {
            if (irradiance <= 0.0 || moduleCoeff <= 0.0 || u0 <= 0.0 || iSC <= iMPP)
                return null;
            return (iSC - iMPP) * Math.Exp(-uMPP / (moduleCoeff * u0));
        }

        /// <summary>Module temperature: ambient plus the mounting's rise at 1000 W/m², less the share turned into power (eta in %).</summary>
        public static double CalcModulTemperature(double tempAmbient, double tempRise, double irradiance, double etaModPercent)
        {
            double eta = Math.Max(0.0, Math.Min(1.0, etaModPercent / 100.0));
            return tempAmbient + tempRise * irradiance / StcIrradiance * (1.0 - eta);
        }

        /// <summary>Open-circuit voltage at the module temperature (coefficient per K); 0 without irradiance.</summary>
        public static double CalcVoltageCorrection(double u0, double coeffPerK, double tempModule, double irradiance)
        {
            if (irradiance <= 0.0)
                return 0.0;
            return Math.Max(0.0, u0 * (1.0 + coeffPerK * (tempModule - TEMPKORR)));
        }

        /// <summary>Short-circuit current proportional to the irradiance.</summary>
        public static double CalcCurrentCorrection(double iSC, double irradiance)
        {
            return iSC * irradiance / StcIrradiance;
        }

        /// <summary>Module current at a voltage (one-diode model); 0 for U0 or C2 not positive.</summary>
        public static double CalcPVCurrent(double u0, double iSC, double i0, double voltage, double moduleCoeff)
        {
            if (u0 <= 0.0 || moduleCoeff <= 0.0)
                return 0.0;
            return iSC - i0 * (Math.Exp(voltage / (moduleCoeff * u0)) - 1.0);
        }

        /// <summary>Module efficiency in % from current, voltage, irradiance and area (m²); 0 without light or area.</summary>
        public static double CalcEtaPV(double current, double voltage, double irradiance, double area)
        {
            if (irradiance * area <= 0.0)
                return 0.0;
            return 100.0 * current * voltage / (irradiance * area);
        }

        /// <summary>Minimum MPP voltage raised by 1/|cos phi| when reactive power is supplied.</summary>
        public static double CalcMinMPPVoltageSC(double powerFactor, double uMPPmin)
        {
            double pf = Math.Abs(powerFactor);
            return (pf > 0.0 && pf <= 1.0) ? uMPPmin / pf : uMPPmin;
        }

        /// <summary>
        /// Inverter efficiency (%) less 0.005 % per volt between string and nominal DC voltage,
        /// weighted by the input's share of power (%).
        /// </summary>
        public static double CalcCorrectionOfEfficiency(double etaPercent, double uDC, double uDCnom, double sharePercent)
        {
            return (etaPercent - 0.005 * Math.Abs(uDCnom - uDC)) * sharePercent / 100.0;
        }

        #endregion

        #region Cables and strings

        /// <summary>Cross-section for 1 % loss (= 1 % voltage drop) at voltage and current; length is out and back.</summary>
        public static double CalcCableCrossSectionVC(double resistivity, double length, double voltage, double current)
        {
            return resistivity * length * current / (AllowedCableLoss * voltage);
        }

        /// <summary>Cross-section for 1 % loss at voltage and transported power.</summary>
        public static double CalcCableCrossSectionVP(double resistivity, double length, double voltage, double power)
        {
            return resistivity * length * power / (AllowedCableLoss * voltage * voltage);
        }

        public static double CalcCableResistance(double resistivity, double length, double crossSection)
        {
            return resistivity * length / crossSection;
        }

        public static double CalcPowerRC(double resistance, double current)
        {
            return current * current * resistance;
        }

        public static double CalcVoltageRC(double resistance, double current)
        {
            return resistance * current;
        }

        public static double CalcPowerVC(double voltage, double current)
        {
            return voltage * current;
        }

        /// <summary>Parallel strings an input takes: by its DC current and, if given, its short-circuit current limit.</summary>
        public static int calcMaxCountStrings(double iInvDCmax, double? iInvSCmax, double iModMPP, double iModSC)
        {
            if (iModMPP <= 0.0)
                return 0;
            double n = Math.Floor(iInvDCmax / iModMPP + 1e-9);
            if (iInvSCmax.HasValue && iModSC > 0.0)
                n = Math.Min(n, Math.Floor(iInvSCmax.Value / iModSC + 1e-9));
            return (int)Math.Max(0.0, n);
        }

        public static double CalcGeneratorArea(double moduleLength, double moduleWidth, int modulesCount)
        {
            return moduleLength * moduleWidth * modulesCount;
        }

        public static double CalcStringCurrent(double iModMPP, double stringsCount)
        {
            return iModMPP * stringsCount;
        }

        public static double CalcStringPower(double pModMPP, int modulesPerString, int stringsCount)
        {
            return pModMPP * modulesPerString * stringsCount;
        }

        #endregion
    }
}
