using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using UIComponents.Designers;

namespace UIComponents
{
	/// <summary>
	/// A TextElement is a string of text (<see cref="Text"/> or other object)
	/// with an optional <see cref="Prefix"/> text and an optional <see cref="Image"/>.
	/// </summary>
	[Serializable]
	[DefaultProperty("Text")]
	[TypeConverter(typeof(TextElementTypeConverter))]
	[DefaultEvent("PropertyChange")]
	public class TextElement: ITextElement
	{
		/// <summary>
		/// Constructor for an empty TextElement.
		/// </summary>
		public TextElement (): this(string.Empty){}

		/// <summary>
		/// Constructor for a text only TextElement.
		/// </summary>
		/// <param name="text">Text for TextElement</param>
		public TextElement (string text)
		{
			// Prefix and image keep their field defaults: an empty prefix and no image.
			this.text = text;
		}

		/// <summary>
		/// Constructor for a text only TextElement.
		/// </summary>
		/// <param name="element">Object for TextElement text</param>
		public TextElement (object element): this(element.ToString()){}

		/// <summary>
		/// Constructor for a TextElement without an image.
		/// </summary>
		/// <param name="prefix">Prefix text for TextElement</param>
		/// <param name="element">Element for TextElement text</param>
		public TextElement(string prefix, object element): this (prefix, element.ToString(), null){}

		/// <summary>
		/// Constructor for a TextElement without an image.
		/// </summary>
		/// <param name="prefix">Prefix text for TextElement</param>
		/// <param name="text">Text for TextElement</param>
		public TextElement(string prefix, string text): this (prefix, text, null){}

		/// <summary>
		/// Constructor for a TextElement with a custom image.
		/// </summary>
		/// <param name="prefix">Prefix text for TextElement</param>
		/// <param name="text">Text for TextElement</param>
		/// <param name="image">Image for TextElement</param>
		public TextElement (string prefix, string text, Image image)
		{
			// Fields are assigned directly, so no change event is raised while constructing.
			this.prefix = prefix;
			this.text = text;
			this.image = image;
		}

		/// <summary>
		/// Constructor for a TextElement with a styles
		/// </summary>
		/// <param name="textStyle">TextStyle of this TextElement</param>
		public TextElement (TextStyle textStyle)
		{
			// Goes through the TextStyle property rather than the field so the style's change
			// handler gets subscribed. Assigning the field directly would leave later style
			// changes unforwarded.
			TextStyle = textStyle;
		}

		/// <summary>
		/// EventHandlers can be added to this event to be notified
		/// when a TextElementProperty changes
		/// </summary>
		/// <remarks>
		/// <see cref="TextElementPropertyChangeEventArgs"/> for
		/// a list of properties and corresponding enums
		/// </remarks>
		public event TextElementPropertyChangeEventHandler PropertyChange
		{
			// Explicit accessors over a private field let OnPropertyChange and the style forwarder
			// invoke the same list. Removing the last handler leaves the field null, hence the
			// null checks before invoking.
			add { propertyChangeListeners += value; }
			remove { propertyChangeListeners -= value; }
		}

		/// <summary>
		/// Font to use for TextElement
		/// </summary>
		/// <remarks>
		/// <para>
		/// Taken from <see cref="TextStyle"/>; null if <see cref="TextStyle"/> is null.
		/// </para>
		/// </remarks>
		[Category ("Appearance")]
		[Description ("Font of the TextElement")]
		public Font Font
		{
			// Style-derived values are read from the style on every get, so they follow later
			// changes to the style without copying anything.
			get { return (textStyle != null)? textStyle.Font: null;}
		}

		/// <summary>
		/// Foreground color of this TextElement
		/// </summary>
		/// <remarks>
		/// <para>
		/// If <see cref="TextStyle"/> is null then this
		/// property is Empty.
		/// </para>
		/// </remarks>
		[Description ("ForeColor of the TextElement")]
		[Category ("Appearance")]
		public Color TextColor
		{
			get
			{
				return (textStyle != null)? textStyle.TextColor: Color.Empty;
			}
		}

		/// <summary>
		/// Background color of this TextElement
		/// </summary>
		/// <remarks>
		/// This property is only used if <see cref="TextStyle"/> is set.
		/// </remarks>
		[Category ("Appearance")]
		[Description ("BackColor of the TextElement")]
		public Color BackColor
		{
			get
			{
				return (textStyle != null)? textStyle.BackColor: Color.Empty;
			}
		}
		
		/// <summary>
		/// Horizontal alignment of the text in this element
		/// </summary>
		/// <remarks>
		/// This property is only used if <see cref="TextStyle"/> is set.
		/// </remarks>
		[Category ("Appearance")]
		[Description ("Horizontal Alignment of the TextElement")]
		public StringAlignment HorzAlign
		{
			get
			{
				return (textStyle != null)? textStyle.HorzAlign: StringAlignment.Near;
			}
		}
		
		/// <summary>
		/// Vertical alignment of the text in this element
		/// </summary>
		/// <remarks>
		/// This property is only used if <see cref="TextStyle"/> is set.
		/// </remarks>
		[Description ("Vertical Alignment of the TextElement")]
		[Category ("Appearance")]
		public StringAlignment VertAlign
		{
			get
			{
				return (textStyle != null)? textStyle.VertAlign: StringAlignment.Near;
			}
		}
		
		/// <summary>
		/// Pre/Post offset for spacing adjustments
		/// </summary>
		/// <remarks>
		/// This property is only used if <see cref="TextStyle"/> is set.
		/// </remarks>
		[Category ("Appearance")]
		[Description ("Pre/Post Kerning adjustment fo the TextElement")]
		public Size SpacingAdjustment
		{
			get
			{
				return (textStyle != null)? textStyle.SpacingAdjustment: Size.Empty;
			}
		}
		
		/// <summary>
		/// Left indent adjustment (in pixels)
		/// </summary>
		/// <remarks>
		/// Taken from <see cref="TextStyle"/>; zero if <see cref="TextStyle"/> is null.
		/// </remarks>
		[Category ("Appearance")]
		[Description ("Left Indent (in pixels) of the TextElement")]
		public int Indent
		{
			get
			{
				return (textStyle != null)? textStyle.Indent: 0;
			}
		}

		/// <summary>
		/// Prefix text, if any
		/// </summary>
		/// <remarks>
		/// <para>
		/// If there is a prefix then it is separated from the text with a ": "
		/// (i.e. Text is combined into this format for display: "Prefix: Text").
		/// </para>
		/// </remarks>
		[Browsable (true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category ("Appearance")]
		[Description ("Label text for TextElement")]
		public string Prefix
		{
			get { return prefix; }

			set
			{
				// String equality compares by value, but null and empty differ, so replacing ""
				// with null still raises an event.
				if (prefix != value)
				{
					prefix = value;
					OnPropertyChange (TextElementProperty.PrefixProperty);
				}
			}
		}

		/// <summary>
		/// Text for element
		/// </summary>
		[Description ("Text of the TextElement")]
		[Browsable (true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category ("Appearance")]
		public string Text
		{
			get { return text; }

			set
			{
				if (text != value)
				{
					text = value;
					OnPropertyChange (TextElementProperty.TextProperty);
				}
			}
		}

		/// <summary>
		/// Image for TextElement (effective image).
		/// </summary>
		/// <remarks>
		/// <para>
		/// Gets (the <see cref="TextStyle"/> image at <see cref="ImageIndex"/> if a style is set
		/// and the index is not -1, otherwise <see cref="CustomImage"/>) or
		/// sets the image (<see cref="CustomImage"/>).
		/// </para>
		/// </remarks>
		[Category ("Appearance")]
		[Description ("Custom Image for the TextElement")]
		[Browsable (true)]
		[DefaultValue((string)null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image
		{
			get
			{
				// While a style is set and the index is not -1, the stored image is ignored.
				// Setting Image then changes only CustomImage, yet still raises ImageProperty.
				return (textStyle != null && imageIndex != -1)?
						textStyle.GetImage (imageIndex): image;
			}

			set
			{
				// Image has no value equality, so a different instance of an identical picture
				// still counts as a change.
				if (image != value)
				{
					image = value;
					OnPropertyChange (TextElementProperty.ImageProperty);
				}
			}
		}

		/// <summary>
		/// Image for TextElement (stored image).
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public Image CustomImage
		{
			get { return image; }
		}
		
		/// <summary>
		/// ImageIndex for image in the <see cref="TextStyle"/> image set for the TextElement
		/// </summary>
		/// <remarks>
		/// If a <see cref="TextStyle"/> is set and the index is not -1, the image from the
		/// style is used instead of the custom image.
		/// </remarks>
		[Category ("Appearance")]
		[Description ("ImageIndex (into TextStyle.ImageSet) for the TextElement")]
		[DefaultValue (-1)]
		[Browsable (true)]
		public int ImageIndex
		{
			get { return imageIndex; }

			set
			{
				if (imageIndex != value)
				{
					imageIndex = value;
					// Raises OtherProperty, not ImageProperty, even though the effective Image may
					// change. Listeners tracking the picture must watch both.
					OnPropertyChange (TextElementProperty.OtherProperty);
				}
			}
		}

		/// <summary>
		/// <see cref="TextStyle"/> of this TextElement
		/// </summary>
		/// <remarks>
		/// <para>
		/// Not used if null.
		/// </para>
		/// </remarks>
		[Description ("TextStyle defining formatting of the TextElement")]
		[Category ("Appearance")]
		[Browsable (true)]
		[RefreshProperties (RefreshProperties.Repaint)]
		public TextStyle TextStyle
		{
			get { return textStyle; }

			set
			{
				if (textStyle != value)
				{
					// Detach from the old style first so it stops forwarding its changes here and
					// stops holding this element as a listener.
					if (textStyle != null)
						textStyle.PropertyChange -= new TextElementPropertyChangeEventHandler (textStyle_PropertyChange);

					textStyle = value;

					if (textStyle != null)
						textStyle.PropertyChange += new TextElementPropertyChangeEventHandler (textStyle_PropertyChange);

					// Raised after the swap so listeners reading Font, colors or alignment already
					// see the new style.
					OnPropertyChange (TextElementProperty.StyleProperty);
				}
			}
		}

		/// <summary>
		/// Visibility flag for TextElement
		/// </summary>
		/// <remarks>
		/// <para>True by default.</para>
		/// </remarks>
		[Description ("true if the TextElement is visible")]
		[Category ("Behavior")]
		[Browsable (true)]
		[DefaultValue (true)]
		public bool Visible
		{
			get { return visible; }

			set
			{
				if (visible != value)
				{
					visible = value;
					OnPropertyChange (TextElementProperty.VisibleProperty);
				}
			}
		}

		/// <summary>
		/// Access to additional property values.
		/// </summary>
		/// <remarks>
		/// Properties identified by strings.
		/// Available programmatically at runtime.
		/// </remarks>
		[Browsable (false)]
		public object this [string key] {get {return Properties [key];} set {Properties [key] = value;}}

		#region Overrides

		public override string ToString ()
		{
			string s = string.Empty;

			// Null or empty prefix drops the separator. For example, Prefix "Room" with Text "A1"
			// gives "Room: A1", and an empty Prefix gives "A1".
			if (Prefix != null && Prefix != string.Empty)
				s += Prefix + ": ";

			return s + Text;
		}

		#endregion

		#region Implementation

		protected Hashtable Properties
		{
			get
			{
				// The lock makes concurrent first calls share one table instead of each creating
				// its own. The table is not serialized, so after deserialization it starts again
				// empty.
				lock (this)
				{
					if (properties == null)
						properties = new Hashtable ();
				}

				return properties;
			}
		}

		protected virtual void OnPropertyChange (TextElementProperty property)
		{
			// Listeners run synchronously on the thread that set the property.
			if (propertyChangeListeners != null)
				propertyChangeListeners (this, new TextElementPropertyChangeEventArgs (property));
		}

		private string prefix = string.Empty;
		private string text = string.Empty;
		private Image image = null;
		private int imageIndex = -1;
		private bool visible = true;
		/// <summary>
		/// The extra values, the style and the listeners are not serialized. After deserialization
		/// the style-derived getters return their fallbacks, and Image returns the stored image.
		/// </summary>
		[NonSerialized]
		private Hashtable properties;
		[NonSerialized]
		private TextStyle textStyle = null;
		[NonSerialized]
		private TextElementPropertyChangeEventHandler propertyChangeListeners = null;

		/// <summary>
		/// Forwards the style's own args, so the reported property is whatever the style raised.
		/// The sender becomes this element rather than the style.
		/// </summary>
		private void textStyle_PropertyChange (object sender, TextElementPropertyChangeEventArgs e)
		{
			if (propertyChangeListeners != null)
				propertyChangeListeners (this, e);
		}

		#endregion
	}
}
