/*
 * Immutable validation result pairing a field name and message text with a message type; all three
 * are set only by the constructor.
 */
namespace RENMENO.EvbeZa.Domain.Validation
{
    public class ValidationMessage
    {
        public string FieldName { get; private set; }
        public string Message { get; private set; }
        public ValidationMessageType MessageType { get; private set; }

        public ValidationMessage(string fieldName, string message, ValidationMessageType messageType)
        {
            FieldName = fieldName;
            Message = message;
            MessageType = messageType;
        }
    }
}
