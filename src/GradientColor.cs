using System;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// The start and end colours of a two-colour gradient. A reference type: the controls that
	/// hold one compare it by reference.
	/// </summary>
	public class GradientColor
	{
		private Color start;
		private Color end;

		/// <summary>
		/// Creates a gradient from start to end.
		/// </summary>
		public GradientColor(Color start, Color end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Creates a copy of another gradient, so changing the copy leaves the original as it is.
		/// </summary>
		public GradientColor(GradientColor gradientColor) : this(gradientColor.Start, gradientColor.End)
		{
		}

		/// <summary>
		/// Colour at the start of the gradient
		/// </summary>
		public Color Start
		{
			get { return start; }
			set { start = value; }
		}

		/// <summary>
		/// Colour at the end of the gradient
		/// </summary>
		public Color End
		{
			get { return end; }
			set { end = value; }
		}
	}
}
