using System;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	/// <summary>
	/// Can show you messages in all variances, using a user interface of any kind.
	/// </summary>
	/// <remarks>Originally intended to be used with GUI applications, this interface fits GUI clients and console applications as well as batch applications.</remarks>
	public interface IMessageDispatcher
	{
		/// <summary>
		/// Each event is raised by its matching Trigger method, so a console or a batch host can
		/// answer without showing any window.
		/// </summary>
		event EventHandler<MessageEventArgs> UserDecisionRequested;
		event EventHandler<MessageEventArgs> UserConfirmationRequested;
		event EventHandler<MessageEventArgs> InformationMessageRequested;
		event EventHandler<MessageEventArgs> ErrorMessageRequested;

		/// <summary>
		/// The handler runs when the user agrees; canAbort offers a third choice to cancel, and
		/// isDeactivatable lets the user turn the message off.
		/// </summary>
		void TriggerUserDecision(TranslationKey textKey, Action handler, bool canAbort = false, bool isDeactivatable = false);
		void TriggerUserDecision(TranslationKey textKey, string details, Action handler, bool canAbort = false, bool isDeactivatable = false);
		void TriggerUserConfirmation(TranslationKey textKey, Action handler, bool isDeactivatable = false);
		void TriggerUserConfirmation(TranslationKey textKey, string details, Action handler, bool isDeactivatable = false);
		/// <summary>
		/// Information messages can be turned off by default, while errors and decisions cannot.
		/// </summary>
		void TriggerInformationMessage(TranslationKey textKey, bool isDeactivatable = true);
		void TriggerInformationMessage(TranslationKey textKey, string details, bool isDeactivatable = true);
		void TriggerErrorMessage(TranslationKey textKey, bool isDeactivatable = false);
		void TriggerErrorMessage(TranslationKey textKey, string details, bool isDeactivatable = false);
	}
}
