using System;

namespace UIComponents
{
	/// <summary>
	/// Where an AutoLayoutPanel puts its items along an axis.
	/// </summary>
	public enum AutoLayoutAlignment
	{
		/// <summary>
		/// At the top or left edge
		/// </summary>
		TopOrLeft,
		/// <summary>
		/// In the middle
		/// </summary>
		Center,
		/// <summary>
		/// At the bottom or right edge
		/// </summary>
		BottomOrRight
	}
}
