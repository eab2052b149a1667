/*
 * Button sets, image kinds and result values; their defaults are YesNo, Error and None.
 */
namespace BraveVex.UserControls.MessageBox
{
    public enum WPFMessageBoxButtons { YesNo, YesNoCancel, OKCancel, OKClose, OK, Close }

    public enum WPFMessageBoxImage { Error, Information, Question, Warning, Default }

    public enum WPFMessageBoxResultType { None, Yes, No, Ok, Cancel, Close }
}
