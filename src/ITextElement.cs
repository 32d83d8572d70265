using System;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// EventHandler for TextElementPropertyChangeEvent.
	/// </summary>
	public delegate void TextElementPropertyChangeEventHandler (object sender, TextElementPropertyChangeEventArgs e);

	/// <summary>
	/// Enum to specify which TextElement property generated the
	/// TextElementPropertyChangeEvent
	/// </summary>
	public enum TextElementProperty
	{
		/// <summary>
		/// TextElement.Prefix
		/// </summary>
		PrefixProperty,
		/// <summary>
		/// TextElement.Text
		/// </summary>
		TextProperty,
		/// <summary>
		/// TexElement.Image
		/// </summary>
		ImageProperty,
		/// <summary>
		/// TextElement.TextStyle
		/// </summary>
		StyleProperty,
		/// <summary>
		/// TextElement.Visible
		/// </summary>
		VisibleProperty,
		/// <summary>
		/// Miscellaneous properties of TextElement
		/// </summary>
		OtherProperty
	};

	/// <summary>
	/// Event that occurs when a TextElementProperty changes.
	/// </summary>
	public class TextElementPropertyChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Readonly and set only by the constructor, so one args instance can be handed on
		/// unchanged from a style to element listeners. None of those listeners can alter the value
		/// the others see.
		/// </summary>
		private readonly TextElementProperty property;

		/// <summary>
		/// Constructor for TextElementPropertyChangeEvent.
		/// </summary>
		/// <remarks>
		/// Used to create TextElementPropertyChangeEvent.
		/// </remarks>
		/// <param name="property">Property that changed</param>
		public TextElementPropertyChangeEventArgs (TextElementProperty property)
		{
			this.property = property;
		}

		/// <summary>
		/// Property that changed
		/// </summary>
		public TextElementProperty Property
		{
			get { return property; }
		}
	}
}
