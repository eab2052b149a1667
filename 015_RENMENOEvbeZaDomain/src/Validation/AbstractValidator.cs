/*
 * Base validator: Validate casts the object to T, lets the subclass's ValidationRule record errors
 * and warnings through the Add helpers, then returns the collected messages as read-only.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common.Reflection;

namespace RENMENO.EvbeZa.Domain.Validation
{
    public abstract class AbstractValidator<T> : IValidator
    {
        /// <summary>
        /// Null until Validate runs and replaced on every call, so the Add helpers and HasErrors
        /// work only while ValidationRule is running.
        /// </summary>
        private ValidationMessages messages;
        protected abstract void ValidationRule(T toValidate);

        protected bool HasErrors
        {
            get { return messages.Any(x => x.MessageType == ValidationMessageType.ERROR); }
        }

        public AbstractValidator()
        {
        }

        protected void AddError(string property, string message)
        {
            messages.Add(new ValidationMessage(property, message, ValidationMessageType.ERROR));
        }
        protected void AddWarning(string property, string message)
        {
            messages.Add(new ValidationMessage(property, message, ValidationMessageType.WARNING));
        }
        protected void AddError<TValue>(Expression<Func<T, TValue>> propertySelector, string message)
        {
            // Only the final member name is used, and a selector whose body is not a plain member
            // access leaves memberExpression null, so the next line throws NullReferenceException.
            var memberExpression = propertySelector.Body as MemberExpression;
            AddError(memberExpression.Member.Name, message);
        }
        protected void AddWarning<TValue>(Expression<Func<T, TValue>> propertySelector, string message)
        {
            var memberExpression = propertySelector.Body as MemberExpression;
            AddWarning(memberExpression.Member.Name, message);
        }

        public ValidationMessages Validate(object toValidate)
        {
            messages = new ValidationMessages();
            // A value of the wrong type makes the cast throw InvalidCastException.
            ValidationRule((T)toValidate);
            messages.MakeReadOnly();
            return messages;
        }
    }
}
