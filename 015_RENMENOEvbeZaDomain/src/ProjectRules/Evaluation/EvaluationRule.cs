/*
 * Base for rules that attach an evaluation message to items of type T. Rules are set up fluently:
 * ShowWhen compiles a condition into Check and passes the members it reads on other types to
 * VerifyOnChangedProperty and SetConditionsInternal, and Insert sets delegates for the message
 * values. Derived rules call AddMessage and RemoveMessage. Each item gets its own message copy,
 * held in a weak table. An item's message list is never edited in place: a new list is built and
 * handed to ChangeEmitter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Common;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
    public abstract class EvaluationRule<T> : AbstractRule
    {
        protected Func<T, object>[] ValueDelegates { get; private set; }

        public EvaluationMessage Message { get; private set; }
        /// <summary>
        /// Each item gets its own copy of Message, so it shows the values worked out for it.
        /// </summary>
        private readonly ConditionalWeakTable<ISupportsEvaluationMessages, EvaluationMessage> itemMessages = new ConditionalWeakTable<ISupportsEvaluationMessages, EvaluationMessage>();
        public Predicate<T> Check { get; private set; }

        /// <summary>
        /// These setters change only the shared Message; item copies are taken from it on first
        /// AddMessage, so later changes don't reach copies that already exist.
        /// </summary>
        public DisplayType DisplayType { set { Message.Display = value; } }
        public MessageContext Context { set { Message.Context = value; } }

        public EvaluationRule(MessageType messageType, DisplayType displayType, MessageContext context, string messageKey)
            : this(new EvaluationMessage(messageType, displayType, context, messageKey)) { }

        public EvaluationRule(MessageType messageType, DisplayType displayType, string messageKey)
            : this(messageType, displayType, MessageContext.Public, messageKey) { }

        public EvaluationRule(MessageType messageType, string messageKey)
            : this(messageType, DisplayType.MessageBox, messageKey) { }

        /// <summary>
        /// ValueDelegates starts as an empty array, so derived rules never see null before Insert
        /// is called.
        /// </summary>
        public EvaluationRule(EvaluationMessage message)
        {
            this.ApplyOnInitialization = true;
            this.Message = message;
            this.ValueDelegates = new Func<T, object>[0];
        }

        public EvaluationRule<T> ShowWhen(Expression<Predicate<T>> condition)
        {
            this.SetCondition(condition);
            return this;
        }

        /// <summary>
        /// Replaces any delegates set earlier instead of appending to them.
        /// </summary>
        public EvaluationRule<T> Insert(params Func<T, object>[] delegates)
        {
            this.ValueDelegates = delegates;
            return this;
        }

        private void SetCondition(Expression<Predicate<T>> condition)
        {
            // Only members declared exactly on T are skipped; members declared on a base class of
            // T, or on any other type, are passed on.
            IEnumerable<MemberInfo> involvedMembers = condition.ResolveInvolvedMembers()
                .Where(x => x.DeclaringType != condition.Parameters[0].Type);

            foreach (MemberInfo m in involvedMembers)
            {
                VerifyOnChangedProperty(m.DeclaringType, m.Name);
                SetConditionsInternal(m);
            }

            // Check stays null until ShowWhen has been called.
            Check = condition.Compile();
        }

        protected virtual void SetConditionsInternal(System.Reflection.MemberInfo member) { }

        protected void AddMessage(ISupportsEvaluationMessages item, object[] values)
        {
            // The copy is made on the first call for an item; the weak table drops it once the
            // item itself is collected.
            var message = itemMessages.GetValue(item, x => new EvaluationMessage(Message.Type, Message.Display, Message.Context, Message.Key));
            // If this item's copy is already in its list, nothing changes, not even Values.
            if (!item.EvaluationMessages.Contains(message))
            {
                message.Values = values;

                // A new list with the old messages plus this one is emitted as the item's new
                // EvaluationMessages.
                NotifyingArrayList<EvaluationMessage> messages = new NotifyingArrayList<EvaluationMessage>(
                    item.EvaluationMessages) { message };

                ChangeEmitter.Add(item, x => x.EvaluationMessages, messages);
            }
        }

        protected void RemoveMessage(ISupportsEvaluationMessages item)
        {
            EvaluationMessage message;
            // Does nothing if this rule never added a message for the item or the message is
            // already gone.
            if (itemMessages.TryGetValue(item, out message) && item.EvaluationMessages.Contains(message))
            {
                NotifyingArrayList<EvaluationMessage> messages = new NotifyingArrayList<EvaluationMessage>(
                    item.EvaluationMessages);

                messages.Remove(message);

                ChangeEmitter.Add(item, x => x.EvaluationMessages, messages);
            }
        }
    }
}
