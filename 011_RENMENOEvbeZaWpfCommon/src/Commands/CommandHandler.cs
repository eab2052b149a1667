using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.WpfCommon.Commands
{
	/// <summary>
	/// Responsible for handling ICommands.
	/// </summary>
	public class CommandHandler : ICommandHandler, IDisposable
	{
		/// <summary>
		/// Holds all the added command bindings.
		/// </summary>
		private IDictionary<ICommand, CommandBinding> commandBindings;

		/// <summary>
		/// Holds all the added ICommandHandler interfaced objects.
		/// </summary>
		private IDictionary<ICommand, ICommandAction> hostedActions;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandHandler"/> class with a specific view model.
		/// </summary>
		/// <param name="viewModel">The view model corresponding to the view.</param>
		public CommandHandler(object viewModel)
			: this()
		{
			// Keyed by view model, so a second handler for the same view model throws from
			// Dictionary.Add.
			instances.Add(viewModel, this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandHandler"/> class.
		/// </summary>
		public CommandHandler()
		{
			commandBindings = new Dictionary<ICommand, CommandBinding>();
			hostedActions = new Dictionary<ICommand, ICommandAction>();
			ManagedUIElements = new NotifyingArrayList<UIElement>();
			// The collection hook copies existing bindings onto elements added later.
			ManagedUIElements.CollectionChanged += OnUIElementCollectionChanged;
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="CommandHandler"/> class.
		/// </summary>
		~CommandHandler()
		{
			Dispose(false);
		}

		/// <summary>
		/// Static and strong: a view model stays reachable here until Dispose removes it.
		/// </summary>
		private static Dictionary<object, CommandHandler> instances = new Dictionary<object, CommandHandler>();

		/// <summary>
		/// Gets the collection of managed user interface elements.
		/// </summary>
		public NotifyingArrayList<UIElement> ManagedUIElements { get; private set; }

		/// <summary>
		/// Registers a command handler and creates a command binding.
		/// </summary>
		/// <param name="command">The command that implements the ICommand interface.</param>
		/// <param name="action">The ICommandHandler object that has the logic that is called on execution and can be executed.</param>
		private void Register(ICommand command, ICommandAction action)
		{
			// NOTE: It is only possible to execute a command with the same type of parameter. (no covariance/ contravariance)
			// WORKAROUND: Store the (AbstracLeZapp)ICommandHandler and the command key. On execution of the command use these two to fire da commando.
			// Store the commandbinding with (AbstracLeZapp)ICommandHandler and the keycommands
			hostedActions.Add(command, action);
			// Registering the same command twice throws from Dictionary.Add.
			AddCommandBinding(command);
		}

		/// <summary>
		/// Registers the specified command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="executed">The executed.</param>
		public void Register(ICommand command, Action executed)
		{
			Register(command, () => true, executed);
		}

		/// <summary>
		/// Command executions
		/// </summary>
		/// <typeparam name="T">Type of the execution.</typeparam>
		/// <param name="command">Command to execute.</param>
		/// <param name="executed">Method crud.</param>
		public void Register<T>(ICommand command, Action<T> executed)
		{
			// Generic commands match only parameters of type T; null or other types make
			// CanExecute false.
			Register(command, (T x) => true, executed);
		}

		/// <summary>
		/// Command executions
		/// </summary>
		/// <param name="command">Command to execute.</param>
		/// <param name="canExecute">Method to determine if an object may execute.</param>
		/// <param name="executed">Method to be executed.</param>
		public void Register(ICommand command, Func<bool> canExecute, Action executed)
		{
			Register(command, new CommandAction(canExecute, executed));
		}

		/// <summary>
		/// Command executions
		/// </summary>
		/// <typeparam name="T">Type of the execution.</typeparam>
		/// <param name="command">Command to execute.</param>
		/// <param name="canExecute">Method to determine if an object may execute.</param>
		/// <param name="executed">Method to be executed.</param>
		public void Register<T>(ICommand command, Predicate<T> canExecute, Action<T> executed)
		{
			Register(command, new ParameterizedAction<T>(canExecute, executed));
		}

		/// <summary>
		/// Adds the command binding by the corresponding <see cref="ICommand"/> key value.
		/// </summary>
		/// <param name="command">The command that implements the ICommand interface.</param>
		private void AddCommandBinding(ICommand command)
		{
			var commandBinding = new CommandBinding(command);
			commandBinding.CanExecute += CommandCanExecuteEventHandler;
			commandBinding.Executed += CommandExecutedEventHandler;
			// The binding goes onto elements already managed and, through the collection hook,
			// onto ones added later.
			this.commandBindings.Add(command, commandBinding);

			foreach (var element in ManagedUIElements)
			{
				element.CommandBindings.Add(commandBinding);
			}
			
		}

		/// <summary>
		/// Removes the command binding on the associated ICommand value.
		/// </summary>
		/// <param name="command">The command that implements the ICommand interface.</param>
		private void RemoveCommandBinding(ICommand command)
		{
			// Throws if the command was never registered.
			var commandBinding = commandBindings[command];
			commandBinding.CanExecute -= CommandCanExecuteEventHandler;
			commandBinding.Executed -= CommandExecutedEventHandler;
			this.commandBindings.Remove(command);

			foreach (var element in ManagedUIElements)
			{
				element.CommandBindings.Remove(commandBinding);
			}
		}

		/// <summary>
		/// Removes all the registered command handlers and command bindings.
		/// </summary>
		public void Reset()
		{
			// Looping over hostedActions while RemoveCommandBinding changes only commandBindings
			// keeps the enumeration valid.
			foreach (var binding in hostedActions)
			{
				RemoveCommandBinding(binding.Key);
			}

			hostedActions.Clear();
			// Clearing elements raises change events, but the bindings are already gone, so
			// nothing more is removed.
			ManagedUIElements.Clear();
		}

		/// <summary>
		/// Eventhandler for when the <see cref="ManagedUIElements"/> get changed.
		/// </summary>
		/// <param name="sender">The sender of the event, in this case the <see cref="ManagedUIElements"/>.</param>
		/// <param name="e">Information about the event.</param>
		private void OnUIElementCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A Replace change fills both lists, so new elements are bound and old ones unbound.
			if (e.NewItems != null)
			{
				foreach (var element in e.NewItems)
				{
					foreach (var binding in commandBindings.Values)
					{
						((UIElement)element).CommandBindings.Add(binding);
					}
				}
			}

			if (e.OldItems != null)
			{
				foreach (var element in e.OldItems)
				{
					foreach (var binding in commandBindings.Values)
					{
						((UIElement)element).CommandBindings.Remove(binding);
					}
				}
			}
		}

		#region Command events
		/// <summary>
		/// EventHandler for determining if a command can be executed.
		/// </summary>
		/// <param name="sender">The sender of the method.</param>
		/// <param name="e">The event data.</param>
		private void CommandCanExecuteEventHandler(object sender, CanExecuteRoutedEventArgs e)
		{
			// Only commands from this handler's own bindings reach here, so the lookup finds its
			// action.
			var command = hostedActions[e.Command];
			// Handled stops the routed query bubbling to outer elements' bindings.
			e.CanExecute = command.CanExecute(e.Parameter);
			// This prevents events to bubble up.
			e.Handled = true;
		}

		/// <summary>
		/// EventHandler for executing a command.
		/// </summary>
		/// <param name="sender">The sender of the method.</param>
		/// <param name="e">The event data.</param>
		private void CommandExecutedEventHandler(object sender, ExecutedRoutedEventArgs e)
		{
			var command = hostedActions[e.Command];
			command.Execute(e.Parameter);
			e.Handled = true;
		} 
		#endregion
		#region Disposable
		/// <summary>
		/// Disposes all objects referenced by this instance.
		/// </summary>
		/// <param name="disposing">True if called by <see cref="Dispose()"/>.</param>
		private void Dispose(bool disposing)
		{
			// The finalizer path does nothing, since dictionaries and UI elements are not touched
			// from the finalizer thread.
			if (disposing)
			{
				// Remove reference to this object
				var key = instances.FirstOrDefault(x => x.Value == this).Key;
				// A null key means the handler was never keyed or was already removed, so a second
				// Dispose is harmless.
				if (key != null)
				{
					instances.Remove(key);
				}

				ManagedUIElements.CollectionChanged -= OnUIElementCollectionChanged;
				Reset();
			}
		}

		/// <summary>Releases all resources used by this class.</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		} 
		#endregion

		/// <summary>
		/// Adds the command binding to the ICommand binding collection to make routed command event work for a specific UIElement.
		/// </summary>
		/// <param name="element">An UIElement that is part of the resolved command hierarchical visual tree of a view.</param>
		/// <param name="viewModel">The view model connected to the containing view of the UIElement.</param>
		public static void RegisterUIElement(UIElement element, object viewModel)
		{
			// Elements of view models without a keyed handler are ignored silently.
			if (instances.ContainsKey(viewModel))
			{
				instances[viewModel].ManagedUIElements.Add(element);
			}
		}

		/// <summary>
		/// Removes the command binding from the specified UIElement.
		/// </summary>
		/// <param name="element">An element that implements a CommandHandler.ManagedUIElements for the removal of the command binding.</param>
		/// <param name="viewModel">The view model connected to the containing view of the UIElement.</param>
		public static void UnregisterUIELement(UIElement element, object viewModel)
		{
			if (instances.ContainsKey(viewModel))
			{
				instances[viewModel].ManagedUIElements.Remove(element);
			}
		}
	}
}
