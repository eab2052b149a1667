/*
 * Provides XAML markup values as one-way bindings to the Value property of translation objects
 * that subclasses create and identify. Each object is built once per subclass type and identifier
 * and kept in a static cache shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Data;

namespace BraveVex.Translations
{
    public abstract class AbstractTranslationExtension : MarkupExtension
    {
        /// <summary>
        /// Outer key is the concrete subclass type, inner key the string from GetIdentifier;
        /// entries are never removed.
        /// </summary>
        private static Dictionary<Type, Dictionary<String, ITranslationData>> _cache = new Dictionary<Type, Dictionary<string, ITranslationData>>();

        [ConstructorArgument("key")]
        public String Key { get; set; }

        protected AbstractTranslationExtension() : this(String.Empty)
        {}

        protected AbstractTranslationExtension(String key)
        {
            Key = key;
        }

        protected abstract String GetIdentifier();
        protected abstract ITranslationData GetTranslationData();

        /// <summary>
        /// Adapter to bind to a common type instead of a growing list of a generic type.
        /// </summary>
        protected ITranslationData GetTranslationCache()
        {
            var type = GetType();
            if (!_cache.ContainsKey(type))
            {
                _cache.Add(type, new Dictionary<string, ITranslationData>());
            }
            var translation = GetIdentifier();
            // GetTranslationData runs only when this type lacks this identifier, so a second
            // markup use with the same identifier binds to the first object.
            if (!_cache[type].ContainsKey(translation))
            {
                _cache[type].Add(translation, GetTranslationData());
            }
            return _cache[type][translation];
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding("Value")
                {
                    Source = GetTranslationCache(),
                    Mode = BindingMode.OneWay,
                };
            return binding.ProvideValue(serviceProvider);
        }
    }
}
