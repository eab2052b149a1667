/*
 * Base for the program's view models. It adds a Title that raises change notification, and gives
 * subclasses the application's business facade and the translation manager through protected
 * getters.
 */
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.WpfCommon;
using RENMENO.EvbeZa.WpfCommon.Commands;

namespace BraveVex
{
    /// <summary>
    /// View model base of the program: a title, the business access of the application and the translator.
    /// </summary>
    public abstract class BaseViewModel<T> : AbstractViewModel<T> where T : class
    {
        private string title;

        public BaseViewModel(T model) : base(model)
        {
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                // The notification follows the assignment so bound views read the new title; there
                // is no equality check, so setting the same value notifies again.
                OnPropertyChanged(() => Title);
            }
        }

        protected IGuiBusinessFacade BusinessAccess
        {
            get { return App.BusinessAccess; }
        }

        protected ITranslationManager Translator
        {
            get { return TranslationManager.Instance; }
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
        }
    }

    /// <summary>
    /// For view models without a model object: the base always receives null as the model.
    /// </summary>
    public abstract class BaseViewModel : BaseViewModel<object>
    {
        public BaseViewModel() : base(null)
        {
            
        }
    }
}
