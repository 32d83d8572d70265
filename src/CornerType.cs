using System;

namespace UIComponents
{
	/// <summary>
	/// Which corners of a rectangle are rounded.
	/// </summary>
	[Flags]
	public enum CornerType
	{
		/// <summary>
		/// No corner is rounded
		/// </summary>
		None = 0,
		/// <summary>
		/// Top-left corner
		/// </summary>
		TopLeft = 1,
		/// <summary>
		/// Top-right corner
		/// </summary>
		TopRight = 2,
		/// <summary>
		/// Bottom-left corner
		/// </summary>
		BottomLeft = 4,
		/// <summary>
		/// Bottom-right corner
		/// </summary>
		BottomRight = 8,
		/// <summary>
		/// Every corner
		/// </summary>
		All = TopLeft | TopRight | BottomLeft | BottomRight
	}
}
