using RENMENO.EvbeZa.Domain.Validation;

namespace BraveVex.ErrorModels
{
    /// <summary>
    /// Validation error model for <see cref="LoadProfilePresenter"/>.
    /// </summary>
    public class LoadProfileErrorModel : AbstractErrorModel
    {
        #region --- Properties ---

        private ValidationMessage name;

        /// <summary>
        /// Gets or sets the <see cref="ValidationMessage"/> of the Name.
        /// </summary>
        public ValidationMessage Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                // Raises change notification so bound views refresh the message shown for Name.
                OnPropertyChanged(() => this.Name);
            }
        }
        #endregion
    }
}
