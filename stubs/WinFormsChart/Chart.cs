// REPLACEMENT for System.Windows.Forms.DataVisualization.Charting: Mono's assembly is a skeleton
// (a new ChartArea has no axes) and no registry serves a working one. Only the members PumpCheck
// uses: it draws the first chart area (axis range, grid, labels) and each series as a line.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Only True exists here, and painting ignores Enabled; the real enum also has Auto and False.
    /// </summary>
    public enum AxisEnabled { True }

    [Flags]
    public enum LabelAutoFitStyles { None = 0, DecreaseFont = 2, LabelsAngleStep90 = 64 }

    public enum TickMarkStyle { InsideArea }

    public enum SeriesChartType { Line }

    public class TickMark
    {
        public bool Enabled { get; set; } = true;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public TickMarkStyle TickMarkStyle { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public Color LineColor { get; set; } = Color.Black;
    }

    public class LabelStyle
    {
        public bool Enabled { get; set; } = true;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
    }

    public class AxisScaleView
    {
        public bool Zoomable { get; set; }
    }

    public class Axis
    {
        public AxisEnabled Enabled { get; set; }
        /// <summary>
        /// Logarithmic, reversed, crossing, auto-fit, tick marks and zoom are stored but never used
        /// when painting here, while the real chart honours them.
        /// </summary>
        public bool IsLogarithmic { get; set; }
        public bool IsLabelAutoFit { get; set; }
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public bool IsMarginVisible { get; set; }
        public bool IsReversed { get; set; }
        public double Maximum { get; set; } = double.NaN;
        public double Minimum { get; set; } = double.NaN;
        public double Crossing { get; set; }
        public StringAlignment TitleAlignment { get; set; }
        public TickMark MajorTickMark { get; } = new TickMark();
        public TickMark MinorTickMark { get; } = new TickMark();
        public Grid MajorGrid { get; } = new Grid();
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public AxisScaleView ScaleView { get; } = new AxisScaleView();

        /// <summary>The grid and label values: Minimum + IntervalOffset + k * Interval.</summary>
        internal double[] Steps(double interval, double offset)
        {
            // An interval of zero or NaN draws no grid lines or labels here, where the real chart
            // picks an interval automatically.
            if (!(interval > 0)) return new double[0];
            int count = (int)Math.Floor((Maximum - Minimum - offset) / interval + 1e-9) + 1;
            return Enumerable.Range(0, Math.Max(0, count)).Select(k => Minimum + offset + k * interval).ToArray();
        }
    }

    public class ChartArea
    {
        public ChartArea(string name) { Name = name; }
        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        public ChartArea FindByName(string name) => this.FirstOrDefault(a => a.Name == name);
    }

    public class DataPoint
    {
        public DataPoint() { }
        public DataPoint(double xValue, double yValue) { XValue = xValue; YValue = yValue; }
        public double XValue { get; set; }
        public double YValue { get; set; }
    }

    public class Series
    {
        public SeriesChartType ChartType { get; set; }
        public int BorderWidth { get; set; } = 1;
        public Color Color { get; set; } = Color.Blue;
        public Collection<DataPoint> Points { get; } = new Collection<DataPoint>();
    }

    /// <summary>Collections that repaint the chart when they change.</summary>
    public class SeriesCollection : Collection<Series>
    {
        /// <summary>
        /// Only adding or clearing whole series repaints here, so points added to an existing
        /// series show only at the next repaint.
        /// </summary>
        internal Action Changed = () => { };
        protected override void InsertItem(int index, Series item) { base.InsertItem(index, item); Changed(); }
        protected override void ClearItems() { base.ClearItems(); Changed(); }
    }

    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            Series.Changed = Invalidate;
        }

        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var area = ChartAreas.FirstOrDefault();
            // If any axis Minimum or Maximum is still NaN, nothing is drawn here, whereas the real
            // chart derives the range from the data.
            if (area == null || double.IsNaN(area.AxisX.Maximum + area.AxisX.Minimum + area.AxisY.Maximum + area.AxisY.Minimum)) return;
            var g = e.Graphics;
            var plot = new RectangleF(40, 10, Width - 50, Height - 35);
            Func<double, float> x = v => plot.Left + (float)((v - area.AxisX.Minimum) / (area.AxisX.Maximum - area.AxisX.Minimum) * plot.Width);
            Func<double, float> y = v => plot.Bottom - (float)((v - area.AxisY.Minimum) / (area.AxisY.Maximum - area.AxisY.Minimum) * plot.Height);

            using (var gridPen = new Pen(area.AxisX.MajorGrid.LineColor))
            {
                if (area.AxisX.MajorGrid.Enabled)
                    foreach (var v in area.AxisX.Steps(area.AxisX.MajorGrid.Interval, area.AxisX.MajorGrid.IntervalOffset))
                        g.DrawLine(gridPen, x(v), plot.Top, x(v), plot.Bottom);
                if (area.AxisY.MajorGrid.Enabled)
                    foreach (var v in area.AxisY.Steps(area.AxisY.MajorGrid.Interval, area.AxisY.MajorGrid.IntervalOffset))
                        g.DrawLine(gridPen, plot.Left, y(v), plot.Right, y(v));
            }
            g.DrawRectangle(Pens.Black, plot.X, plot.Y, plot.Width, plot.Height);
            if (area.AxisX.LabelStyle.Enabled)
                foreach (var v in area.AxisX.Steps(area.AxisX.LabelStyle.Interval, area.AxisX.LabelStyle.IntervalOffset))
                    g.DrawString(v.ToString("0.#"), area.AxisX.LabelStyle.Font, Brushes.Black, x(v) - 6, plot.Bottom + 4);
            if (area.AxisY.LabelStyle.Enabled)
                foreach (var v in area.AxisY.Steps(area.AxisY.LabelStyle.Interval, area.AxisY.LabelStyle.IntervalOffset))
                    g.DrawString(v.ToString("0.#"), area.AxisY.LabelStyle.Font, Brushes.Black, 4, y(v) - 6);

            g.SetClip(plot);
            foreach (var series in Series.Where(s => s.Points.Count > 1))
                using (var pen = new Pen(series.Color, series.BorderWidth))
                    g.DrawLines(pen, series.Points.Select(p => new PointF(x(p.XValue), y(p.YValue))).ToArray());
        }
    }
}
