using System;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// Class with an observable source object
    /// </summary>
    public class ResizeableDialogModel :
        ResizeableDialogModel<Object>
    {
        /// <summary>
        /// Initializes a new instance of the ResizeableDialogModel class.
        /// </summary>
        public ResizeableDialogModel()
            : base(null)
        {
        }
    }
}
