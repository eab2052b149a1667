/*
 * Exposes Text, SearchCommand and ClearCommand as dependency properties so a view can bind them,
 * with Text two-way by default. Each change to Text runs SearchCommand through the static change
 * callback, but only when SearchWhileTyping is set; ClearCommand is just stored here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENMENO.EvbeZa.WpfCommon.Controls
{
	/// <summary>
	/// A search box control with search and clear commands.
	/// </summary>
	public class SearchBox : UserControl
	{
		/// <summary>
		/// Starts as an empty string, and OnTextPropertyChanged runs on every change to Text.
		/// </summary>
		public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SearchBox),
			new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextPropertyChanged));

		public static DependencyProperty SearchCommandProperty = DependencyProperty.Register("SearchCommand", typeof(ICommand), typeof(SearchBox));

		public static DependencyProperty ClearCommandProperty = DependencyProperty.Register("ClearCommand", typeof(ICommand), typeof(SearchBox));

		#region Properties
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public ICommand SearchCommand
		{
			get { return (ICommand)GetValue(SearchCommandProperty); }
			set { SetValue(SearchCommandProperty, value); }
		}

		public ICommand ClearCommand
		{
			get { return (ICommand)GetValue(ClearCommandProperty); }
			set { SetValue(ClearCommandProperty, value); }
		}

		/// <summary>
		/// This is a plain property, not a dependency property, so it cannot be bound and is false
		/// unless set.
		/// </summary>
		public bool SearchWhileTyping { get; set; }
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SearchBox"/> class.
		/// </summary>
		public SearchBox()
		{
		}
		#endregion
		#region Methods
		// Add the search command functionality when type is setted to true.
		private static void OnTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var searchBox = (SearchBox)sender;

			// The null parameter means a ParameterizedAction command always reports false here,
			// because null never passes its type check, so only parameterless commands such as
			// CommandAction run.
			if (searchBox.SearchWhileTyping && searchBox.SearchCommand != null && searchBox.SearchCommand.CanExecute(null))
			{
				searchBox.SearchCommand.Execute(null);
			}
		}
		#endregion
	}
}
