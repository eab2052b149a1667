/*
 * Pairs a result identifier with its value container; both are set once by the internal
 * constructor, so only this assembly creates instances.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
    public class ResultValue
    {
        public ResultIdentifier Identifier { get; private set; }
        public IValueContainer Value { get; private set; }

        internal ResultValue(ResultIdentifier identifier, IValueContainer value)
        {
            Identifier = identifier;
            Value = value;
        }
    }
}
