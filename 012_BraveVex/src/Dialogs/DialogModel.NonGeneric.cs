/*
 * Non-generic DialogModel<object> whose constructor passes null to the base.
 */
namespace BraveVex.Dialogs {
    public class DialogModel : DialogModel<object> {
        public DialogModel() : base(null) { }
    }
}
