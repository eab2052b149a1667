namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// Here we have some static templates we can use for creating new messages. The
    /// templates represent small chunks of useful messages which content is constant but wich
    /// attach additional attributes to the (new) message in question.
    /// 
    /// An attribute can be a UI hint for the presenter or just some information that can be printed.
    /// For example, Bold = true styles the (sub)message in boldtext formatting.
    /// </summary>
    public static class StructuredMessageAttributes
    {
        /// <summary>
        /// JustForPrinting is used within WAVES/File Gen. There is an implicit feedback construct used by the ViewModels
        /// in the customization: It uses Markers within the Text of a StructuredMessage, and then interprets them for the
        /// FlowDocument and represents them accordingly. Just the approach is used here for enumerating the unknown components
        /// of a Bill of Material. We want to have some footnotes after the actual record, so we insert some info in there
        /// to mark as footnote, that will be styled differently in the UI.(e.g. by using italic, or whatever)
        /// </summary>
        public static readonly IMessageAttribute JustForPrinting = new JustForPrinting();

        /// <summary>
        /// Make the (sub)message in question bold
        /// </summary>
        public static readonly IMessageAttribute BoldTextStyle = new BoldTextStyle();
    }
}
