/*
 * Draws an open polyline through the Points collection, with the base class adding arrowheads at
 * its ends.
 */
using MapOverlay;
using System.Windows;
using System.Windows.Media;

namespace Replayer.Rendering
{
    public class WallLine : ArrowLineBase
    {
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(Resources2.Localization.StringSlot56(), typeof(PointCollection), typeof(WallLine), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public new PointCollection GetHeadAngle() { return (PointCollection)GetValue(PointsProperty); }
        public void SetPoints(PointCollection value) { SetValue(PointsProperty, value); }

        public WallLine()
        {
            // Gives each instance its own empty collection in place of the null metadata default.
            SetPoints(new PointCollection());
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                ShapeGeometry.Figures.Clear();

                // The first point becomes the figure start and the rest become segment points. For
                // (0,0),(10,0),(10,5), the end arrow runs from (10,0) to (10,5). With a single
                // point the segment is empty, so no arrow is drawn.
                if (GetHeadAngle().Count > 0)
                {
                    /* Initialisation du point de départ */
                    LineFigure.StartPoint = GetHeadAngle()[0];

                    /* Initialisation des points de la PolyLine */
                    LineSegment.Points.Clear();

                    /* Chaque point */
                    for (var i = 1; i < GetHeadAngle().Count; i++)
                    {
                        LineSegment.Points.Add(GetHeadAngle()[i]);
                    }

                    ShapeGeometry.Figures.Add(LineFigure);
                }

                return base.DefiningGeometry;
            }
        }
    }
}
