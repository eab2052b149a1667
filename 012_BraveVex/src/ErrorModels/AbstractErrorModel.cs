/*
 * Reports errors by reflection: the model has errors as soon as any public property of its runtime
 * type holds a non-null value, and boxed value-type properties always count.
 */
using RENMENO.EvbeZa.Common;

namespace BraveVex.ErrorModels
{
    /// <summary>
    /// Stellt an Fehler geknüpfte Informationen dar.
    /// </summary>
    public class AbstractErrorModel : AbstractChangeNotifying
    {
        public bool HasErrors()
        {
            var properties = GetType().GetProperties();
            foreach (var property in properties)
            {
                if (property.GetValue(this, null) != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
