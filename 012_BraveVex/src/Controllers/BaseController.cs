/*
 * Provides a disposable base for controllers. The constructor takes the shared translation manager
 * instance and creates a command handler, and Dispose releases that handler. BusinessAccess
 * returns the application-wide facade held by App and throws InvalidOperationException while it is
 * unset. Window throws NotSupportedException unless a subclass overrides it.
 */
using System;
using System.Windows;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.WpfCommon.Commands;

namespace BraveVex.Controllers
{
    public class BaseController : IDisposable
    {
        #region Properties

        protected ITranslationManager TranslationManager { get; private set; }
        protected CommandHandler CommandHandler { get; private set; }

        public IGuiBusinessFacade BusinessAccess
        {
            get
            {
                if (App.BusinessAccess == null) throw new InvalidOperationException();
                return App.BusinessAccess;
            }
        }

        public virtual Window Window { get { throw new NotSupportedException(); } }

        #endregion

        #region Constructors

        public BaseController()
        {
            TranslationManager = RENMENO.EvbeZa.Internationalization.TranslationManager.Instance;
            CommandHandler = new CommandHandler();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Overrides must call this base so the command handler gets disposed.
        /// </summary>
        public virtual void Dispose()
        {
            CommandHandler.Dispose();
        }

        #endregion
    }
}
