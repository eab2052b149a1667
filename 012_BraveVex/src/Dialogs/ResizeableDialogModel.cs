using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using System.Windows.Forms;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.Domain;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using BraveVex.ApplicationState;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// The base dialog
    /// </summary>
    public class ResizeableDialogModel<T> : DialogModel<T> where T : class
    {
        /// <summary>
        /// Gets or sets the minimum height of the dialog.
        /// </summary>
        /// <value>
        /// The minimum height of the dialog.
        /// </value>
        public double MinHeight { get; set; }

        public double InitialHeight { get; set; }
        public double MaxHeight { get; set; }

        /// <summary>
        /// Gets or sets the minimum width of the dialog.
        /// </summary>
        /// <value>
        /// The minimum width of the dialog.
        /// </value>
        public double MinWidth { get; set; }

        public double InitialWidth { get; set; }
        public double MaxWidth { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResizeableDialogModel&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="model">The model that is edited by the dialog.</param>
        public ResizeableDialogModel(T model)
            : base(model)
        {
            // Every size starts at PositiveInfinity, and a derived dialog must set the limits it
            // wants. An infinite size in WPF means the dimension has no bound.
            this.MinHeight = double.PositiveInfinity;
            this.InitialHeight = double.PositiveInfinity;
            this.MaxHeight = double.PositiveInfinity;
            this.MinWidth = double.PositiveInfinity;
            this.InitialWidth = double.PositiveInfinity;
            this.MaxWidth = double.PositiveInfinity;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <returns><c>true</c> if the user pressed OK, <c>false</c> otherwise.</returns>
        public override bool Run()
        {
            // The dialog is shown modally, and the result is read from IsConfirmed after it
            // closes.
            this.WindowManager.ShowDialog(this, true);
            return this.IsConfirmed;
        }
    }
}
