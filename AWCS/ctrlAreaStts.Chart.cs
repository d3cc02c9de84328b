/*
 * Plots six comma-formatted counts from the first entry of _arrMonthCallstts1 as one
 * gradient-filled line series on the chart, labelling each point with a fixed X-axis category.
 * LoadData clears the series first, so calling it again replaces the line rather than adding one.
 * The array must hold at least one entry before LoadData runs.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AWCS
{

    /// <summary>
    /// Interaction logic for ctrlAreaStts.xaml
    /// </summary>
    /// 
    public partial  class ctrlAreaStts : UserControl
    {
        public SeriesCollection MySeries { get; set; }

        public List<string> XLabels { get; set; }
        void LoadData()
        {
            chart.LegendLocation = LegendLocation.None;
            chart.Series.Clear();

            // Commas are removed before parsing, so "1,234" becomes 1234. An empty or non-numeric
            // string makes int.Parse throw.
            ChartValues<int> vals = new ChartValues<int>();
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt10.Replace(",","")));
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt11.Replace(",", "")));
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt12.Replace(",", "")));
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt13.Replace(",", "")));
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt14.Replace(",", "")));
            vals.Add(int.Parse(_arrMonthCallstts1[0].cnt15.Replace(",", "")));

            // The fill fades from the opaque line colour at the top to the same colour at zero
            // alpha at the bottom.
            LinearGradientBrush lgb = new LinearGradientBrush();
            lgb.StartPoint = new Point(0, 0);
            lgb.EndPoint = new Point(0, 1);
            lgb.GradientStops.Add(new GradientStop(Color.FromRgb(168, 186, 203), 0));
            lgb.GradientStops.Add(new GradientStop(Color.FromArgb(0, 168, 186, 203), 1));

            chart.Series.Add(new LineSeries()
            {
                Title = " ",
                Values = vals,
                DataLabels = true,
                LineSmoothness = 0, //Path Graph
                Fill = lgb

            });

            // These six labels match cnt10 through cnt15 by position.
            chart.AxisX[0].Labels = new List<string>
            {
                "미연결", "통화중", "무응답", "연결", "정지","결번"            
            };
            
            chart.AxisY[0].MinValue = 0;           
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The event is raised only when a handler is attached.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
