/*
 * Sets each public property of T to the first message whose FieldName matches the property name,
 * or to null, so every property must be writable and able to hold a message.
 */
using System.Linq;

namespace RENMENO.EvbeZa.Domain.Validation
{
    public static class ValidationConverter
    {
        public static void Convert<T>(ValidationMessages validationMessages, T errorModel)
        {
            var properties = typeof(T).GetProperties();
            foreach (var propertyInfo in properties)
                propertyInfo.SetValue(
                    errorModel, validationMessages.Where(vm => vm.FieldName == propertyInfo.Name).FirstOrDefault(), null);
        }
    }
}
