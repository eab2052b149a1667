/*
 * Dialog model whose only setup is a title translated from a resource key.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts;

namespace BraveVex.Dialogs
{
    public class GeneratorMatrixHelpDialog : DialogModel
    {
        public GeneratorMatrixHelpDialog()
        {
            Title = Translator.TranslateString("hilfeStatus400");
        }
    }
}
