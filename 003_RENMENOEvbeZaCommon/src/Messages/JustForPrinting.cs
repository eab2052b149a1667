namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// JustForPrinting is used within WAVES/File Gen. There is an implicit feedback construct used by the ViewModels
    /// in the customization: It uses Markers within the Text of a StructuredMessage, and then interprets them for the
    /// FlowDocument and represents them accordingly. Just the approach is used here for enumerating the unknown components
    /// of a Bill of Material. We want to have some footnotes after the actual record, so we insert some info in there
    /// to mark as footnote, that will be styled differently in the UI.(e.g. by using italic, or whatever)
    /// </summary>
    public class JustForPrinting : IMessageAttribute
    {
        /// <summary>
        /// Name of the Attribute (a string based id)
        /// </summary>
        public string Name
        {
            // Attributes are matched by this string, so any other attribute using the same name
            // would count as this one.
            get { return "JustForPrinting"; }
        }
    }
}
