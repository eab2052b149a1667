/*
 * Sizes photovoltaic DC and AC cables and evaluates their losses. Current and voltage helpers feed
 * the proposal methods, which copy a CableCalculationData and set a cross-section from CC_Formula.
 * The result methods copy again, fill resistance, loss, voltage drop and reference power, and then
 * grade the relative loss through CalcPowerLossResults. Multi-inverter and three-phase sets use
 * four-entry arrays ordered neutral, phase 1, phase 2, phase 3, with currents from
 * CableCurrentDistribution. The total methods combine per-cable results into DC, AC1, AC2, AC and
 * overall figures, each with its own loss limit.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.CalculationLib;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;

namespace RENMENO.EvbeZa.Domain.Calculation
{
    public static class CableCalculations
    {
        #region Calculation

        /// <summary>
        /// Usable DC current is the smaller of the generator and inverter DC maximum currents, e.g.
        /// 12 A and 11 A give 11 A.
        /// </summary>
        public static double CalculateCurrentDC(double iPVDCMax, double iInvDCmax)
        {
            return Math.Min(iPVDCMax, iInvDCmax);
        }

        /// <summary>
        /// String voltage is the module MPP voltage times the modules in series, e.g. 30 V × 20 =
        /// 600 V.
        /// </summary>
        public static double CalculateVoltageDC(double uModMPP, int modulesPerString)
        {
            return uModMPP * (double)modulesPerString;
        }

        /// <summary>
        /// Current is power over grid voltage. With a generator power given, that power reduced by
        /// the European efficiency (a percentage) caps it. Example: a 4600 W inverter, a 5000 W
        /// generator, 96 % and 230 V give min(20 A, 4800/230 ≈ 20.9 A) = 20 A.
        /// </summary>
        public static double CalculateCurrentAC1(double pInvACmax, double? pGen, double etaInvEuropean, PowerGridValues gridValues)
        {
            if (pGen == null)
            {
                return pInvACmax / gridValues.GridVoltage;
            }
            else
            {
                return Math.Min(pInvACmax / gridValues.GridVoltage,
                    pGen.Value * (etaInvEuropean / 100) / gridValues.GridVoltage);
            }        
        }



        /// <summary>
        /// Works on a copy, so the passed proposal keeps its cross-section; only CrossSection is
        /// recomputed, from resistivity, complete length, DC voltage and current.
        /// </summary>
        public static CableCalculationData CalculateCableProposalDC(CableCalculationData proposalValues, double udc)
        {
            CableCalculationData newValues = new CableCalculationData(proposalValues);
            newValues.CrossSection = CC_Formula.CalcCableCrossSectionVC(newValues.Resistivity, newValues.CompleteCableLength, udc, newValues.Current);

            return newValues;
        }

        public static CableCalculationData CalculateCableProposalAC(CableCalculationData proposalValues, double? pGen, double pInvACmax, 
            double etaInvEuropean, PowerGridValues gridValues)
        {                      
            CableCalculationData newValues = new CableCalculationData(proposalValues);
            double length = newValues.CompleteCableLength;
            double power = pInvACmax;
            double ug = gridValues.GridVoltage;

            // For three-phase grids the power is split per phase and the length halved before
            // sizing; e.g. 9000 W and 40 m become 3000 W and 20 m.
            if (gridValues.PhaseCount == 3)
            {
                power /= 3;
                length /= 2;
            }

            double pwrCurrent = power;

            if (pGen != null)
            {
                //if pGen is not null use the real generator power to calculate the current
                pwrCurrent = Math.Min(power, (pGen.Value * (etaInvEuropean / 100)));
            }

            newValues.CrossSection = CC_Formula.CalcCableCrossSectionVP(newValues.Resistivity, length, ug, pwrCurrent);

            return newValues;
        }

        /// <summary>
        /// Sizes one shared cross-section for the neutral and the three phase conductors of a
        /// multi-inverter AC1 line; a null or empty phase distribution throws ArgumentException.
        /// </summary>
        public static CableCalculationData[] CalculateCableProposalAC(CableCalculationData proposalValues, SubInstallationPhaseDistrib[] ac1cables, PowerGridValues gridValues)
        {
            if(ac1cables == null || ac1cables.Length == 0)
            {
                throw new ArgumentException("CalculateCableProposalAC: power for all phases needed!!");
            }

            double[] currents = CableCurrentDistribution(ac1cables);
           
            // Here the length is halved regardless of PhaseCount. The power used for sizing is the
            // largest of the four conductor currents times grid voltage, e.g. 20 A × 230 V = 4600
            // W.
            double length = proposalValues.CompleteCableLength / 2;              
            double ug = gridValues.GridVoltage;
            double pwrCurrent = currents.Max() * ug;

            double crossSection = CC_Formula.CalcCableCrossSectionVP(proposalValues.Resistivity, length, ug, pwrCurrent);

            // Index 0 holds the neutral and 1 to 3 the phases, matching CableCurrentDistribution;
            // each entry gets its own current but the common cross-section.
            CableCalculationData[] newValues = new CableCalculationData[4];
            for (int i = 0; i < 4; i++)
            {
                newValues[i] = new CableCalculationData(proposalValues);
                newValues[i].Current = currents[i];
                newValues[i].CrossSection = crossSection;
            }
            return newValues;
        }

        /// <summary>
        /// Strings are treated as parallel conductors: multiplying the cross-section by
        /// stringsCount divides the resistance. Reference power is current times DC voltage, and
        /// the relative loss is graded against 1 %.
        /// </summary>
        public static CableCalculationData CalculateCableResultsDC(CableCalculationData cable, double udc, int stringsCount)
        {
            CableCalculationData newValues = new CableCalculationData(cable);

            newValues.CableResistance = CC_Formula.CalcCableResistance(newValues.Resistivity, newValues.CompleteCableLength,
                newValues.CrossSection * stringsCount);
            newValues.TotalPowerLoss = CC_Formula.CalcPowerRC(newValues.CableResistance, newValues.Current);
            newValues.ReferencePower = newValues.Current * udc;
            newValues.VoltageDrop = CC_Formula.CalcVoltageRC(newValues.CableResistance, newValues.Current);
            CalcPowerLossResults(newValues);

            return newValues;
        }

        public static CableCalculationData CalculateCableResultsAC(CableCalculationData cable, double? pGen, double pInvACmax, double etaInvEuropean, PowerGridValues gridValues)
        {
            CableCalculationData newValues = new CableCalculationData(cable);

            double crossSection = newValues.CrossSection;

            // For three-phase grids the returned copy carries half the cable length, and the
            // resistance uses three times the cross-section.
            if (gridValues.PhaseCount == 3)
            {
                newValues.CompleteCableLength /= 2;
                crossSection *= 3;
            }

            newValues.CableResistance = CC_Formula.CalcCableResistance(newValues.Resistivity, newValues.CompleteCableLength, crossSection);
            newValues.TotalPowerLoss = CC_Formula.CalcPowerRC(newValues.CableResistance, newValues.Current);
            newValues.VoltageDrop = CC_Formula.CalcVoltageRC(newValues.CableResistance, newValues.Current);
            // Without a generator power the reference power is the inverter AC maximum.
            if (pGen != null)
            {
                newValues.ReferencePower = Math.Min(pInvACmax, (pGen.Value * (etaInvEuropean / 100)));
            }
            else
            {
                newValues.ReferencePower = pInvACmax;
            }
            CalcPowerLossResults(newValues);

            return newValues;
        }

        /// <summary>
        /// Each of the four conductors is evaluated separately with the copied cable's
        /// cross-section and its own current from CableCurrentDistribution; unlike the proposal
        /// overload, the length is halved only for three-phase grids.
        /// </summary>
        public static CableCalculationData[] CalculateCableResultsAC(CableCalculationData cable, SubInstallationPhaseDistrib[] ac1cables, PowerGridValues gridValues)
        {
            if (ac1cables == null || ac1cables.Length == 0)
            {
                throw new ArgumentException("CalculateCableResultsAC: power for all phases needed!!");
            }

			CableCalculationData[] newValues = new CableCalculationData[4];
			//instantiate 4 CableCalculationData objects (N, P1, P2, P3)
			
			for(int i=0; i<newValues.Length; i++) {
				newValues[i] = new CableCalculationData(cable);				
			}
			
			//calculate the current in N, P1, P2, P3
            double[] currents = CableCurrentDistribution(ac1cables);
			
			// voltage
            double ug = gridValues.GridVoltage;
			//cable length
            double length = cable.CompleteCableLength;			
			
			//if three phase, the cable length is halved
            if(gridValues.PhaseCount == 3)
            {
                length = cable.CompleteCableLength / 2;
            }
			
			
			for(int i=0; i<4; i++) {
				//calculate the cable resistance
				newValues[i].CableResistance = CC_Formula.CalcCableResistance(newValues[i].Resistivity, length, newValues[i].CrossSection);
				//store the current ins each cable
				newValues[i].Current = currents[i];
				//voltage drop in each cable
				newValues[i].VoltageDrop = CC_Formula.CalcVoltageRC(newValues[i].CableResistance, newValues[i].Current);
				//total power loss in each cable
				newValues[i].TotalPowerLoss = CC_Formula.CalcPowerRC(newValues[i].CableResistance, newValues[i].Current);
				//calculate the reference power in each cable
				newValues[i].ReferencePower = CC_Formula.CalcPowerVC(ug, newValues[i].Current);
				
				//calculates the relative power loss and checks if within limits (< 1%)
				CalcPowerLossResults(newValues[i]);
			}
			
            return newValues;
        }

        /// <summary>
        /// Sums the per-phase AC1 currents over all inverter groups and then derives the neutral
        /// current. A three-phase group adds a third of IAC1 times InverterCount to every phase,
        /// while a single-phase group adds IAC1 per inverter assigned to a phase.
        /// </summary>
        public static double[] CableCurrentDistribution(SubInstallationPhaseDistrib[] cablesAC1)
        {
            double[] currents = new double[4]; // currents through the cables; N, P1, P2, P3
            // sum all equidistributed currents first.            
            foreach (SubInstallationPhaseDistrib item in cablesAC1)
            {
                if (item.IsThreePhase)
                {
                    //A three phase inverter has the same current in all three phases
                    currents[1] += item.IAC1 / 3 * item.InverterCount;
                    currents[2] += item.IAC1 / 3 * item.InverterCount;
                    currents[3] += item.IAC1 / 3 * item.InverterCount;
                }
                else
                {
                    //A single phase inverters current only flows in its phase and neutral conductor
                    currents[1] += item.IAC1 * item.ACPhase1InverterCount;
                    currents[2] += item.IAC1 * item.ACPhase2InverterCount;
                    currents[3] += item.IAC1 * item.ACPhase3InverterCount;
                }
            }
            //calculate the neutral current
            {
                // The phase currents are placed at 0°, 120° and −120° and summed as phasors, and
                // the neutral carries the negated sum, so its magnitude measures the imbalance.
                // Balanced 10/10/10 A gives 0 A; 10/0/0 A gives 10 A.
                double re = new Vector(currents[1], 0).Re + new Vector(currents[2], 120).Re + new Vector(currents[3], -120).Re;
                double im = new Vector(currents[1], 0).Im + new Vector(currents[2], 120).Im + new Vector(currents[3], -120).Im;

                Vector neutral = new Vector();
                neutral.SetCartesianCoordinate(-1 * re, -1 * im);

                currents[0] = neutral.Val;
            }

            return currents;
        }


        /// <summary>
        /// Holds a 2D vector in both polar form (Val, with AngleGrad in degrees) and cartesian form
        /// (Re, Im); both constructors and SetCartesianCoordinate set all four values together.
        /// </summary>
        public class Vector
        {
            #region Vector-Arithmetic

            /// properties
            public double Re { get; private set; }
            public double Im { get; private set; }
            public double Val { get; private set; }
            public double AngleGrad { get; private set; }

            public Vector() { }

            /// <summary>
            /// Converts degrees to radians before projecting, e.g. 10 at 120° gives Re −5 and Im ≈
            /// 8.66.
            /// </summary>
            public Vector(double value, double angle_grad)
            {
                double phi = angle_grad * Math.PI / 180;

                this.Re = value * Math.Cos(phi);
                this.Im = value * Math.Sin(phi);
                this.Val = value;
                this.AngleGrad = angle_grad;
            }

            public void SetCartesianCoordinate(double re, double im)
            {
                this.Re = re;
                this.Im = im;
                // Magnitude and angle are derived from the cartesian parts; Atan2 keeps the
                // correct quadrant and yields degrees in −180 to 180.
                this.Val = Math.Sqrt(Math.Pow(re, 2) + Math.Pow(im, 2));
                this.AngleGrad = Math.Atan2(im, re) * 180 / Math.PI;
            }
            #endregion
        }

        /// <summary>
        /// Scales each DC cable by the number of inverters using it and grades the relative loss
        /// against 1 %.
        /// </summary>
        public static CableCalculationData CalculateTotalDCResult(CableCalculationData[] cablesDC, int[] inverterCount)
        {
            return CalculateTotalCableResult(cablesDC, inverterCount);
        }

        /// <summary>
        /// When an AC2 line follows, the AC1 part is allowed only 0.5 % relative loss instead of 1
        /// %.
        /// </summary>
        public static CableCalculationData CalculateTotalAC1Result(CableCalculationData[] cablesAC1, int[] inverterCount, bool useAC2)
        {
            CableCalculationData temp = CalculateTotalCableResult(cablesAC1, inverterCount);

            if (useAC2)
            {
                CalcPowerLossResults(temp, 0.5);
            }

            return temp;
        }

        public static CableCalculationData CalculateTotalAC2Result(CableCalculationData[] cablesAC2)
        {
            CableCalculationData temp = CalculateTotalCableResult(cablesAC2);

            // For a four-conductor set, the neutral at index 0 is taken out of the summed loss and
            // reference power, and length and resistance come from the neutral entry alone. Other
            // sizes keep the plain sum, with no loss grading.
            if (cablesAC2 != null && cablesAC2.Length == 4)
            {
                temp.TotalPowerLoss -= cablesAC2[0].TotalPowerLoss;
                temp.ReferencePower -= cablesAC2[0].ReferencePower;
                temp.CompleteCableLength = cablesAC2[0].CompleteCableLength;
                temp.CableResistance = cablesAC2[0].CableResistance;
                CalcPowerLossResults(temp);
            }

            return temp;
        }

        /// <summary>
        /// Adds the lengths and losses of the AC1 and AC2 totals and grades them against the larger
        /// reference power with the 1 % limit, e.g. 30 W over 5000 W gives 0.6 %.
        /// </summary>
        public static CableCalculationData CalculateTotalACResult(CableCalculationData cablesAC1Total,
            CableCalculationData cablesAC2Total)
        {
            CableCalculationData result = new CableCalculationData();

            result.CompleteCableLength = cablesAC1Total.CompleteCableLength + cablesAC2Total.CompleteCableLength;
            result.TotalPowerLoss = cablesAC1Total.TotalPowerLoss + cablesAC2Total.TotalPowerLoss;

            // use the maximum power
            result.ReferencePower = Math.Max(cablesAC1Total.ReferencePower, cablesAC2Total.ReferencePower);

            CalcPowerLossResults(result);

            return result;
        }

        /// <summary>
        /// The overall relative loss is the sum of the already computed DC and AC relative losses,
        /// with a 2 % limit; e.g. 1.2 % + 0.7 % = 1.9 % passes.
        /// </summary>
        public static CableCalculationData CalculateTotalResult(CableCalculationData cablesDCTotal,
            CableCalculationData cablesACTotal, bool useAC2)
        {
            CableCalculationData result = new CableCalculationData();

            result.CompleteCableLength = cablesDCTotal.CompleteCableLength + cablesACTotal.CompleteCableLength;
            result.TotalPowerLoss = cablesDCTotal.TotalPowerLoss + cablesACTotal.TotalPowerLoss;
            result.RelativePowerLoss = cablesDCTotal.RelativePowerLoss + cablesACTotal.RelativePowerLoss;

            result.PowerLossCheck = Check.CHECK_NOK;
            if (result.RelativePowerLoss <= 0.02)
            {
                result.PowerLossCheck = Check.CHECK_OK;
            }

            return result;
        }

        #region Private methods

        /// <summary>
        /// Plain sum of loss, reference power and length; RelativePowerLoss and PowerLossCheck stay
        /// at their defaults, so callers grade the result themselves.
        /// </summary>
        private static CableCalculationData CalculateTotalCableResult(CableCalculationData[] cables)
        {
            CableCalculationData c = new CableCalculationData();

            if (cables != null && cables.Length > 0)
            {
                for (int i = 0; i < cables.Length; i++)
                {
                    c.TotalPowerLoss += cables[i].TotalPowerLoss;
                    c.ReferencePower += cables[i].ReferencePower;
                    c.CompleteCableLength += cables[i].CompleteCableLength;
                }
            }
            return c;
        }

        /// <summary>
        /// Each cable's figures count once per inverter it serves. If the arrays are empty or
        /// differ in length, an empty result is returned without loss grading.
        /// </summary>
        private static CableCalculationData CalculateTotalCableResult(CableCalculationData[] cables, int[] inverterCount)
        {
            CableCalculationData c = new CableCalculationData();

            if (cables != null && cables.Length > 0 && inverterCount.Length > 0 && cables.Length == inverterCount.Length)
            {
                for (int i = 0; i < cables.Length; i++)
                {
                    c.TotalPowerLoss += cables[i].TotalPowerLoss * inverterCount[i];
                    c.ReferencePower += cables[i].ReferencePower * inverterCount[i];
                    c.CompleteCableLength += cables[i].CompleteCableLength * inverterCount[i];
                }

                CalcPowerLossResults(c);
            }
            return c;
        }

        private static void CalcPowerLossResults(CableCalculationData c)
        {
            CalcPowerLossResults(c, 1);
        }

        /// <summary>
        /// Relative loss is loss over reference power, and the check passes at or below factor
        /// percent. A zero reference power leaves RelativePowerLoss unchanged. Example: 40 W over
        /// 5000 W is 0.8 %, which passes with factor 1 but not with 0.5.
        /// </summary>
        private static void CalcPowerLossResults(CableCalculationData c, double factor)
        {
            if (c.ReferencePower != 0)
            {
                c.RelativePowerLoss = c.TotalPowerLoss / c.ReferencePower;
            }
            c.PowerLossCheck = Check.CHECK_NOK;
            if (c.RelativePowerLoss <= factor * 0.01)
            {
                c.PowerLossCheck = Check.CHECK_OK;
            }
        }
        #endregion
        #endregion
    }
}
