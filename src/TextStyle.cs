using System;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// The formatting that TextElements share: font, colours, alignment, spacing, indent and a set
	/// of images. A change raises PropertyChange, StyleProperty for the formatting values and
	/// ImageProperty for the image set.
	/// </summary>
	public class TextStyle
	{
		private Font font;
		private Color textColor = Color.Empty;
		private Color backColor = Color.Empty;
		private StringAlignment horzAlign = StringAlignment.Near;
		private StringAlignment vertAlign = StringAlignment.Near;
		private Size spacingAdjustment = Size.Empty;
		private int indent;
		private ImageSet imageSet;

		/// <summary>
		/// Raised when a value of the style changes
		/// </summary>
		public event TextElementPropertyChangeEventHandler PropertyChange;

		/// <summary>
		/// Font of the text
		/// </summary>
		public Font Font
		{
			get { return font; }
			set
			{
				if (font != value)
				{
					font = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Foreground colour of the text
		/// </summary>
		public Color TextColor
		{
			get { return textColor; }
			set
			{
				if (textColor != value)
				{
					textColor = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Background colour of the text
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set
			{
				if (backColor != value)
				{
					backColor = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Horizontal alignment of the text
		/// </summary>
		public StringAlignment HorzAlign
		{
			get { return horzAlign; }
			set
			{
				if (horzAlign != value)
				{
					horzAlign = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Vertical alignment of the text
		/// </summary>
		public StringAlignment VertAlign
		{
			get { return vertAlign; }
			set
			{
				if (vertAlign != value)
				{
					vertAlign = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Pre/Post offset for spacing adjustments
		/// </summary>
		public Size SpacingAdjustment
		{
			get { return spacingAdjustment; }
			set
			{
				if (spacingAdjustment != value)
				{
					spacingAdjustment = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Left indent in pixels
		/// </summary>
		public int Indent
		{
			get { return indent; }
			set
			{
				if (indent != value)
				{
					indent = value;
					OnPropertyChange(TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// The images that TextElement.ImageIndex picks from
		/// </summary>
		public ImageSet ImageSet
		{
			get { return imageSet; }
			set
			{
				if (imageSet != value)
				{
					imageSet = value;
					OnPropertyChange(TextElementProperty.ImageProperty);
				}
			}
		}

		/// <summary>
		/// The picture of ImageSet at index, or null without an image set.
		/// </summary>
		public Image GetImage(int index)
		{
			return (imageSet != null) ? imageSet.Images[index] : null;
		}

		protected virtual void OnPropertyChange(TextElementProperty property)
		{
			if (PropertyChange != null)
				PropertyChange(this, new TextElementPropertyChangeEventArgs(property));
		}
	}
}
