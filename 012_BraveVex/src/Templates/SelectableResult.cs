/*
 * Pairs a ResultIdentifier with a three-state selection flag for binding, raising a change
 * notification through OnPropertyChanged whenever either property is set.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Templates
{
    public class SelectableResult : AbstractChangeNotifying
    {
        private bool? isSelected;
        private ResultIdentifier ident;

        public bool? IsSelected
        {
            get { return isSelected; }
            // Every set raises the notification, even when the new value equals the old one.
            set { isSelected = value; OnPropertyChanged(() => IsSelected); }
        }

        public ResultIdentifier ResultIdentifier
        {
            get { return ident; }
            set { ident = value; OnPropertyChanged(() => ResultIdentifier); }
        }

        public SelectableResult(ResultIdentifier ident)
        {
            // Backing fields are written directly, so construction raises no notifications and
            // every entry starts unticked.
            isSelected = false;
            this.ident = ident;
        }
    }
}
