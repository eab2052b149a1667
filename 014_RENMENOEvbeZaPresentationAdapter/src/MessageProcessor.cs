/*
 * Decides which evaluation messages of a project are shown as message boxes, and remembers which
 * ones have already fired. For each evaluation event carrying a Project, it collects messages
 * marked MessageBox or MessageBoxPerSession per owner: the project, plus the generators and
 * subinstallations of non-virtual subprojects. It then prunes stale fired keys, records and
 * deduplicates the new ones, and sends them to the dispatcher only for
 * EvaluationMessagesInitialized. The fired records persist across calls, so a key is shown again
 * only after its owner or key has dropped out of an evaluation. Per-session keys are kept for the
 * life of the instance.
 */
namespace RENMENO.EvbeZa.PresentationAdapter
{
    using System.Collections.Generic;
    using System.Linq;

    using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;

    public class MessageProcessor : IMessageProcessor
    {
        // Collection of fired messages used o avoid message triggering
        private Dictionary<ISupportsEvaluationMessages, List<string>> firedMessages;

        // Collection of identifiers of fired messages which should be evaluated only once per session
        private List<string> firedPerSessionMessages;

        /// <summary>
        /// Receives the translated messages picked by ShowMessage.
        /// </summary>
        private IMessageDispatcher messageDispatcher;

        public MessageProcessor(IMessageDispatcher messageDispatcher, IGlobalEventDispatcher globalEventDispatcher)
        {
            this.firedMessages = new Dictionary<ISupportsEvaluationMessages, List<string>>();
            this.firedPerSessionMessages = new List<string>();
            this.messageDispatcher = messageDispatcher;

            // Both events refresh the tracking, but only EvaluationMessagesInitialized (new project, grid or country change) shows messages.
            globalEventDispatcher.RegisterHandler(GlobalDomainEvents.EvaluationMessagesChanged, this.RegisterEvaluationMessages);
            globalEventDispatcher.RegisterHandler(GlobalDomainEvents.EvaluationMessagesInitialized, this.RegisterEvaluationMessages);
        }

        public void RegisterEvaluationMessages(GlobalDomainEvents eventType, object args)
        {
            // A null args also fails this check and throws.
            if (!(args is Project))
            {
                throw new System.ArgumentException("args");
            }

            Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>> messageList = this.CollectEvaluationMessages(args as Project);

            // Pruning must run before FindUnfiredMessages, so that a key which left an evaluation
            // and later returns is treated as new and shown again.
            this.CheckFiredMessages(messageList);

            // On EvaluationMessagesChanged these keys are still recorded as fired without being
            // shown, so a later initialization event skips them while they remain present.
            List<EvaluationMessage> unfiredMessages = this.FilterMessages(this.FindUnfiredMessages(messageList));

            if (eventType == GlobalDomainEvents.EvaluationMessagesInitialized)
            {
                foreach (EvaluationMessage message in unfiredMessages)
                {
                    this.ShowMessage(message);
                }
            }
        }

        /// <summary>
        /// Returns an entry only for owners with at least one matching message, and each list keeps
        /// only messages whose Display contains MessageBox or MessageBoxPerSession.
        /// </summary>
        private Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>> CollectEvaluationMessages(Project project)
        {
            Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>> result = new Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>>();

            List<EvaluationMessage> evaluationMessages = new List<EvaluationMessage>();

            evaluationMessages = project.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.MessageBox) || x.Display.Contains(DisplayType.MessageBoxPerSession)).ToList();
            if (evaluationMessages.Count > 0)
            {
                result.Add(project, evaluationMessages);
            }

            // This is a deferred query, enumerated once for generators and once for
            // subinstallations.
            var subprojects = project.Subprojects.Where(x => !x.IsVirtual);

            foreach (var generator in subprojects.SelectMany(x => x.Generators))
            {
                evaluationMessages = generator.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.MessageBox) || x.Display.Contains(DisplayType.MessageBoxPerSession)).ToList();
                if (evaluationMessages.Count > 0)
                {
                    result.Add(generator, evaluationMessages);
                }
            }

            foreach (var subinstallation in subprojects.SelectMany(x => x.Subinstallations))
            {
                evaluationMessages = subinstallation.EvaluationMessages.Where(x => x.Display.Contains(DisplayType.MessageBox) || x.Display.Contains(DisplayType.MessageBoxPerSession)).ToList();
                if (evaluationMessages.Count > 0)
                {
                    result.Add(subinstallation, evaluationMessages);
                }
            }

            return result;
        }

        private void CheckFiredMessages(Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>> evaluationMessages)
        {
            // Built from every message of the collected owners, not only the message box ones, and
            // without regard to owner. A fired key therefore survives while any collected owner
            // still carries a message with that key.
            List<string> allMessages = evaluationMessages.Keys.SelectMany(x => x.EvaluationMessages).Select(x => x.Key).ToList();

            // Walks backwards by index because removing from the dictionary inside a foreach over
            // its keys would throw. An owner missing from this evaluation loses its whole record.
            for (var i = firedMessages.Keys.Count - 1; i >= 0; i--)
            {
                if (!evaluationMessages.ContainsKey(firedMessages.Keys.ElementAt(i)))
                {
                    firedMessages.Remove(firedMessages.Keys.ElementAt(i));
                }
            }

            // Only the lists change here, not the dictionary, so enumerating its keys is allowed.
            foreach (var key in this.firedMessages.Keys)
            {
                for (var i = this.firedMessages[key].Count - 1; i >= 0; i--)
                {
                    if (!allMessages.Contains(this.firedMessages[key][i]))
                    {
                        this.firedMessages[key].RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Records each new key against its owner before returning it, so later calls treat it as
        /// fired. A key is skipped if it was already shown as per-session or already fired for that
        /// owner. The same key on two owners is returned twice.
        /// </summary>
        private List<EvaluationMessage> FindUnfiredMessages(Dictionary<ISupportsEvaluationMessages, List<EvaluationMessage>> messages)
        {
            List<EvaluationMessage> unfiredMessages = new List<EvaluationMessage>();

            foreach (ISupportsEvaluationMessages messageObject in messages.Keys)
            {
                if (!firedMessages.ContainsKey(messageObject))
                {
                    firedMessages.Add(messageObject, new List<string>());
                }

                foreach (EvaluationMessage message in messages[messageObject])
                {
                    if (!this.firedPerSessionMessages.Contains(message.Key) && !this.firedMessages[messageObject].Contains(message.Key))
                    {
                        this.firedMessages[messageObject].Add(message.Key);
                        unfiredMessages.Add(message);
                    }
                }
            }

            return unfiredMessages;
        }

        /// <summary>
        /// Keeps the first message per key in input order. Example: G1:K, S1:K, G1:M yields K from
        /// G1, then M.
        /// </summary>
        private List<EvaluationMessage> FilterMessages(List<EvaluationMessage> messages)
        {
            List<string> preservedMessages = new List<string>();

            List<EvaluationMessage> result = new List<EvaluationMessage>();

            foreach (EvaluationMessage message in messages)
            {
                if (!preservedMessages.Contains(message.Key))
                {
                    result.Add(message);
                    preservedMessages.Add(message.Key);
                }
            }

            return result;
        }

        private void ShowMessage(EvaluationMessage message)
        {
            // The message key and its Values form the translation key handed to the dispatcher.
            RENMENO.EvbeZa.Internationalization.TranslationKey messageKey = new RENMENO.EvbeZa.Internationalization.TranslationKey(message.Key, message.Values);

            // A MessageType not listed here shows nothing, yet a per-session key is still recorded
            // below.
            switch (message.Type)
            {
                case MessageType.Info:
                    // Warning and Info are both shown as information messages; Error
                    // goes through the error channel with a false flag, so an error cannot be
                    // muted.
                    this.messageDispatcher.TriggerInformationMessage(messageKey, true);
                    break;
                case MessageType.Error:
                    this.messageDispatcher.TriggerErrorMessage(messageKey, false);
                    break;
                case MessageType.Warning:
                    this.messageDispatcher.TriggerInformationMessage(messageKey, true);
                    break;
            }

            // Per-session keys are recorded only when actually shown, so evaluations on
            // EvaluationMessagesChanged do not suppress them.
            if (message.Display.Contains(DisplayType.MessageBoxPerSession))
            {
                this.firedPerSessionMessages.Add(message.Key);
            }
        }
    }
}
