/*
 * A WPF control that shows one of three images according to a Check state. The state and the three
 * image properties each have a change callback, and each callback recomputes StateIcon by choosing
 * the image that matches the current state. Because of this, the order in which state and images
 * are set does not matter: after any of them changes, StateIcon reflects the current combination.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace BraveVex.UserControls
{
    public class CheckIconDisplay : Control
    {
        /// <summary>
        /// StateIcon is the computed output. It has no callback, and a value written from outside
        /// is replaced at the next change of state or of any image.
        /// </summary>
        public static readonly DependencyProperty StateIconProperty = DependencyProperty.Register("StateIcon", typeof(BitmapImage), typeof(CheckIconDisplay));

        /// <summary>
        /// Gets or sets the displayed state icon.
        /// </summary>
        /// <value>The state icon.</value>
        public BitmapImage StateIcon
        {
            get { return (BitmapImage)GetValue(StateIconProperty); }
            set { SetValue(StateIconProperty, value); }
        }

        /// <summary>
        /// The default is CHECK_INDIFFERENT. A default value does not raise the change callback, so
        /// StateIcon stays null until an image property or the state is actually set.
        /// </summary>
        public static readonly DependencyProperty CheckStateProperty =
            DependencyProperty.Register("CheckState", typeof(Check), typeof(CheckIconDisplay), new UIPropertyMetadata(Check.CHECK_INDIFFERENT, OnCheckStatePropertyChanged));

        /// <summary>
        /// Gets or sets the check state.
        /// </summary>
        /// <value>The check state.</value>
        public Check CheckState
        {
            get { return (Check)GetValue(CheckStateProperty); }
            set { SetValue(CheckStateProperty, value); }
        }

        /// <summary>
        /// Runs on each CheckState change and routes through AdjustToChanges to recompute the icon.
        /// </summary>
        private static void OnCheckStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckIconDisplay checkIconDisplay = (CheckIconDisplay)d;
            checkIconDisplay.AdjustToChanges();
        }

        /// <summary>
        /// Image changes also recompute the icon, so setting the image for the current state after
        /// the state itself still updates StateIcon.
        /// </summary>
        public static readonly DependencyProperty OkImageProperty =
            DependencyProperty.Register("OkImage", typeof(BitmapImage), typeof(CheckIconDisplay), new UIPropertyMetadata(null, OnOkImagePropertyChanged));

        /// <summary>
        /// Gets or sets the image for the Ok state.
        /// </summary>
        /// <value>The Ok image.</value>
        public BitmapImage OkImage
        {
            get { return (BitmapImage)GetValue(OkImageProperty); }
            set { SetValue(OkImageProperty, value); }
        }

        private static void OnOkImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckIconDisplay checkIconDisplay = (CheckIconDisplay)d;
            checkIconDisplay.AdjustImage();
        }

        public static readonly DependencyProperty IndifferentImageProperty = DependencyProperty.Register("IndifferentImage", typeof(BitmapImage), typeof(CheckIconDisplay), new UIPropertyMetadata(null, OnIndifferentImagePropertyChanged));

        /// <summary>
        /// Gets or sets the image for the Indifferent state.
        /// </summary>
        /// <value>The Indifferent image.</value>
        public BitmapImage IndifferentImage
        {
            get { return (BitmapImage)GetValue(IndifferentImageProperty); }
            set { SetValue(IndifferentImageProperty, value); }
        }

        private static void OnIndifferentImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckIconDisplay checkIconDisplay = (CheckIconDisplay)d;
            checkIconDisplay.AdjustImage();
        }

        public static readonly DependencyProperty NotOkImageProperty = DependencyProperty.Register("NotOkImage", typeof(BitmapImage), typeof(CheckIconDisplay), new UIPropertyMetadata(null, OnNotOkImagePropertyChanged));

        /// <summary>
        /// Gets or sets the image for the NotOk state.
        /// </summary>
        /// <value>The NotOk image.</value>
        public BitmapImage NotOkImage
        {
            get { return (BitmapImage)GetValue(NotOkImageProperty); }
            set { SetValue(NotOkImageProperty, value); }
        }

        private static void OnNotOkImagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckIconDisplay checkIconDisplay = (CheckIconDisplay)d;
            checkIconDisplay.AdjustImage();
        }

        public CheckIconDisplay()
        {
            
        }

        /// <summary>
        /// Entry point for state changes; its only step is recomputing the image.
        /// </summary>
        private void AdjustToChanges()
        {
            AdjustImage();
        }

        /// <summary>
        /// Picks the image for the current state. For example, with CheckState = CHECK_NOK,
        /// StateIcon becomes NotOkImage. If the matching image is unset, StateIcon is null. A state
        /// outside the three named cases clears the icon.
        /// </summary>
        private void AdjustImage()
        {
            switch (CheckState)
            {
                case Check.CHECK_OK:
                    StateIcon = this.OkImage;
                    break;
                case Check.CHECK_INDIFFERENT:
                    StateIcon = this.IndifferentImage;
                    break;
                case Check.CHECK_NOK:
                    StateIcon = this.NotOkImage;
                    break;
                default:
                    StateIcon = null;
                    break;
            }
        }

    }
}
