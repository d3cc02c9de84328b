// Stand-in for LiveCharts 0.9 (not served by NuGet): holds what the code sets, draws nothing.
// Only the types and members the program uses; the namespaces keep LiveCharts' names so the
// screens' using lines and XAML (xmlns:lvc="clr-namespace:LiveCharts.Wpf") compile as written.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    public enum LegendLocation { None, Top, Bottom, Left, Right }

    public class SeriesCollection : ObservableCollection<Wpf.Series> { }

    public class ChartValues<T> : ObservableCollection<T> { }
}

namespace LiveCharts.Wpf
{
    public class AxesCollection : ObservableCollection<Axis> { }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(Axis));
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(nameof(Labels), typeof(IList<string>), typeof(Axis));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IList<string> Labels { get => (IList<string>)GetValue(LabelsProperty); set => SetValue(LabelsProperty, value); }
        public double MinValue { get => (double)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
    }

    public abstract class Series : FrameworkElement
    {
        /// <summary>
        /// These are plain properties, whereas LiveCharts declares them as dependency properties,
        /// so a XAML {Binding} on them fails here.
        /// </summary>
        public string Title { get; set; }
        public System.Collections.IList Values { get; set; }
        public bool DataLabels { get; set; }
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; } = 0.7;
    }

    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(nameof(AxisX), typeof(AxesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(nameof(AxisY), typeof(AxesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty LegendLocationProperty = DependencyProperty.Register(nameof(LegendLocation), typeof(LegendLocation), typeof(CartesianChart));

        public CartesianChart()
        {
            SetCurrentValue(SeriesProperty, new SeriesCollection());
            SetCurrentValue(AxisXProperty, new AxesCollection());
            SetCurrentValue(AxisYProperty, new AxesCollection());
            // As LiveCharts does when it first updates: a chart with no axis declared gets a default one.
            Loaded += (s, e) =>
            {
                if (AxisX.Count == 0) AxisX.Add(new Axis());
                if (AxisY.Count == 0) AxisY.Add(new Axis());
            };
        }

        public SeriesCollection Series { get => (SeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }
        public AxesCollection AxisX { get => (AxesCollection)GetValue(AxisXProperty); set => SetValue(AxisXProperty, value); }
        public AxesCollection AxisY { get => (AxesCollection)GetValue(AxisYProperty); set => SetValue(AxisYProperty, value); }
        public LegendLocation LegendLocation { get => (LegendLocation)GetValue(LegendLocationProperty); set => SetValue(LegendLocationProperty, value); }
    }
}

// The screens import these namespaces without using a member of them; one LiveCharts type each keeps
// the using lines valid.
namespace LiveCharts.Defaults
{
    public class ObservableValue
    {
        public double Value { get; set; }
    }
}

namespace LiveCharts.Configurations
{
    public static class Mappers { }
}

namespace LiveCharts.Definitions.Charts
{
    public interface ICartesianChart { }
}
