/*
 * Maps cell ids to pixel positions on a canvas of 100×50 diamond cells, finds fighters in a step's
 * MarkerSet by key or by cell, and builds the WPF elements drawn on a cell. CreatePolygon,
 * CreateClippedEllipse and CreateLabel each size their element to the cell's 100×50 box and end
 * with PlaceOnCell, which sets Canvas.Left and Canvas.Top to the cell's corner. Their results
 * therefore land in place only when added to a Canvas laid out in map coordinates. Lookups fall
 * back to -1 or to the unknown-name string when the step has no matching fighter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Ixvanex.FightService.Actions;
using Replayer.Model;
using Localization = Replayer.Resources.Localization;

namespace Replayer.Rendering
{
    /// <summary>
    /// Finds fighters in a step and builds the shapes drawn on the 100×50 cells of the map.
    /// </summary>
    public static class VisualHelpers
    {
        /* Le losange d'une cellule dans sa boîte de 100×50 */
        private const string Diamond = "M0,25 L50,0 100,25 50,50Z";

        /// <summary>
        /// The top-left corner of the cell's 100×50 box, as CellGeometry computes it for those
        /// sizes.
        /// </summary>
        public static Point GetCellPoint(short cell) => CellGeometry.CellToPoint(cell, 100, 50);

        /// <summary>
        /// The centre of the diamond: half the box's width and height added to its corner. For
        /// example, a corner at (200, 75) gives (250, 100).
        /// </summary>
        public static Point GetCellCenter(short cell) => GetCellPoint(cell) + new Vector(50, 25);

        /// <summary>
        /// When no fighter has the key, GetCodeByKey's -1 is cast to short and passed on as cell
        /// -1.
        /// </summary>
        public static Point GetCellPointByKey(double key, MarkerSet markers) => GetCellPoint((short)GetCodeByKey(key, markers));

        /// <summary>
        /// The cell of the fighter, or -1 when the step has no such fighter.
        /// </summary>
        public static int GetCodeByKey(double key, MarkerSet markers) => FindMarkerByKey(key, markers)?.Cell ?? -1;

        /// <summary>
        /// Takes the first fighter whose key equals the given double exactly, compared with ==.
        /// </summary>
        public static FighterEntity? FindMarkerByKey(double key, MarkerSet markers) => markers.Fighters.FirstOrDefault(f => f.Key == key);

        public static string GetLabelByKey(double key, MarkerSet markers) => FindMarkerByKey(key, markers)?.GetName() ?? Localization.UnknownName();

        /// <summary>
        /// Takes the first fighter standing on the cell, so when several share a cell only the
        /// first is named.
        /// </summary>
        public static string GetLabelByCode(short cell, MarkerSet markers) => markers.Fighters.FirstOrDefault(f => f.Cell == cell)?.GetName() ?? Localization.UnknownName();

        public static string Describe(int kind) => kind.ToString();

        /// <summary>
        /// Splits a 0xRRGGBB int by shifting and truncating to byte. For example, 0x336699 gives R
        /// 0x33, G 0x66 and B 0x99; any bits above the low 24 are dropped.
        /// </summary>
        public static Color ToRgbColor(int rgb) => Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);

        /// <summary>
        /// Any KeyCode other than the four listed, including values the enum does not define, gets
        /// dim grey.
        /// </summary>
        public static Color GetKeyColor(KeyCode key) => key switch
        {
            KeyCode.Earth => Colors.SaddleBrown,
            KeyCode.Fire => Colors.OrangeRed,
            KeyCode.Water => Colors.DodgerBlue,
            KeyCode.Air => Colors.ForestGreen,
            _ => Colors.DimGray
        };

        /// <summary>
        /// The placeholder picture that stands for every fighter's missing art.
        /// </summary>
        public static ImageSource CreateEntityImage() => new BitmapImage(new Uri(Localization.EntityImagePath(), UriKind.Relative));

        /// <summary>
        /// The stroke and the fill get separate brushes, so their opacities are independent. The
        /// 4-wide stroke is centred on the diamond's edge, so half of it reaches past the 100×50
        /// box.
        /// </summary>
        public static Path CreatePolygon(short cell, Color strokeColor, double strokeOpacity, Color fillColor, double fillOpacity)
        {
            var polygon = new Path
            {
                Data = Geometry.Parse(Diamond),
                Stroke = new SolidColorBrush(strokeColor) { Opacity = strokeOpacity },
                StrokeThickness = 4,
                Fill = new SolidColorBrush(fillColor) { Opacity = fillOpacity }
            };
            PlaceOnCell(polygon, cell);
            return polygon;
        }

        /// <summary>
        /// An ellipse ring whose ends are cut by the cell's diamond.
        /// </summary>
        public static Canvas CreateClippedEllipse(short cell, Color color, double opacity)
        {
            var ellipse = new Ellipse
            {
                Width = 80,
                Height = 40,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 6
            };
            // The offsets of 10 and 5 centre the 80×40 ellipse in the 100×50 canvas. The Diamond
            // clip then trims the ring wherever its 6-wide stroke leaves the cell.
            Canvas.SetLeft(ellipse, 10);
            Canvas.SetTop(ellipse, 5);
            // Opacity is set on the canvas rather than the brush, so the whole clipped ring fades
            // as one.
            var canvas = new Canvas { Width = 100, Height = 50, Opacity = opacity, Clip = Geometry.Parse(Diamond) };
            canvas.Children.Add(ellipse);
            PlaceOnCell(canvas, cell);
            return canvas;
        }

        /// <summary>
        /// A text centred on the cell.
        /// </summary>
        public static Border CreateLabel(short cell, string text, Color color, bool bold, double fontSize)
        {
            // The border matches the cell's box, so the centred TextBlock sits at the diamond's
            // centre. The zero-depth black shadow puts a halo around the text.
            var label = new Border
            {
                Width = 100,
                Height = 50,
                Child = new TextBlock
                {
                    Text = text,
                    Foreground = new SolidColorBrush(color),
                    FontWeight = bold ? FontWeights.Bold : FontWeights.Normal,
                    FontSize = fontSize,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                },
                Effect = new DropShadowEffect { BlurRadius = 5, Color = Colors.Black, ShadowDepth = 0, Opacity = 0.7 }
            };
            PlaceOnCell(label, cell);
            return label;
        }

        /// <summary>
        /// Uses the corner rather than the centre because each element is already sized to the full
        /// cell box.
        /// </summary>
        private static void PlaceOnCell(UIElement element, short cell)
        {
            var point = GetCellPoint(cell);
            Canvas.SetLeft(element, point.X);
            Canvas.SetTop(element, point.Y);
        }
    }
}
