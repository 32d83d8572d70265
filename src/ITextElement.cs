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

	/// <summary>
	/// A piece of display text with an optional prefix, image and style, as TextElement holds it.
	/// </summary>
	public interface ITextElement
	{
		/// <summary>
		/// Raised when a TextElementProperty changes
		/// </summary>
		event TextElementPropertyChangeEventHandler PropertyChange;

		/// <summary>
		/// Prefix text, shown before the text with ": "
		/// </summary>
		string Prefix { get; set; }

		/// <summary>
		/// Text of the element
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Image of the element
		/// </summary>
		Image Image { get; set; }

		/// <summary>
		/// Font of the element
		/// </summary>
		Font Font { get; }

		/// <summary>
		/// Foreground colour of the element
		/// </summary>
		Color TextColor { get; }

		/// <summary>
		/// Background colour of the element
		/// </summary>
		Color BackColor { get; }

		/// <summary>
		/// Horizontal alignment of the text
		/// </summary>
		StringAlignment HorzAlign { get; }

		/// <summary>
		/// Vertical alignment of the text
		/// </summary>
		StringAlignment VertAlign { get; }

		/// <summary>
		/// Pre/Post offset for spacing adjustments
		/// </summary>
		Size SpacingAdjustment { get; }

		/// <summary>
		/// Left indent in pixels
		/// </summary>
		int Indent { get; }

		/// <summary>
		/// True if the element is visible
		/// </summary>
		bool Visible { get; set; }
	}
}
