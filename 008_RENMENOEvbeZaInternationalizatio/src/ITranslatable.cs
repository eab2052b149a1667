/*
 * Contract for objects that refresh their own text through Translate.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    public interface ITranslatable
    {
        void Translate();
    }
}
