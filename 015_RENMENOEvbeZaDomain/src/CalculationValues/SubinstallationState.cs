/*
 * Holds the checklist outcome of a subinstallation: nullable pass/fail flags for the voltage,
 * current, system voltage and nominal power ratio checks, plus an overall State derived from them.
 * Every flag setter goes through SetValueState, which stores the flag, keeps paired flags
 * consistent and then recomputes State with CheckForState, raising property changes along the way.
 * The constructor that takes an array folds the sub-generator states into one by keeping the
 * highest-ranked State. The IsOK-style properties classify State by bit masks, and
 * AddNomPowerRatioCheckLower and Upper turn ratio comparisons into the two power ratio flags.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;


namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class SubinstallationState : AbstractManagedEntity
    {
        #region member
        /// <summary>
        /// This is the backing field for State. CheckForState reads it as the previous state, so
        /// its State12 decision depends on what was set before.
        /// </summary>
        private SDSubinstallationState state;
        /// <summary>
        /// Each check flag is null while unknown, true when passed and false when failed.
        /// CheckForState treats null as neither pass nor fail.
        /// </summary>
        private bool? isUGen0TminCheck;
        private bool? isUGenMPPdesCheck;
        private bool? isUGenMPPminCheck;
        private bool? isUGenMPPminACCheck;
        private bool? isIGenDCmaxCheck;
        private bool? isUSysMaxCheckInv;
        private bool? isUSysMaxCheckPV;
        private bool? isIGenDCSCCheck;
        private bool? isNomPowerRatioCheckLower;
        private bool? isNomPowerRatioCheckUpper;
        #endregion

        #region ctor
        /// <summary>
        /// Starts at Init and offers each sub-generator state in turn. SetCompleteState accepts
        /// only a strictly higher State, so the result follows the highest-ranked entry, and an
        /// empty array leaves Init.
        /// </summary>
        public SubinstallationState(SubinstallationState[] subGeneratorStates)
        {
            state = SDSubinstallationState.Init;

            foreach (var currentSubGeneratorState in subGeneratorStates)
            {
                this.SetCompleteState(currentSubGeneratorState);
            }
        }

        public SubinstallationState()
        {
            state = SDSubinstallationState.Init;
        }
        #endregion

        #region public methods
        public bool SetCompleteState(SubinstallationState newState)
        {
            // The comparison uses the enum's underlying order. An equal or lower state is rejected
            // and the method returns false.
            if (newState.State > state)
            {
                State = newState.State;
                // Each assignment below runs SetValueState, which recomputes State from the flags
                // copied so far. The final State therefore comes from CheckForState over the
                // copied flags, not from the assignment above. The two nominal power ratio flags
                // are not copied.
                IsUGen0TminCheck = newState.IsUGen0TminCheck;
                IsUGenMPPdesCheck = newState.IsUGenMPPdesCheck;
                IsUGenMPPminCheck = newState.IsUGenMPPminCheck;
                IsUGenMPPminACCheck = newState.IsUGenMPPminACCheck;
                IsIGenDCmaxCheck = newState.IsIGenDCmaxCheck;
                IsUSysMaxCheckInv = newState.IsUSysMaxCheckInv;
                IsUSysMaxCheckPV = newState.IsUSysMaxCheckPV;
                IsIGenDCSCCheck = newState.IsIGenDCSCCheck;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears every check flag back to unknown. The power ratio flags are kept unless asked
        /// for, so a reset can keep an earlier ratio result. The last setter runs with all the
        /// other check flags null, so the recomputed State is Init again.
        /// </summary>
        public void Reset(bool resetNomPowerRatioCheck)
        {
            State = SDSubinstallationState.Init;
            IsUGen0TminCheck = null;
            IsUGenMPPdesCheck = null;
            IsUGenMPPminCheck = null;
            IsUGenMPPminACCheck = null;
            IsIGenDCmaxCheck = null;
            IsUSysMaxCheckInv = null;
            IsUSysMaxCheckPV = null;
            IsIGenDCSCCheck = null;
            if (resetNomPowerRatioCheck)
            {
                IsNomPowerRatioCheckLower = null;
                IsNomPowerRatioCheckUpper = null;
            }
            
        }
        #endregion
        #region properties
        public SDSubinstallationState State
        {
            get { return state; }
            // The setter is private, so other classes change State only through the flag setters,
            // SetCompleteState or Reset.
            private set
            {
                state = value;
                OnPropertyChanged(() => State);
            }
        }

        public double[] NumericInfo { get; set; }

        public string[] InfoText { get; set; }

        public bool? IsUGen0TminCheck
        {
            get { return isUGen0TminCheck; }
            set
            {
                // The setter hands storage to SetValueState, so every change also recomputes
                // State.
                SetValueState(SDChecklistState.UGen0TminCheck, value);
                OnPropertyChanged(() => IsUGen0TminCheck);
            }
        }

        /// <summary>
        /// Gives the combined MPP result: true only if both MPP checks passed, false if both are
        /// known and either failed, and null while either is unknown.
        /// </summary>
        private bool? IsUGenMPPCheck
        {
            get
            {
                if (IsUGenMPPdesCheck != null && IsUGenMPPminCheck != null )
                    return IsUGenMPPdesCheck.Value && IsUGenMPPminCheck.Value;
                return null;
            }
        }

        public bool? IsUGenMPPdesCheck
        {
            get { return isUGenMPPdesCheck; }
            set 
            {
                SetValueState(SDChecklistState.UGenMPPdesCheck, value);
                OnPropertyChanged(() => IsUGenMPPdesCheck);
            }
        }

        public bool? IsUGenMPPminCheck
        {
            get { return isUGenMPPminCheck; }
            set 
            {
                SetValueState(SDChecklistState.UGenMPPminCheck, value);
                OnPropertyChanged(() => IsUGenMPPminCheck);
            }
        }

        public bool? IsUGenMPPminACCheck
        {
            get { return isUGenMPPminACCheck; }
            set 
            {
                SetValueState(SDChecklistState.UGenMPPminACCheck, value);
                OnPropertyChanged(() => IsUGenMPPminACCheck);
            }
        }

        public bool? IsIGenDCmaxCheck
        {
            get { return isIGenDCmaxCheck; }
            set
            {
                SetValueState(SDChecklistState.IGenDCmaxCheck, value);
                OnPropertyChanged(() => IsIGenDCmaxCheck);
            }
        }

        public bool? IsUSysMaxCheckInv
        {
            get { return isUSysMaxCheckInv; }
            set 
            {
                SetValueState(SDChecklistState.USysMaxCheckInv, value);
                OnPropertyChanged(() => IsUSysMaxCheckInv);
            }
        }

        public bool? IsUSysMaxCheckPV
        {
            get { return isUSysMaxCheckPV; }
            set 
            {
                SetValueState(SDChecklistState.USysMaxCheckPV, value); 
                OnPropertyChanged(() => IsUSysMaxCheckPV);
            }
        }

        public bool? IsIGenDCSCCheck
        {
            get { return isIGenDCSCCheck; }
            set 
            {
                SetValueState(SDChecklistState.IGenDCSCCheck, value);
                OnPropertyChanged(() => IsIGenDCSCCheck);
            }
        }

        public bool? IsNomPowerRatioCheckLower
        {
            get { return isNomPowerRatioCheckLower; }
            set 
            {
                SetValueState(SDChecklistState.NomPowerRatioCheckLower, value);
                OnPropertyChanged(() => IsNomPowerRatioCheckLower);
            }
        }

        public bool? IsNomPowerRatioCheckUpper
        {
            get { return isNomPowerRatioCheckUpper; }
            set
            {
                SetValueState(SDChecklistState.NomPowerRatioCheckUpper, value);
                OnPropertyChanged(() => IsNomPowerRatioCheckUpper);
            }
        }

        public bool IsOK
        {
            // Each Is... property tests whether all bits of State lie inside a fixed mask, using
            // (mask & s) == s. With mask 14, a state value of 2 passes (14 & 2 = 2) but 3 fails
            // (14 & 3 = 2). A value of zero passes every mask.
            get { return (1 & (int)this.State) == (int)this.State; }
        }

        public bool IsOKCond
        {
            get { return (7168 & (int)this.State) == (int)this.State; }
        }

        public bool IsWarning
        {
            get { return (14 & (int)this.State) == (int)this.State; }
        }

        public bool IsError
        {
            get { return (496 & (int)this.State) == (int)this.State; }
        }

        public bool IsErrorPV
        {
            get { return (192 & (int)this.State) == (int)this.State; }
        }

        public bool IsErrorInv
        {
            get { return (304 & (int)this.State) == (int)this.State; }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Stores one flag, applies the pairing rules, then recomputes State. The recompute runs on
        /// every call, including the default case for a check it does not handle.
        /// </summary>
        public void SetValueState(SDChecklistState valueState, bool? condition)
        {
            switch (valueState)
            {
                case SDChecklistState.UGen0TminCheck:
                    isUGen0TminCheck = condition;
                    break;
                case SDChecklistState.UGenMPPdesCheck:
                    isUGenMPPdesCheck = condition;
                    break;
                case SDChecklistState.UGenMPPminCheck:
                    isUGenMPPminCheck = condition;
                    break;
                case SDChecklistState.UGenMPPminACCheck:
                    isUGenMPPminACCheck = condition;
                    break;
                case SDChecklistState.IGenDCmaxCheck:
                    isIGenDCmaxCheck = condition;
                    break;
                case SDChecklistState.USysMaxCheckInv:
                    isUSysMaxCheckInv = condition;
                    // The two system voltage flags are kept opposite: a known value on one sets
                    // the other to its negation. Null clears only the flag being set.
                    if (condition != null)
                        isUSysMaxCheckPV = (condition == null ? default(bool?) : !condition.GetValueOrDefault());
                    break;
                case SDChecklistState.USysMaxCheckPV:
                    if (condition != null)
                        isUSysMaxCheckInv = (condition == null ? default(bool?) : !condition.GetValueOrDefault());
                    isUSysMaxCheckPV = condition;
                    break;
                case SDChecklistState.IGenDCSCCheck:
                    isIGenDCSCCheck = condition;
                    break;
                case SDChecklistState.NomPowerRatioCheckLower:
                    isNomPowerRatioCheckLower = condition;
                    // Only a failure carries over to the partner flag: a false lower check marks
                    // the upper check as passed, and a false upper check marks the lower one as
                    // passed. A true value leaves the partner unchanged.
                    if (condition != null && condition == false)
                        isNomPowerRatioCheckUpper = (condition == null ? default(bool?) : !condition.GetValueOrDefault());
                    break;
                case SDChecklistState.NomPowerRatioCheckUpper:
                    if (condition != null && condition == false)
                        isNomPowerRatioCheckLower = (condition == null ? default(bool?) : !condition.GetValueOrDefault());
                    isNomPowerRatioCheckUpper = condition;
                    break;
                default:
                    break;
            }
            State = CheckForState();
        }
        
        /// <summary>
        /// The branch order sets the priority. A failed short-circuit check wins over everything.
        /// The MPP-min AC failure applies only while the previous state was State1, OKcond or State12. After
        /// that, Tmin, MPP and DC current decide. When none of these apply, the system voltage
        /// checks decide.
        /// </summary>
        private SDSubinstallationState CheckForState()
        {
            // Trace: with the short-circuit and MPP-min AC checks unknown, Tmin true, both MPP
            // checks true and DC max false, the result is State3. With Tmin false, DC max true and
            // the inverter system voltage check true, the result is State5.
            if (IsIGenDCSCCheck != null && IsIGenDCSCCheck == false)
            {
                return (SDSubinstallationState.State11);
            }
            else if (isUGenMPPminACCheck != null && isUGenMPPminACCheck == false &&
                    (state == SDSubinstallationState.State1 || state == SDSubinstallationState.OKcond ||
                     state == SDSubinstallationState.State12))
            {
                return (SDSubinstallationState.State12);
            }
            else if (IsUGen0TminCheck != null && IsUGen0TminCheck == true)
            {
                // Inside the Tmin-passed branch, failed nominal power ratio checks refine State1.
                // Lower is tested before upper, so a lower failure wins if both are false.
                if (IsUGenMPPCheck != null && IsUGenMPPCheck == true)
                {
                    if(IsIGenDCmaxCheck != null && IsIGenDCmaxCheck == true)
                    {
                        if (IsNomPowerRatioCheckLower != null && IsNomPowerRatioCheckLower == false)
                        {
                            return (SDSubinstallationState.State1Lower);
                        }
                        if (IsNomPowerRatioCheckUpper != null && IsNomPowerRatioCheckUpper == false)
                        {
                            return (SDSubinstallationState.State1Upper);
                        }
                        return (SDSubinstallationState.State1);
                    }
                    return (SDSubinstallationState.State3);
                }
                if (IsIGenDCmaxCheck != null && IsIGenDCmaxCheck == true)
                {
                    return (SDSubinstallationState.State2);
                }
                return (SDSubinstallationState.State4);
            }
            else if (IsIGenDCmaxCheck != null && IsIGenDCmaxCheck == true)
            {
                if (IsUSysMaxCheckInv != null && IsUSysMaxCheckInv == true)
                {
                    return (SDSubinstallationState.State5);
                }
                if (IsUSysMaxCheckPV != null && IsUSysMaxCheckPV == true)
                {
                    return (SDSubinstallationState.State7);
                }
                // If DC max passed but neither system voltage check is true, the result is Init,
                // the same as when there is no usable information.
                return (SDSubinstallationState.Init);
            }
            else if (IsUSysMaxCheckInv != null && IsUSysMaxCheckInv == true)
            {
                return (SDSubinstallationState.State6);
            }
            else if (IsUSysMaxCheckPV != null && IsUSysMaxCheckPV == true)
            {
                return (SDSubinstallationState.State8);
            }
            else
            {
                return (SDSubinstallationState.Init);
            }
        }

        public void AddNomPowerRatioCheckLower(double subInstPowerRatio, double nomPowerFrom)
        {
            // Both values are compared in whole hundredths: each is rounded to two decimals,
            // scaled by 100 and converted with Convert.ToInt32. That call rounds to the nearest
            // integer, so a product lying just below a whole number still lands on it. Example: a
            // ratio of 0.954 becomes 95, a bound of 0.95 becomes 95, and 95 >= 95 passes.
            var subInstPowerRatioTmp = Convert.ToInt32(Math.Round(subInstPowerRatio, 2) * 100);
            var nomPowerFromTmp = Convert.ToInt32(Math.Round(nomPowerFrom, 2) * 100);

            SetValueState(SDChecklistState.NomPowerRatioCheckLower, subInstPowerRatioTmp >= nomPowerFromTmp);
        }

        public void AddNomPowerRatioCheckUpper(double subInstPowerRatio, double nomPowerTo)
        {
            // Uses the same hundredths scaling as the lower check, and the ratio passes when it
            // does not exceed the upper bound. Example: 1.204 against 1.20 gives 120 <= 120, which
            // passes.
            var subInstPowerRatioTmp = Convert.ToInt32(Math.Round(subInstPowerRatio, 2) * 100);
            var nomPowerToTmp = Convert.ToInt32(Math.Round(nomPowerTo, 2) * 100);

            SetValueState(SDChecklistState.NomPowerRatioCheckUpper, subInstPowerRatioTmp <= nomPowerToTmp);
        }
        #endregion
    }
}
