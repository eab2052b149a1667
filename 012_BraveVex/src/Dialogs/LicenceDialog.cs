/*
 * A dialog model whose title is the translated text for the key dlgNutzungInfoText, set at
 * construction.
 */
using System.Windows;

using RENMENO.EvbeZa.WpfCommon;

namespace BraveVex.Dialogs
{
    public class LicenceDialog : DialogModel
    {
        public LicenceDialog()
            : base()
        {
            Title = Translator.TranslateString("dlgNutzungInfoText");
        }
    }
}
