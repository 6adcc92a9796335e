/*
 * Custom OxyPlot pieces for drawing an audiogram: a line series that draws its own marker shapes,
 * a logarithmic axis with fixed ticks, and an image annotation that computes its own placement.
 * AudiogramLineSeries draws its line, then passes the unsmoothed screen points to
 * DrawAudioMarkers. DrawAudioMarkers drops points that share a pixel bin and skips points outside
 * the clip rectangle. It collects each remaining point's shape from AddAudioMarkerGeometry into
 * ellipse, rectangle, polygon and line-segment lists, then draws each list with one batched call.
 * The M and A constants are shared proportions for those shapes.
 */
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using static OxyPlot.ScreenPointHelper;

namespace Valmetix.Core.Charting
{

    /// <summary>
    /// NotHeardRight and NotHeardLeft are built only in AddAudioMarkerGeometry's second switch, and
    /// None turns marker drawing off entirely.
    /// </summary>
    public enum AudioMarkerType
    {
        None,
        Circle,
        Square,
        Diamond,
        Triangle,
        Cross,
        Plus,
        Star,
        Custom,
        NotHeardRight,
        NotHeardLeft,
    }

    public class AudiogramLineSeries : LineSeries
    {
        /// <summary>
        /// RenderLineAndMarkers checks this property, not the inherited MarkerType, to decide
        /// whether and how markers are drawn.
        /// </summary>
        public AudioMarkerType AudioMarkerType
        {
            get;
            set;
        }

        /// <summary>
        /// Overrides the base rendering so the line can follow interpolated points while the
        /// markers stay on the original data points.
        /// </summary>
        protected override void RenderLineAndMarkers(IRenderContext rc, OxyRect clippingRect, IList<ScreenPoint> pointsToRender)
        {
            IList<ScreenPoint> actualPoints = pointsToRender;

            if (this.InterpolationAlgorithm != null)
            {
                // Points closer together than MinimumSegmentLength are thinned before smoothing,
                // and the smoothed result is used only for the line.
                var resampledPoints = ResamplePoints(pointsToRender, MinimumSegmentLength);
                actualPoints = this.InterpolationAlgorithm.CreateSpline(resampledPoints, false, 0.25);
            }

            if (this.StrokeThickness > 0 && this.ActualLineStyle != LineStyle.None)
            {
                this.RenderLine(rc, clippingRect, actualPoints);
            }

            if (this.AudioMarkerType != AudioMarkerType.None)
            {
                // With MarkerResolution set, the marker bins are anchored at the screen position
                // of the data minimum, so the binning follows the data rather than the screen
                // corner.
                var origin = this.MarkerResolution > 0 ? this.Transform(this.MinX, this.MinY) : new ScreenPoint();

                // pointsToRender is passed rather than the smoothed points, so markers sit on the
                // measured values, and the one-entry size list gives every marker MarkerSize.
                AudiogramRenderingExtensions.DrawAudioMarkers(rc, clippingRect, pointsToRender, this.AudioMarkerType, this.MarkerOutline, new[] { this.MarkerSize }, this.ActualMarkerFill, this.MarkerStroke, this.MarkerStrokeThickness, this.MarkerResolution, origin);
            }
        }
    }

    public class AudiogramLogarithmicAxis : LogarithmicAxis
    {
        /// <summary>
        /// Returns the same eight positions whatever the axis range or zoom, labels exactly those
        /// positions, and produces no minor ticks.
        /// </summary>
        public override void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            majorLabelValues = new List<double>() { 0.125, 0.25, 0.5, 1, 2, 4, 6, 8 };
            majorTickValues = new List<double>() { 0.125, 0.25, 0.5, 1, 2, 4, 6, 8 };
            minorTickValues = new List<double>();
        }
    }

    //
    // My OxyPlot Extensions
    //
    public static class AudiogramRenderingExtensions
    {

        /// <summary>
        /// M1 = tan 30° ≈ 0.577 and M2 = sqrt(1 + M1²) ≈ 1.155, which is 1/cos 30°; together they
        /// set the triangle and diamond proportions.
        /// </summary>
        static readonly double M1 = Math.Tan(30 * (Math.PI / 180));
        static readonly double M2 = Math.Sqrt(1 + M1 * M1);

        /// <summary>
        /// M3 = tan 45° ≈ 1, so the diagonal strokes of Cross, Star and NotHeardLeft reach about
        /// size along each axis.
        /// </summary>
        static readonly double M3 = Math.Tan(45 * (Math.PI / 180));

        /// <summary>
        /// A1 is the arrow tip distance and A2 the arrowhead stroke length, both in multiples of
        /// size; with size 4 the tip is 8 screen units out on each axis and each head stroke is 6
        /// units long.
        /// </summary>
        static readonly double A1 = 2;
        static readonly double A2 = 1.5;


        /// <summary>
        /// Groups marker geometry by primitive and issues at most one draw call per group, instead
        /// of one call per point.
        /// </summary>
        public static void DrawAudioMarkers(
            
            this IRenderContext rc,
            OxyRect clippingRectangle, 
            IList<ScreenPoint> markerPoints,
            AudioMarkerType markerType, 
            IList<ScreenPoint> markerOutline, 
            IList<double> markerSize, 
            OxyColor markerFill,
            OxyColor markerStroke, 
            double markerStrokeThickness, 
            int resolution = 0,
            ScreenPoint binOffset = new ScreenPoint())
        {
            if (markerType == AudioMarkerType.None)
            {
                return;
            }

            int n = markerPoints.Count;
            var ellipses = new List<OxyRect>(n);
            var rects = new List<OxyRect>(n);
            var polygons = new List<IList<ScreenPoint>>(n);
            var aspoints = new List<ScreenPoint>(n);

            // Records the pixel bins already occupied; it is used only when resolution > 1.
            var hashes = new Dictionary<uint, bool>();
            // i counts every input point, skipped ones included, so it stays aligned with the
            // markerSize indices.
            int i = 0;

            double clipLeft = clippingRectangle.Left;
            double clipRight = clippingRectangle.Right;
            double clipTop = clippingRectangle.Top;
            double clipBottom = clippingRectangle.Bottom;

            foreach (var p in markerPoints)
            {
                if (resolution > 1)
                {
                    // Filter out points too close to each other. The screen pixels being drawn over,
                    // the drawing will be deterministic and side effect free even if markers are clamped
                    // in length, and the merging will be transparent to the user (while the underlying
                    // data being drawn is kept clean).

                    var ix = (int)((p.X - binOffset.X) / resolution);
                    var iy = (int)((p.Y - binOffset.Y) / resolution);

                    // Packs the bin indices into one key, with ix shifted into the high 16 bits
                    // and iy added below it; for example, bin (3, 5) gives 3·65536 + 5 = 196613.
                    uint hash = (uint)(((ix) << 16) + (iy));
                    if (hashes.ContainsKey(hash))
                    {
                        // The first point in a bin wins, and later points in the same bin draw
                        // nothing but still advance i.
                        i++;
                        continue;
                    }

                    hashes.Add(hash, true);
                }

                // Points lying exactly on a clip edge still count as inside, and their whole shape
                // is added even where it extends past the edge.
                var isOutside = p.X < clipLeft || p.X > clipRight || p.Y < clipTop || p.Y > clipBottom;
                if (!isOutside)
                {
                    // Falls back to the first size when markerSize has fewer entries than there
                    // are points; an empty markerSize would throw on this index.
                    var si = i < markerSize.Count ? i : 0;
                    AddAudioMarkerGeometry(p, markerType, markerOutline, markerSize[si], ellipses, rects, polygons, aspoints);
                }

                i++;
            }

            if (ellipses.Count > 0)
            {
                rc.DrawEllipses(ellipses, markerFill, markerStroke, markerStrokeThickness);
            }

            if (rects.Count > 0)
            {
                rc.DrawRectangles(rects, markerFill, markerStroke, markerStrokeThickness);
            }

            if (polygons.Count > 0)
            {
                rc.DrawPolygons(polygons, markerFill, markerStroke, markerStrokeThickness);
            }

            if (aspoints.Count > 0)
            {
                // aspoints is read as consecutive start/end pairs, so every shape must add an even
                // number of points, and these segments get stroke only, with no fill.
                rc.DrawLineSegments(aspoints, markerStroke, markerStrokeThickness);
            }
        }

        /// <summary>
        /// Appends one marker's geometry to the list matching its primitive; Star passes through
        /// both switches, getting the plus in the first and the diagonal cross in the second.
        /// </summary>
        private static void AddAudioMarkerGeometry(
            ScreenPoint p, 
            AudioMarkerType type,
            IEnumerable<ScreenPoint> outline, 
            double size, 
            IList<OxyRect> ellipses,
            IList<OxyRect> rects, 
            IList<IList<ScreenPoint>> polygons,
            IList<ScreenPoint> lines)
        {
            if (type == AudioMarkerType.Custom)
            {
                if (outline == null)
                {
                    throw new ArgumentNullException("outline", "The outline should be set when MarkerType is 'Custom'.");
                }

                // Outline coordinates are unit offsets scaled by size and moved to p; for example,
                // outline point (1, −1) with size 3 at (10, 10) becomes (13, 7).
                var pts = outline.Select(o => new ScreenPoint(p.X + (o.X * size), p.Y + (o.Y * size))).ToList();
                polygons.Add(pts);
                return;
            }

            switch (type)
            {
                case AudioMarkerType.Circle:
                    // size acts as a radius here, giving a bounding box 2·size square centred on
                    // p.
                    ellipses.Add(new OxyRect(p.X - size, p.Y - size, size * 2, size * 2));
                    break;
                case AudioMarkerType.Square:
                    rects.Add(new OxyRect(p.X - size, p.Y - size, size * 2, size * 2));
                    break;
                case AudioMarkerType.Diamond:
                    // Each vertex lies M2·size, about 1.155·size, from the centre along one axis.
                    polygons.Add(new[] {
                        new ScreenPoint(p.X, p.Y - M2 * size),
                        new ScreenPoint(p.X + M2 * size, p.Y),
                        new ScreenPoint(p.X, p.Y + M2 * size),
                        new ScreenPoint(p.X - M2 * size, p.Y)
                    });
                    break;
                case AudioMarkerType.Triangle:
                    // The base sits M1·size below the centre and the apex M2·size above it; with
                    // size 6 these are +3.46 and −6.93, which puts p at the triangle's centroid.
                    polygons.Add(new[] {
                        new ScreenPoint(p.X - size, p.Y + M1 * size),
                        new ScreenPoint(p.X + size, p.Y + M1 * size),
                        new ScreenPoint(p.X, p.Y - M2 * size)
                    });
                    break;
                case AudioMarkerType.Plus:
                case AudioMarkerType.Star:
                    lines.Add(new ScreenPoint(p.X - size, p.Y));
                    lines.Add(new ScreenPoint(p.X + size, p.Y));
                    lines.Add(new ScreenPoint(p.X, p.Y - size));
                    lines.Add(new ScreenPoint(p.X, p.Y + size));
                    break;
            }

            switch (type)
            {
                case AudioMarkerType.Cross:
                case AudioMarkerType.Star:
                    lines.Add(new ScreenPoint(p.X - size * M3, p.Y - size * M3));
                    lines.Add(new ScreenPoint(p.X + size * M3, p.Y + size * M3));
                    lines.Add(new ScreenPoint(p.X - size * M3, p.Y + size * M3));
                    lines.Add(new ScreenPoint(p.X + size * M3, p.Y - size * M3));
                    break;

                case AudioMarkerType.NotHeardRight:
                    
                    // Draw little circle for zoomed in sanity
                    ellipses.Add(new OxyRect(p.X - size, p.Y - size, size * 2, size * 2));

                    // Draw arrow
                    lines.Add(new ScreenPoint(p.X - size * M1, p.Y + size * M1));
                    // The shaft runs down-left from M1·size to 2·size, which equals A1·size, so it
                    // ends at the arrow tip.
                    lines.Add(new ScreenPoint(p.X - size * 2, p.Y + size * 2));

                    // The two head strokes meet at the tip (−A1·size, +A1·size), one coming from
                    // above and one from the right.
                    lines.Add(new ScreenPoint(p.X - size * A1, p.Y + size * (A1 - A2)));
                    lines.Add(new ScreenPoint(p.X - size * A1, p.Y + size * A1));

                    lines.Add(new ScreenPoint(p.X - size * A1, p.Y + size * A1));
                    lines.Add(new ScreenPoint(p.X - size * (A1 - A2), p.Y + size * A1));
                    break;

                case AudioMarkerType.NotHeardLeft:

                    // Draw "X"
                    lines.Add(new ScreenPoint(p.X - size * M3, p.Y - size * M3));
                    // This stroke runs from the upper-left corner out to the arrow tip (+A1·size,
                    // +A1·size), so the X's lower-right arm also serves as the arrow shaft.
                    lines.Add(new ScreenPoint(p.X + size * A1, p.Y + size * A1));

                    lines.Add(new ScreenPoint(p.X - size * M3, p.Y + size * M3));
                    lines.Add(new ScreenPoint(p.X + size * M3, p.Y - size * M3));

                    // Draw arrow
                    lines.Add(new ScreenPoint(p.X + size * A1, p.Y + size * (A1 - A2)));
                    lines.Add(new ScreenPoint(p.X + size * A1, p.Y + size * A1));

                    lines.Add(new ScreenPoint(p.X + size * A1, p.Y + size * A1));
                    lines.Add(new ScreenPoint(p.X + size * (A1 - A2), p.Y + size * A1));
                    break;
            }
        }
    }

    public class ImageAnnotationNoClip : OxyPlot.Annotations.ImageAnnotation
    {
        /// <summary>
        /// After the base rendering, works out the position and size itself and issues its own
        /// DrawImage call with that geometry.
        /// </summary>
        public override void Render(IRenderContext rc)
        {
            base.Render(rc);

            var basePoint = this.GetPoint(this.X, this.Y, rc, this.PlotModel);

            var offset = this.GetVector(this.OffsetX, this.OffsetY, rc, this.PlotModel);
            var point = basePoint + offset;

            var size = this.GetVector(this.Width, this.Height, rc, this.PlotModel);
            double dx = size.X;
            double dy = size.Y;

            // Calculate missing size
            if (double.IsNaN(dx) && double.IsNaN(dy))
            {
                // When neither Width nor Height is set, the image's own size is used.
                dx = this.ImageSource.Width;
                dy = this.ImageSource.Height;
            }

            if (double.IsNaN(dx))
            {
                // A single missing dimension keeps the image's aspect ratio; a 200×100 image given
                // height 50 gets width 100.
                dx = (dy / this.ImageSource.Height) * this.ImageSource.Width;
            }

            if (double.IsNaN(dy))
            {
                dy = (dx / this.ImageSource.Width) * this.ImageSource.Height;
            }

            // Sizes are made non-negative so the alignment shifts below always move the image up
            // and to the left.
            dx = Math.Abs(dx);
            dy = Math.Abs(dy);

            double x = point.X;
            double y = point.Y;

            var ha = this.HorizontalAlignment;
            var va = this.VerticalAlignment;

            // Alignment says which part of the image sits on the anchor point: Center shifts it
            // left by half the width, Right by the full width, and Left needs no shift.
            if (ha == OxyPlot.HorizontalAlignment.Center)
            {
                x -= dx * 0.5;
            }
            else if (ha == OxyPlot.HorizontalAlignment.Right)
            {
                x -= dx;
            }

            // Vertical alignment works the same way, with Middle shifting up by half the height
            // and Bottom by the full height.
            if (va == OxyPlot.VerticalAlignment.Middle)
            {
                y -= dy * 0.5;
            }
            else if (va == OxyPlot.VerticalAlignment.Bottom)
            {
                y -= dy;
            }

            rc.DrawImage(this.ImageSource, x, y, dx, dy, this.Opacity, this.Interpolate);
        }
    }
}
