/*
 * Lets XAML give a translation key any number of child bindings. Bindings nested in the element
 * reach the Bindings collection through AddChild. GetIdentifier joins the key with each binding's
 * path, and GetTranslationData hands the key and that same collection to
 * MultiBindingTranslationData.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using RENMENO.EvbeZa.Internationalization;
using System.Windows.Markup;

namespace BraveVex.Translations.Markup
{
    /// <summary>
    /// Grants access to the <see cref="ITranslationManager"/> from XAML.
    /// </summary>
    [ContentProperty("Bindings")]
    public class TranslateMultiBindingExtension : AbstractTranslationExtension, IAddChild
    {
        private Collection<BindingBase> _bindings;

        public Collection<BindingBase> Bindings
        {
            get { return this._bindings; }
        }

        public TranslateMultiBindingExtension()
        {
            // setting the binding-collection
            this._bindings = new Collection<BindingBase>();
        }

        protected override string GetIdentifier()
        {
            string identifier = Key;

            // add the path of every binding
            foreach (Binding binding in this._bindings)
            {
                identifier += string.Format(";{0}", binding.Path);
            }

            return identifier;
        }

        protected override ITranslationData GetTranslationData()
        {
            return new MultiBindingTranslationData(Key, this._bindings);
        }

        public void AddChild(object value)
        {
            if (value is BindingBase)
            {
                this._bindings.Add((BindingBase)value);
            }
            else
            {
                throw new InvalidOperationException("The datatype is not supported by this extension!");
            }
        }

        /// <summary>
        /// Always throws, so plain text between the tags is rejected.
        /// </summary>
        public void AddText(string text)
        {
            throw new InvalidOperationException("The datatype is not supported by this extension!");
        }
    }
}
