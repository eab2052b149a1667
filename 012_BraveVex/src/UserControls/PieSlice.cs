/*
 * A WPF Shape that draws a pie wedge or a ring segment from dependency properties. The swept angle
 * is Percentage times Angle, starting at Rotation degrees measured clockwise from the top.
 * DefiningGeometry rebuilds a frozen StreamGeometry each time it is read, with DrawGeometry
 * tracing the outline. Every property is registered as AffectsMeasure and AffectsRender, so any
 * change re-measures and redraws the shape. Coerce callbacks keep Percentage in [0,1] and Angle in
 * [0,360].
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraveVex.UserControls
{
    public class PieSlice : Shape
    {
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Zero, the default, makes both inner points fall on the centre, giving a solid wedge
        /// instead of a ring.
        /// </summary>
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        /// <summary>
        /// Start angle in degrees, where 0 is the top and angles grow clockwise (see
        /// CalculateArcPoint).
        /// </summary>
        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        /// <summary>
        /// Fraction of Angle to sweep. For example, 0.25 with the default Angle of 360 gives a
        /// 90-degree quarter.
        /// </summary>
        public double Percentage
        {
            get { return (double)GetValue(PercentageProperty); }
            set { SetValue(PercentageProperty, value); }
        }

        /// <summary>
        /// Sweep in degrees at Percentage 1, defaulting to 360 for a full circle.
        /// </summary>
        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public SweepDirection Direction
        {
            get { return (SweepDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }


        /// <summary>
        /// The geometry is built fresh on each read and frozen, which makes it immutable and lets
        /// WPF share it without change tracking.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                geometry.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext context = geometry.Open())
                    DrawGeometry(context);

                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// The available size is ignored. The shape always asks for a square of twice the radius,
        /// so Radius 50 requests 100 by 100.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(Radius * 2, Radius * 2);
        }

        /// <summary>
        /// Traces one closed figure: from the inner start point out to the outer start point, along
        /// the outer arc, in to the inner end point, then back along the inner arc in the opposite
        /// direction.
        /// </summary>
        private void DrawGeometry(StreamGeometryContext context)
        {
            double degrees = Percentage * Angle;

            bool isLargeArc = degrees > 180.0;
            // Taken before the clamp below, so a full 360-degree sweep leaves the radial edges
            // unstroked, as does a zero sweep. A full ring then shows no seam line.
            bool closeArc = degrees != 0 && degrees != 360;

            // An arc whose start and end points coincide draws nothing, so a full circle is
            // shortened just enough to keep its end apart from its start.
            if (degrees >= 360)
            {
                degrees = 359.999;
            }

            // Negating the sweep places the end points on the counterclockwise side, matching the
            // sweep direction passed to the outer ArcTo.
            if (Direction == SweepDirection.Counterclockwise)
            {
                degrees = -degrees;
            }

            // Both radii use Radius as the offset, so the inner and outer arcs share one centre in
            // the middle of the measured square.
            Point outerStartPoint = CalculateArcPoint(Rotation, Radius, Radius);
            Point outerEndPoint = CalculateArcPoint(Rotation + degrees, Radius, Radius);

            Point innerStartPoint = CalculateArcPoint(Rotation, InnerRadius, Radius);
            Point innerEndPoint = CalculateArcPoint(Rotation + degrees, InnerRadius, Radius);

            // The figure is filled and closed, so the inner arc's end joins back to the starting
            // point.
            context.BeginFigure(innerStartPoint, true, true);
            // The last argument turns on smooth joins, and closeArc decides whether this radial
            // edge is stroked.
            context.LineTo(outerStartPoint, closeArc, true);

            // The large-arc flag picks the longer of the two possible arcs between the end points
            // once the sweep passes 180 degrees. For example, 270 degrees needs it while 90
            // degrees does not.
            context.ArcTo(outerEndPoint,
                         new Size(Radius, Radius),
                         0,
                         isLargeArc,
                         Direction,
                         true,
                         true);

            context.LineTo(innerEndPoint, closeArc, true);

            // The inner arc runs in the reverse direction to return from the end angle to the
            // start angle, closing the band between the two radii.
            context.ArcTo(innerStartPoint,
                         new Size(InnerRadius, InnerRadius),
                         0,
                         isLargeArc,
                         Direction == SweepDirection.Clockwise ? SweepDirection.Counterclockwise : SweepDirection.Clockwise,
                         true,
                         true);
        }

        /// <summary>
        /// Converts a clockwise-from-top angle and radius into a point in a square whose corner is
        /// the origin. For example, angle 0 with radius 50 and offset 50 gives (0,-50) moved to
        /// (50,0), the top centre. Angle 90 gives (100,50), the right edge.
        /// </summary>
        private Point CalculateArcPoint(double angle, double radius, double offset)
        {
            // Subtracting 90 moves 0 degrees from the right to the top. Because screen y grows
            // downward, increasing angles go clockwise. The factor turns degrees into radians.
            double angleInDegrees = Math.PI / 180.0 * (angle - 90.0);
            Point result = new Point(radius * Math.Cos(angleInDegrees), radius * Math.Sin(angleInDegrees));
            result.Offset(offset, offset);
            return result;
        }

        /// <summary>
        /// Clamps Percentage to [0,1], so 1.5 becomes 1.0 and -0.2 becomes 0.0.
        /// </summary>
        private static object CoercePercentage(DependencyObject d, object value)
        {
            if ((double)value < 0)
                return 0.0;

            if ((double)value > 1)
                return 1.0;

            return value;
        }

        /// <summary>
        /// Clamps Angle to [0,360], keeping Percentage times Angle within one full turn.
        /// </summary>
        private static object CoerceAngle(DependencyObject d, object value)
        {
            if ((double)value < 0)
                return 0.0;

            if ((double)value > 360)
                return 360.0;

            return value;
        }

        /// <summary>
        /// DependencyProperty for <see cref="Radius"/>
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata((double)0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for <see cref="InnerRadius"/>
        /// </summary>
        public static readonly DependencyProperty InnerRadiusProperty =
                    DependencyProperty.Register("InnerRadius", typeof(double), typeof(PieSlice),
                        new FrameworkPropertyMetadata((double)0.0,
                            FrameworkPropertyMetadataOptions.AffectsMeasure |
                            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for <see cref="Rotation"/>
        /// </summary>
        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata((double)0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// DependencyProperty for <see cref="Percentage"/>
        /// </summary>
        public static readonly DependencyProperty PercentageProperty =
            DependencyProperty.Register("Percentage", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata((double)0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender, null, CoercePercentage));

        /// <summary>
        /// DependencyProperty for <see cref="Angle"/>
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(PieSlice),
                new FrameworkPropertyMetadata((double)360.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender, null, CoerceAngle));

        /// <summary>
        /// DependencyProperty for <see cref="Direction"/>
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(SweepDirection), typeof(PieSlice),
                new FrameworkPropertyMetadata(SweepDirection.Clockwise,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));
    }
}
