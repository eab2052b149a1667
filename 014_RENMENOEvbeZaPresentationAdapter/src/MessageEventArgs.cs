/*
 * Plain event data for a message prompt: Text, Details, abort and deactivation flags, and a
 * settable Result with IsResultPermanent.
 */
namespace RENMENO.EvbeZa.PresentationAdapter
{
    using System;

    using RENMENO.EvbeZa.Contracts.Types;

    public class MessageEventArgs : EventArgs
    {
        public string Text { get; set; }

        public string Details { get; set; }

        public bool CanAbort { get; set; }

        public bool IsDeactivatable { get; set; }

        public bool IsResultPermanent { get; set; }

        public MessageResult Result { get; set; }
    }
}
