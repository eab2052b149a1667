/*
 * Converts suitable objects to text; CanTranslate tells whether TranslateObject applies.
 */
namespace RENMENO.EvbeZa.Internationalization
{
    public interface IObjectTranslator
    {
        string TranslateObject(object toTranslate, ITranslationManager translationManager);

        bool CanTranslate(object toTranslate);
    }
}
