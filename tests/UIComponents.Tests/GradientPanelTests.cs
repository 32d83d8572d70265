/*
 * Renders a 100x60 red-to-blue GradientPanel with radius-20 corners to a bitmap through Helpers
 * and samples its pixels. RoundedRect.CreatePath and ExtendedColor are checked directly.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Xunit;

namespace UIComponents.Tests
{
	public class GradientPanelTests
	{
		private static GradientPanel CreatePanel()
		{
			GradientPanel panel = new GradientPanel();
			panel.Size = new Size(100, 60);
			panel.Gradient = new GradientColor(Color.Red, Color.Blue);
			panel.CornerType = CornerType.All;
			panel.CurveRadius = 20;
			return panel;
		}

		[Fact]
		public void PaintsTheGradientInsideTheRoundedCorners()
		{
			GradientPanel panel = CreatePanel();
			panel.BorderStyle = BorderStyle.FixedSingle;
			panel.BorderColor = Color.Lime;
			using (Form form = Helpers.Show(panel))
			using (Bitmap bitmap = Helpers.Draw(panel))
			{
				// Samples taken at mid-height go from mostly red on the left, through a mix in the
				// middle, to mostly blue on the right.
				Color left = bitmap.GetPixel(3, 30), middle = bitmap.GetPixel(50, 30), right = bitmap.GetPixel(95, 30);
				Assert.True(left.R > 200 && left.B < 50, left.ToString());
				Assert.True(middle.R > 60 && middle.B > 60, middle.ToString());
				Assert.True(right.B > 200 && right.R < 50, right.ToString());
				// Point (1,1) lies outside the top-left arc of radius 20, so the gradient is not
				// painted there.
				Assert.NotEqual(bitmap.GetPixel(1, 1), left);
				// The last column, x 99, carries the lime border.
				Color border = bitmap.GetPixel(99, 30);
				Assert.True(border.G > 100, border.ToString());
			}
		}

		[Fact]
		public void HoldsStartUpToTheOffsetAndPaintsGreyWhenDisabled()
		{
			GradientPanel panel = CreatePanel();
			panel.GradientOffset = 0.5;
			panel.Enabled = false;
			using (Form form = Helpers.Show(panel))
			using (Bitmap bitmap = Helpers.Draw(panel))
			{
				// With the offset at 0.5, x 10 and x 40 both lie before the middle and get the
				// same start colour. While disabled, both ends come out grey.
				Assert.Equal(bitmap.GetPixel(10, 30).ToArgb(), bitmap.GetPixel(40, 30).ToArgb());
				Assert.True(Helpers.IsGrey(bitmap.GetPixel(40, 30)));
				Assert.True(Helpers.IsGrey(bitmap.GetPixel(90, 30)));
			}
		}

		[Fact]
		public void RoundsOnlyTheNamedCorners()
		{
			// A 40x40 square is rounded by 10 only at the top-left and bottom-right. Points (1,1)
			// and (39,39) fall outside those arcs, while the square corners still contain (38,1)
			// and (1,38).
			using (GraphicsPath path = RoundedRect.CreatePath(new Rectangle(0, 0, 40, 40), 10, 0, CornerType.TopLeft | CornerType.BottomRight))
			{
				Assert.False(path.IsVisible(1, 1));
				Assert.True(path.IsVisible(38, 1));
				Assert.True(path.IsVisible(1, 38));
				Assert.False(path.IsVisible(39, 39));
			}
			// Radius 0 makes the diameter 0, so the path is the plain rectangle with bounds of
			// exactly 40x40.
			using (GraphicsPath path = RoundedRect.CreatePath(new Rectangle(0, 0, 40, 40), 0))
			{
				Assert.True(path.IsVisible(0, 0));
				Assert.Equal(new RectangleF(0, 0, 40, 40), path.GetBounds());
			}
		}

		[Fact]
		public void ExtendedColorKeepsHueAndBrightness()
		{
			Color color = Color.FromArgb(200, 60, 40);
			// With saturation 0, q and p both equal the brightness, so all three channels are the
			// same. For 200,60,40 the brightness is (200 + 40) / 2 / 255, about 0.47, and each
			// channel is 120.
			Color grey = new ExtendedColor(color, 0.0);
			Assert.True(grey.R == grey.G && grey.G == grey.B);
			Assert.Equal(color.GetBrightness(), grey.GetBrightness(), 2);
			// Feeding back the colour's own saturation rebuilds the same ARGB value after
			// rounding.
			Color same = new ExtendedColor(color, color.GetSaturation());
			Assert.Equal(color.ToArgb(), same.ToArgb());
		}
	}
}
