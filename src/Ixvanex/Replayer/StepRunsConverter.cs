using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using MapOverlay;
using Replayer.Rendering;

namespace Ixvanex.Replayer
{
    /// <summary>
    /// Shows a step of the list as a text filled with its formatted runs.
    /// </summary>
    public class StepRunsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = new TextBlock();
            text.Inlines.AddRange(InlineFormatter.BuildRuns((ReplayData)value));
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
