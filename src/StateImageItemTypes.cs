using System;

namespace UIComponents
{
	/// <summary>
	/// The state of an IconPanelItem, and the index of its picture in an ImageSet.
	/// </summary>
	public enum StateImageItemTypes
	{
		/// <summary>
		/// Not hovered or pressed
		/// </summary>
		Normal,
		/// <summary>
		/// Under the pointer
		/// </summary>
		Highlight,
		/// <summary>
		/// Pressed
		/// </summary>
		Pressed,
		/// <summary>
		/// Disabled
		/// </summary>
		Disabled
	}
}
