/*
 * Draws one straight arrow from (StartX, StartY) to (EndX, EndY). The four added properties feed
 * one start point and one polyline point, and the inherited geometry code adds the arrowheads.
 */
using MapOverlay;
using System.Windows;
using System.Windows.Media;

namespace Replayer.Rendering
{ /* Fleche simple d'un a b */
    public class LineShape : ArrowLineBase
    {
        public static readonly DependencyProperty StartXProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot52(), typeof(double), typeof(LineShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// These accessors hide the base ones by name but read StartX, StartY, EndX and EndY.
        /// ArrowLineBase calls its own non-virtual methods, so head angle, length, ends and closing
        /// still come from the base properties.
        /// </summary>
        public new double GetHeadAngle() { return (double)GetValue(StartXProperty); }
        public new void SetHeadAngle(double value) { SetValue(StartXProperty, value); }

        public static readonly DependencyProperty StartYProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot53(), typeof(double), typeof(LineShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public new double GetHeadLength() { return (double)GetValue(StartYProperty); }
        public new void SetHeadLength(double value) { SetValue(StartYProperty, value); }

        public static readonly DependencyProperty EndXProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot54(), typeof(double), typeof(LineShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public new double GetEnds() { return (double)GetValue(EndXProperty); }
        public void SetEndX(double value) { SetValue(EndXProperty, value); }

        public static readonly DependencyProperty EndYProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot55(), typeof(double), typeof(LineShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public new double GetIsClosed() { return (double)GetValue(EndYProperty); }
        public void SetEndY(double value) { SetValue(EndYProperty, value); }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // The base getter adds arrow figures to this same geometry on every call, so
                // clearing first keeps them from piling up.
                ShapeGeometry.Figures.Clear();

                /* Initialisation du point de départ */
                LineFigure.StartPoint = new Point(GetHeadAngle(), GetHeadLength());

                /* Initialisation des points de la PolyLine */
                LineSegment.Points.Clear();
                // With exactly one segment point, the base uses the start point as the tail of the
                // end arrow. For start (0,0), end (10,0), length 12 and angle 45, the head sits at
                // (10,0) with arms 12 long, 22.5 degrees to each side.
                LineSegment.Points.Add(new Point(GetEnds(), GetIsClosed()));

                ShapeGeometry.Figures.Add(LineFigure);

                return base.DefiningGeometry;
            }
        }
    }
}
