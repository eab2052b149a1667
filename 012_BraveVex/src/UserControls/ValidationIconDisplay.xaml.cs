/*
 * Shows an icon and a translated message for a single ValidationMessage. Setting Source runs
 * OnSourcePropertyChanged, which recomputes IconSource and Message from it; these two are outputs
 * for the XAML to display. WarningImage and ErrorImage are inputs that supply the icon chosen for
 * WARNING and ERROR messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.UserControls
{
    public partial class ValidationIconDisplay : UserControl
    {
        /// <summary>
        /// Shared translation manager, read once when each control is constructed.
        /// </summary>
        protected ITranslationManager Translator = TranslationManager.Instance;

        public ValidationIconDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The change callback is what keeps IconSource and Message in step with Source; it fires
        /// only when a different value is set.
        /// </summary>
        static readonly DependencyProperty SourceProperty = 
            DependencyProperty.Register("Source", typeof(ValidationMessage), typeof(ValidationIconDisplay),
                new PropertyMetadata(null, OnSourcePropertyChanged));

        public static readonly DependencyProperty IconSourceProperty = 
            DependencyProperty.Register("IconSource", typeof(BitmapImage), typeof(ValidationIconDisplay));

        public static readonly DependencyProperty MessageProperty = 
            DependencyProperty.Register("Message", typeof(string), typeof(ValidationIconDisplay));

        /// <summary>
        /// No change callback is registered, so replacing WarningImage or ErrorImage after Source
        /// is set leaves IconSource unchanged until Source changes again.
        /// </summary>
        static readonly DependencyProperty WarningImageProperty =
            DependencyProperty.Register("WarningImage", typeof (BitmapImage),
                                        typeof (ValidationIconDisplay));

        static readonly DependencyProperty ErrorImageProperty =
            DependencyProperty.Register("ErrorImage", typeof (BitmapImage),
                                        typeof (ValidationIconDisplay));

        public ValidationMessage Source
        {
            get { return (ValidationMessage)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public BitmapImage IconSource
        {
            get { return (BitmapImage)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public BitmapImage WarningImage
        {
            get { return (BitmapImage) GetValue(WarningImageProperty); }
            set { SetValue(WarningImageProperty, value); }
        }

        public BitmapImage ErrorImage
        {
            get { return (BitmapImage)GetValue(ErrorImageProperty); }
            set { SetValue(ErrorImageProperty, value); }
        }

        void AdjustToChanges()
        {
            AdjustImage();
            AdjustMessage();
        }

        void AdjustImage()
        {
            if (Source != null)
            {
                // A WARNING gives WarningImage, an ERROR gives ErrorImage, and any other type
                // shows no icon.
                switch (Source.MessageType)
                {
                    case ValidationMessageType.WARNING:
                        IconSource = WarningImage;
                        break;
                    case ValidationMessageType.ERROR:
                        IconSource = ErrorImage;
                        break;
                    default:
                        IconSource = null;
                        break;
                }
            }
            else
            {
                IconSource = null;
            }
        }

        void AdjustMessage()
        {
            if (Source != null)
            {
                // The message text of the validation result is used as a translation key, not
                // shown as is.
                Message = Translator.TranslateString(Source.Message);
            }
            else
            {
                Message = string.Empty;
            }
        }

        static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the control is recovered by casting; registration on
            // ValidationIconDisplay ensures the cast succeeds.
            var target = (ValidationIconDisplay) d;
            target.AdjustToChanges();
        }
    }
}
