/*
 * Turns enum values from the domain and contract layers into display text by looking up a
 * translator function keyed on the value's exact runtime type. The constructor fills the lookup
 * table, CanTranslate checks it and TranslateObject dispatches through it. Each registered
 * function unboxes its value, picks a resource key with a switch, and asks the supplied
 * ITranslationManager for the text. The same value can therefore give different text when the
 * manager's language differs. Values outside a switch's cases get a fallback key rather than an
 * exception.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.Types;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    /// <summary>
    /// An instance holds no state beyond the table built in its constructor, so one instance can
    /// serve repeated calls with any translation manager.
    /// </summary>
    public class ObjectTranslator : IObjectTranslator
    {
        #region fields
        /// <summary>
        /// Collection with all initial translators. If the client wants to use additional translators
        /// they are added to this collection
        /// </summary>
        private Dictionary<Type, Func<object, ITranslationManager, string>> translators = new Dictionary<Type, Func<object, ITranslationManager, string>>();
        #endregion

        #region IObjectTranslator Member
        
        /// <summary>
        /// Registers one function per supported type. Dictionary.Add throws ArgumentException if a
        /// type is registered twice, so each type may appear here only once.
        /// </summary>
        public ObjectTranslator()
        {
            translators.Add(typeof(SDPvInstallation), TranslateSDInstallation);
            translators.Add(typeof(ResultFields), TranslateResultFields);
            translators.Add(typeof(GridType), TranslateGridType);
            translators.Add(typeof(Grounding), TranslateGrounding);
            translators.Add(typeof(USysMaxSource), TranslateUSysMaxSource);
            translators.Add(typeof(UpdateInterval), TranslateUpdateInterval);
            translators.Add(typeof(PropositionConfigurations), TranslatePropositionConfiguration);
        }
        /// <summary>
        /// Throws ArgumentException naming the value when no function is registered for its type. A
        /// null argument fails earlier, inside CanTranslate, because GetType is called on it.
        /// </summary>
        public string TranslateObject(object toTranslate, ITranslationManager translationManager)
        {
            if(CanTranslate(toTranslate))
            {
                // The indexer cannot miss here because CanTranslate has just confirmed the key.
                // The chosen function's cast succeeds because the key is the value's own runtime
                // type.
                return translators[toTranslate.GetType()](toTranslate, translationManager);
            } 
            else
                throw new ArgumentException(string.Format("No object-translator found for: {0}", toTranslate.ToString()));
        }

        /// <summary>
        /// Matches only the exact runtime type, not base types or interfaces. For example, a boxed
        /// int is rejected even if a type registered here has int as its underlying type, because
        /// GetType returns typeof(int).
        /// </summary>
        public bool CanTranslate(object toTranslate)
        {
            return translators.ContainsKey(toTranslate.GetType());
        }
        #endregion

        #region helper

        private string TranslateSDInstallation(object toTranslate, ITranslationManager translationManager)
        {
            var montageType = (SDPvInstallation)toTranslate;

            // A value that matches none of the four cases falls through to the shared fallback key
            // below instead of throwing.
            switch (montageType)
            {
                case SDPvInstallation.FRONT:
                    return translationManager.TranslateString("cmbMontageFassadeText");
                case SDPvInstallation.INTEGRATED:
                    return translationManager.TranslateString("cmbMontageIntegriertText");
                case SDPvInstallation.NO:
                    return translationManager.TranslateString("cmbMontageFreiText");
                case SDPvInstallation.ROOF:
                    return translationManager.TranslateString("cmbMontageDachText");
            }

            return translationManager.TranslateString("unbekannt");
        }

        /// <summary>
        /// Every declared field has a label here; any other value gets the fallback text.
        /// </summary>
        private string TranslateResultFields(object toTranslate, ITranslationManager translationManager)
        {
            var field = (ResultFields)toTranslate;
            // Each case passes a fixed resource key, so the displayed label comes entirely from
            // the translation manager's current tables for that key.
            switch (field)
            {
                case ResultFields.EffectivePowerRatio:
                    return translationManager.TranslateString("ErgList16Text");
                case ResultFields.ConsumptionRatio:
                    return translationManager.TranslateString("ErgList23Text");
                case ResultFields.SelfConsumption:
                    return translationManager.TranslateString("ErgList12Text");
                case ResultFields.ImbalanceLoad:
                    return translationManager.TranslateString("CheckList28Text");
                case ResultFields.CableLosses:
                    return translationManager.TranslateString("ErgList9Text");
                case ResultFields.PowerFactor:
                    return translationManager.TranslateString("CheckList20Text");
                case ResultFields.InvEffectiveness:
                    return translationManager.TranslateString("ErgList6Text");
                case ResultFields.GeneratorPeak:
                    return translationManager.TranslateString("CheckList0Text");
                case ResultFields.EnergyUsability:
                    return translationManager.TranslateString("ErgList15Text");
                case ResultFields.InverterCount:
                    return translationManager.TranslateString("CheckList2Text");
                case ResultFields.ModuleCount:
                    return translationManager.TranslateString("CheckList6Text");
                case ResultFields.PerformanceRatio:
                    return translationManager.TranslateString("ErgList10Text");
                case ResultFields.SpecEnergyYield:
                    return translationManager.TranslateString("ErgList11Text");
                case ResultFields.YearlyEnergyYield:
                    return translationManager.TranslateString("ErgList8Text");
                case ResultFields.ACEffectivePower:
                    return translationManager.TranslateString("ErgList19Text");
                case ResultFields.ACNominalPower:
                    return translationManager.TranslateString("ErgList20Text");
            }
            return translationManager.TranslateString("Unbekannter Ergebniswert");
        }

        /// <summary>
        /// Only the two listed grid types get their own key. Any other value is passed to the
        /// manager under a separate fallback key, not the shared one used by most other translators
        /// here.
        /// </summary>
        private string TranslateGridType(object toTranslate, ITranslationManager translationManager)
        {
            var gridType = (GridType)toTranslate;
            switch (gridType)
            {
                case GridType.SplitPhase:
                    return translationManager.TranslateString("strNetzInfoName01");
                case GridType.TriPhase:
                    return translationManager.TranslateString("strNetzInfoName02");
            }
            return translationManager.TranslateString("Unbekannte Netzart");
        }

        /// <summary>
        /// Grounding.Grounding, the member that shares the enum's name, maps to its own key,
        /// separate from the positive and negative cases.
        /// </summary>
        private string TranslateGrounding(object toTranslate, ITranslationManager translationManager)
        {
            var grounding = (Grounding)toTranslate;

            switch (grounding)
            {
                case Grounding.None:
                    return translationManager.TranslateString("rdbModErdungKeineText");
                case Grounding.Grounding:
                    return translationManager.TranslateString("rdbModErdungPosNegText");
                case Grounding.PositiveGrounding:
                    return translationManager.TranslateString("rdbModErdungPosText");
                case Grounding.NegativeGrounding:
                    return translationManager.TranslateString("rdbModErdungNegText");
            }

            return translationManager.TranslateString("unbekannt"); ;
        }

        /// <summary>
        /// Covers the two sources in the switch. Anything else yields the same fallback key used by
        /// the installation, grounding, interval and configuration translators.
        /// </summary>
        private string TranslateUSysMaxSource(object toTranslate, ITranslationManager translationManager)
        {
            var source = (USysMaxSource)toTranslate;

            switch (source)
            {
                case USysMaxSource.Inverter:
                    return translationManager.TranslateString("KEY_WR");
                case USysMaxSource.PvModule:
                    return translationManager.TranslateString("KEY_PV");
            }
            return translationManager.TranslateString("unbekannt");
        }

        /// <summary>
        /// Only the three listed intervals have keys. A member added to UpdateInterval later would
        /// show the fallback text until a case is added here.
        /// </summary>
        private string TranslateUpdateInterval(object toTranslate, ITranslationManager translationManager)
        {
            var updateInterval = (UpdateInterval)toTranslate;

            switch (updateInterval)
            {
                case UpdateInterval.OneWeek:
                    return translationManager.TranslateString("strUpdateWocheText");
                case UpdateInterval.OneMonth:
                    return translationManager.TranslateString("strUpdateMonatText");
                case UpdateInterval.TwoMonths:
                    return translationManager.TranslateString("strUpdate2MonateText");
            }

            return translationManager.TranslateString("unbekannt"); ;
        }

        /// <summary>
        /// The translation manager parameter is named translator here, but it is used exactly as in
        /// the other helpers. Any value other than the three cases gets the shared fallback key.
        /// </summary>
        private string TranslatePropositionConfiguration(object toTranslate, ITranslationManager translator)
        {
            var config = (PropositionConfigurations)toTranslate;

            // Fastest and Default map to option keys in reversed order (Opt02 and Opt01).
            switch (config)
            {
                case PropositionConfigurations.Fastest:
                    return translator.TranslateString("rdbAuslegungVerfahrenOpt02");
                case PropositionConfigurations.Default:
                    return translator.TranslateString("rdbAuslegungVerfahrenOpt01");
                case PropositionConfigurations.Best:
                    return translator.TranslateString("rdbAuslegungVerfahrenOpt03");
            }

            return translator.TranslateString("unbekannt");
        }
        #endregion       
    }
}
