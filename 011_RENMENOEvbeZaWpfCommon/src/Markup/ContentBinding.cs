using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xaml;

namespace RENMENO.EvbeZa.WpfCommon.Markup
{
	/// <summary>
	/// Provides the ability to bind to a reference defined in ContentControl of ItemsTemplate in an implicit data template.
	/// </summary>
	public class ContentBinding : MarkupExtension
	{
		/// <summary>
		/// Gets or sets the name of the view element type that is used to bind to.
		/// </summary>
		[ConstructorArgument("elementName")]
		public string ElementName { get; set; }

		/// <summary>
		/// Gets or sets the property to return of the view element type that is used to bind to.
		/// </summary>
		public PropertyPath Path { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentBinding"/> class with the specific element name in the view.
		/// </summary>
		/// <param name="elementName">Name of the element in the view.</param>
		public ContentBinding(string elementName)
		{
			// Path defaults to Content, so the binding follows the source element's Content,
			// usually a view model.
			this.Path = new PropertyPath("Content");
			this.ElementName = elementName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentBinding" /> class.
		/// </summary>
		/// This constructor is required to use the claas in XAML.
		public ContentBinding()
			: this(null)
		{ }

		/// <summary>
		/// Returns an object that is set as the value of the target property for this markup extension.
		/// </summary>
		/// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
		/// <returns>The object value to set on the property where the extension is applied.</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Create view model binding.
			var nameResolver = serviceProvider.GetService(typeof(IXamlNameResolver)) as IXamlNameResolver;
			// ElementName must resolve at parse time; a null resolver or unresolved name fails
			// here.
			var source = (DependencyObject)nameResolver.Resolve(this.ElementName);
			var binding = new Binding
			{
				Converter = new ContentToTemplateConverter(source),
				Source = source,
				Path = this.Path
			};

			// Returns the binding's own value so WPF sets it up as a real binding on the target.
			return binding.ProvideValue(serviceProvider);
		}

		/// <summary>
		///  Value Converter to convert view model to the view by search in visual tree for the view with corresponding data context.
		/// </summary>
		internal class ContentToTemplateConverter : IValueConverter
		{
			private WeakReference _source;

			public ContentToTemplateConverter(DependencyObject source)
			{
				// Weak reference so the converter does not keep the named element alive.
				_source = new WeakReference(source);
			}

			/// <summary>
			/// Converts a ViewModel binding to a View in the VisualTree or logical tree.
			/// </summary>
			/// <param name="value">The binding source object, in this context the view model of the View that needs to be found.</param>
			/// <param name="targetType">It is assumed the targettype allways will be an UserControl, but other controls can be used.</param>
			/// <param name="parameter">Additional parameter, not used in this implentation.</param>
			/// <param name="culture">The culture to use in the converter.</param>
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return GetTemplate(value);
			}

			/// <summary>
			/// Search in the visual tree for the correct view.
			/// </summary>
			/// <param name="dataContext">The ViewModel that needs to be found in the visual tree or logical tree.</param>
			private UserControl GetTemplate(object dataContext)
			{
				// Null once the element has been collected; the converter then yields null.
				var source = _source.Target as DependencyObject;
				if (source == null)
				{
					return null;
				}

				// Breath first search through visual tree.
				var lastParents = FindChildren(new List<DependencyObject> { source });
				// Level-by-level search: the nearest UserControl whose DataContext is the same
				// instance wins. If no level matches, every descendant is visited before returning
				// null.
				while (lastParents.Count > 0)
				{
					var user = lastParents.OfType<UserControl>();
					// Compares by reference, not by Equals.
					var template = user.Where(x => x.DataContext == dataContext).FirstOrDefault();
					if (template == null)
					{
						// Nothing found, recurse tree.
						lastParents = FindChildren(lastParents);
					}
					else
					{
						// View found.
						return template;
					}
				}

				return null;
			}

			/// <summary>
			/// Finds the children of the specified list of dependency parents.
			/// </summary>
			/// <param name="parents">The list of parents of which will be search for there children.</param>
			private List<DependencyObject> FindChildren(List<DependencyObject> parents)
			{
				// Visual children only; logical-only content that is not yet rendered is not
				// found.
				return parents
					.SelectMany(x => Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(x))
					.Select(i => VisualTreeHelper.GetChild(x, i))).ToList();
			}

			/// <summary>
			/// Not supported.
			/// </summary>
			/// <exception cref="System.NotSupportedException">Always thrown, converting back is not supported.</exception>
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}
	}
}
