/*
 * Validates any object and returns the resulting validation messages.
 */
namespace RENMENO.EvbeZa.Domain.Validation {
    public interface IValidator {
        ValidationMessages Validate(object toValidate);
    }
}
