using System;

namespace UIComponents
{
	/// <summary>
	/// How an AutoLayoutPanel arranges its items.
	/// </summary>
	public enum AutoLayoutStyle
	{
		/// <summary>
		/// Chosen from the panel's shape: a row, a column or a grid
		/// </summary>
		Automatic,
		/// <summary>
		/// One row
		/// </summary>
		MinimizeRows,
		/// <summary>
		/// One column
		/// </summary>
		MinimizeColumns,
		/// <summary>
		/// A near-square grid
		/// </summary>
		MinimizeBoth
	}
}
