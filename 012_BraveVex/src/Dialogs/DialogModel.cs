using System;

using BraveVex.Commands;
using RENMENO.EvbeZa.WpfCommon;
using RENMENO.EvbeZa.WpfCommon.Commands;


namespace BraveVex.Dialogs
{
	/// <summary>
	/// Implements a base class for any dialog.
	/// A DialogModel is a model for a dialog exposing standard dialog properties used to open, manage and close a dialog.
	/// </summary>
	/// <typeparam name="T">Type of the underlying model</typeparam>
	public class DialogModel<T> : BaseViewModel<T>
		where T : class
	{
		#region fields
		private bool _isVisible;
		#endregion fields

		#region properties
		/// <summary>
		/// Tells if the OK button was pressed to close the window
		/// </summary>
		protected bool IsConfirmed { get; private set; }
		#endregion properties 

		#region constructors
		/// <summary>
		/// Subscribes to global window events. Dispose must run to unsubscribe, or the model stays
		/// referenced by WindowManager.
		/// </summary>
		public DialogModel(T model)
			: base(model)
		{
            WindowManager.WindowClosed += OnWindowClosed;
			CloseRequested += OnCloseRequested;
		}
		#endregion constructors

		#region methods
		protected override void SetCommands(ICommandHandler commandHandler)
		{
			// use member commands for Confirm and Cancel to enable the most default functionality,
			// which is the default able handling of the OK button
			commandHandler.Register(DialogCommands.Confirm, OnInputValidated, OnDialogConfirmed);
			commandHandler.Register(DialogCommands.Cancel, OnDialogCanceled);
			commandHandler.Register(DialogCommands.Close, OnCloseRequested);
		}

		/// <summary>
		/// Blocks until the window closes. Returns true only if the dialog was confirmed.
		/// </summary>
		public virtual bool Run()
		{
			// Throws if the dialog is marked as already open.
			if (_isVisible)
			{
				string message = "A dialog cannot be opened more than once!";
				throw new InvalidOperationException(message);
			}

			WindowManager.ShowDialog(this, false);
			return IsConfirmed;
		}

        /// <summary>
        /// Show the dialog and dispose it after the user has closed it
        /// </summary>
        /// <returns></returns>
        public bool RunOnce()
        {            
            try
            {
                return this.Run();
            }
            finally
            {
                this.Dispose();
            }
        }

		protected virtual bool OnInputValidated()
		{
			return true;
		}

		protected virtual void OnDialogConfirmed()
		{
			// Set before closing so Run sees the result when ShowDialog returns.
			IsConfirmed = true;
			OnCloseRequested();
		}

		protected virtual void OnDialogCanceled()
		{
			OnCloseRequested();
		}

		protected virtual void OnDialogClosed()
		{ }
		#endregion methods

        #region event handling

        private void OnCloseRequested(object sender, EventArgs e)
		{
			WindowManager.Close(this);
		}

		private void OnWindowClosed(object sender, WindowEventArgs e)
		{
			// WindowClosed is raised for every window, so only the window for this model is
			// handled.
			if (e.ViewModel == this)
			{
				_isVisible = false;
                OnDialogClosed();
			}
		}
        #endregion event handling

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                WindowManager.WindowClosed -= OnWindowClosed;
                CloseRequested -= OnCloseRequested;
            }
            base.Dispose(isDisposing);

        }
	}
}
