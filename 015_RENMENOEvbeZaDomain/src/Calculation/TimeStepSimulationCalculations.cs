/*
 * Runs a one-year time-step simulation of a PV system. CalcLocationAngle precomputes hour,
 * altitude and azimuth angles for each step and a sunset hour angle for each day.
 * CalcGeneratorAngle turns these into the incidence cosine on a fixed or tracked generator, and
 * CalcRadiation projects split horizontal radiation onto it. CalcMPPTracking finds each step's
 * module MPP by a voltage sweep. CalcYield passes all module groups through DC cable, inverter
 * limit, inverter efficiency and AC cable into yearly figures and a power series, which
 * CalcConsumptionRatio compares with a scaled load profile.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;
using System;
using System.Linq;
using RENMENO.EvbeZa.CalculationLib;

namespace RENMENO.EvbeZa.Domain.Calculation
{
    public static class TimeStepSimulationCalculations
    {
        /// <summary>
        /// Calculates several location-specific parameters for every time-increment within one year
        /// </summary>
        /// <param name="location">Location for which the calculation is to be performed</param>
        /// <returns>LocationCalculationValues object which contains the angles calculated for each point of time within a year</returns>
        public static LocationCalculationValues CalcLocationAngle(Location location)
        {
            double dayPhi;
            double omegaDayYear;
            double localTime;
            // The longitude plus its adjustment is passed to calcHourAngle as the longitude offset
            // for every step.
            double deltaLongitude = location.Longitude + location.LongitudeAdust;
            double locationLatitudePhiRad = CC_Formula.DegreeToRad(location.Latitude);
            int j = 0, i;
            // This sets the array length, e.g. dT 60 gives 8760 slots, and a dT of 0 throws on
            // division. The nested loops write DaysPerYear × (steps per day) entries through j, so
            // both counts must agree or writing LocationAngles[j] throws.
            int timeIncrements = 525600 / location.dT;
            
            LocationCalculationValues locationCalcs = new LocationCalculationValues(timeIncrements);
            locationCalcs.OmegaDay = new double[CalculationConstants.DaysPerYear];
            locationCalcs.dT = location.dT;
            locationCalcs.LocationID = location.WeatherDataID;

            //Vectors contain values for each day of the year. Accessed directly in higher loops
            for (i = 0; i < CalculationConstants.DaysPerYear; i++)
            {
                // Day-level values are looked up once per day from the CC_Formula tables and
                // reused for every step of that day.
                dayPhi = CC_Formula.dayNumberYear[i];
                omegaDayYear = CC_Formula.deltaYear[i];
                localTime = CC_Formula.calcLocalTime(dayPhi);

                // CalcGeneratorAngle later uses this sunset hour angle of day i to decide whether
                // a step has daylight.
                locationCalcs.OmegaDay[i] = CC_Formula.calcSunsetHourAngle(omegaDayYear, locationLatitudePhiRad);

                // k runs from dT up to and including the day length in minutes, so a day's first
                // step is at dT, not 0. For example, dT 15 gives 15, 30 and so on up to
                // HoursPerDay × MinutesPerHour when dT divides it.
                for (int k = location.dT; k <= CalculationConstants.HoursPerDay*CalculationConstants.MinutesPerHour; k += location.dT)
                {
                    locationCalcs.LocationAngles[j] = new LocationCalculationValues.LocationAngleSingleDataSet();
                    locationCalcs.LocationAngles[j].Omega = CC_Formula.calcHourAngle(k, deltaLongitude, localTime);
                    locationCalcs.LocationAngles[j].Gamma = CC_Formula.calcSolarAltitudeAngle(omegaDayYear, locationLatitudePhiRad, locationCalcs.LocationAngles[j].Omega);

                    // The azimuth formula is bypassed at the poles. At the north pole the azimuth
                    // equals the hour angle. At the south pole it is the hour angle shifted by
                    // half a turn: π is added to non-positive values and subtracted from positive
                    // ones, e.g. −1 gives about 2.14.
                    if (locationLatitudePhiRad >= Math.PI / 2.0) //location at north pole
                    {
                        locationCalcs.LocationAngles[j].Alpha = locationCalcs.LocationAngles[j].Omega;
                    }
                    else if (locationLatitudePhiRad <= -Math.PI / 2.0) //location at south pole
                    {
                        if (locationCalcs.LocationAngles[j].Omega <= 0.0)
                        {
                            locationCalcs.LocationAngles[j].Alpha = locationCalcs.LocationAngles[j].Omega + Math.PI;
                        }
                        else
                        {
                            locationCalcs.LocationAngles[j].Alpha = locationCalcs.LocationAngles[j].Omega - Math.PI;
                        }
                    }
                    else
                    {
                        // The last argument passes the sign of the hour angle, true for zero or
                        // positive.
                        locationCalcs.LocationAngles[j].Alpha = CC_Formula.calcSolarAzimuthAngle(omegaDayYear,
                            locationLatitudePhiRad, locationCalcs.LocationAngles[j].Gamma,
                            (locationCalcs.LocationAngles[j].Omega >= 0.0));
                    }
                    // j is the running step index for the whole year and is not reset per day.
                    j++;
                }
            }
            return locationCalcs;
        }

        /// <summary>
        /// Calculates inclination angle between generator and horizontal
        /// </summary>
        /// <param name="angles">Arrays of calculated angles. Calculated by CalcLocationAngle</param>
        /// <param name="inclination">Nominal inclination between generator and horizontal</param>
        /// <param name="inclinationTracking">Specification if inclination tracking is used</param>
        /// <param name="azimuth">Nominal orientation of the generator. South orientated is defined with 0 degree, east is 90 degree, north is 180 degree and west is -90 degree.</param>
        /// <param name="azimuthTracking">Specification if generator is azimuth tracked</param>
        public static double[] CalcGeneratorAngle(LocationCalculationValues angles, double inclination, bool inclinationTracking, double azimuth, bool azimuthTracking)
        {
            // k replays the same day and step order as CalcLocationAngle, so it indexes the
            // matching angle set and the returned array lines up with it.
            int k = 0;
            int timeIncrements = 525600 / angles.dT;
            double[] cosPsi = new double[timeIncrements];
            double inclinationRad = CC_Formula.DegreeToRad(inclination);
            double azimuthRad = CC_Formula.DegreeToRad(azimuth);

            for (int i = 0; i < CalculationConstants.DaysPerYear; i++)
            {
                for (int j = angles.dT; j <= CalculationConstants.HoursPerDay*CalculationConstants.MinutesPerHour; j += angles.dT)
                {
                    // A step counts as daylight only when |Omega| does not exceed the day's sunset
                    // hour angle; every other step gets an incidence cosine of 0.
                    if (Math.Abs(angles.LocationAngles[k].Omega) <= angles.OmegaDay[i])
                    {
                        // With tracking on, the nominal value is replaced at every daylight step.
                        // Azimuth becomes the sun's azimuth, and inclination becomes π/2 minus the
                        // solar altitude, which points that axis at the sun.
                        if (azimuthTracking)
                        {
                            azimuthRad = angles.LocationAngles[k].Alpha;
                        }
                        if (inclinationTracking)
                        {
                            inclinationRad = (Math.PI / 2.0) - angles.LocationAngles[k].Gamma;
                        }
                        cosPsi[k] = CC_Formula.calcAngleIncidence(angles.LocationAngles[k].Gamma,
                                                                  angles.LocationAngles[k].Alpha, azimuthRad, inclinationRad);
                        // A negative cosine means the sun is behind the generator plane, so it is
                        // clamped to 0.
                        if (cosPsi[k] < 0)
                            cosPsi[k] = 0;
                    }
                    else
                    {
                        cosPsi[k] = 0.0;
                    }
                    k++;
                }
            }
            return cosPsi;
        }

        /// <summary>
        /// Calculates the solar irradiation on the inclined generator or PV cell
        /// </summary>
        /// <param name="angles">Arrays of calculated angles. Calculated by CalcLocationAngle</param>
        /// <param name="radiationData">Solar radiation on the horizontal plane, as well as various weather related values</param>
        /// <param name="cosPsi">Angle between ray of sunlight and solar generator. Calculated by CalcGeneratorAngle</param>
        /// <param name="factor">Correction factor, used to describe climatic conditions (atmospheric humidity, particle pollution etc.)</param>
        /// <param name="inclination">Defines the nominal inclination angle between a sufrace and the horizontal plane</param>
        public static double[] CalcRadiation(LocationCalculationValues angles, WeatherData radiationData, double[] cosPsi, double factor, double inclination)
        {
            // Entries stay 0 for steps with the sun at or below the horizon, or with non-positive
            // global horizontal radiation.
            int timeIncrements = 525600 / angles.dT;
            double[] array = new double[timeIncrements];
            double radiationDiffusionHorizontalI, radiationDirectHorizontalI, radiationDiffusionGeneratorI, radiationDirectGeneratorI;
            double inclinationRad = CC_Formula.DegreeToRad(inclination);

            for (int i = 0; i < timeIncrements; i++)
            {
                // radiationData and cosPsi must hold at least timeIncrements values in the same
                // step order as the angles.
                double radiationGlobalHorizontal = radiationData.RadiationGlobalHorizontal[i];
                if ((angles.LocationAngles[i].Gamma > 0.0) && (radiationGlobalHorizontal > 0.0))
                {
                    // Global horizontal radiation is split into diffuse and direct parts. Each
                    // part is projected onto the inclined plane, and the two are recombined with
                    // the climatic factor.
                    radiationDiffusionHorizontalI = CC_Formula.calcRadiationDiffusionHorizontal(radiationGlobalHorizontal, angles.LocationAngles[i].Gamma);
                    radiationDirectHorizontalI = CC_Formula.calcRadiationDirectHorizontal(radiationGlobalHorizontal, radiationDiffusionHorizontalI);

                    radiationDiffusionGeneratorI = CC_Formula.calcRadiationDiffusionGenerator(radiationDiffusionHorizontalI, 
                        radiationGlobalHorizontal, angles.LocationAngles[i].Gamma, cosPsi[i], inclinationRad);
                    radiationDirectGeneratorI = CC_Formula.calcRadiationDirectGenerator(radiationDirectHorizontalI,
                        angles.LocationAngles[i].Gamma, cosPsi[i]);

                    array[i] = CC_Formula.calcRadiationGenerator(radiationDirectGeneratorI, radiationDiffusionGeneratorI, factor);
                }
            }
            return array;
        }

        public static MPPCalculationValues CalcMPPTracking(MPPCalculationValues generatorValues, double[] tempSurrounding, double installationTemp, ModuleType moduleType)
        {
            // The result takes the input's CosPsi and EpvIndT and computes CAQ once from the
            // module's data sheet voltages and currents.
            MPPCalculationValues mppValues = new MPPCalculationValues(generatorValues.EpvIndT.Length, generatorValues.dT);
            mppValues.CosPsi = generatorValues.CosPsi;
            mppValues.EpvIndT = generatorValues.EpvIndT;
            mppValues.CAQ = CC_Formula.CalcModuleCoeff(moduleType.UModMPP, moduleType.GetOpenCircuitVoltage(),
                moduleType.IModMPP, moduleType.GetShortCircuitCurrent());

            int i, j;
            double voltage, current, power;
            for (i = 0; i < generatorValues.EpvIndT.Length; i++)
            {
                // Only steps with positive irradiance are solved; the others get voltage, current
                // and efficiency of 0.
                if (generatorValues.EpvIndT[i] > 0.0)
                {
                    // I0 is a single value overwritten at each irradiated step, so after the loop
                    // it holds the value of the last one. CalcYield later reads it through
                    // mppValues[o].I0.
                    mppValues.I0 = CC_Formula.CalcSaturationCurrent(moduleType.GetOpenCircuitVoltage(), moduleType.IModMPP, moduleType.GetShortCircuitCurrent(),
                        moduleType.UModMPP, generatorValues.EpvIndT[i], (double)mppValues.CAQ);
                    // Module temperature is estimated from ambient temperature, installation
                    // temperature, irradiance and module efficiency. It then corrects the
                    // open-circuit voltage, with TempModU0rel divided by 100.
                    double tempModule = CC_Formula.CalcModulTemperature(tempSurrounding[i], installationTemp, generatorValues.EpvIndT[i],
                        moduleType.EtaMod);
                    mppValues.U0dt[i] = CC_Formula.CalcVoltageCorrection(moduleType.GetOpenCircuitVoltage(), moduleType.TempModU0rel / 100,
                        tempModule, generatorValues.EpvIndT[i]);
                    double iSCdt = CC_Formula.CalcCurrentCorrection(moduleType.GetShortCircuitCurrent(), generatorValues.EpvIndT[i]);
                    mppValues.IMPPdt[i] = 0.0;
                    mppValues.UMPPdt[i] = 0.0;
                    power = 0.0;
                    
                    // Coarse MPP search from 2 % to 100 % of the corrected open-circuit voltage in
                    // 2 % steps, e.g. 0.8, 1.6 … 40 V for 40 V. The sweep stops at the first step
                    // where power does not rise and keeps the last rising point. If power rises up
                    // to 100 %, the stopping branch never runs for that step.
                    for (j = 2; j <= 100; j += 2)
                    {
                        voltage = (mppValues.U0dt[i]) * j / 100.0;
                        current = CC_Formula.CalcPVCurrent(mppValues.U0dt[i], iSCdt, (double)mppValues.I0, voltage, (double)mppValues.CAQ);
                        if ((voltage * current) > power)
                        {
                            power = current * voltage;
                            mppValues.IMPPdt[i] = current;
                            mppValues.UMPPdt[i] = voltage;
                        }
                        else
                        {
                            // PMPPmax is only raised when it already holds a value, so a null
                            // PMPPmax stays null.
                            if ((mppValues.PMPPmax != null) && (power > (double)mppValues.PMPPmax))
                            {
                                mppValues.PMPPmax = power;
                            }

                            // Module energy sums MPP power times the input's step length dT, only
                            // in this stopping branch.
                            mppValues.eModule += power * generatorValues.dT;
                            mppValues.iSCmax = 12.34;
                            break;
                        }
                    }

                    // The area is passed as length / 1000 × width / 1000, e.g. 1650 and 992 give
                    // about 1.637.
                    mppValues.EtaMPPdt[i] = CC_Formula.CalcEtaPV(mppValues.IMPPdt[i], mppValues.UMPPdt[i], generatorValues.EpvIndT[i],
                        (moduleType.ModuleLength / 1000 * moduleType.ModuleWidth / 1000));
                }
                else
                {
                    mppValues.U0dt[i] = 0.0;
                    mppValues.IMPPdt[i] = 0.0;
                    mppValues.UMPPdt[i] = 0.0;
                    mppValues.EtaMPPdt[i] = 0.0;
                }
            }

            return mppValues;
        }

        /// <summary>
        /// modules, stringCount, modulesPerString, mppValues and cableDC are indexed per module
        /// group and must have the same length. temperature and each mppValues series are indexed
        /// per step.
        /// </summary>
        public static SubinstallationCalculationResults CalcYield(int deltaTime, double[] temperature, MPPCalculationValues[] mppValues, InverterType inverter, 
            double UInvMinMPP, double powerFactor, double? pInvAcEffective, ModuleType[] modules, int[] stringCount, int[] modulesPerString, int inverterCount, 
            CableCalculationData[] cableDC, CableCalculationData cableAC, PowerGridValues gridValues)
        {
            SubinstallationCalculationResults results = new SubinstallationCalculationResults();
            // DC cable inclusion is read from the first group only and applies to all groups. del
            // and cabAC act as 0/1 multipliers on the DC and AC cable loss terms.
            int del = cableDC[0].Include ? 1 : 0;
            int cabAC = cableAC.Include ? 1 : 0;
            double PCableDC, PCableDCLoss, PCableAC, etaInvDC,
                   energyYield = 0.0, PInvDCut, pInverterOutSum = 0.0, etaInvAC = 0.0, PInvACLossesSum = 0.0;
            int u = 0;
            // Each step's power is multiplied by this factor in every energy sum below.
            double timeIncrement = deltaTime / (double)CalculationConstants.SecondsPerMinute;
            double pGenMPPsum = 0.0, pInvIn = 0.0, pInvInSum = 0.0, emoduleSum = 0.0;
            int counter;
            double glin = 1.0;
            double energyProduceblePV = 0.0;
            const double topLevelLossFactor = 0.97;
            int mppCounter = 0;
            double PGenMPPTotal = 0.0;
            double UGenAverage = 0.0;
            double UGenMax = 0.0;
            double J;

            // There is one PVPower slot per step. Steps that fail the PInvCons check, or where
            // etaInvDC is not positive, keep 0.
            int timeIncrements = 525600 / deltaTime;
            results.PVPower = new double[timeIncrements];
            int just = 0;
            // just counts groups with nonzero modules per string and nonzero string count; it is
            // the divisor for per-group averages. With none, only the allocated PVPower array is
            // returned.
            for (int i = 0; i < modules.Length; i++)
            {
                if ((modulesPerString[i] != 0) && (stringCount[i] != 0))
                { just++; }
            }
            if (just == 0)
            { return results; }

            // Per-step accumulators are reset here. pGenMPPsum, pInvIn, UGenAverage and
            // PCableDCLoss then build up over the groups within the step.
            for (counter = 0; counter < timeIncrements; counter++)
            {
                PGenMPPTotal = 0.0;
                UGenAverage = 0.0;
                UGenMax = 0.0;
                pGenMPPsum = 0.0;
                pInvIn = 0.0;
                double wUGenMax = 0.0;
                PCableDC = 0.0;
                PCableDCLoss = 0.0;

                for (u = 0; u < modules.Length; u++)
                {
                    int modulesInSeries = modulesPerString[u];
                    int stringsInModuleCalculation = stringCount[u];
                    int j = modulesInSeries * stringsInModuleCalculation;

                    // Raw MPP power is the module MPP power times series × strings, e.g. 8 A × 30
                    // V × 20 modules = 4800 W.
                    PGenMPPTotal += mppValues[u].IMPPdt[counter] * mppValues[u].UMPPdt[counter] * j;
                    if (cableDC[0].Include)
                    {
                        // Cable resistance times group current is summed, divided by just below,
                        // and then subtracted from string voltages as a drop.
                        PCableDC += cableDC[u].CableResistance * mppValues[u].IMPPdt[counter] * stringsInModuleCalculation;
                    }

                }
                PCableDC = PCableDC / just;
                if (PGenMPPTotal > 0.0)
                {
                    // emoduleSum is the MPP energy before any limit; it is the denominator of
                    // EnergyUsability.
                    emoduleSum += PGenMPPTotal * timeIncrement;
                }
                

                // Steps whose total MPP power does not exceed the inverter's PInvCons add no
                // energy and no PVPower.
                if (PGenMPPTotal > inverter.PInvCons)
                {
                    for (int o = 0; o < modules.Length; o++)
                    {
                        // J is the module area from width and length, each divided by 1000.
                        J = modules[o].ModuleWidth / 1000 * (modules[o].ModuleLength / 1000);
                        double gammaUOC1000W = modules[o].GetTempCoeffMPPVoltage() / 100;
                        int modulesInSeries = modulesPerString[o];
                        int stringsInModuleCalculation = stringCount[o];
                        int j = modulesInSeries * stringsInModuleCalculation;
                        double UMPP, IMPP, etaMPP;
                        UMPP = mppValues[o].UMPPdt[counter];
                        IMPP = mppValues[o].IMPPdt[counter];
                        etaMPP = mppValues[o].EtaMPPdt[counter];

                        // IMPP3 holds a per-module voltage: it starts at the MPP voltage and is
                        // replaced below when the operating point is moved. ISOL is the matching
                        // current.
                        double IMPP3 = UMPP;

                        //ISOL=IMPP berechnen
                        double ISOL = IMPP;

                        double Uoc = mppValues[o].U0dt[counter];

                        // If the open-circuit string voltage minus the drop exceeds the inverter's
                        // DC maximum, only UGenMax is set, and this group adds nothing to this
                        // step's sums.
                        wUGenMax = Uoc * modulesInSeries - PCableDC;

                        if (wUGenMax > inverter.UInvDCmax)
                        {
                            UGenMax = wUGenMax;
                        }
                        else
                        {
                            UGenMax = IMPP3 * modulesInSeries - PCableDC;

                            //Anpassung des MPP an die Inverter- Einspeisegrenzen
                            bool adjustedToRange = false;
                            // The operating string voltage is clamped to UInvMinMPP..UInvMPPmax.
                            // For example, 10 modules at 30 V with a 5 V drop give 295 V, which is
                            // raised to 350 V when UInvMinMPP is 350.
                            if (UGenMax < UInvMinMPP)
                            {
                                UGenMax = UInvMinMPP;
                                adjustedToRange = true;
                            }
                            else if (UGenMax > inverter.UInvMPPmax)
                            {
                                UGenMax = inverter.UInvMPPmax;
                                adjustedToRange = true;
                            }
                            if (adjustedToRange)
                            {
                                // The clamped string voltage is mapped back to a module voltage,
                                // e.g. (350 + 5) / 10 = 35.5 V. The current at that voltage comes
                                // from the diode model and is then limited by calcNewISolar.
                                IMPP3 = (UGenMax + PCableDC) / modulesInSeries;
                                double iSCdt = CC_Formula.CalcCurrentCorrection(modules[o].GetShortCircuitCurrent(), mppValues[o].EpvIndT[counter]);
                                ISOL = CC_Formula.CalcPVCurrent(Uoc, iSCdt, (double)mppValues[o].I0, IMPP3, (double)mppValues[o].CAQ);
                                ISOL = calcNewISolar(ISOL, IMPP, IMPP3, UMPP, Uoc);
                                // A negative voltage or current skips this group for the step
                                // without touching any sum.
                                if ((IMPP3 < 0.0) || (ISOL < 0.0))
                                {
                                    continue;
                                }
                            }

                            etaMPP = CC_Formula.CalcEtaPV(ISOL, IMPP3, mppValues[o].EpvIndT[counter], J);
                            // etaInvAC adds each group's efficiency divided by just and is never
                            // reset between steps.
                            etaInvAC += etaMPP / just;
                            // UGenAverage gathers each group's string voltage divided by just,
                            // minus the drop; it feeds the voltage term of GetEtaInvDc.
                            UGenAverage += UGenMax / just - PCableDC;
                            // DC cable loss is (ISOL × strings)² × resistance, zeroed by del when
                            // cables are excluded.
                            PCableDCLoss += del * Math.Pow(ISOL * stringsInModuleCalculation, 2) * cableDC[o].CableResistance;
                            pGenMPPsum += ISOL * IMPP3 * j;
                            // pInvIn is recomputed from the running sums, so it covers all groups
                            // processed so far in this step.
                            pInvIn = pGenMPPsum - PCableDCLoss;
                            if (pInvIn < 0.0)
                            {
                                continue;
                            }

                            // With powerFactor given, GetEtaInvDc uses it as the relative load;
                            // the efficiency then feeds the temperature-dependent DC power limit.
                            etaInvDC = GetEtaInvDc(inverter, UGenAverage, pInvIn, powerFactor, out glin);
                            double powerMax;
                            // A given pInvAcEffective selects the limit based on that AC power;
                            // otherwise the limit uses the power factor.
                            if (pInvAcEffective != null)
                            {
                                powerMax = inverter.GetMaximumPowerTempDCforEEG(
                                    temperature[counter], etaInvDC, (double)pInvAcEffective);
                            }
                            else
                            {
                                powerMax = inverter.GetMaximumPowerTempDC(
                                    temperature[counter], etaInvDC, powerFactor);
                            }
                            // Clipping caps the DC input at powerMax and lowers generator power to
                            // pInvIn plus cable loss.
                            if (pInvIn > powerMax)
                            {
                                pInvIn = powerMax;
                                pGenMPPsum = pInvIn + PCableDCLoss;
                            }

                            //Berechnung der energetisch nutzbaren Energie
                            energyProduceblePV += mppValues[o].EpvIndT[counter] * J * j * (modules[o].EtaMod / 100) * timeIncrement;
                        }
                    }
                    // energyYield sums generator power after clipping, and pInvInSum sums the
                    // inverter's DC input.
                    energyYield += pGenMPPsum * timeIncrement;
                    pInvInSum += pInvIn * timeIncrement;
                    // Efficiency is evaluated again with a null power factor, so the load is the
                    // actual pInvIn over nominal DC power. glin becomes 0.97 below 20 % load.
                    etaInvDC = GetEtaInvDc(inverter, UGenAverage, pInvIn, null, out glin);
                    if (etaInvDC > 0.0)
                    {
                        mppCounter++;
                        // AC output is DC input × efficiency × glin. AC cable loss is resistance ×
                        // (power / grid voltage)², i.e. I²R with the current derived from power.
                        PInvDCut = pInvIn * etaInvDC * glin;
                        PCableAC = cabAC * cableAC.CableResistance * Math.Pow(PInvDCut / gridValues.GridVoltage, 2);
                        pInverterOutSum += PInvDCut * timeIncrement;
                        PInvACLossesSum += (PCableAC + PCableDCLoss) * timeIncrement;
                        // Step power is scaled by inverterCount after subtracting the AC and DC
                        // cable losses.
                        results.PVPower[counter] = inverterCount * (PInvDCut - (PCableAC + PCableDCLoss));
                    }
                }
            }
            // If no step passes the PInvCons check, these sums are 0 and the divisions give NaN
            // under double arithmetic.
            results.InvEffectiveness = pInverterOutSum / pInvInSum;
            results.EnergyUsability = energyYield / emoduleSum;
            // The performance ratio applies the fixed 0.97 factor to inverter output against the
            // energy the modules would give at their nominal efficiency.
            results.PerformanceRatio = topLevelLossFactor * pInverterOutSum / energyProduceblePV;
            // For example, a net 10,000,000 with one inverter gives 0.95 × 10,000,000 / 1000 =
            // 9500.0.
            results.YearlyEnergyYield = Math.Round(0.95 * (pInverterOutSum - PInvACLossesSum) * inverterCount / 1000, 1);
            results.CableLosses = PInvACLossesSum / energyYield;
            if (results.InvEffectiveness < 0.0)
                results.InvEffectiveness = 0.0;
            if (results.EnergyUsability < 0)
                results.EnergyUsability = 0.0;
            if (results.EnergyUsability > 100.0)
                results.EnergyUsability = 100.0;
            if (results.PerformanceRatio < 0.0)
                results.PerformanceRatio = 0.0;
            if (results.YearlyEnergyYield < 0.0)
                results.YearlyEnergyYield = 0.0;
            if (results.SpecEnergyYield < 0.0)
                results.SpecEnergyYield = 0.0;
            if (results.CableLosses < 0.0)
                results.CableLosses = 0.0;

            return results;
        }

        /// <summary>
        /// The relative load p is pInvDCIn over nominal DC power PInvACnom / (EtaInvNominal / 100),
        /// or powerFactor itself when one is passed. For example, 5000 and 96 give 5208.3, so 2604
        /// W is p ≈ 0.5. fEtaMPP is 0.97 below p = 0.2, else 1.
        /// </summary>
        public static double GetEtaInvDc(InverterType inverter, double uGenGes, double pInvDCIn, double? powerFactor, out double fEtaMPP)
        {
            double PDCn = inverter.PInvACnom / (inverter.EtaInvNominal / 100);
            double relativeDCPower = pInvDCIn / PDCn;
            double etaInvDC;
            double deltaUGen = inverter.UInvDCnom - uGenGes;
            // The voltage penalty is −0.00005 per volt between UInvDCnom and the generator
            // voltage, e.g. 100 V apart gives −0.005.
            deltaUGen = -0.00005 * Math.Abs(deltaUGen);
            if (powerFactor != null)
                relativeDCPower = (double)powerFactor;
            else
                relativeDCPower = pInvDCIn / PDCn;
            fEtaMPP = 1.0;
            if (relativeDCPower < 0.2)
            {
                fEtaMPP = 0.970;
            }
            // With K0 ≤ 0 the European efficiency is returned without the voltage penalty.
            // Otherwise the loss model (p − K0 − K1·p − K2·p²) / p applies, which divides by p, so
            // p = 0 gives a non-finite value.
            if (inverter.K0 <= 0.0)
            {
                etaInvDC = inverter.EtaInvEuropean;
            }
            else
            {
                etaInvDC = (relativeDCPower - inverter.K0 - inverter.K1 * relativeDCPower - inverter.K2 * Math.Pow(relativeDCPower, 2)) / relativeDCPower + deltaUGen;
            }
            return etaInvDC;
        }

        /// <summary>
        /// Yearly energy per unit of generator power; a PGenTotal of 0 gives infinity or NaN.
        /// </summary>
        public static double CalculateSpecEnergyYield(double Eyear, double PGenTotal)
        {
            return Eyear / PGenTotal;
        }

        /// <summary>
        /// Each PV step covers pvDeltaTime / consDeltaTime consumption steps by integer division,
        /// e.g. 60 and 15 give 4. Load values are scaled from the profile's ProfileEnergy to
        /// energyUsage. Self-consumption per consumption step is min(load, PV) times the step
        /// length in hours.
        /// </summary>
        public static ConsumptionCalculationResults CalcConsumptionRatio(double[] pvPower, int pvDeltaTime, 
            double[] consumptionPower, int consDeltaTime, LoadProfile profileData, double yearlyEnergyYield, double energyUsage)
        {
            ConsumptionCalculationResults results = new ConsumptionCalculationResults();
            // The yield is scaled by WATTS_PER_KILOWATT before it is compared with the summed
            // self-consumption.
            yearlyEnergyYield *= CalculationConstants.WATTS_PER_KILOWATT;
            double selfConsumption;
            double selfConsumptionYear = 0.0;
            int multiplicationFactor = pvDeltaTime / consDeltaTime;
            int consPowerValue = 0;
            double timeStepInHours = consDeltaTime / 60.0;

            for (int i = 0; i < pvPower.Length; i++)
            {
                // Steps without PV still advance consPowerValue by the same count, so the series
                // stay aligned. consumptionPower needs pvPower.Length × factor entries.
                if (pvPower[i] > 0.0)
                {
                    for (int j = 0; j < multiplicationFactor; j++)
                    {
                        double consumptionPowerWithEnergyUsage =
                            consumptionPower[consPowerValue] * energyUsage / profileData.ProfileEnergy;
                        consPowerValue++;
                        selfConsumption = Math.Min(consumptionPowerWithEnergyUsage, pvPower[i]);
                        selfConsumptionYear += selfConsumption * timeStepInHours;
                    }
                }
                else
                {
                    consPowerValue += multiplicationFactor;
                }
            }

            double correction = 0.0;
            // The empirical correction needs at least three profile parameters a, b and c;
            // otherwise it is 0.
            if (profileData.Parameters != null && profileData.Parameters.Length > 2)
            {
                correction = CalcConsumptionCorrection(yearlyEnergyYield, energyUsage, profileData.Parameters[0], profileData.Parameters[1],
                    profileData.Parameters[2]);
            }

            results.SelfConsumptionAbs = selfConsumptionYear + correction;

            // Self-consumption is capped at the yield, which gives a ratio of 1 and zero feed-in.
            if (results.SelfConsumptionAbs > yearlyEnergyYield)
            {
                results.SelfConsumptionAbs = yearlyEnergyYield;
                results.SelfConsumptionRatio = 1.0;
            }
            else
            {
                results.SelfConsumptionRatio = results.SelfConsumptionAbs / yearlyEnergyYield;
            }

            results.FeedInToGridAbs = yearlyEnergyYield - results.SelfConsumptionAbs;
            results.FeedInToGridRatio = 1.0 - results.SelfConsumptionRatio;

            // Grid consumption is the load that self-consumption did not cover; an energyUsage of
            // 0 makes the ratio non-finite.
            results.GridConsumptionAbs = energyUsage - results.SelfConsumptionAbs;
            results.GridConsumptionRatio = results.GridConsumptionAbs / energyUsage;

            return results;
        }

        /// <summary>
        /// The correction is a·ePV·(eV/ePV)^b·e^(−c·eV/ePV). For example, a 0.1, b 1, c 1 and ePV =
        /// eV = 1000 give 100·e^−1 ≈ 36.8.
        /// </summary>
        private static double CalcConsumptionCorrection(double ePV, double eV, double a, double b, double c)
        {
            double calcPart = a * ePV;
            double energyRatio = Math.Pow((eV / ePV), b);
            double expPart = Math.Exp(-1 * c * eV / ePV);

            return calcPart * energyRatio * expPart;
        }

        /// <summary>
        /// If I_PV·U_PV exceeds MPP power, the current is set to MPP power / U_PV, reduced linearly
        /// to 0 at U_0. If that still exceeds I_MPP, I_MPP is scaled by the relative offset from
        /// U_MPP. For example, 8 A, 30 V, 38 V, U_PV 34 V and I_PV 7.5 A give 255 &gt; 240, then
        /// 240 / 34 × (1 − 4/8) ≈ 3.53 A.
        /// </summary>
        private static double calcNewISolar(double I_PV, double I_MPP, double U_PV, double U_MPP, double U_0)
        {
            double I_PVT = I_PV;
            double pt1, pt2;
            //Sicherstellung der Begrenzung der Regelung beim Korrekturfaktor des simulierten Stromes
            pt1 = I_PV * U_PV;
            pt2 = I_MPP * U_MPP;
            if (pt1 > pt2)
            {
                I_PVT = (pt2 / U_PV) * (1 - (U_PV - U_MPP) / (U_0 - U_MPP));
            }
            if (I_PVT > I_MPP)
            {
                I_PVT = I_MPP * (1 - (U_PV - U_MPP) / U_MPP);
            }
            return I_PVT;
        }
    }
}
