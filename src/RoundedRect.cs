using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace UIComponents
{
	/// <summary>
	/// Builds the outline of a rectangle with rounded corners.
	/// </summary>
	public class RoundedRect
	{
		/// <summary>
		/// A closed path of rect with every corner rounded by radius.
		/// </summary>
		public static GraphicsPath CreatePath(Rectangle rect, int radius)
		{
			return CreatePath(rect, radius, 0, CornerType.All);
		}

		/// <summary>
		/// A closed path of rect, less inset on every side, with the corners that corners names
		/// rounded by radius and the others square. Radius 0 or CornerType.None gives the plain
		/// rectangle. The caller owns the path and disposes it.
		/// </summary>
		public static GraphicsPath CreatePath(Rectangle rect, int radius, int inset, CornerType corners)
		{
			rect.Inflate(-inset, -inset);
			GraphicsPath path = new GraphicsPath();
			// The arcs cannot be wider or taller than the rectangle itself.
			int diameter = Math.Min(radius << 1, Math.Min(rect.Width, rect.Height));
			if (diameter <= 0 || corners == CornerType.None)
			{
				path.AddRectangle(rect);
				return path;
			}
			Rectangle arc = new Rectangle(rect.Location, new Size(diameter, diameter));
			AddCorner(path, arc, rect.Left, rect.Top, (corners & CornerType.TopLeft) != 0, 180);
			arc.X = rect.Right - diameter;
			AddCorner(path, arc, rect.Right, rect.Top, (corners & CornerType.TopRight) != 0, 270);
			arc.Y = rect.Bottom - diameter;
			AddCorner(path, arc, rect.Right, rect.Bottom, (corners & CornerType.BottomRight) != 0, 0);
			arc.X = rect.Left;
			AddCorner(path, arc, rect.Left, rect.Bottom, (corners & CornerType.BottomLeft) != 0, 90);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Adds a quarter arc in arc starting at startAngle, or the square corner point (x, y).
		/// </summary>
		private static void AddCorner(GraphicsPath path, Rectangle arc, int x, int y, bool isRounded, float startAngle)
		{
			if (isRounded)
				path.AddArc(arc, startAngle, 90);
			else
				path.AddLine(x, y, x, y);
		}
	}
}
