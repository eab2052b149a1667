/*
 * Describes one property change as a property name, an Action and a payload, which is either a
 * single value or an array of values. The constructor is private and every setter is private, so
 * instances come only from the five static factories. Each factory picks the Action and fills only
 * the matching payload. The Value and Values getters check Action and throw
 * InvalidOperationException when the wrong one is read, so consumers must switch on Action before
 * they read a payload.
 */
namespace RENMENO.EvbeZa.Contracts.ExtendedChangeNotifying
{
    public class ExtendedPropertyChangedParameters
    {
        /// <summary>
        /// Backing fields for the two payloads; each factory sets exactly one of them, and the
        /// other stays null.
        /// </summary>
        private object newValue;
        private object[] newValues;

        public string Property { get; private set; }

        public object Value
        {
            get
            {
                // Example: CreateManyValuesAdded("Modules", new object[] { a, b }) sets
                // AddedManyToCollection, so reading Value throws here while Values returns { a, b
                // }.
                if (Action == PropertyChangedAction.AddedManyToCollection || Action == PropertyChangedAction.RemovedManyFromCollection)
                {
                    throw new System.InvalidOperationException("AddedManyToCollection or RemovedManyFromCollection. Use 'Values'!");
                }

                return this.newValue;
            }
            private set
            {
                this.newValue = value;
            }
        }

        public object[] Values
        {
            get
            {
                // The single-value actions land here. CreateValueChanged("Name", null) makes
                // Values throw, while Value returns null, since no factory rejects null.
                if (Action != PropertyChangedAction.AddedManyToCollection && Action != PropertyChangedAction.RemovedManyFromCollection)
                {
                    throw new System.InvalidOperationException("ValueChanged or AddedToCollection or RemovedFromCollection. Use 'Value'!");
                }

                return this.newValues;
            }
            private set
            {
                this.newValues = value;
            }
        }

        public PropertyChangedAction Action { get; private set; }

        /// <summary>
        /// Private, so the only way in is through a factory, which sets Action and its matching
        /// payload together.
        /// </summary>
        private ExtendedPropertyChangedParameters()
        {
        }

        public static ExtendedPropertyChangedParameters CreateValueChanged(string property, object value)
        {
            var parameter = new ExtendedPropertyChangedParameters();
            parameter.Action = PropertyChangedAction.ValueChanged;
            parameter.Property = property;
            parameter.Value = value;

            return parameter;
        }

        public static ExtendedPropertyChangedParameters CreateValueAdded(string property, object addedValue)
        {
            var parameter = new ExtendedPropertyChangedParameters();
            parameter.Action = PropertyChangedAction.AddedToCollection;
            parameter.Property = property;
            parameter.Value = addedValue;

            return parameter;
        }

        public static ExtendedPropertyChangedParameters CreateValueRemoved(string property, object removedValue)
        {
            var parameter = new ExtendedPropertyChangedParameters();
            parameter.Action = PropertyChangedAction.RemovedFromCollection;
            parameter.Property = property;
            parameter.Value = removedValue;

            return parameter;
        }

        /// <summary>
        /// The array reference is stored as passed, not copied, so later edits to the caller's
        /// array show through Values; a null array is accepted.
        /// </summary>
        public static ExtendedPropertyChangedParameters CreateManyValuesAdded(string property, object[] addedValues)
        {
            var parameter = new ExtendedPropertyChangedParameters();
            parameter.Action = PropertyChangedAction.AddedManyToCollection;
            parameter.Property = property;
            parameter.Values = addedValues;

            return parameter;
        }

        public static ExtendedPropertyChangedParameters CreateManyValuesRemoved(string property, object[] removedValues)
        {
            var parameter = new ExtendedPropertyChangedParameters();
            parameter.Action = PropertyChangedAction.RemovedManyFromCollection;
            parameter.Property = property;
            parameter.Values = removedValues;

            return parameter;
        }
    }
}
