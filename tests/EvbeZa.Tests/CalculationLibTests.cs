/*
 * Checks the solar geometry, irradiance split and transposition, module, inverter, cable and
 * string formulas of CC_Formula against hand-worked numbers. Each test passes literal inputs and
 * compares the result to an expected value, usually rounded to a stated number of decimals. Angles
 * go in and come out in radians, so the Deg and Rad helpers let the expected values be written in
 * degrees. The tests share no state and can run in any order.
 */
using System;
using RENMENO.EvbeZa.CalculationLib;
using Xunit;

namespace EvbeZa.Tests
{
    public class CalculationLibTests
    {
        /// <summary>
        /// Both helpers go through CC_Formula's own conversions, so every degree-based check also
        /// depends on those two methods.
        /// </summary>
        private static double Deg(double rad) { return CC_Formula.RadToDegree(rad); }
        private static double Rad(double deg) { return CC_Formula.DegreeToRad(deg); }

        [Fact]
        public void SolarGeometryFollowsDeclinationTableAndHourAngle()
        {
            // June 21 (day 172) and December 21 (day 355)
            Assert.Equal(172, CC_Formula.dayNumberYear[171]);
            // The tables are indexed from zero, so index 171 is day 172. Both sides are rounded to
            // one decimal before they are compared.
            Assert.Equal(23.45, Deg(CC_Formula.deltaYear[171]), 1);
            Assert.Equal(-23.45, Deg(CC_Formula.deltaYear[354]), 1);
            // clock noon on the zone meridian without equation of time is solar noon; 5° west is 20 min later
            Assert.Equal(0.0, CC_Formula.calcHourAngle(720, 0, 0), 9);
            // A -5 in the second argument moves the hour angle by exactly -5 degrees, so the
            // longitude enters degree for degree (15 degrees per hour of clock time).
            Assert.Equal(-5.0, Deg(CC_Formula.calcHourAngle(720, -5, 0)), 9);
            // At 1440 minutes the hour angle is half a turn away from noon. Abs accepts either
            // +180 or -180, because the sign at that wrap is not fixed by the test.
            Assert.Equal(180.0, Math.Abs(Deg(CC_Formula.calcHourAngle(1440, 0, 0))), 6);
            double decl = CC_Formula.deltaYear[171], lat = Rad(48);
            double noon = CC_Formula.calcSolarAltitudeAngle(decl, lat, 0);
            // At 48 degrees latitude and 23.45 degrees declination the noon altitude is 90 - |48 -
            // 23.45| = 65.45 degrees.
            Assert.Equal(90 - Math.Abs(48 - Deg(decl)), Deg(noon), 6);
            // The azimuth is zero at solar noon and is checked to four decimals only.
            Assert.Equal(0.0, CC_Formula.calcSolarAzimuthAngle(decl, lat, noon, true), 4);
            // morning sun is east (positive), afternoon west (negative)
            double morning = CC_Formula.calcSolarAltitudeAngle(decl, lat, Rad(-45));
            // The last argument picks the half of the day. The same altitude gives a positive
            // (east) azimuth with false and a negative (west) one with true.
            Assert.True(CC_Formula.calcSolarAzimuthAngle(decl, lat, morning, false) > 0);
            Assert.True(CC_Formula.calcSolarAzimuthAngle(decl, lat, morning, true) < 0);
            // a plane facing the sun sees it at normal incidence; equinox day lasts 12 h
            Assert.Equal(1.0, CC_Formula.calcAngleIncidence(noon, 0, 0, Math.PI / 2 - noon), 9);
            // With zero declination the sunset hour angle is 90 degrees at any latitude, which is
            // 6 hours on each side of noon.
            Assert.Equal(90.0, Deg(CC_Formula.calcSunsetHourAngle(0, lat)), 9);
            // equation of time reaches about -14 min in mid-February
            Assert.InRange(CC_Formula.calcLocalTime(46), -15.0, -14.0);
        }

        [Fact]
        public void SunsetHourAngleIsClampedInPolarNightAndMidnightSun()
        {
            // At 80 degrees latitude -tan(80°)·tan(-23.45°) ≈ 2.46 lies outside the cosine range.
            // The result is clamped to 0, meaning no sunrise at all.
            Assert.Equal(0.0, CC_Formula.calcSunsetHourAngle(Rad(-23.45), Rad(80)), 9);
            // With summer declination the argument is about -2.46. It is clamped to π, meaning the
            // sun stays up for 24 hours.
            Assert.Equal(Math.PI, CC_Formula.calcSunsetHourAngle(Rad(23.45), Rad(80)), 9);
        }

        [Fact]
        public void RadiationIsSplitAndTransposedToThePlane()
        {
            // sun at zenith, 100 W/m²: kt = 100/1367, Erbs diffuse fraction 1 - 0.09 kt
            double gd = CC_Formula.calcRadiationDiffusionHorizontal(100, Math.PI / 2);
            // kt = 100/1367 ≈ 0.0732, so the diffuse fraction is about 0.9934 and gd ≈ 99.34 W/m².
            Assert.Equal(100 * (1 - 0.09 * 100 / 1367.0), gd, 6);
            // Direct horizontal radiation is simply global minus diffuse.
            Assert.Equal(100 - gd, CC_Formula.calcRadiationDirectHorizontal(100, gd), 9);
            // With the sun at the horizon the whole global value counts as diffuse.
            Assert.Equal(100, CC_Formula.calcRadiationDiffusionHorizontal(100, 0), 9);
            // a horizontal plane gets the horizontal values back
            double alt = Rad(30), gb = 500;
            // Passing sin(altitude) as the incidence cosine describes a horizontal plane, so 500 ·
            // sin / sin returns the beam unchanged.
            Assert.Equal(gb, CC_Formula.calcRadiationDirectGenerator(gb, alt, Math.Sin(alt)), 6);
            // With tilt 0 the diffuse part on the plane equals the horizontal diffuse value of
            // 200. The global value of 700 does not change it.
            Assert.Equal(200, CC_Formula.calcRadiationDiffusionGenerator(200, 700, alt, Math.Sin(alt), 0), 6);
            // overcast sky on a vertical plane: half the sky plus 0.2 * half the ground
            Assert.Equal(60, CC_Formula.calcRadiationDiffusionGenerator(100, 100, alt, 0, Math.PI / 2), 6);
            // A negative incidence cosine means the sun is behind the plane, so no beam reaches
            // it.
            Assert.Equal(0.0, CC_Formula.calcRadiationDirectGenerator(gb, alt, -0.2));
            // beam normal irradiance is limited to the solar constant at grazing sun
            Assert.Equal(1367.0, CC_Formula.calcRadiationDirectGenerator(100, Rad(1), 1), 6);
            // The two components are added and then scaled: 0.9 · (200 + 100) = 270.
            Assert.Equal(0.9 * 300, CC_Formula.calcRadiationGenerator(200, 100, 0.9), 9);
        }

        [Fact]
        public void ModuleVoltageFallsWithTemperatureAndToleranceRaisesIt()
        {
            // The second argument is offset by TEMPKORR. The result matches 40 V · (-0.3 %/K) ·
            // (50 - 25) = -3 V, giving 37 V.
            Assert.Equal(37.0, CC_Formula.CalcTempVoltage(40, 50 - CC_Formula.TEMPKORR, -0.3), 9);
            // The tolerance is in percent (40 · 1.03 = 41.2). A null tolerance leaves the voltage
            // unchanged.
            Assert.Equal(41.2, CC_Formula.CalcLeerlaufSpgMitToleranz(40, 3), 9);
            Assert.Equal(40.0, CC_Formula.CalcLeerlaufSpgMitToleranz(40, null), 9);
            // 40 · (1 - 0.003 · (45 - 25)) = 37.6. The irradiance does not change the value unless
            // it is zero, which yields 0.
            Assert.Equal(37.6, CC_Formula.CalcVoltageCorrection(40, -0.003, 45, 800), 9);
            Assert.Equal(0.0, CC_Formula.CalcVoltageCorrection(40, -0.003, 45, 0));
            // Expected value 20 + 30 · 0.8 · 0.85 = 40.4, where 0.8 matches 800/1000.
            Assert.Equal(20 + 30 * 0.8 * 0.85, CC_Formula.CalcModulTemperature(20, 30, 800, 15), 9);
        }

        [Fact]
        public void OneDiodeModelPassesThroughShortCircuitAndMpp()
        {
            // Coefficient = (Umpp/U0 - 1) / ln(1 - Impp/Isc) = (32/40 - 1) / ln(1 - 7.5/8) = -0.2
            // / ln(0.0625) ≈ 0.0721.
            double c2 = CC_Formula.CalcModuleCoeff(32, 40, 7.5, 8).Value;
            Assert.Equal(-0.2 / Math.Log(0.0625), c2, 9);
            double i0 = CC_Formula.CalcSaturationCurrent(40, 7.5, 8, 32, 1000, c2).Value;
            // At 0 V the one-diode curve returns the short-circuit current of 8 A exactly.
            Assert.Equal(8.0, CC_Formula.CalcPVCurrent(40, 8, i0, 0, c2), 9);
            // At the MPP voltage of 32 V it reproduces the MPP current of 7.5 A to four decimals.
            Assert.Equal(7.5, CC_Formula.CalcPVCurrent(40, 8, i0, 32, c2), 4);
            // at half the irradiance the current halves and turns negative before U0
            double isc = CC_Formula.CalcCurrentCorrection(8, 500);
            // The short-circuit current scales linearly with irradiance: 8 · 500/1000 = 4 A.
            Assert.Equal(4.0, isc, 9);
            // The saturation current stays the one fitted at 1000 W/m², so at half irradiance the
            // current crosses zero below 40 V.
            Assert.True(CC_Formula.CalcPVCurrent(40, isc, i0, 39.9, c2) < 0);
            // 7.5 A · 32 V = 240 W, divided by 1000 W/m² · 1.6 m² = 1600 W, gives 15 %.
            Assert.Equal(15.0, CC_Formula.CalcEtaPV(7.5, 32, 1000, 1.6), 9);
        }

        [Fact]
        public void ModuleModelReturnsNullOrZeroForInvalidInputs()
        {
            // Impp equal to Isc would need ln(0), so no coefficient is returned.
            Assert.Null(CC_Formula.CalcModuleCoeff(32, 40, 8, 8));
            // Umpp equal to U0 makes the numerator zero, which is also rejected with null.
            Assert.Null(CC_Formula.CalcModuleCoeff(40, 40, 7.5, 8));
            // Zero irradiance and a zero coefficient both give null instead of a saturation
            // current.
            Assert.Null(CC_Formula.CalcSaturationCurrent(40, 7.5, 8, 32, 0, 0.07));
            Assert.Null(CC_Formula.CalcSaturationCurrent(40, 7.5, 8, 32, 1000, 0));
            // An open-circuit voltage of 0 and an irradiance of 0 give 0 rather than a division
            // result.
            Assert.Equal(0.0, CC_Formula.CalcPVCurrent(0, 8, 1e-6, 0, 0.07));
            Assert.Equal(0.0, CC_Formula.CalcEtaPV(7.5, 32, 0, 1.6));
        }

        [Fact]
        public void InverterCorrections()
        {
            // -0.9 turns 450 into 500 (450 / 0.9), while 0 leaves 450 unchanged.
            Assert.Equal(500.0, CC_Formula.CalcMinMPPVoltageSC(-0.9, 450), 9);
            Assert.Equal(450.0, CC_Formula.CalcMinMPPVoltageSC(0, 450), 9);
            // Both voltage pairs give 95.5 before scaling. The last argument scales in percent:
            // 95.5 · 50 % = 47.75.
            Assert.Equal(95.5, CC_Formula.CalcCorrectionOfEfficiency(96, 500, 600, 100), 9);
            Assert.Equal(47.75, CC_Formula.CalcCorrectionOfEfficiency(96, 700, 600, 50), 9);
        }

        [Fact]
        public void CableFormulasForCopper()
        {
            // R = ρ · l / A = 0.0178 · 100 / 4 = 0.445 Ohm.
            double r = CC_Formula.CalcCableResistance(0.0178, 100, 4);
            Assert.Equal(0.445, r, 9);
            // P = I²R = 10² · 0.445 = 44.5 W, and U = IR = 4.45 V.
            Assert.Equal(44.5, CC_Formula.CalcPowerRC(r, 10), 9);
            Assert.Equal(4.45, CC_Formula.CalcVoltageRC(r, 10), 9);
            Assert.Equal(2300, CC_Formula.CalcPowerVC(230, 10), 9);
            // 1 % of 445 V is 4.45 V, which 10 A reach over 0.445 Ohm: 4 mm²
            Assert.Equal(4.0, CC_Formula.CalcCableCrossSectionVC(0.0178, 100, 445, 10), 9);
            // 4450 W at 445 V is 10 A, so this gives the same 4 mm² as the current-based variant.
            Assert.Equal(4.0, CC_Formula.CalcCableCrossSectionVP(0.0178, 100, 445, 4450), 9);
        }

        [Fact]
        public void StringCountAndGeneratorSize()
        {
            // Both 30/8 and 30/8.5 lie between 3 and 4, and the result is 3. A second argument of
            // 20 brings the count down to 2.
            Assert.Equal(3, CC_Formula.calcMaxCountStrings(30, null, 8, 8.5));
            Assert.Equal(2, CC_Formula.calcMaxCountStrings(30, 20, 8, 8.5));
            // In double arithmetic 0.3 / 0.1 is just under 3, yet 3 is expected, so the count must
            // not fall to 2 through rounding.
            Assert.Equal(3, CC_Formula.calcMaxCountStrings(0.3, null, 0.1, 0.1));
            // A zero current gives 0 strings rather than a division fault.
            Assert.Equal(0, CC_Formula.calcMaxCountStrings(30, null, 0, 8.5));
            // 1.66 · 1.0 · 10 = 16.6, 8 A · 3 = 24 A and 250 W · 10 · 2 = 5000 W.
            Assert.Equal(16.6, CC_Formula.CalcGeneratorArea(1.66, 1.0, 10), 9);
            Assert.Equal(24.0, CC_Formula.CalcStringCurrent(8, 3), 9);
            Assert.Equal(5000.0, CC_Formula.CalcStringPower(250, 10, 2), 9);
        }
    }
}
