/*
 * Holds a power grid's name, voltage, description and image as plain properties for display in a
 * dialog with a translated title.
 */
using System.ComponentModel;

namespace BraveVex.Dialogs
{
    public class PowerGridInfoDialog : DialogModel
    {
        public string Name { get; set; }
        public string Voltage { get; set; }
        public string Description { get; set; }
        public byte[] Image { get; set; }

        public PowerGridInfoDialog()
        {
            Title = Translator.TranslateString("grbProjektNetzInfoText");
        }
    }
}
