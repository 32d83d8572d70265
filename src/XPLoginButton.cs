using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace UIComponents {
	/// <summary>
	/// Summary description for XPLoginButton.
	/// </summary>
	public class XPLoginButton : UIComponents.XPItemBase {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private XPPasswordTextBox xpPasswordTextBox;
		private System.ComponentModel.Container components = null;

		private Image nextImage = null;
		private IValidateLogin validateLogin = null;
		protected Rectangle nextImageRect = Rectangle.Empty;
		private Bitmap defaultNextImage = null;
		private string helpText = "Type your password";
		private Font helpTextFont = new Font("Microsoft Sans Serif", 7, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		private Color helpTextColor = Color.White;
		protected RectangleF helpTextRect = RectangleF.Empty;
		private SolidBrush helpTextBrush = null;

		public XPLoginButton() {
			InitializeComponent();
		}

		protected virtual XPPasswordTextBox CreateXPPasswordTextBox() {
			XPPasswordTextBox xpTextBox = new XPPasswordTextBox ();
			{
				xpTextBox.BackColor = System.Drawing.SystemColors.Window;
				xpTextBox.BorderColor = System.Drawing.Color.Black;
				xpTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				xpTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
				xpTextBox.Indent = new System.Drawing.Size(5, 5);
				xpTextBox.Location = new System.Drawing.Point(17, 17);
				xpTextBox.Multiline = false;
				xpTextBox.Name = "xpPasswordTextBox";
				xpTextBox.PasswordChar = '●';
				xpTextBox.Size = new System.Drawing.Size(180, 32);
				xpTextBox.TabIndex = 0;
				xpTextBox.UnderlineColor = System.Drawing.Color.Empty;
				xpTextBox.Visible = false;
				xpTextBox.KeyDown += new KeyEventHandler(xpPasswordTextBox_KeyDown);
				xpTextBox.VisibleChanged += new EventHandler(xpPasswordTextBox_VisibleChanged);
			}
			this.Controls.Add(xpTextBox);
			return xpTextBox;
		}

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				HelpTextBrush = null;
				helpTextFont.Dispose();
				if (defaultNextImage != null) {
					defaultNextImage.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Next Image
		/// </summary>
		[Category("Appearance"), Description("Next Image used during Activation")]
		public Image NextImage {
			get { return this.nextImage; }
			set {
				if (nextImage != value) {
					nextImage = value;
					OnPropertyChange(XPLoginButtonPropertyType.NextImageProperty);
				}
			}
		}

		protected void ResetNextImage() {
			this.NextImage = null;
		}

		/// <summary>
		/// Validate Login handler
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IValidateLogin ValidateLogin {
			get { return this.validateLogin; }
			set { this.validateLogin = value; }
		}

		[Category("Appearance"), Description("Help text"), DefaultValue("Type your password")]
		public string HelpText {
			get { return this.helpText; }
			set {
				if (helpText != value) {
					helpText = value == null ? string.Empty : value;
					OnPropertyChange(XPLoginButtonPropertyType.HelpTextProperty);
				}
			}
		}

		[Category("Appearance"), Description("Font used for the HelpText of the XPItemBase")]
		public Font HelpTextFont {
			get { return this.helpTextFont; }
			set {
				if (this.helpTextFont != value) {
					if (value == null) {
						throw new System.ArgumentException("HelpTextFont cannot be null", "value");
					}
					if (helpTextFont != null) {
						helpTextFont.Dispose();
					}
					helpTextFont = value;
					OnPropertyChange(XPLoginButtonPropertyType.HelpTextFontProperty);
				}
			}
		}

		[Category("Appearance"), Description("Color of the HelpText of the XPItemBase")]
		public Color HelpTextColor {
			get { return this.helpTextColor; }
			set {
				if (this.helpTextColor != value) {
					this.helpTextColor = value;
					OnPropertyChange(XPLoginButtonPropertyType.HelpTextColorProperty);
				}
			}
		}

		#endregion

		#region Methods

		protected virtual Bitmap DefaultNextImage {
			get {
				// The lock is on the type, but the cached bitmap is an instance field, so each
				// button loads its own copy.
				lock(typeof(XPLoginButton)) {
					if (defaultNextImage == null) {
						try {
							defaultNextImage = XPItemBase.LoadBitmap ("XPTextBox.next.image.png");
						}
						catch {
							// Might be design mode where we cannot load the resource, just 
							// ignore the exception and never paint the image. This should
							// never really happen in any other mode, since this image is
							// stored in the XPItemBase assembly.
						}
					}
				}
				return defaultNextImage;
			}
		}

		/// <summary>
		/// Password Textbox
		/// </summary>
		protected virtual XPPasswordTextBox XPPasswordTextBox {
			get {
				// The password box is created lazily on first access and added to this control's
				// children at that point.
				lock(this) {
					if (xpPasswordTextBox == null) {
						xpPasswordTextBox = CreateXPPasswordTextBox();
					}
				}
				return this.xpPasswordTextBox;
			}
		}

		/// <summary>
		/// Hit test the next image and the help text before the base hit testing.
		/// </summary>
		protected override XPItemBase.HitTestType HitTest(Point mousePosition) {
			if (nextImageRect.Contains (mousePosition)) {
				return XPItemBase.HitTestType.Completion;
			}
			else if (helpTextRect.Contains(mousePosition)) {
				return XPItemBase.HitTestType.Custom;
			}
			else {
				return base.HitTest(mousePosition);
			}
		}

		/// <summary>
		/// Puts the password box where the info text goes (the info text is hidden while the tile
		/// is active), the next image to its right and the help text under it.
		/// </summary>
		protected override void UpdateLayout(Graphics graphics) {
			base.UpdateLayout(graphics);
			XPPasswordTextBox.Location = new Point((int) infoTextRect.Left, (int) infoTextRect.Top);
			Image image = (NextImage != null) ? NextImage : DefaultNextImage;
			Size imageSize = (image != null) ? image.Size : Size.Empty;
			nextImageRect = new Rectangle(XPPasswordTextBox.Right + defaultXSpacing, XPPasswordTextBox.Top + ((XPPasswordTextBox.Height - imageSize.Height) >> 1), imageSize.Width, imageSize.Height);
			Size helpTextSize = GetTextSize(graphics, HelpText, HelpTextFont, Math.Max(1, Width - XPPasswordTextBox.Left), StringFormat.GenericDefault);
			helpTextRect = new RectangleF(XPPasswordTextBox.Left, XPPasswordTextBox.Bottom + 2, helpTextSize.Width, helpTextSize.Height);
		}

		/// <summary>
		/// Whether we should allow auto-cancellation.
		/// </summary>
		protected override bool AllowAutoCancel {
			get {
				// Auto-cancel is refused once anything has been typed, so a half-entered password
				// is not thrown away when the pointer leaves.
				return this.XPPasswordTextBox.Text.Length == 0;
			}
		}

		/// <summary>
		/// Handler for completion of the activation.
		/// </summary>
		protected override void OnPostActivation() {
			// The text is cleared before showing, so a password from an earlier activation never
			// reappears.
			this.XPPasswordTextBox.Text = "";
			XPPasswordTextBox.Visible = true;
			XPPasswordTextBox.Focus();
		}
				
		/// <summary>
		/// Validate login before cancelling motion and validating login.
		/// </summary>
		/// <param name="isComplete"></param>
		/// <returns></returns>
		protected override bool OnPreCompleteActivation(bool isComplete) {
			// A false result from the validator keeps the tile active with the box visible so the
			// user can retry; with no validator every completion succeeds.
			if (isComplete && (ValidateLogin != null) && !ValidateLogin.ValidateLogin (this, this.XPPasswordTextBox.Text)) {
				return false;
			}
			else {
				// Hiding the box on both cancel and success means it is visible only while the
				// tile is active.
				this.XPPasswordTextBox.Visible = false; 
				return true; 
			}
		}

		/// <summary>
		/// Render in addition to PaintActiveBackground the ability for the next button image.
		/// <bf>NOTE:</bf> Supercall to XPItemBase should always be called
		/// </summary>
		/// <param name="activeGraphics"></param>
		protected override void Render(System.Drawing.Graphics activeGraphics) {
			base.Render (activeGraphics);

			if (IsActive) {
				Image image = NextImage;
				if (image == null) {
					image = DefaultNextImage;
				}
				if (image != null) {
					activeGraphics.DrawImage(image, nextImageRect);
				}
				// An empty help text skips drawing; the setter turns null into empty, so null
				// never reaches this point.
				if (HelpText != string.Empty) {
					activeGraphics.DrawString (HelpText, HelpTextFont, HelpTextBrush, helpTextRect);
				}
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// KeyDown event handler for the password edit control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xpPasswordTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Escape) {
				OnCancelActivation();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter) { // enter
				OnCompleteActivation();
				e.Handled = true;
			}
		}

		/// <summary>
		/// VisibleChanged event handler for the password edit control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xpPasswordTextBox_VisibleChanged(object sender, System.EventArgs e) {
			// Make sure the edit box is visible. We cannot do this unless we are active
			if (((XPPasswordTextBox) sender).Visible && !IsActive) {
				((XPPasswordTextBox) sender).Visible = false;
			}
		}

		#endregion
		
		protected enum XPLoginButtonPropertyType {
			NextImageProperty,
			HelpTextProperty,
			HelpTextFontProperty,
			HelpTextColorProperty
		}

		/// <summary>
		/// Override for notification of property changes.
		/// <bf>NOTE:</bf> Always call this so that base classes can update properties when neccesary.
		/// </summary>
		/// <param name="property"></param>
		protected void OnPropertyChange(XPLoginButtonPropertyType property) {
			switch(property) {
				case XPLoginButtonPropertyType.NextImageProperty:
					break;
				case XPLoginButtonPropertyType.HelpTextProperty:
				case XPLoginButtonPropertyType.HelpTextFontProperty:
					isLayoutDirty = true;
					break;
				case XPLoginButtonPropertyType.HelpTextColorProperty:
					// Setting null disposes the old brush; the getter then rebuilds it with the
					// new colour on next use.
					HelpTextBrush = null;
					break;
			}
			// Every login button change is also reported as a custom change on the base, so
			// base-class handling, such as repaint, still runs.
			OnPropertyChange(XPItemBasePropertyType.CustomProperty);
		}

		#region HelpText Brush
		protected SolidBrush HelpTextBrush {
			get {
				if (helpTextBrush == null) {
					helpTextBrush = new SolidBrush(HelpTextColor);
				}
				return this.helpTextBrush;
			}
			set {
				if (this.helpTextBrush != value) {
					if (helpTextBrush != null) {
						helpTextBrush.Dispose();
					}
					helpTextBrush = value;
				}
			}
		}
		#endregion

		public interface IValidateLogin {
			/// <summary>
			/// Returns true to accept the password and complete activation; false keeps the tile
			/// active.
			/// </summary>
			bool ValidateLogin (XPItemBase xpLoginUser, string password);
		}
	}
}
