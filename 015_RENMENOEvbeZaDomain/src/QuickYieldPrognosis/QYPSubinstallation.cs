using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    public class QYPSubinstallation
    {
        /// <summary>
        /// Per-step accumulator for the undersizing calculation; EN holds a running cumulative
        /// share.
        /// </summary>
        private class CumulationClass
        {
            public double PMpp;
            public double PMppDivModNenn;
            public double YearlyEnergyYield;
            public double invI;
            public double EN = 0;
        }

        double a;
        double b;
        
        /// <summary>
        /// Relative efficiency loss per volt of deviation from nominal DC voltage, e.g. 100 V gives
        /// -0.005.
        /// </summary>
        public static Func<double, double> DefaultEfficiencyLossOnMppVoltageFunc = x => x / 100 * -0.005;

        /// <summary>
        /// Calculates the efficiency function fn_wr of the inverter.
        /// </summary>
        /// <param name="k0">Index 0 of coefficient list of wirkungsgrad formel.</param>
        /// <param name="k1">Index 1 of coefficient list of wirkungsgrad formel.</param>
        /// <param name="k2">Index 2 of coefficient list of wirkungsgrad formel.</param>
        /// <returns>Function that takes relativ PAC/PAC_NENN and returns the efficiency value.</returns>
        public static Func<double, double> GetEfficiencyFunction(double k0, double k1, double k2)
        {
            return (x =>
                        {
                            // Efficiency as (x - losses) / x, clamped at 0; at x = 0 the division
                            // yields NaN or infinity, which the clamp turns into 0 or passes on.
                            double value = (x - k0 - k1 * x - k2 * x * x)/x;
                            return value > 0? value : 0;
                        });
        }
        
        #region AC / DC ratio

        public QYPSubinstallation(double a, double b)
        {
            this.a = a;
            this.b = b;
        }

        /// <summary>
        /// Default coefficients of the quadratic penalty applied below the minimum MPP voltage.
        /// </summary>
        public QYPSubinstallation()
        {
            a = -0.01;
            b = -9;
        }


        #endregion

        #region Range of MPP voltage

        /// <summary>
        /// Calculates the impact of the voltage limitation. x
        /// Enumerations E_VariationStrings, E_MpptArray, E_MonostringArrayOneMppt, E_ThinfilmCdTe E_MultipleStrings
        /// </summary>
        /// <param name="u_wr_min_mpp"></param>
        /// <param name="u_wr_max_dc"></param>
        /// <param name="u_wr_max_mpp"></param>
        /// <param name="l_string"></param>
        /// <param name="efficiencyLossOnMppVoltage"></param>
        /// <param name="distPOnUmpp"></param>
        /// <returns></returns>
        public Tuple<double, double, Tuple<double[], double[]>> CalculateImpactOfVoltageLimitationForMonoString(
            double u_wr_min_mpp, double u_wr_max_dc, double u_wr_max_mpp, double u_wr_dc_nenn, double l_string,
            Func<double, double> efficiencyLossOnMppVoltage,
            Distribution distPOnUmpp)
        {

            // Efficiency change caused by the string voltage deviating from nominal DC voltage.
            Func<double, double> hfkt_c = x => efficiencyLossOnMppVoltage(CalcDeltaUmpp(x, l_string, u_wr_dc_nenn));
            
            double quotient = u_wr_min_mpp / l_string;
            Func<double, double> hfkt_e = (u_mpp =>
            {
                // Relative shortfall from the per-module minimum voltage; the penalty is clamped
                // at -1 so a step never yields less than zero.
                double v = (quotient - u_mpp) / u_mpp;
                double val = a * v + b * v * v;
                return val >= -1 ? val : -1;
            });
            
            Func<double, double> hfkt_g = (u_mpp =>
            {
                // Linear fall from 1 at the maximum MPP voltage to 0 at the maximum DC voltage.
                return 1 - (l_string * u_mpp - u_wr_max_mpp) / (u_wr_max_dc - u_wr_max_mpp);
            });
            
            double e_umowr = 0;
            double e_umowr_mowr = 0;
            double e_umuwr = 0;
            double e_umuwr_muwr = 0;
            double e_u_along_wr = 0;
            double e_u_along_wr_wr_deg = 0;

            // Assumes the distribution is ordered by ascending voltage; the loop stops at the
            // first step above the maximum DC voltage and ignores the rest.
            foreach (DistributionClass current in distPOnUmpp)
            {
                // 1. X numerisch:

                double x = current.X;

                // 2. Umpp im Bereich 2. Mpp-Stelle der Kennlinie

                double umpp = x * l_string;
                double period = current.Area;

                if (u_wr_min_mpp <= umpp && umpp <= u_wr_max_mpp)
                {
                    e_umowr += period;
                    e_umowr_mowr += (1 + hfkt_c(x)) * period;
                }
                else if (umpp < u_wr_min_mpp) // 3. Umpp unter WR-Bereich
                {
                    double b2 = (1 + hfkt_e(x)) * period;
                    e_umuwr += b2;
                    e_umuwr_muwr += (1 + hfkt_c(x)) * b2;
                }
                else if (u_wr_max_mpp < umpp && umpp < u_wr_max_dc) // 4. Umpp über Bereich zwischen WR-MPP-Punkt und maximaler DC-Spannung des WR  
                {
                    double b3 = hfkt_g(x) * period;
                    e_u_along_wr += b3;
                    e_u_along_wr_wr_deg += (1 + hfkt_c(x)) * b3;
                }
                else    //5. Umpp über der maximalen DC-Spannung des Wechselrichters
                {
                    break;
                }
            }

            // Item1 sums the voltage-limited energy shares and Item2 the same shares weighted by
            // efficiency; Item3 returns the three regions separately.
            double f_umowr = e_umowr + e_umuwr + e_u_along_wr;
            double f_umowr_mowr = e_umowr_mowr + e_umuwr_muwr + e_u_along_wr_wr_deg;

            return Tuple.Create(f_umowr, f_umowr_mowr, Tuple.Create(new []{e_umowr , e_umuwr , e_u_along_wr } , new []{e_umowr_mowr , e_umuwr_muwr , e_u_along_wr_wr_deg } ));
        }
        #endregion

        #region Impact of maximum input current of inverter
        /// <summary>
        /// Calculats the impact of the maximum string current upon the maximum MPP power of an Inverter.
        /// </summary>
        /// <param name="i_wr_dc_max">Maximum possible DC current of Inverter</param>
        /// <param name="n_strings">Number of (parallel-)strings connected to this Inverter</param>
        /// <param name="distPOnImpp">The distribution of the MPPs in respect to their corresponding n_strings * MPP-Current.</param>
        /// <returns>e_der, the factor of reduction.</returns>
        public double CalculateImpactOfCurrentLimitation(double i_wr_dc_max, double n_strings, Distribution distPOnImpp)
        {
            // Summed area of all current steps below the inverter limit; assumes ascending X
            // because the first step at or above the limit ends the loop.
            double e_der = 0;
            double maxVal = i_wr_dc_max * n_strings;

            foreach (DistributionClass x in distPOnImpp)
            {
                if(x.X >= maxVal)
                    break;
                e_der += x.Area;
            }
            
            return e_der;
        }

     #endregion

        #region Inverter Undersizing
        /// <summary>
        /// Calculates the impact of the inverter undersizing for a monostring inverter.
        /// </summary>
        /// <param name="p_modul_nenn">Peak power of a single module with reference conditions</param>
        /// <param name="p_wr_dc_nenn">Inverter power on DC side with reference conditions</param>
        /// <param name="p_wr_ac_nenn">Inverter power on AC side with reference conditions</param>
        /// <param name="eta_wr_nenn">Inverter efficiency with reference conditions</param>
        /// <param name="fn_eta_wr"> fn_wr(P_AC/P_AC_NENN) function that takes P_AC/P_AC_NENN and returns the efficiency</param>
        /// <param name="n_strings">number of strings connected parallel on inverter</param>
        /// <param name="l_string">number of modules in a (parallel)-string</param>
        /// <param name="e_ges">The total energy yield of all cells connected to this inverter, used for normalization.</param>
        /// <param name="distPOnPmpp"></param>
        public Tuple<double, double> CalculateImpactOfUndersizingOnMonostring(double p_modul_nenn, double p_wr_dc_nenn, double p_wr_ac_nenn,
            double eta_wr_nenn, Func<double, double> fn_eta_wr, double n_strings, double l_string, double e_ges,
            Distribution distPOnPmpp)
        {
            // Scales string MPP power to a fraction of AC nominal power; e.g. eta 0.95, 2 strings
            // of 10 modules and 5000 W AC give fac 0.0038.
            var fac = (eta_wr_nenn * n_strings * l_string) / p_wr_ac_nenn;
            var lambda_f = new Func<double, double>(x => fac * x); //fn_lr(PMpp)
            // A monostring inverter carries the full energy share, hence e_i = 1.
            return CalculateImpactOfUndersizing(1, p_modul_nenn, p_wr_dc_nenn, p_wr_ac_nenn, eta_wr_nenn, fn_eta_wr, lambda_f, n_strings, l_string, e_ges,
                                                distPOnPmpp);
        }

        /// <summary>
        /// Calculates the impact of the inverter undersizing where the inverter power (Pnenn,wr) is smaller than the inverter nominal power.
        /// </summary>
        /// <param name="e_i"></param>
        /// <param name="p_modul_nenn">Peak power of a single module with reference conditions</param>
        /// <param name="p_wr_dc_nenn">Inverter power on DC side with reference conditions</param>
        /// <param name="p_wr_ac_nenn">Inverter power on AC side with reference conditions</param>
        /// <param name="eta_wr_nenn">Inverter efficiency with reference conditions</param>
        /// <param name="n_strings">number of strings connected parallel on inverter</param>
        /// <param name="l_string">number of modules in a (parallel)-string</param>
        /// <param name="e_ges">Energy yield of a string with columns instead of sub-strings</param>
        /// <param name="fn_eta_wr"> fn_wr(P_AC/P_AC_NENN) function that takes P_AC/P_AC_NENN and returns the efficiency</param>
        /// <param name="fn_lr">Function that takes Pmpp and returns the value of "l_r" for this Pmpp.</param>
        /// <returns></returns>
        public Tuple<double, double> CalculateImpactOfUndersizing(double e_i, double p_modul_nenn, double p_wr_dc_nenn,
            double p_wr_ac_nenn,
            double eta_wr_nenn, Func<double, double> fn_eta_wr, Func<double, double> fn_lr, double n_strings,
            double l_string, double e_ges, Distribution distPOnPmpp)
        {
            // x = steps of pmpp
            // i = index of x
            var pmpp_max = e_i * p_wr_dc_nenn / (n_strings * l_string);

            // invI is 1/k for the k-th step, counting from 1.
            int idx = 0;
            var cumulations =
                distPOnPmpp.Select(
                    x =>
                    new CumulationClass
                    {
                        PMpp = x.X,
                        PMppDivModNenn = x.X/p_modul_nenn,
                        YearlyEnergyYield = x.Value,
                        invI = 1.0/(++idx)
                    }).ToArray();

            // EN[i] is the normalised 1/k-weighted yield from step i on, plus EN[i-1]; this is
            // quadratic in the number of steps.
            for (int i = 0; i < cumulations.Length; ++i)
            {
                double sum = 0;
                for (int j = i; j < cumulations.Length; ++j)
                    sum += cumulations[j].YearlyEnergyYield*cumulations[j].invI/e_ges;

                if (i > 0)
                    sum += cumulations[i - 1].EN;

                cumulations[i].EN = sum;
            }

            int idx_ol = 0;
            double total_energy = 0;
            for (int i = 0; i < cumulations.Length; ++i)
            {
                CumulationClass item = cumulations[i];

                // idx_ol counts steps below pmpp_max but never passes the last index, so
                // cumulations[idx_ol] stays in range.
                if (idx_ol < cumulations.Length - 1 && item.PMpp < pmpp_max)
                    idx_ol++;

                var m_i = 1.0;

                // Above the per-module DC power limit, output is clipped; m_i is the kept
                // fraction, e.g. limit 200 W at 250 W gives 0.8.
                if (item.PMpp >= p_wr_dc_nenn/(l_string*n_strings))
                    m_i = p_wr_dc_nenn/(l_string*n_strings)/item.PMpp;

                var lr_i = fn_lr(item.PMpp);
                var eta_i = fn_eta_wr(lr_i);
                var eta_m = eta_i*m_i;

                total_energy += item.YearlyEnergyYield*eta_m;
            }

            // An empty distribution makes this index throw.
            var p_ol = cumulations[idx_ol].EN;
            total_energy /= e_ges;

            return Tuple.Create(p_ol, total_energy);
        }
        #endregion

        #region Energy Yield

        /// <summary>
        /// To be used as monostring approximation.
        /// </summary>
        /// <param name="ud">DC nominal voltage of the inverter, normalized to [0-1].</param>
        /// <param name="ud_eta">e_UD The energy yield of DC-voltage</param>
        /// <param name="spg">The currently used string voltage in regards to u_dc_nenn.</param>
        /// <param name="spg_eta">The efficiency of the string voltage.</param>
        /// <param name="stg">The number of strings.</param>
        /// <returns></returns>
        public Tuple<double, double> KeyFiguresForMonoString(double ud, double ud_eta, double spg, double spg_eta,
                                                             double stg)
        {
            // Monostring yield factor is the product of the undersizing, voltage and current
            // factors.
            var e = ud * spg * stg;
            var eta = ud_eta * spg_eta * stg;
            return Tuple.Create(e, eta);
        }

        /// <summary>
        /// Calculates the Energy Yield for one string (or monostring) with a given energy function.
        /// </summary>
        /// <param name="enf">Value of Energy-Function for this strings Energy Yield</param>
        /// <param name="enf_eta">Efficiency of Energy for this string</param>
        /// <param name="e_modul">Irradiation energy of the module</param>
        /// <param name="n_strings">Number of strings connected to this inverter</param>
        /// <param name="l_string">Number of modules in this string</param>
        /// <param name="p_modul_nenn">Peak power of a single module with reference conditions</param>
        /// <returns></returns>
        public Tuple<double, double, double> EnergyYieldForSingleString(double enf, double enf_eta, double e_modul,
                                                                        double n_strings,
                                                                        double l_string, double p_modul_nenn)
        {
            var energy = enf_eta*e_modul*n_strings*l_string;
            var energy_eta = enf_eta*e_modul/p_modul_nenn;
            // Ratio of efficiency-weighted to plain energy; zero enf gives NaN or infinity.
            var energy_deg = enf_eta/enf;

            return Tuple.Create(energy, energy_eta, energy_deg);
        }
        #endregion

        #region Calculate
        public QYPResult Calculate(InverterType inverter, double maxEffectivePowerRatio,
            QYPGenerator[] generatorVals, 
            double gridVoltage, double powerFactor, 
            Tuple<int, int>[] stringsPerMppTracker, 
            ModuleType[] modules)
        {
            //sizing
            double p_dc_nominal = inverter.PInvDCmax;
            double u_wr_min_mpp = inverter.GetMinMPPvoltage(gridVoltage, powerFactor);
            double u_wr_max_mpp = inverter.UInvMPPmax;
            double u_wr_max_dc = inverter.UInvDCmax;
            double u_dc_nenn = inverter.UInvDCnom;

            #region fn_eta_wr

            double w_k0 = inverter.K0;
            double w_k1 = inverter.K1;
            double w_k2 = inverter.K2;

            double eta_nenn = inverter.EtaInvNominal / 100;
            double ac_nennleistung = inverter.PInvACnom; 

            var fn_wr = GetEfficiencyFunction(w_k0, w_k1, w_k2);

            #endregion 

            //Power of all monostrings per subinstallation
            double p_modules_installed = Enumerable.Range(0, modules.Length).Select(i => stringsPerMppTracker[i].Item1 * stringsPerMppTracker[i].Item2 * modules[i].PModMPP).Sum();
            double ratio = p_modules_installed * maxEffectivePowerRatio;
            double minRateFactor = ratio / inverter.PInvACmax;
            // DC nominal power is rescaled by installed power times maxEffectivePowerRatio
            // relative to maximum AC power.
            p_dc_nominal *= minRateFactor;
 
            #region Voltage Limitation

            // Item2 of each tracker tuple is the string length, Item1 the number of strings.
            var subInstallations = stringsPerMppTracker.Select((x, i) => CalculateImpactOfVoltageLimitationForMonoString(
                u_wr_min_mpp, u_wr_max_dc, u_wr_max_mpp, u_dc_nenn, x.Item2,
                DefaultEfficiencyLossOnMppVoltageFunc, generatorVals[i].DistPOnUmpp
                )).ToArray();
            var spg_eta = subInstallations.Select(x => x.Item2).ToArray();
            var spg = subInstallations.Select(x => x.Item1).ToArray();

            #endregion

            #region Current Limitation

            var stg = stringsPerMppTracker.Select((x, i) => CalculateImpactOfCurrentLimitation(inverter.IInvDCMax[i], x.Item1, generatorVals[i].DistPOnImpp)).ToArray();


            #endregion

            #region Inverter Undersizing

            //Get ratios for different mpptracker.
            var sum_e = stringsPerMppTracker.Select((x, i) => x.Item1 * x.Item2 * generatorVals[i].Emodul).Sum();
            // Each tracker's share of total module energy; the shares sum to 1.
            var e_i = stringsPerMppTracker.Select((x, i) => x.Item1 * x.Item2 * generatorVals[i].Emodul / sum_e).ToArray();


            Func<double, double>[] fn_lr_i;
            
            //Define fn_lr
            if (stringsPerMppTracker.Length == 1)
            {
                var lr_factor = eta_nenn * stringsPerMppTracker[0].Item1 * stringsPerMppTracker[0].Item2 /
                                ac_nennleistung;
                fn_lr_i= new[] {new Func<double, double>( x => lr_factor*x )};
            }
            else
            {
                var sum_e_j = stringsPerMppTracker.Select((x, i) => generatorVals[i].Pmpp_max*x.Item1*x.Item2).Sum();
                fn_lr_i = stringsPerMppTracker.Select((x, i) =>
                                                          {
                                                              var factor = (eta_nenn/
                                                                            (ac_nennleistung*generatorVals[i].Pmpp_max))*
                                                                           sum_e_j;
                                                              return new Func<double, double>(e => factor*e);
                                                          }).ToArray();
            }
            

            var ud = stringsPerMppTracker.Select((x, i) => CalculateImpactOfUndersizing(
                e_i[i], modules[i].PModMPP, p_dc_nominal, ac_nennleistung, eta_nenn, fn_wr,
                fn_lr_i[i],
                x.Item1, x.Item2, 
                generatorVals[i].Emodul,
                generatorVals[i].DistPOnPmpp)).ToArray();

            #endregion

            #region Energie

            double energyYield = 0; //Jahresenergieertrag
            double energyEff = 0; //Jahreswirkungsgrad
            double e_monostring = 0;
            double energy_eta_monostring = 0;
            double energy_deg_monostring = 0;
            
            // A single tracker uses its factors directly; several trackers are weighted by their
            // energy share e_i.
            if (stringsPerMppTracker.Length == 1)
            {
                var monostringGains = KeyFiguresForMonoString(ud[0].Item1, ud[0].Item2, spg[0], spg_eta[0],
                                                              stg[0]);
                energyYield = monostringGains.Item1;
                energyEff = monostringGains.Item2;

                var energy = EnergyYieldForSingleString(energyYield, energyEff, generatorVals[0].Emodul,
                                                        stringsPerMppTracker[0].Item1,
                                                        stringsPerMppTracker[0].Item2, modules[0].PModMPP);

                e_monostring = energy.Item1;
                energy_eta_monostring = energy.Item2;
                energy_deg_monostring = energy.Item3;
            }
            else
            {
                energyYield = Enumerable.Range(0, stringsPerMppTracker.Length).Select(i => e_i[i] * ud[i].Item1 * spg[i] * stg[i]).Sum();
                var enf_eta_i = Enumerable.Range(0, stringsPerMppTracker.Length).Select(i => ud[i].Item2 * spg_eta[i] * stg[i]).ToArray();
                energyEff = enf_eta_i.Select((x, i) => x*e_i[i]).Sum();
                e_monostring = stringsPerMppTracker.Select((x, i) => enf_eta_i[i] * generatorVals[i].Emodul * x.Item1 * x.Item2).Sum();
                energy_eta_monostring =  e_monostring / stringsPerMppTracker.Select((x, i) =>  modules[i].PModMPP * x.Item1 * x.Item2).Sum();
                energy_deg_monostring = energyEff / energyYield;
            }

            #endregion
            
            // Energy values are divided by 3600 as a unit conversion; the factors are returned
            // unscaled.
            return new QYPResult( e_monostring / 3600, energy_eta_monostring / 3600, energyYield, energyEff, energy_deg_monostring);
        }
        #endregion

        #region helper
        private static double CalcDeltaUmpp(double u_mpp, double l_string, double u_dc_nenn)
        {
            // Absolute volts between string MPP voltage and nominal DC voltage.
            return Math.Abs(u_mpp*l_string - u_dc_nenn);
        }
        #endregion
    }
}
