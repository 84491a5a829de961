using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MapOverlay
{
    /// <summary>
    /// Subclasses clear ShapeGeometry.Figures, fill LineFigure and LineSegment, add LineFigure, and
    /// then return base.DefiningGeometry, which appends the arrowheads.
    /// </summary>
    public abstract class ArrowLineBase : Shape
    {
        /// <summary>
        /// The default full opening is 45 degrees, split evenly on both sides of the line.
        /// </summary>
        public static readonly DependencyProperty HeadAngleProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot0(), typeof(double), typeof(ArrowLineBase), new FrameworkPropertyMetadata(45D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /* Angle de la flèche en degrés */
        public double GetHeadAngle() { return (double)GetValue(HeadAngleProperty); }
        public void SetHeadAngle(double value) { SetValue(HeadAngleProperty, value); }

        /// <summary>
        /// The default is 12, the wing length in the shape's units.
        /// </summary>
        public static readonly DependencyProperty HeadLengthProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot1(), typeof(double), typeof(ArrowLineBase), new FrameworkPropertyMetadata(12D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /* Taille de la flèche ou le dernier segment doit être positionné */
        public double GetHeadLength() { return (double)GetValue(HeadLengthProperty); }
        public void SetHeadLength(double value) { SetValue(HeadLengthProperty, value); }

        /// <summary>
        /// The default Flag2 puts an arrow only at the last point. Flag1 puts one at the start
        /// point.
        /// </summary>
        public static readonly DependencyProperty EndsProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot2(), typeof(BitFlags), typeof(ArrowLineBase), new FrameworkPropertyMetadata(BitFlags.Flag2, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /* Position des flèches */
        public BitFlags GetEnds() { return (BitFlags)GetValue(EndsProperty); }
        public void SetEnds(BitFlags value) { SetValue(EndsProperty, value); }

        public static readonly DependencyProperty IsClosedProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot3(), typeof(bool), typeof(ArrowLineBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /* Fermeture des flèches afin de créer un losange :D */
        public bool GetIsClosed() { return (bool)GetValue(IsClosedProperty); }
        public void SetIsClosed(bool value) { SetValue(IsClosedProperty, value); }

        /* This path geometry is the top parent of all the rest */
        protected PathGeometry ShapeGeometry;

        /* The initial figure to use from the polyline */
        protected PathFigure LineFigure;

        /* The default drawing needed */
        protected PolyLineSegment LineSegment;

        /* Represente la flèche 1 du début */
        private PathFigure _pathFigure1, _pathFigure2;
        /// <summary>
        /// The two arrow figures are reused on every evaluation, and ComputeArrow rebuilds their
        /// points.
        /// </summary>
        private PolyLineSegment _polyLineSegment1, _polyLineSegment2;

        public ArrowLineBase()
        {
            /* Polyline Part */
            ShapeGeometry = new PathGeometry();
            LineFigure = new PathFigure();
            LineSegment = new PolyLineSegment();
            LineFigure.Segments.Add(LineSegment);

            /* The first arrow drawing */
            _pathFigure1 = new PathFigure();
            _polyLineSegment1 = new PolyLineSegment();
            _pathFigure1.Segments.Add(_polyLineSegment1);

            /* The second one */
            _pathFigure2 = new PathFigure();
            _polyLineSegment2 = new PolyLineSegment();
            _pathFigure2.Segments.Add(_polyLineSegment2);
        }

        /* Définition du shape */
        protected override Geometry DefiningGeometry
        {
            // No arrows are drawn when the segment has no points.
            get
            {
                /* Number of points */
                var count = LineSegment.Points.Count;

                /* Si il y a au moins un point */
                if (count > 0)
                {
                    /* Si on doit effectuer la première flèche */
                    if ((GetEnds() & BitFlags.Flag1) == BitFlags.Flag1)
                    {
                        /* 1st arrow at the begin */
                        var first = LineFigure.StartPoint;
                        // The direction runs from the first segment point back to the start, so
                        // the tip lands on the start point.
                        var second = LineSegment.Points[0];
                        ShapeGeometry.Figures.Add(ComputeArrow(_pathFigure1, second, first));
                    }

                    /* Si on doit effectuer la deuxième flèche */
                    if ((GetEnds() & BitFlags.Flag2) == BitFlags.Flag2)
                    {
                        /* 2nd arrow at the end - Cannot just take 2 points because they differ in one case ... */
                        var point1 = count == 1 ? LineFigure.StartPoint : LineSegment.Points[count - 2];
                        var point2 = LineSegment.Points[count - 1];
                        ShapeGeometry.Figures.Add(ComputeArrow(_pathFigure2, point1, point2));
                    }
                }

                return ShapeGeometry;
            }
        }

        /// <summary>
        /// This fills p with a wing, the tip at point2, and a second wing, pointing away from
        /// point1. For example, from (0,0) to (10,0) with length 12 and angle 45, the points are
        /// (-1.09,-4.59), (10,0) and (-1.09,4.59).
        /// </summary>
        private PathFigure ComputeArrow(PathFigure p, Point point1, Point point2)
        {
            /* Rotation matrix */
            var rotation = new Matrix();

            /* vector between these two points */
            var vect = point1 - point2;
            // When the two points coincide the length is zero, and the components become NaN.
            vect.Normalize();
            vect *= GetHeadLength();

            /* Now each arrow drawing */
            var pl = p.Segments[0] as PolyLineSegment;
            pl!.Points.Clear();
            // Rotations accumulate: +half and then -full leaves -half, giving the mirrored wing.
            rotation.Rotate(GetHeadAngle() / 2);

            p.StartPoint = point2 + vect * rotation;
            pl.Points.Add(point2);

            rotation.Rotate(-GetHeadAngle());

            pl.Points.Add(point2 + vect * rotation);
            // Closing joins the second wing back to the first.
            p.IsClosed = GetIsClosed();
            return p;
        }
    }
}
