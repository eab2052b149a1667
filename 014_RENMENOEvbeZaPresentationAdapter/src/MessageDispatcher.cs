using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Internationalization;
using System;
using System.Linq;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    /// <summary>
    /// Dispatches user messages, checks the user settings for already decided messages and answers them with the cached results.
    /// </summary>
    public class MessageDispatcher : IMessageDispatcher
    {
        #region Private members

        private IBusinessFacade _businessFacade;
        #endregion

        #region Public events

        /// <summary>
        /// Raises when e.g. a file already exists and the user has to choose between overwriting it or aborting. <see cref="IMessageDispatcher.TriggerUserDecision"/> can be triggered.
        /// </summary>
        public event EventHandler<MessageEventArgs> UserDecisionRequested;

        /// <summary>
        /// Raises when requesting the user to confirm. <see cref="IMessageDispatcher.TriggerUserConfirmation"/> can be triggered.
        /// </summary>
        public event EventHandler<MessageEventArgs> UserConfirmationRequested;

        /// <summary>
        /// Raises when requesting to show an information message. <see cref="IMessageDispatcher.TriggerInformationMessage"/> can be triggered.
        /// </summary>
        public event EventHandler<MessageEventArgs> InformationMessageRequested;

        /// <summary>
        /// Raises when requesting to show an error nessage. <see cref="IMessageDispatcher.TriggerErrorMessage"/> can be triggered.
        /// </summary>
        public event EventHandler<MessageEventArgs> ErrorMessageRequested;

        #endregion

        #region properties
        /// <summary>
        /// Gets the <see cref="TranslationManager"/>.
        /// </summary>
        private ITranslationManager TranslationManager { get; set; } = RENMENO.EvbeZa.Internationalization.TranslationManager.Instance;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageDispatcher"/> class.
        /// </summary>
        /// <param name="businessFacade">The business facade.</param>
        public MessageDispatcher(IBusinessFacade businessFacade)
        {
            _businessFacade = businessFacade;
        }

        #region IMessageDispatcher implementation

        /// <summary>
        /// Triggers the user decision.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="handler">The handler.</param>
        /// <param name="canAbort">if set to <c>true</c> a abort decision is possible.</param>
        public void TriggerUserDecision(TranslationKey textKey, Action handler, bool canAbort, bool isDeactivatable)
        {
            TriggerUserDecision(textKey, string.Empty, handler, canAbort, isDeactivatable);
        }

        /// <summary>
        /// Triggers the user decision.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="details">The details.</param>
        /// <param name="handler">The handler.</param>
        /// <param name="canAbort">if set to <c>true</c> a abort decision is possible.</param>
        public void TriggerUserDecision(TranslationKey textKey, string details, Action handler, bool canAbort, bool isDeactivatable)
        {
            MessageResult cachedResult;
            // A stored answer for this key skips the event entirely; the handler runs or not
            // exactly as if the user had picked that answer again.
            if (TryGetResult(textKey.Key, out cachedResult))
            {
                ExecuteAction(handler, cachedResult);
                return;
            }

            var eventArgs = new MessageEventArgs
            {
                Text = TranslationManager.TranslateFormatted(textKey.Key, textKey.Parameters),
                Details = details,
                CanAbort = canAbort,
                IsDeactivatable = isDeactivatable
            };
            // Handlers answer by setting Result and IsResultPermanent on the same args object, so
            // both are read only after the event returns. With no subscriber, Result keeps its
            // default and nothing is saved.
            OnUserDecisionRequested(eventArgs);

            // A kept answer is stored under the untranslated key, so it applies to every message
            // with that key whatever its parameters or details.
            if (eventArgs.IsResultPermanent)
            {
                SaveResult(textKey.Key, eventArgs.Result);
            }

            // Runs after saving, so an exception in the handler does not lose the stored answer.
            ExecuteAction(handler, eventArgs.Result);
        }

        /// <summary>
        /// Triggers the user confirmation.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="handler">The handler.</param>
        public void TriggerUserConfirmation(TranslationKey textKey, Action handler, bool isDeactivatable)
        {
            TriggerUserConfirmation(textKey, string.Empty, handler, isDeactivatable);
        }

        /// <summary>
        /// Triggers the user confirmation.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="details">The details.</param>
        /// <param name="handler">The handler.</param>
        public void TriggerUserConfirmation(TranslationKey textKey, string details, Action handler, bool isDeactivatable)
        {
            MessageResult cachedResult;
            // Same reuse rule as for decisions: a kept answer suppresses the confirmation and
            // replays its result.
            if (TryGetResult(textKey.Key, out cachedResult))
            {
                ExecuteAction(handler, cachedResult);
                return;
            }

            var eventArgs = new MessageEventArgs
            {
                Text = TranslationManager.TranslateFormatted(textKey.Key, textKey.Parameters),
                Details = details,
                IsDeactivatable = isDeactivatable
            };
            OnUserConfirmationRequested(eventArgs);

            if (eventArgs.IsResultPermanent)
            {
                SaveResult(textKey.Key, eventArgs.Result);
            }

            ExecuteAction(handler, eventArgs.Result);
        }

        /// <summary>
        /// Triggers the information message.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        public void TriggerInformationMessage(TranslationKey textKey, bool isDeactivatable)
        {
            TriggerInformationMessage(textKey, string.Empty, isDeactivatable);
        }

        /// <summary>
        /// Triggers the information message.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="details">The details.</param>
        public void TriggerInformationMessage(TranslationKey textKey, string details, bool isDeactivatable)
        {
            // Information and error messages have no handler, so any stored entry for the key,
            // whatever its result, just mutes the message.
            if (HasMessageKey(textKey.Key))
            {
                return;
            }

            var eventArgs = new MessageEventArgs
            {
                Text = TranslationManager.TranslateFormatted(textKey.Key, textKey.Parameters),
                Details = details,
                IsDeactivatable = isDeactivatable
            };

            OnInformationMessageRequested(eventArgs);

            if (eventArgs.IsResultPermanent)
            {
                SaveResult(textKey.Key, eventArgs.Result);
            }
        }

        /// <summary>
        /// Triggers the error message.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        public void TriggerErrorMessage(TranslationKey textKey, bool isDeactivatable)
        {
            TriggerErrorMessage(textKey, string.Empty, isDeactivatable);
        }

        /// <summary>
        /// Triggers the error message.
        /// </summary>
        /// <param name="textKey">The text key.</param>
        /// <param name="details">The details.</param>
        public void TriggerErrorMessage(TranslationKey textKey, string details, bool isDeactivatable)
        {
            // Any stored entry for this key suppresses the error message, including one saved from
            // a decision or confirmation that shares the key.
            if (HasMessageKey(textKey.Key))
            {
                return;
            }

            var eventArgs = new MessageEventArgs
            {
                Text = TranslationManager.TranslateFormatted(textKey.Key, textKey.Parameters),
                Details = details,
                IsDeactivatable = isDeactivatable
            };
            OnErrorMessageRequested(eventArgs);

            if (eventArgs.IsResultPermanent)
            {
                SaveResult(textKey.Key, eventArgs.Result);
            }
        }

        #endregion

        #region private methods

        private void ExecuteAction(Action action, MessageResult result)
        {
            // Both Ok (confirmation) and Yes (decision) run the handler; any other result, including None, skips it. The
            // handler itself cannot tell which of the two was chosen.
            if (result == MessageResult.Yes || result == MessageResult.Ok)
            {
                action();
            }
        }

        private bool HasMessageKey(string textKey)
        {
            // The first entry with a matching key wins; a later entry with the same key is never
            // read.
            var cachedResultEntry = _businessFacade.UserSetting.MessageResults.FirstOrDefault(x => x.Key == textKey);
            return cachedResultEntry != null;
        }

        private bool TryGetResult(string textKey, out MessageResult result)
        {
            // Returns false with None when no entry matches, so callers can tell "never answered"
            // from a stored answer.
            var cachedResultEntry = _businessFacade.UserSetting.MessageResults.FirstOrDefault(x => x.Key == textKey);
            if (cachedResultEntry != null)
            {
                result = cachedResultEntry.Result;
                return true;
            }

            result = MessageResult.None;
            return false;
        }

        private void SaveResult(string textKey, MessageResult result)
        {
            // None means no real answer was given, so it is never stored; otherwise a closed
            // dialog would mute the message for good.
            if (result == MessageResult.None)
            {
                return;
            }

            // Adds without checking for an existing entry. Callers reach here only when no entry
            // was found for the key, so each key is stored at most once.
            _businessFacade.UserSetting.MessageResults.Add(new MessageResultEntry(textKey, result));
            // Writes all user settings at once, so the kept answer survives a restart.
            _businessFacade.GetRepository<IUserSettingsRepository>().SaveUserSettings(_businessFacade.UserSetting);
        }

        private void OnUserDecisionRequested(MessageEventArgs e)
        {
            if (UserDecisionRequested != null)
            {
                UserDecisionRequested(this, e);
            }
        }

        private void OnUserConfirmationRequested(MessageEventArgs e)
        {
            if (UserConfirmationRequested != null)
            {
                UserConfirmationRequested(this, e);
            }
        }

        private void OnInformationMessageRequested(MessageEventArgs e)
        {
            if (InformationMessageRequested != null)
            {
                InformationMessageRequested(this, e);
            }
        }

        private void OnErrorMessageRequested(MessageEventArgs e)
        {
            if (ErrorMessageRequested != null)
            {
                ErrorMessageRequested(this, e);
            }
        }
        #endregion
    }

}
