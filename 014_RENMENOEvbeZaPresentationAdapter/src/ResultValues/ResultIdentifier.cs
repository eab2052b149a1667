/*
 * Labels one result field for display with a translated name, an optional translated tooltip and,
 * for a few fields, a trailing asterisk. The constructors store the field, the translation manager
 * and the marker flag, then call Translate at once, so Name and Tooltip are filled on creation.
 * Translate can be called again later and resets Name from the manager before reapplying the
 * marker. Static tables decide which fields get a tooltip key and which get the marker.
 */
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
    using System.Collections.Generic;

    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Internationalization;

    /// <summary>
    /// Derives from AbstractChangeNotifying, so Name and Tooltip raise change notifications
    /// whenever Translate rewrites them.
    /// </summary>
    public class ResultIdentifier : AbstractChangeNotifying
    {
        #region Private Fields

        /// <summary>
        /// Appended to Name; it is not used as a translation key.
        /// </summary>
        private static readonly string limitationMarker = "*";

        /// <summary>
        /// Only these three fields receive the marker, and only when the identifier was built with
        /// the flag set.
        /// </summary>
        private static readonly IList<ResultFields> limitedFields = new List<ResultFields>
                                                                        {
                                                                            ResultFields.PerformanceRatio, 
                                                                            ResultFields.SpecEnergyYield, 
                                                                            ResultFields.YearlyEnergyYield
                                                                        };

        /// <summary>
        /// Maps a field to the translation key of its tooltip. Fields absent from the map keep
        /// whatever Tooltip already holds, which is null for a new identifier.
        /// </summary>
        private static readonly IDictionary<ResultFields, string> tooltips = new Dictionary<ResultFields, string>
                                                                                 {
                                                                                     {
                                                                                         ResultFields
                                                                                         .SelfConsumption, 
                                                                                         "ErgList12Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields
                                                                                         .ImbalanceLoad, 
                                                                                         "CheckList28Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields.CableLosses, 
                                                                                         "ErgList9Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields
                                                                                         .InvEffectiveness, 
                                                                                         "ErgList6Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields
                                                                                         .PerformanceRatio
                                                                                         , "ErgList10Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields
                                                                                         .SpecEnergyYield, 
                                                                                         "ErgList11Tooltip"
                                                                                         }, 
                                                                                     {
                                                                                         ResultFields
                                                                                         .YearlyEnergyYield, 
                                                                                         "ErgList8Tooltip"
                                                                                         }
                                                                                 };

        /// <summary>
        /// May be null. Translate then skips all translation but still applies the marker.
        /// </summary>
        private ITranslationManager translationManager;

        private bool usesLimitationMarker;

        private string name;

        private string tooltip;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Fixed at construction. Translate reads it to pick the name, the tooltip key and whether
        /// the marker applies.
        /// </summary>
        public ResultFields Field { get; private set; }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        public string Tooltip
        {
            get
            {
                return this.tooltip;
            }

            set
            {
                this.tooltip = value;
                this.OnPropertyChanged(() => this.Tooltip);
            }
        }

        #endregion Public Properties

        #region Internal Constructors and Destructors

        /// <summary>
        /// Creates an identifier without the limitation marker.
        /// </summary>
        internal ResultIdentifier(ResultFields field, ITranslationManager translationManager)
            : this(field, translationManager, false)
        {
        }

        internal ResultIdentifier(ResultFields field, ITranslationManager translationManager, bool useLimitationMarker)
        {
            this.Field = field;
            this.translationManager = translationManager;
            this.usesLimitationMarker = useLimitationMarker;
            // Called last, after all three fields are set, because Translate reads each of them.
            this.Translate();
        }

        #endregion Internal Constructors and Destructors

        #region Public Methods and Operators

        public void Translate()
        {
            // Without a manager, Name is not reset, so for a new identifier it is still null when
            // the marker step runs. With the flag set and a limited field, null + "*" gives "*".
            if (this.translationManager != null)
            {
                // The enum value itself is passed to the manager, boxed as object, so the name is
                // looked up from the field and not from a string key.
                this.Name = this.TranslateObject(this.Field);
                // Tooltip is written only for fields in the map; for all other fields it is
                // neither translated nor cleared.
                if (tooltips.ContainsKey(this.Field))
                {
                    this.Tooltip = this.TranslateString(tooltips[this.Field]);
                }
            }

            // This check sits outside the manager check, so the marker depends only on the flag
            // and the field. Because Name was just reset from the manager, repeated calls with a
            // manager add exactly one marker: a name of "PR" becomes "PR*" each time.
            if (this.usesLimitationMarker && limitedFields.Contains(this.Field))
            {
                this.Name += limitationMarker;
            }
        }

        #endregion Public Methods and Operators

        #region Private Methods

        /// <summary>
        /// Called only inside the non-null manager check in Translate, so translationManager is set
        /// whenever this runs.
        /// </summary>
        private string TranslateString(string key)
        {
            return this.translationManager.TranslateString(key);
        }

        private string TranslateObject(object obj)
        {
            return this.translationManager.TranslateObject(obj);
        }

        #endregion Private Methods

    }
}
