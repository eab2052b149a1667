using System;
using System.ComponentModel;
using System.Windows;
using RENMENO.EvbeZa.Contracts;
using BraveVex.ApplicationState;
using RENMENO.EvbeZa.WpfCommon;
using MouseState = BraveVex.ApplicationState.MouseStateIndicator;

namespace BraveVex.Controllers
{
    /// <summary>
    /// Baseclass for model dialog controllers.
    /// </summary>
    /// <typeparam name="TView">Type of the view.</typeparam> 
    /// <typeparam name="TModel">Type of the viewmodel.</typeparam> 
    public abstract class DialogController<TView, TModel> : BaseController
        where TView : Window, new()
        where TModel : class, new()
    {
        /// <summary>
        /// A persistent controller keeps its model between runs, so values from one run are shown
        /// in the next.
        /// </summary>
        private bool isPersistent;

        protected BaseController Parent { get; private set; }

        protected TModel Model { get; set; }

        protected TView View { get; private set; }

        public override Window Window
        {
            get
            {
                return View;
            }
        }

        /// <summary>
        /// Creats new instance of type <see cref="DialogController{TView, TModel}"/>.
        /// </summary>
        /// <param name="parent">Parent controller with 
        /// open model dialog.</param> 
        public DialogController(BaseController parent)
        {
            Parent = parent;
        }

        public DialogController(BaseController parent, bool isPersistent) : this(parent)
        {
            this.isPersistent = isPersistent;
        }

        /// <summary>
        /// Handles all open model dialogs running. Model and the Dialog <see cref="Window"/> are 
        /// created and show. 
        /// </summary>
        public virtual void RunDialog()
        {
            try
            {
                // The busy cursor covers only setup; it is disposed before ShowDialog blocks.
                using (MouseState.Busy)
                {
                    // A model is built only when none exists, which happens on the first run or
                    // after a non-persistent run.
                    if (Model == null)
                    {
                        Model = new TModel();
                        InitializeModel();
                    }
                    View = new TView();
                    // Parent.Window must already exist, so the parent has to be showing before
                    // RunDialog is called.
                    View.Owner = Parent.Window;
                    View.DataContext = Model;
                    View.Closing += OnDialogClosing;
                    CommandHandler.ManagedUIElements.Add(View);
                    SetDialogCommands();
                    SetAdditionalCommands();
                }
                View.ShowDialog();
            }
            finally
            {
                // Runs even when setup throws, so commands registered for this dialog are never
                // left behind.
                CommandHandler.Reset();

                if (View != null)
                {
                    // Only closes the window when an exception left it open; after a normal
                    // ShowDialog it is already closed.
                    if (View.IsVisible)
                    {
                        View.Close();
                    }
                    View.Closing -= OnDialogClosing;

                    if (View is IDisposable)
                    {
                        ((IDisposable)View).Dispose();
                    }
                    // Links to the model and owner are dropped so a closed window keeps neither
                    // alive.
                    View.DataContext = null;
                    View.Owner = null;
                    View = null;
                }

                if (!isPersistent)
                {
                    ReleaseModel();
                    Model = null;
                }
            }
        }

        private void OnDialogClosing(object sender, CancelEventArgs e)
        {
            OnClosing();
        }

        private void SetDialogCommands()
        {
            // Confirm is enabled only while ValidateInput returns true; Cancel and Close are
            // always enabled.
            CommandHandler.Register(BraveVex.Commands.DialogCommands.Confirm, ValidateInput, ConfirmDialog);
            CommandHandler.Register(BraveVex.Commands.DialogCommands.Cancel, () => true, CancelDialog);
            CommandHandler.Register(BraveVex.Commands.DialogCommands.Close, () => true, CloseDialog);
        }

        /// <summary>
        /// Override to set additional model parameter.
        /// </summary>
        protected virtual void InitializeModel()
        {
        }

        /// <summary>
        /// Override to release additional model parameter.
        /// </summary>
        protected virtual void ReleaseModel()
        {
        }

        /// <summary>
        /// Override to validate user inputs by executing a boolean function 
        /// which depicts user data validation.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        protected virtual bool ValidateInput()
        {
            return true;
        }

        /// <summary>
        /// Default <see cref="ConfirmDialog"/> method
        /// </summary>
        protected virtual void ConfirmDialog()
        {
            CloseDialog();
        }

        /// <summary>
        /// Default <see cref="CancelDialog"/> method
        /// </summary>
        protected virtual void CancelDialog()
        {
            CloseDialog();
        }

        /// <summary>
        /// Called on every closing, whether from confirm, cancel or the window frame.
        /// </summary>
        protected virtual void OnClosing()
        {
        }

        /// <summary>
        /// Closes the <see cref="View"/>.
        /// </summary>
        protected void CloseDialog()
        {
            // Throws when no dialog is showing, because View is null outside RunDialog.
            View.Close();
        }

        protected virtual void SetAdditionalCommands()
        {
        }
    }
}
