using System;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// A background and a foreground colour, such as the hot and normal colours of a tile's
	/// image frame.
	/// </summary>
	public class ColorPair
	{
		private Color background;
		private Color foreground;

		/// <summary>
		/// Creates a pair of the given colours.
		/// </summary>
		public ColorPair(Color background, Color foreground)
		{
			this.background = background;
			this.foreground = foreground;
		}

		/// <summary>
		/// Background colour
		/// </summary>
		public Color Background
		{
			get { return background; }
			set { background = value; }
		}

		/// <summary>
		/// Foreground colour
		/// </summary>
		public Color Foreground
		{
			get { return foreground; }
			set { foreground = value; }
		}
	}
}
