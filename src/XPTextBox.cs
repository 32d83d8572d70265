namespace UIComponents
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Summary description for XPTextBox.
	/// </summary>
	public partial class XPTextBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// Variables for managing the internal state of the XPTextBox
		private System.Drawing.Size textBoxIndent = System.Drawing.Size.Empty;
		private System.Windows.Forms.TextBox textBox1;
		private System.Drawing.Color borderColor;
		private System.Drawing.Color underlineColor;
		private int cornerRadius;
		private string initialText;
		private EventHandler textChangeListeners;

		/// <summary>
		/// Creates an XPTextBox around a plain TextBox.
		/// </summary>
		public XPTextBox() : this(new TextBox())
		{
		}

		/// <summary>
		/// Creates an XPTextBox around the given inner text box, with the defaults its properties
		/// name, and places the inner box.
		/// </summary>
		public XPTextBox(TextBox textBox)
		{
			this.cornerRadius = 3;
			this.borderColor = Color.Black;
			this.underlineColor = Color.Orange;
			this.textBoxIndent = new Size(5, 5);
			this.CommonInit(textBox);
			this.SetTextBoxDimensions();
		}

		// Initializes the underlying TextBox
		private void InitTextBox(System.Windows.Forms.TextBox textBox)
		{
			this.textBox1 = textBox;
			this.SuspendLayout();

			// Configure the underlying textbox
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			// The location is provisional, since SetTextBoxDimensions overwrites it on every
			// resize.
			this.textBox1.Location = new System.Drawing.Point(8, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.TabIndex = 0;
			// Before any Text assignment InitialText is null, and the TextBox shows null as an
			// empty string.
			this.textBox1.Text = this.InitialText;
			this.textBox1.Leave += new EventHandler(this.textBox1_Leave);
			this.textBox1.Enter += new EventHandler(this.textBox1_Enter);
			this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
			this.textBox1.KeyUp += new KeyEventHandler(this.textBox1_KeyUp);
			this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
			this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.Controls.Add(this.textBox1);
			this.ResumeLayout(false);
		}

		//Initialization common to all constructors
		private void CommonInit(TextBox textBox)
		{
			// InitializeComponent sets Size before it attaches the Resize handler, so
			// SetTextBoxDimensions does not run while textBox1 is still unassigned. InitTextBox
			// must follow it.
			this.InitializeComponent();
			this.InitTextBox(textBox);

			// Configure the XPTextBox's ControlStyles
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Painting happens only in OnPaint and is double-buffered to avoid flicker.
			// ResizeRedraw repaints everything on resize because the frame depends on size.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.ContainerControl, true);
			// SupportsTransparentBackColor has to be set first, because Windows Forms rejects a
			// transparent BackColor without it. The base property is used because BackColor here
			// is redirected to the inner text box.
			base.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "XPTextBox";
			this.Size = new System.Drawing.Size(256, 40);
			this.Resize += new EventHandler(this.XPTextBox_Resize);
		}
		#endregion

		#region XPTextBox Properties

		/// <summary>
		/// Gets or sets the background color of the XPTextBox.
		/// </summary>
		/// <value>
		/// The <see cref="Color"/> value of the XPTextBox's <see cref="BackColor"/> property.
		/// The default is the host OS's current window color.
		/// </value>
		/// <seealso cref="ForeColor"/>
		/// <seealso cref="Font"/>
		/// <seealso cref="Text"/>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "SystemColors.Window")]
		[Description("Background Color of the XPTextBox")]
		new public Color BackColor
		{
			// BackColor lives on the inner text box, and OnPaint fills the whole rounded frame
			// with it, so the frame and the text area match.
			get { return this.textBox1.BackColor; }
			set
			{
				if (this.textBox1.BackColor != value)
				{
					this.textBox1.BackColor = value;
					this.OnPropertyChange(XPTextBoxPropertyType.BackColorProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the XPTextBox.
		/// </summary>
		/// <value>
		/// The <see cref="Color"/> value of the XPTextBox's <see cref="ForeColor"/> property.
		/// The default is the host OS's current text color.
		/// </value>
		/// <seealso cref="BackColor"/>
		/// <seealso cref="Font"/>
		/// <seealso cref="Text"/>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "SystemColors.WindowText")]
		[Description("Color of text in the XPTextBox")]
		new public Color ForeColor
		{
			get { return this.textBox1.ForeColor; }
			set
			{
				if (this.textBox1.ForeColor != value)
				{
					this.textBox1.ForeColor = value;
					this.OnPropertyChange(XPTextBoxPropertyType.ForeColorProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the radius of the curved corners of the XPTextBox.
		/// </summary>
		/// <value>
		/// The size in pixels of the radius used to draw the curved corners of the XPTextBox.
		/// The default is 3.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(3)]
		[Description("Radius of the rounded corners of the XPTextBox")]
		public int CornerRadius
		{
			get { return this.cornerRadius; }
			set
			{
				if (this.cornerRadius != value)
				{
					this.cornerRadius = value;
					this.OnPropertyChange(XPTextBoxPropertyType.CornerRadiusProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the XPTextBox's Border.
		/// </summary>
		/// <value>
		/// The <see cref="Color"/> value used to draw the outline of the XPTextBox.
		/// The default is black.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Color.Black")]
		[Description("Color of the XPTextBox Border")]
		public Color BorderColor
		{
			get { return this.borderColor; }
			set
			{
				if (this.borderColor != value)
				{
					this.borderColor = value;
					this.OnPropertyChange(XPTextBoxPropertyType.BorderColorProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the XPTextBox's 'Underline'.
		/// </summary>
		/// <value>
		/// The <see cref="Color"/> value used to draw the 'Underline' of the XPTextBox.
		/// The default is orange.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Color.Orange")]
		[Description("Color of the XPTextBox Underline")]
		public Color UnderlineColor
		{
			get { return this.underlineColor; }
			set
			{
				if (this.underlineColor != value)
				{
					this.underlineColor = value;
					this.OnPropertyChange(XPTextBoxPropertyType.UnderlineColorProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text contained in the XPTextBox.
		/// </summary>
		/// <value>
		/// The XPTextBox's current text contant as a <see cref="string"/>.
		/// The default is an empty string ("").
		/// </value>
		/// <seealso cref="BackColor"/>
		/// <seealso cref="ForeColor"/>
		/// <seealso cref="Font"/>
		[Category("Appearance")]
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Contents of the XPTextBox")]
		new public string Text
		{
			get { return this.textBox1.Text; }
			set
			{
				// The text is also kept in InitialText, which InitTextBox copies into the inner
				// text box.
				this.InitialText = value;
				if (this.textBox1.Text != value)
					this.textBox1.Text = value;
			}
		}
		/// <summary>
		/// Always true, so the designer writes Text even when it is empty, where DefaultValue would
		/// otherwise leave it out.
		/// </summary>
		protected bool ShouldSerializeText()
		{
			return true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the XPTextBox can contain more than one line of text.
		/// </summary>
		/// <value>
		/// true if the XPTextBox can contain more than one line of text; otherwise false. 
		/// The default is false.
		/// </value>
		/// <seealso cref="ScrollBars"/>
		[Category("Behavior")]
		[DefaultValue("false")]
		[Description("True if the XPTextBox accepts multiple lines of text")]
		public bool Multiline
		{
			get { return this.textBox1.Multiline; }
			set
			{
				if (this.textBox1.Multiline != value)
				{
					this.textBox1.Multiline = value;
					this.OnPropertyChange(XPTextBoxPropertyType.MultilineProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the XPTextBox's scroll bars.
		/// </summary>
		/// <value>
		/// One of the <see cref="ScrollBars"/> values.  <see cref="ScrollBars"/> does not appear
		/// unless the control is in Multiline mode. It has no effect on a single-line XPTextBox.
		/// </value>
		[Category("Appearance")]
		[DefaultValue("ScrollBars.None")]
		[Description("Which (if any) scroll bars appear when in Multiline mode")]
		public ScrollBars ScrollBars
		{
			get { return this.textBox1.ScrollBars; }
			set
			{
				if (this.textBox1.ScrollBars != value)
				{
					this.textBox1.ScrollBars = value;
					this.OnPropertyChange(XPTextBoxPropertyType.ScrollBarsProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the XPTextBox.
		/// </summary>
		/// <value>
		/// <A href="wdf45a073-d02d-49e9-9c96-13d7a4ed83cd.htm">Font</A>
		/// to be applied to the text displayed by the control. 
		/// The default is the value of the <see cref="DefaultFont"/> property.
		/// </value>
		/// <seealso cref="ForeColor"/>
		[Category("Appearance")]
		[DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.25pt")]
		[Description("Font used for text in the XPTextBox")]
		public Font Font
		{
			get { return this.textBox1.Font; }
			set
			{
				if (this.textBox1.Font != value)
				{
					this.textBox1.Font = value;
					this.OnPropertyChange(XPTextBoxPropertyType.FontProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the character used to mask characters of a password in a single-line
		/// XPTextBox.
		/// </summary>
		/// <value>
		/// The password mask character value, if the Multiline property is false; 
		/// otherwise, the character has no effect.
		/// The default value is 0.
		/// </value>
		/// <seealso cref="Multiline"/>
		[Category("Appearance")]
		[Description("Character used to obsfucate password input")]
		public char PasswordChar
		{
			get { return this.textBox1.PasswordChar; }
			set
			{
				if (this.textBox1.PasswordChar != value)
				{
					this.textBox1.PasswordChar = value;
					this.OnPropertyChange(XPTextBoxPropertyType.PasswordCharProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the x/y indents of the underling TextBox.
		/// </summary>
		/// <value>
		/// The width and height to internally indent the underling TextBox.
		/// Defaults to 5 x 5.
		/// </value>
		/// <seealso cref="Multiline"/>
		[Category("Appearance")]
		[Description("X/Y offsets used for placement of underlying TextBox")]
		public Size Indent
		{
			get { return this.textBoxIndent; }
			set
			{
				if(this.textBoxIndent != value)
				{
					this.textBoxIndent = value;
					this.OnPropertyChange(XPTextBoxPropertyType.IndentProperty);
				}
			}
		}
		/// <summary>
		/// Indent is serialized only when it differs from 5 x 5.
		/// </summary>
		protected bool ShouldSerializeIndent()
		{
			return this.textBoxIndent.Width!=5 || this.textBoxIndent.Height!=5;
		}


		/// <summary>
		/// Occurs when the text of the XPTextBox changes.
		/// </summary>
		new public event EventHandler TextChanged
		{
			// Subscribers are kept apart from the base event and are raised by
			// textBox1_TextChanged.
			add   {textChangeListeners += value;}
			remove{textChangeListeners -= value;}
		}


		// Internal Properties:
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		private String InitialText
		{
			get { return this.initialText; }
			set { this.initialText = value; }
		}

		#endregion

		/// <summary>
		/// Places the inner text box inside the frame. Left is Indent.Width plus half the corner
		/// radius minus one, and the width leaves that margin on both sides plus two pixels. With
		/// Indent 5 x 5, CornerRadius 3 and a 256-pixel-wide control, Left = 5 + (1 - 1) = 5 and
		/// Width = 256 - 10 + 2 = 248.
		/// </summary>
		private void SetTextBoxDimensions()
		{
			// Setup top-left indent (offset)
			this.textBox1.Left = this.textBoxIndent.Width + ((this.cornerRadius >> 1) - 1);
			this.textBox1.Top = this.textBoxIndent.Height;

			// Setup internal textbox dimensions
			this.textBox1.Width = this.Width - (this.textBox1.Left << 1) + 2;
			// A multiline box stretches to fill the control between the top and bottom indents. A
			// single-line box keeps its own height, so the control is resized to fit it: a
			// 13-pixel box with Indent.Height 5 makes the control 23 high. That assignment raises
			// Resize again, which computes the same height and goes no further.
			if (this.textBox1.Multiline)
				this.textBox1.Height = this.Height - (this.textBoxIndent.Height << 1);
			else
				this.Height = this.textBox1.Height + (this.textBoxIndent.Height << 1);
		}

		/// <summary>
		/// Every property change places the inner text box again, as Resize does, so Indent,
		/// CornerRadius, Multiline and Font take effect at once, and repaints.
		/// </summary>
		protected virtual void OnPropertyChange(XPTextBoxPropertyType property)
		{
			this.SetTextBoxDimensions();
			this.Invalidate();
		}

		private void XPTextBox_Resize(object sender, System.EventArgs e)
		{
			this.SetTextBoxDimensions();
		}

		private void textBox1_Enter(object sender, System.EventArgs e)
		{
			// The container raises Enter for this control itself; the repaint draws the
			// underline.
			this.Invalidate();
		}

		private void textBox1_Leave(object sender, System.EventArgs e)
		{
			// The repaint removes the underline once focus leaves the inner text box.
			this.Invalidate();
		}

		/// <summary>
		/// Key events pass on the same event args, so an outer handler that sets Handled also
		/// affects the inner text box.
		/// </summary>
		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			this.OnKeyDown(e);
		}
		private void textBox1_KeyUp(object sender, KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.OnKeyPress(e);
		}

		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
			// OnTextChanged raises the UserControl TextChanged event for handlers attached through
			// a base-class reference. Listeners of the shadowing event are then called with this
			// control as sender instead of the inner text box.
			this.OnTextChanged(e);
			if(this.textChangeListeners!=null)
				this.textChangeListeners(this,EventArgs.Empty);
		}

		/// <summary>
		/// Input focus sits on the inner text box rather than on this control, so Focused reports
		/// whether focus is anywhere inside.
		/// </summary>
		public override bool Focused
		{
 			get { return this.ContainsFocus; }
		}

		public enum XPTextBoxPropertyType
		{
			BackColorProperty, ForeColorProperty, BorderColorProperty, UnderlineColorProperty, FontProperty, CornerRadiusProperty,
			IndentProperty, MultilineProperty, ScrollBarsProperty, PasswordCharProperty, Enabled, Visible, Parent
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			// The repaint matters because OnPaint picks its fill and border colours by Enabled.
			this.OnPropertyChange(XPTextBoxPropertyType.Enabled);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			this.OnPropertyChange(XPTextBoxPropertyType.Visible);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			this.OnPropertyChange(XPTextBoxPropertyType.Parent);
		}

		/// <summary>
		/// Draws the XPTextBox using the specified graphics surface.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Pen border = null;
			SolidBrush backBrush = null;
			GraphicsPath path = null;
			Pen underline = null;

			// The finally block disposes the pens, brush and path even if drawing throws, and any
			// of them may still be null.
			try
			{
				e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

				//round edges
				path = RoundedRect.CreatePath(new Rectangle(0, 0, this.Width, this.Height), this.CornerRadius);

				//fill background
				if (this.Enabled)
				{
					backBrush = new SolidBrush(this.BackColor);
					e.Graphics.FillPath(backBrush, path);

					// The underline follows the inner text box's focus, and the Enter and Leave
					// handlers repaint so it appears and disappears. Setting UnderlineColor to
					// Color.Empty turns it off.
					if (this.textBox1.Focused && this.UnderlineColor != Color.Empty)
					{
						//2 pixel line
						underline = new Pen(this.UnderlineColor, 2.0F);
						// A 2-pixel pen centred on Height - 2 covers the bottom rows. It runs from
						// just left of the text to CornerRadius pixels short of the right edge.
						e.Graphics.DrawLine(underline, this.textBox1.Left - 1, Height - 2, Width - this.CornerRadius, Height - 2);
					}
				}
				else
				{
					// A disabled control fills with SystemColors.ControlLight regardless of
					// BackColor.
					backBrush = new SolidBrush(SystemColors.ControlLight);
					e.Graphics.FillPath(backBrush, path);
				}

				//border
				if (this.BorderColor != Color.Empty)
				{
					Color border_color = this.BorderColor;
					// When disabled, a black border becomes SystemColors.ControlDark, and any
					// other colour is passed through ExtendedColor with 0.0.
					if (!this.Enabled)
						//Mute the color
						if (border_color != Color.Black)
							border_color = new ExtendedColor(border_color, 0.0);
						else
							border_color = SystemColors.ControlDark;

					border = new Pen(border_color, 1.0F);
					// Inset keeps the 1-pixel stroke inside the path, so the border along the
					// control's own edges is not clipped.
					border.Alignment = PenAlignment.Inset;
					e.Graphics.DrawPath(border, path);
				}
			}
			finally
			{
				if (border != null)		border.Dispose();
				if (underline != null)	underline.Dispose();
				if (backBrush != null)	backBrush.Dispose();
				if (path != null)		path.Dispose();
			}
		}
	}
}
