using System;
using System.Collections.Generic;
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues.ValueProviders;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
    /// <summary>
    /// Creates result identifiers and -values for all incomming request fields. 
    /// Registers itself also as new observer at the translation manager.
    /// 
    /// There's only provided one instance of an identifier for every existing result field.
    /// That guarantees the equality check in the UI of two identifiers. In the UI
    /// the checkboxen just check for reference equality.
    /// </summary>
    /// <remarks>Clients of this instance should call Dispose when they don't need this instance nay more.</remarks>
    public class ResultProvider:IResultProvider, IDisposable
    {
        #region fields
        // identifiers that has been created up to now
        private IDictionary<ResultFields, ResultIdentifier> _providedIdentifiers = new Dictionary<ResultFields, ResultIdentifier>();

        // manager which carries all kind of translations
        private ITranslationManager _translationManager;

        // indicates if limitation marker are used, for calculating column width
        private bool _usesLimitationMarkers = false;
        #endregion

        #region ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultProvider"/> class.
        /// </summary>
        public ResultProvider():this(false)
        {
        }
        public ResultProvider(bool useLimitationMarkers)
        {
            // Kept so Dispose can detach from the same instance it subscribed to, even if the
            // singleton were replaced later.
            _translationManager = TranslationManager.Instance;;

            // This subscription keeps this provider reachable from the translation manager until
            // Dispose removes it, so an undisposed provider is never collected.
            _translationManager.LanguageChanged += OnTranslationManagerLanguageChanged;

            _usesLimitationMarkers = useLimitationMarkers;
        }
        #endregion

        #region implementations of IResultProvider
        /// <summary>
        /// Resolves the specified identifier list to its result fields
        /// </summary>
        public IList<ResultFields> GetFieldList(IList<ResultIdentifier> identifierList)
        {
            var fieldList = new List<ResultFields>();

            foreach (ResultIdentifier identifier in identifierList)
            {
                fieldList.Add(identifier.Field);
            }

            return fieldList;
        }

        /// <summary>
        /// Gets the identifier for a given result field
        /// </summary>        
        public ResultIdentifier GetIdentifier(ResultFields field)
        {
            // At most one identifier is created per field and it is reused for the provider's
            // lifetime, so the UI can compare identifiers by reference. A second instance for the
            // same field would break those reference checks.
            if (!_providedIdentifiers.ContainsKey(field))
            {
                // The limitation marker flag is fixed when the identifier is created, so all
                // identifiers of one provider share the same setting.
                var identifier = new ResultIdentifier(field, _translationManager, _usesLimitationMarkers);
                _providedIdentifiers.Add(field, identifier);

                return identifier;
            }

            return _providedIdentifiers[field];
        }
        
        /// <summary>
        /// Gets a identifiers list for a given result field list
        /// </summary>
        public IList<ResultIdentifier> GetIdentifierList(IList<ResultFields> resultFieldList)
        {
            var identifierList = new List<ResultIdentifier>();

            foreach (ResultFields field in resultFieldList)
            {
                identifierList.Add(GetIdentifier(field));
            }

            return identifierList;
        }        

        /// <summary>
        /// Gets all identifiers for all result fields
        /// </summary>
        public IList<ResultIdentifier> GetAllIdentifiers()
        {
            var identifierList = new List<ResultIdentifier>();

            // Enum.GetValues returns the fields in ascending order of their numeric values, so the
            // list follows that order rather than declaration order. It also caches an identifier
            // for every field.
            foreach (ResultFields field in Enum.GetValues(typeof(ResultFields)).Cast<ResultFields>())
            {
                identifierList.Add(GetIdentifier(field));
            }

            return identifierList;
        }

        /// <summary>
        /// Gets the value for the given result field from the given project.
        /// </summary>
        public ResultValue GetValue(ManagedEntities.Adapters.ProjectPresentationAdapter project, ResultFields field)
        {
            var valueProvider = new ProjectValues(project);

            return GetValue(valueProvider, field);
        }

        /// <summary>
        /// Gets the value for the given result field from the given subproject.
        /// </summary>
        public ResultValue GetValue(SubprojectPresentationAdapter subproject, ResultFields field)
        {
            var valueProvider = new SubprojectValues(subproject);

            return GetValue(valueProvider, field);
        }

        /// <summary>
        /// Gets the value for the given result field from the given subinstallation.
        /// </summary>
        public ResultValue GetValue(SubinstallationPresentationAdapter subinstallation, ResultFields field)
        {
            var valueProvider = new SubinstallationValues(subinstallation);

            return GetValue(valueProvider, field);
        }

        /// <summary>
        /// The identifier comes from the cache, while the value is read fresh from the provider on
        /// every call.
        /// </summary>
        private ResultValue GetValue(ValueProvider provider, ResultFields field)
        {
            ResultIdentifier identifier = GetIdentifier(field);
            IValueContainer value = provider.GetValue(field);

            return new ResultValue(identifier, value);
        }

        /// <summary>
        /// Gets value list with all values for the requested result fields from the given project.
        /// </summary>
        public IList<ResultValue> GetValueList(ManagedEntities.Adapters.ProjectPresentationAdapter project, IList<ResultFields> resultFieldList)
        {
            var valueProvider = new ProjectValues(project);

            return GetValueList(valueProvider, resultFieldList);
        }

        /// <summary>
        /// Gets value list with all values for the requested result fields from the given subproject
        /// </summary>
        public IList<ResultValue> GetValueList(SubprojectPresentationAdapter subproject, IList<ResultFields> resultFieldList)
        {
            var valueProvider = new SubprojectValues(subproject);

            return GetValueList(valueProvider, resultFieldList);
        }

        /// <summary>
        /// Gets value list with all values for the requested result fields from the given subinstallation
        /// </summary>
        public IList<ResultValue> GetValueList(SubinstallationPresentationAdapter subinstallation, IList<ResultFields> resultFieldList)
        {
            var valueProvider = new SubinstallationValues(subinstallation);

            return GetValueList(valueProvider, resultFieldList);
        }

        /// <summary>
        /// The result keeps the order of the requested fields, and a field requested twice yields
        /// two values sharing one identifier.
        /// </summary>
        private IList<ResultValue> GetValueList(ValueProvider provider, IList<ResultFields> resultFieldList)
        {
            var valueList = new List<ResultValue>();

            foreach (ResultFields field in resultFieldList)
            {
                valueList.Add(GetValue(provider, field));
            }

            return valueList;
        }
        #endregion

        #region private//helper
        /// <summary>
        /// Only identifiers created so far are retranslated; ones created later are built with the
        /// current language.
        /// </summary>
        private void OnTranslationManagerLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            foreach (ResultIdentifier identifier in _providedIdentifiers.Values)
            {
                identifier.Translate();
            }
        }
        #endregion

        #region IDisposable Member
        /// <summary>
        /// Clears the collections and detaches the events.
        /// </summary>  
        public void Dispose()
        {            
            // After Dispose, earlier identifiers are no longer cached, so GetIdentifier builds new
            // instances that are not reference equal to the old ones.
            _translationManager.LanguageChanged -= OnTranslationManagerLanguageChanged;
            _providedIdentifiers.Clear();           
        }
        #endregion
    }
}
