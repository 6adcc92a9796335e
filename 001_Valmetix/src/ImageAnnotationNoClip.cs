/*
 * Draws the annotation's image at a screen point built from its position plus offset, after the
 * inherited rendering has run. The size comes from Width and Height, and a missing dimension is
 * filled in from the image's own aspect ratio. Alignment then shifts the top-left corner, and one
 * DrawImage call draws the image without setting any clip region here.
 */
using OxyPlot;
using OxyPlot.Annotations;

namespace Valmetix {
    /// <summary>
    /// Renders an image over a PlotModel, like ImageAnnotation, but with clipping turned off.
    /// </summary>
    public class ImageAnnotationNoClip : ImageAnnotation {

        public override void Render(IRenderContext rc) {
            base.Render(rc);

            ScreenPoint origin = GetPoint(this.X, this.Y, rc, this.PlotModel);
            ScreenVector offset = GetVector(this.OffsetX, this.OffsetY, rc, this.PlotModel);
            ScreenPoint point = origin + offset;
            ScreenVector size = GetVector(this.Width, this.Height, rc, this.PlotModel);
            double width = size.X;
            double height = size.Y;
            // When both dimensions are NaN, the image's natural pixel size is used.
            if (double.IsNaN(width) && double.IsNaN(height))
            {
                width = this.ImageSource.Width;
                height = this.ImageSource.Height;
            }

            if (double.IsNaN(width))
            {
                // For a 200x100 image and a height of 50, the width is 50/100*200 = 100.
                width = height / this.ImageSource.Height * this.ImageSource.Width;
            }

            if (double.IsNaN(height))
            {
                height = width / this.ImageSource.Width * this.ImageSource.Height;
            }

            // We can handle negative sizes...
            width = System.Math.Abs(width);
            height = System.Math.Abs(height);

            double x = point.X;
            double y = point.Y;
            HorizontalAlignment horizontalAlignment = this.HorizontalAlignment;
            VerticalAlignment verticalAlignment = this.VerticalAlignment;
            // For a width of 100, Center alignment moves x left by 50 and Right moves it left by
            // 100.
            if (horizontalAlignment == HorizontalAlignment.Center)
            {
                x -= width * 0.5;
            }
            else if (horizontalAlignment == HorizontalAlignment.Right)
            {
                x -= width;
            }

            if (verticalAlignment == VerticalAlignment.Middle)
            {
                y -= height * 0.5;
            }
            else if (verticalAlignment == VerticalAlignment.Bottom)
            {
                y -= height;
            }

            // Opacity and Interpolate are passed through unchanged.
            rc.DrawImage(ImageSource, x, y, width, height, this.Opacity, Interpolate);
        }
    }
}
