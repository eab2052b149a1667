/*
 * Severity of a validation message; ERROR is zero, the default value.
 */
namespace RENMENO.EvbeZa.Domain.Validation {
    public enum ValidationMessageType {
        ERROR = 0,
        WARNING = 1
    }
}
