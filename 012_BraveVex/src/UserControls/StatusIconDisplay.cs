/*
 * Shows an icon, a message and a help summary for a project item's state. StateItem is the input;
 * StateIcon, Message and HelpSummary are outputs the control sets itself. The images for each
 * state are supplied through the image properties. Replacing StateItem recomputes the messages and
 * the icon, and changing any image property recomputes only the icon, so images and item can be
 * set in either order. The control reacts only when StateItem itself is replaced; the code
 * subscribes to no change events on the item.
 */
namespace BraveVex.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using BraveVex;
    using RENMENO.EvbeZa.Common.Messages;
    using RENMENO.EvbeZa.Domain.ProjectState;
    using RENMENO.EvbeZa.Internationalization;

    /// <summary>
    /// An Icon representing a state of a consumer
    /// </summary>
    public class StatusIconDisplay : Control
    {
        /// <summary>
        /// No metadata, so it starts as null; AdjustImage writes it.
        /// </summary>
        public static readonly DependencyProperty StateIconProperty = DependencyProperty.Register(
            "StateIcon",
            typeof(BitmapImage),
            typeof(StatusIconDisplay));

        /// <summary>
        /// Its change callback drives all three outputs.
        /// </summary>
        public static readonly DependencyProperty StateItemProperty = DependencyProperty.Register(
            "StateItem",
            typeof(IProjectItemStateContainer),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnStateItemPropertyChanged));

        public static readonly DependencyProperty OkImageProperty = DependencyProperty.Register(
            "OkImage",
            typeof(BitmapImage),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnOkImagePropertyChanged));

        public static readonly DependencyProperty CondOkImageProperty = DependencyProperty.Register(
            "CondOkImage",
            typeof(BitmapImage),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnCondOkImagePropertyChanged));

        public static readonly DependencyProperty ProgressImageProperty = DependencyProperty.Register(
            "ProgressImage",
            typeof(BitmapImage),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnProgressImagePropertyChanged));

        public static readonly DependencyProperty WarningImageProperty = DependencyProperty.Register(
            "WarningImage",
            typeof(BitmapImage),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnWarningImagePropertyChanged));

        public static readonly DependencyProperty ErrorImageProperty = DependencyProperty.Register(
            "ErrorImage",
            typeof(BitmapImage),
            typeof(StatusIconDisplay),
            new UIPropertyMetadata(null, OnErrorImagePropertyChanged));

        /// <summary>
        /// Written by AdjustMessages from the item's translated message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof(string),
            typeof(StatusIconDisplay));

        /// <summary>
        /// Written by AdjustMessages; it is left empty unless the item holds more than one message.
        /// </summary>
        public static readonly DependencyProperty HelpSummaryProperty = DependencyProperty.Register(
            "HelpSummary",
            typeof(string),
            typeof(StatusIconDisplay));

        /// <summary>
        /// Taken from TranslationManager.Instance when the control is created; HelpSummary is
        /// translated through TranslationManager.Instance directly.
        /// </summary>
        private ITranslationManager translator = TranslationManager.Instance;

        public BitmapImage StateIcon
        {
            get { return (BitmapImage)GetValue(StateIconProperty); }
            set { SetValue(StateIconProperty, value); }
        }

        public IProjectItemStateContainer StateItem
        {
            get { return (IProjectItemStateContainer)GetValue(StateItemProperty); }
            set { SetValue(StateItemProperty, value); }
        }

        private static void OnStateItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustToChanges();
        }

        public BitmapImage OkImage
        {
            get { return (BitmapImage)GetValue(OkImageProperty); }
            set { SetValue(OkImageProperty, value); }
        }

        /// <summary>
        /// Each image callback only re-runs AdjustImage, so a new image appears when it belongs to
        /// the current state.
        /// </summary>
        private static void OnOkImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustImage();
        }

        public BitmapImage CondOkImage
        {
            get { return (BitmapImage)GetValue(CondOkImageProperty); }
            set { SetValue(CondOkImageProperty, value); }
        }

        private static void OnCondOkImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustImage();
        }

        public BitmapImage ProgressImage
        {
            get { return (BitmapImage)GetValue(ProgressImageProperty); }
            set { SetValue(ProgressImageProperty, value); }
        }

        private static void OnProgressImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustImage();
        }

        public BitmapImage WarningImage
        {
            get { return (BitmapImage)GetValue(WarningImageProperty); }
            set { SetValue(WarningImageProperty, value); }
        }

        private static void OnWarningImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustImage();
        }

        public BitmapImage ErrorImage
        {
            get { return (BitmapImage)GetValue(ErrorImageProperty); }
            set { SetValue(ErrorImageProperty, value); }
        }

        private static void OnErrorImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var statusIconDisplay = (StatusIconDisplay)d;
            statusIconDisplay.AdjustImage();
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string HelpSummary
        {
            get { return (string)GetValue(HelpSummaryProperty); }
            set { SetValue(HelpSummaryProperty, value); }
        }

        /// <summary>
        /// Messages are updated before the image.
        /// </summary>
        private void AdjustToChanges()
        {
            this.AdjustMessages();
            this.AdjustImage();
        }

        private void AdjustMessages()
        {
            var messageItem = this.StateItem;
            if (messageItem != null)
            {
                // The message key is formatted with the item's values by the translator.
                this.Message = this.translator.TranslateFormatted(messageItem.Message, messageItem.Values);                
                // A summary needs more than one message. Example: with two messages HelpSummary
                // comes from Messages[0]; with exactly one it is empty.
                if (messageItem.Messages != null && messageItem.Messages.Messages.Count>1)
                {
                    // The cast requires the first entry to be a SingleMessage.
                    var con = (SingleMessage)messageItem.Messages.Messages[0];
                    this.HelpSummary = TranslationManager.Instance.TranslateFormatted(con.MessageText, con.Values);
                }
                else
                {
                    this.HelpSummary = string.Empty;
                }
            }
            else
            {
                this.Message = string.Empty;
                this.HelpSummary = string.Empty;
            }         
        }

        private void AdjustImage()
        {
            var itemState = this.StateItem;
            if (itemState != null)
            {
                switch (itemState.State)
                {
                    // Ok, Undefined and Finished all show OkImage.
                    case ProjectItemState.Ok:
                    case ProjectItemState.Undefined:
                    case ProjectItemState.Finished:
                        this.StateIcon = this.OkImage;
                        break;
                    case ProjectItemState.InProgress:
                        this.StateIcon = this.ProgressImage;
                        break;
                    case ProjectItemState.Warning:
                        this.StateIcon = this.WarningImage;
                        break;
                    case ProjectItemState.Error:
                        this.StateIcon = this.ErrorImage;
                        break;
                    // Any other state value shows no icon.
                    default:
                        this.StateIcon = null;
                        break;
                }
            }
            else
            {
                // A null item clears the icon.
                this.StateIcon = null;
            }
        }               
    }
}
