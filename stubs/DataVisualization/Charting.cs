// Stand-in for the WPF Toolkit's chart assembly, which no registry serves. It has only what the
// app uses: the controls hold the series and settings they are given and draw nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
        public Chart()
        {
            Series = new Collection<ChartSeries>();
        }

        public Collection<ChartSeries> Series { get; private set; }
        public object Title { get; set; }
    }

    /// <summary>
    /// What the app sets on every kind of series.
    /// </summary>
    public abstract class ChartSeries
    {
        public IEnumerable ItemsSource { get; set; }
        public object Title { get; set; }
        public Binding DependentValueBinding { get; set; }
        public Binding IndependentValueBinding { get; set; }
        public Style DataPointStyle { get; set; }
    }

    public class ColumnSeries : ChartSeries
    {
        public bool IsSelectionEnabled { get; set; }
    }

    public class LineSeries : ChartSeries
    {
    }

    public class PieSeries : ChartSeries
    {
    }

    public class ColumnDataPoint : Control
    {
    }

    public class LineDataPoint : Control
    {
    }
}
