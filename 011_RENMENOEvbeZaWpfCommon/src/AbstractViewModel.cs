using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.WpfCommon.Commands;

namespace RENMENO.EvbeZa.WpfCommon
{
	/// <summary>
	/// Base class for view models.
	/// </summary>
	/// <typeparam name="T">The type of the model.</typeparam>
	public abstract class AbstractViewModel<T> : INotifyPropertyChanged, IDisposable where T : class
	{
		private ICommandHandler _commandHandler;

		#region Events
		/// <summary>
		/// Defines if any data of the view has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This event occures when the view requests to be closed.
		/// </summary>
		public event EventHandler CloseRequested;
		#endregion
		#region Properties
		/// <summary>
		/// Gets the window manager.
		/// </summary>
		protected IWindowManager WindowManager { get; private set; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		public T Model { get; private set; }

		/// <summary>
		/// Gets the close command.
		/// </summary>
		public ICommand CloseCommand
		{
			// Each get returns a new CommandAction, so bindings should read it once.
			get { return new CommandAction(OnCloseRequested); }
		}
		#endregion
		#region Methods
		/// <summary>
		/// Configures or sets the commands on the view with the command handler object.
		/// </summary>
		/// <param name="commandHandler">The command handler for adding commands.</param>
		protected abstract void SetCommands(ICommandHandler commandHandler);

		#region Protected Methods
		/// <summary>
		/// Called when the close command gets requested.
		/// </summary>
		protected void OnCloseRequested()
		{
			if (CloseRequested != null)
			{
				// The manager does not subscribe to this; the owner of the view model must close
				// the window.
				CloseRequested(this, new EventArgs());
			}
		}

		/// <summary>
		/// Called when a properties of the view has changed.
		/// </summary>
		/// <typeparam name="T0">The type of the view property.</typeparam>
		/// <param name="property">The property that has changed.</param>
		protected void OnPropertyChanged<T0>(Expression<Func<T0>> property)
		{
			// Null names are dropped so no event fires for an unresolved expression.
			string name = ReflectionHelper.GetPropertyName(property);
			if (name != null)
			{
				OnPropertyChanged(name);
			}
		}

		/// <summary>
		/// Called when a properties of the view has changed.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called when a properties of the model has changed.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected virtual void OnModelPropertyChanged(string propertyName)
		{
			// Check model properties based on property name.
		}

		/// <summary>
		/// Disposes of the view.
		/// This method is implemented with the Disposable pattern.
		/// </summary>
		/// <param name="isDisposing">True if called by <see cref="AbstractViewModel.Dispose(bool)"/> else false.</param>
		protected virtual void Dispose(bool isDisposing)
		{
			// Dispose command bindings.
			if (isDisposing)
			{
				var disposable = _commandHandler as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}

				// Remove event handlers
				ClearModel();
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Sets the model on the current view.
		/// </summary>
		/// <param name="model">The model that is needed to be set.</param>
		private void SetModel(T model)
		{
			var notifyPropertyChange = model as INotifyPropertyChanged;
			if (notifyPropertyChange != null)
			{
				// The subscription keeps this view model reachable from the model until ClearModel
				// runs.
				notifyPropertyChange.PropertyChanged += OnModelPropertyChanged;
			}

			this.Model = model;
		}

		/// <summary>
		/// Clears the event handlers of the current model.
		/// </summary>
		private void ClearModel()
		{
			var notifyPropertyChange = Model as INotifyPropertyChanged;
			if (notifyPropertyChange != null)
			{
				notifyPropertyChange.PropertyChanged -= OnModelPropertyChanged;
			}

			Model = default(T);
		}

		/// <summary>
		/// Occurs when a model's property changed event occurs.
		/// </summary>
		/// <param name="sender">The instance containing the event data.</param>
		/// <param name="e">Information about the property that has changed.</param>
		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnModelPropertyChanged(e.PropertyName);
		}
		#endregion
		#region Disposable
		/// <summary>
		/// Finalizes an instance of the <see cref="T:AbstractViewModel"/> class.
		/// </summary>
		~AbstractViewModel()
		{
			// Only the disposing path does cleanup, so the finalizer does no managed work.
			Dispose(false);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes all objects referenced by this instance.
		/// </summary>
		public void Dispose()
		{
			// No GC.SuppressFinalize here, so the finalizer still runs later, doing nothing.
			Dispose(true);
		} 
		#endregion
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractViewModel{T}"/> class.
		/// </summary>
		/// <param name="model">The model.</param>
		public AbstractViewModel(T model)
			: this(model, RENMENO.EvbeZa.WpfCommon.WindowManager.Instance)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractViewModel{T}" /> class.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="windowManager">The window manager.</param>
		public AbstractViewModel(T model, IWindowManager windowManager)
		{
			// The model is set first so SetCommands can read it.
			SetModel(model);
			this.WindowManager = windowManager;
			// Passing this keys the handler by the view model so RegisterUIElement can find it
			// from a view's DataContext.
			_commandHandler = new CommandHandler(this);

			// A virtual call from the constructor: derived constructors and field initializers
			// have not run yet when SetCommands runs.
			SetCommands(_commandHandler);
		}
		#endregion
	}

	/// <summary>
	/// Base class for view models without a specific model type.
	/// </summary>
	public abstract class AbstractViewModel : AbstractViewModel<object>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractViewModel" /> class.
		/// </summary>
		public AbstractViewModel()
			: this(RENMENO.EvbeZa.WpfCommon.WindowManager.Instance)
		{ }

		/// <summary>
		/// Initializes a new instance of the AbstractViewModel class.
		/// </summary>
		/// <param name="windowManager">The window manager.</param>
		public AbstractViewModel(IWindowManager windowManager)
			: base(null, windowManager)
		{ }
	}
}
