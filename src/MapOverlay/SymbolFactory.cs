/*
 * Builds map symbols lazily from board.Markers.Rules. An entity rule becomes one canvas holding an
 * image and the rule's number, dimmed when the rule is inactive. Any other rule becomes a polygon
 * for each cell that GetSymbolCells returns for each of its codes, filled with that code's color.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Replayer.Rendering;
using Localization = Replayer.Resources.Localization;

namespace MapOverlay
{
    public static partial class SymbolFactory
    {
        public static IEnumerable<FrameworkElement> CreateSymbols(ReplayData board, ushort[] codes)
        {
            foreach (var rule in board.Markers.Rules)
            {
                // An entity rule yields a single symbol, and its codes are not visited.
                if (rule.Category == Category.Entity)
                {
                    yield return CreateSymbol(rule);
                    continue;
                }
                foreach (var code in rule.Codes)
                {
                    // The codes array passed by the caller goes to GetSymbolCells with each code.
                    // Each cell it returns gets its own polygon.
                    foreach (var cell in GetSymbolCells(code, codes))
                    {
                        yield return CreateSymbol(code, cell);
                    }
                }
            }
        }
        private static System.Windows.FrameworkElement CreateSymbol(RuleEntry rule)
        {
            // Inactive rules draw at half opacity, and the image and the number label both fade
            // with the canvas.
            var canvas = new Canvas()
            {
                Opacity = rule.IsActive ? 1 : 0.5
            };
            var imageUri = new Uri(Localization.EntityImagePath(), UriKind.Relative);
            var image = new Image()
            {
                Source = new BitmapImage(imageUri),
                Width = 100,
                Height = 50
            };
            RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.HighQuality);
            System.Windows.Point position = VisualHelpers.GetCellPoint(rule.Cell);
            Canvas.SetLeft(image, position.X);
            Canvas.SetTop(image, position.Y);
            canvas.Children.Add(image);
            // The number label is placed by rule.Cell and has font size 20.
            canvas.Children.Add(VisualHelpers.CreateLabel(rule.Cell, rule.Number.ToString(), Color.FromRgb(31, 80, 107), false, 20));
            return canvas;
        }
        private static System.Windows.FrameworkElement CreateSymbol(CodeEntry code, ushort cell)
        {
            // Fills the cell polygon with the code's stored color, converted by ToRgbColor.
            return VisualHelpers.CreatePolygon((short) cell, System.Windows.Media.Colors.Transparent, 0, VisualHelpers.ToRgbColor(code.ColorValue), 0.5f);
        }
    }
}
