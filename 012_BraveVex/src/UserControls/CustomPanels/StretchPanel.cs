using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls.CustomPanels
{
    /// <summary>
    /// A Panel that stretches child items either proportionally or the same size.
    /// </summary>
    public class StretchPanel : Panel
    {
        /// <summary>
        /// Widths measured with unlimited space, used only in proportional mode; the total is their
        /// sum.
        /// </summary>
        private Dictionary<UIElement, double> originalWidths;
        private double totalOriginalWidth;
        /// <summary>
        /// Width given to each child in the current measure pass and read back in arrange, so
        /// arrange depends on a measure pass having filled it.
        /// </summary>
        private Dictionary<UIElement, double> finalWidths;

        /// <summary>
        /// Gets or Sets whether sizing should be proportional or unified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if sizing should be proportional; otherwise the items are stretched with the same width, <c>false</c>.
        /// </value>
        public bool UseProportionalSizing
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StretchPanel"/> class.
        /// </summary>
        public StretchPanel()
        {
            originalWidths = new Dictionary<UIElement, double>();
            finalWidths = new Dictionary<UIElement, double>();
        }

        #region Panel implementation
        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
        /// <returns>
        /// The size that this object determines it needs during layout, based on its calculations of child element sizes.
        /// </returns>
        protected override Size MeasureOverride ( Size availableSize )
        {
            Size size = new Size ( 0, 0 );

            //resest the desired widths, if measure is run multiple times
            finalWidths.Clear ();

            //if the proportional flag has been set, measure the original widths from the children
            //that are used later
            if ( UseProportionalSizing )
            {
                // This must run before the loop because each proportional share needs the total of
                // all original widths.
                MeasureOriginalWidths ();
            }

            //loop over each child item and decide for the desired width for it
            foreach ( UIElement element in Children )
            {
                //set the widths, depending on the sizing mode
                if ( !UseProportionalSizing )
                {
                    CalculateUnifiedWidth ( element, availableSize.Width );
                }
                else
                {
                    CalculateProportionalWidth ( element, availableSize.Width );
                }

                //measure the elements final desired size
                if ( !finalWidths.ContainsKey ( element ) )
                {
                    // Every child must have a width from one of the two calculations before it is
                    // measured.
                    throw new Exception ( "An element has not been measured correctly!" );
                }
                // The child is measured at its assigned width, so the panel's desired width is the
                // sum of what the children report, not always the available width.
                element.Measure ( new Size ( Double.IsInfinity ( availableSize.Width ) ? availableSize.Width : finalWidths[element], availableSize.Height ) );
                if ( Double.IsInfinity ( availableSize.Width ) )
                {
                    finalWidths[element] = element.DesiredSize.Width;
                }

                //update the parent panel size accordingly
                if ( element.DesiredSize.Height > size.Height )
                {
                    size.Height = element.DesiredSize.Height;
                }
                size.Width += element.DesiredSize.Width;
            }

            //return the desired size of the panel
            return size;
        }

        private void MeasureOriginalWidths ()
        {
            //reset the tracked values
            this.totalOriginalWidth = 0;
            this.originalWidths.Clear ();

            //loop over each element and store the total width as well
            //as the original widths in an internal variable
            double infinity;
            foreach ( UIElement element in base.Children )
            {
                //let the child element calculate its original width
                //NOTE since we need the original width, we supply infinity
                //as available size
                infinity = Double.PositiveInfinity;
                // Unlimited space makes each child report its natural width, free of the current
                // layout.
                element.Measure ( new Size ( infinity, infinity ) );

                //save the updated size of the element
                this.originalWidths.Add ( element, element.DesiredSize.Width );
                this.totalOriginalWidth += element.DesiredSize.Width;
            }
        }

        private void CalculateProportionalWidth ( UIElement element, double availableWidth )
        {
            if ( !this.originalWidths.ContainsKey ( element ) )
            {
                throw new Exception ( "Call \"MeasureOriginalWidths()\" before calculating proportional!" );
            }

            //calculate the final width for this element and store it
            double proportion = this.originalWidths[element] / this.totalOriginalWidth;
            finalWidths.Add ( element, proportion * availableWidth );
        }

        private void CalculateUnifiedWidth ( UIElement element, double availableWidth )
        {
            // For example, 300 available across 3 children gives 100 each; infinite available
            // width gives infinite widths.
            this.finalWidths.Add ( element, availableWidth / base.Children.Count );
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>
        /// The actual size that is used after the element is arranged in layout.
        /// </returns>
        protected override Size ArrangeOverride ( Size finalSize )
        {
            double currentLeft = 0;
            double width;

            //loop over each child item and move it to the according offset
            foreach ( UIElement element in Children )
            {
                // This throws if a child was added after the last measure pass and so has no
                // stored width.
                width = finalWidths[element];

                //move element to the offset and set the desired size
                element.Arrange ( new Rect ( currentLeft, 0, width, finalSize.Height ) );

                //update offset
                currentLeft += width;
            }

            //return the passed in size, since we already take the complete room
            return finalSize;
        }
        #endregion
    }
}
