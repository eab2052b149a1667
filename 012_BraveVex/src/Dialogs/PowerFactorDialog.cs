/*
 * Dialog model holding one editable power factor under a translated title; the parameterless
 * constructor starts the value at 1.
 */
using System.Linq.Expressions;

namespace BraveVex.Dialogs
{
    public class PowerFactorDialog : DialogModel
    {
        private double powerFactor;
        public double PowerFactor
        {
            get { return powerFactor; }
            set
            {
                powerFactor = value;
                OnPropertyChanged(() => PowerFactor);
            }
        }
        public PowerFactorDialog(double powerFactor)
        {
            Title = Translator.TranslateString("dlgAuslegungenCosPhiText");
            PowerFactor = powerFactor;
        }

        /// <summary>
        /// Chains to the main constructor with a power factor of 1.
        /// </summary>
        public PowerFactorDialog()
            : this(1)
        {

        }
    }
}
