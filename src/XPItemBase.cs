/*
 * Draws a clickable tile: a framed user image, a bold caption and info text beneath it, and a
 * rounded highlighted background that shows while the tile is active. Property setters funnel into
 * OnPropertyChange, which drops cached brushes and bitmaps and marks the layout or rendering
 * dirty. OnPaint then lays out, renders into an off-screen bitmap and copies it with the current
 * opacity. Hover, clicks and an application-wide mouse-move filter drive the hot and active
 * states, and a change to either raises StateChange.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace UIComponents
{
	public partial class XPItemBase : Panel, IMessageFilter
	{
		/// <summary>
		/// Regions of the tile a left press can land on. HitTest here yields only UserImage,
		/// Caption or Other, and None makes OnMouseHit ignore the press.
		/// </summary>
		public enum HitTestType
		{
			None = 0,
			UserImage = 1,
			Caption = 2,
			InfoText = 3,
			Completion = 4,
			Custom = 5,
			Other = 6
		}

		/// <summary>
		/// Which state a StateChange event reports; the bool in the event args carries the new
		/// value.
		/// </summary>
		public enum StateChangeType
		{
			Enabled,
			Visible,
			Highlight,
			Activation
		}

		/// <summary>
		/// Keys passed to OnPropertyChange so it knows which caches to drop. The dummy entries have
		/// no backing property here and only trigger a repaint.
		/// </summary>
		protected enum XPItemBasePropertyType
		{
			UserImageProperty,
			UserImageSizeProperty,
			BackgroundGradientProperty,
			ForeColorProperty,
			ActiveBackgroundGradientProperty,
			ActiveBackgroundHeightProperty,
			ActiveBackgroundWidthProperty,
			CaptionProperty,
			CaptionFontProperty,
			InfoTextProperty,
			InfoTextFontProperty,
			InfoTextColorProperty,
			AutoActivateProperty,
			AutoCancelProperty,
			UserImageFrameColorsProperty,
			OpacityProperty,
			HighlightProperty,	// dummy property
			ActivationProperty,	// dummy property
			EnabledProperty,	// dummy property
			VisibleProperty,	// dummy property
			CustomProperty		// dummy property
		}

		private const int WM_MOUSEMOVE = 0x0200;

		/// <summary>
		/// One grayscale attribute set shared by every instance, built on first use under a type
		/// lock.
		/// </summary>
		private static ImageAttributes	grayScaleAttributes;
		
		private System.ComponentModel.Container components;

		private Image					userImage;
		private string					caption;
		private Font					captionFont;
		private string					infoText;
		private Font					infoTextFont;
		private Color					infoTextColor;
		private	GradientColor			backgroundGradient;
		private GradientColor			activeBackgroundGradient;
		private ColorPair				userImageFrameColors;
		private double					activeBackgroundHeight;
		private double					activeBackgroundWidth;		
		private	float					opacity;
		private bool					isAutoActivate;
		private bool					isAutoCancel;
		private Size					userImageSize;

		/// <summary>
		/// Backing delegates for the custom StateChange, MouseHit and Completed events; each is
		/// null while nobody listens.
		/// </summary>
		private StateChangeEventHandler	stateChangeListeners;
		private MouseHitEventHandler	mouseHitListeners;
		private EventHandler			completionListeners;

		/// <summary>
		/// isHot drives the frame colour, isActive the active background, and ignoreHoverEvent
		/// makes hover activate only once per pointer visit.
		/// </summary>
		private bool					isHot;
		private bool					isActive;
		private bool					ignoreHoverEvent;
		/// <summary>
		/// isLayoutDirty makes the next OnPaint call UpdateLayout; isRenderRequired makes it redraw
		/// the off-screen bitmap.
		/// </summary>
		protected bool					isLayoutDirty;
		protected bool					isRenderRequired;
		/// <summary>
		/// Layout rectangles in client coordinates, set by UpdateLayout and read by Render and
		/// HitTest.
		/// </summary>
		protected Rectangle				activeBackgroundRect;
		protected Rectangle				userImageRect;
		protected RectangleF			captionRect;
		protected RectangleF			infoTextRect;
		/// <summary>
		/// Lazily built drawing caches; each property setter disposes the old object, so assigning
		/// null through the property frees it and the next get rebuilds it from current values.
		/// </summary>
		private Bitmap					activeBackground;
		private Bitmap					activeRendering;
		private	LinearGradientBrush		activeBackgroundBrush;
		private	LinearGradientBrush		backgroundBrush;
		private	SolidBrush				foregroundBrush;
		private SolidBrush				infoTextBrush;
		private ColorMatrix				colorMatrix;
		private ImageAttributes			imageAttributes;

		private int						imageFrameRadius;
		private int						imageFrameWidth;
		protected int					defaultXSpacing;

		/// <summary>
		/// Each output red, green and blue channel is a third of the input sum, so (90, 30, 0)
		/// draws as (40, 40, 40); Render uses it for the image of a disabled tile.
		/// </summary>
		[Browsable(false)]
		public static ImageAttributes GrayScaleAttributes
		{
			get
			{
				lock (typeof(XPItemBase))
				{
					if (grayScaleAttributes == null)
					{
						ColorMatrix matrix		= new ColorMatrix();
						matrix.Matrix00			= 0.33333334f;
						matrix.Matrix01			= 0.33333334f;
						matrix.Matrix02			= 0.33333334f;
						matrix.Matrix10			= 0.33333334f;
						matrix.Matrix11			= 0.33333334f;
						matrix.Matrix12			= 0.33333334f;
						matrix.Matrix20			= 0.33333334f;
						matrix.Matrix21			= 0.33333334f;
						matrix.Matrix22			= 0.33333334f;
						grayScaleAttributes = new ImageAttributes();
						grayScaleAttributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);						
					}
				}
				return grayScaleAttributes;
			}
		}

		/// <summary>
		/// Creates a tile with the defaults that its attributes name and registers it as a
		/// message filter, so it sees the pointer leave.
		/// </summary>
		public XPItemBase()
		{
			// Runs before the defaults below, so the designer size of 384 by 128 is in place
			// first.
			InitializeComponent();
			userImageSize				= new Size(48, 48);
			isAutoActivate				= true;
			isAutoCancel				= true;
			activeBackgroundWidth		= 1.0;
			activeBackgroundHeight		= 0.9;
			caption						= String.Empty;
			infoText					= String.Empty;
			opacity						= 1.0f;
			captionFont					= new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
			infoTextFont				= new Font("Microsoft Sans Serif", 8.25F);
			infoTextColor				= Color.DimGray;
			backgroundGradient			= new GradientColor(Color.FromArgb(212, 208, 200), Color.FromArgb(212, 208, 200));
			activeBackgroundGradient	= new GradientColor(Color.FromArgb(49, 106, 197), Color.FromArgb(212, 208, 200));
			userImageFrameColors		= new ColorPair(Color.FromArgb(255, 200, 60), Color.White);
			imageFrameWidth				= 3;
			imageFrameRadius			= 6;
			defaultXSpacing				= 8;
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer leaves all drawing to OnPaint;
			// SupportsTransparentBackColor is needed before BackColor can be Transparent.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
			base.BackColor				= Color.Transparent;
			// Once registered, PreFilterMessage sees every message the application loop
			// dispatches; Dispose removes the filter again.
			Application.AddMessageFilter(this);
			isLayoutDirty				= true;
		}

		/// <summary>
		/// Reads an embedded manifest resource from the assembly that holds XPItemBase; the name
		/// must match the resource exactly.
		/// </summary>
		protected static Bitmap LoadBitmap(string resource)
		{
			Assembly	myAssembly	= Assembly.GetAssembly(typeof(XPItemBase));
			return new Bitmap(myAssembly.GetManifestResourceStream(resource));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Application.RemoveMessageFilter(this);
				if (components != null) 
				{
					components.Dispose();					
				}
				// Assigning null through these properties disposes each cached brush, bitmap and
				// attribute set via their setters.
				ActiveBackground		= null;
				ActiveRendering			= null;
				ActiveBackgroundBrush	= null;
				BackgroundBrush			= null;
				ForegroundBrush			= null;
				InfoTextBrush			= null;
				ImageAttributes			= null;
			}
			base.Dispose( disposing );
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Size = new System.Drawing.Size(384, 128);
		}
		#endregion

		[Category("Appearance"),
		Description("User Image")]
		public Image UserImage
		{
			get
			{
				return userImage;
			}
			set
			{
				// Setting the same image again neither stores nor repaints.
				if (userImage != value)
				{
					userImage = value;
					OnPropertyChange(XPItemBasePropertyType.UserImageProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("The display size of the UserImage in the XPItemBase"),
		DefaultValue("48,48")]
		public Size UserImageSize
		{
			get
			{
				return userImageSize;
			}
			set
			{
				if (userImageSize != value)
				{
					userImageSize = value;
					OnPropertyChange(XPItemBasePropertyType.UserImageSizeProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Normal/Highlight color of user image frame"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ColorPair UserImageFrameColors
		{
			get
			{
				return userImageFrameColors;
			}
			set
			{
				if (userImageFrameColors != value)
				{
					userImageFrameColors = value;
					OnPropertyChange(XPItemBasePropertyType.UserImageFrameColorsProperty);
				}
			}
		}

		[Category("Behavior"),
		Description("True if activation occurs on mouse hover"),
		DefaultValue(true)]
		public bool AutoActivate
		{
			get
			{
				return isAutoActivate;
			}
			set
			{
				if (isAutoActivate != value)
				{
					isAutoActivate = value;
					OnPropertyChange(XPItemBasePropertyType.AutoActivateProperty);
				}
			}
		}

		[Category("Behavior"),
		Description("True if activation occurs on mouse hover"),
		DefaultValue(true)]
		public bool AutoCancel
		{
			get
			{
				return isAutoCancel;
			}
			set
			{
				if (isAutoCancel != value)
				{
					isAutoCancel = value;
					OnPropertyChange(XPItemBasePropertyType.AutoCancelProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Caption text"),
		DefaultValue("")]		
		public string Caption 
		{
			get 
			{
				return caption;
			}
			set 
			{
				if (caption != value)
				{
					// Null is stored as an empty string, so Render and UpdateLayout never see a
					// null caption.
					caption = value == null ? String.Empty : value;
					OnPropertyChange(XPItemBasePropertyType.CaptionProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Font used for the Caption of the XPItemBase")]
		public Font CaptionFont 
		{
			get 
			{
				return captionFont;
			}
			set 
			{
				// The previous font is disposed when replaced, so a font assigned here belongs to
				// the tile afterwards; null is rejected with ArgumentException.
				if (captionFont != value)
				{
					if (value == null)
					{
						throw new ArgumentException("CaptionFont cannot be null", "value");
					}
					if (captionFont != null)
					{
						captionFont.Dispose();
					}
					captionFont = value;
					OnPropertyChange(XPItemBasePropertyType.CaptionFontProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Informational text displayed below caption"),
		DefaultValue("")]		
		public string InfoText 
		{
			get 
			{
				return infoText;
			}
			set 
			{
				if ( (infoText != value) )
				{
					infoText = value == null ? String.Empty : value;
					OnPropertyChange(XPItemBasePropertyType.InfoTextProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Font used for the InfoText of the XPItemBase")]
		public Font InfoTextFont 
		{
			get 
			{
				return infoTextFont;
			}
			set 
			{
				if ( (infoTextFont != value) )
				{
					if (value == null)
					{
						throw new ArgumentException("infoTextFont cannot be null", "value");
					}
					if (infoTextFont != null)
					{
						infoTextFont.Dispose();
					}
					infoTextFont = value;
					OnPropertyChange(XPItemBasePropertyType.InfoTextFontProperty);
				}
			}
		}

		[Category("Appearance"),
		Description("Color of the InfoText of the XPItemBase")]
		public Color InfoTextColor
		{
			get 
			{
				return infoTextColor;
			}
			set 
			{
				if ( (infoTextColor != value) )
				{
					infoTextColor	= value;
					OnPropertyChange(XPItemBasePropertyType.InfoTextColorProperty);
				}
			}
		}
		
		[Category("Appearance"),
		Description("Gradient colors for the XPItemBase background"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GradientColor BackgroundGradient
		{
			get
			{
				return backgroundGradient;
			}
			set
			{
				if (backgroundGradient != value)
				{
					backgroundGradient = value;
					OnPropertyChange(XPItemBasePropertyType.BackgroundGradientProperty);
				}
			}
		}

		[Category("Active Background"),
		Description("Gradient colors for the Active Background"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GradientColor ActiveBackgroundGradient
		{
			get
			{
				return activeBackgroundGradient;
			}
			set
			{
				if (activeBackgroundGradient != value)
				{
					activeBackgroundGradient = value;
					OnPropertyChange(XPItemBasePropertyType.ActiveBackgroundGradientProperty);
				}
			}
		}

		[Category("Active Background"),
		Description("Relative width of the Active Background"),
		DefaultValue(1.0)]
		public double	ActiveBackgroundWidth
		{
			get
			{
				return activeBackgroundWidth;
			}
			set
			{
				if (activeBackgroundWidth != value)
				{
					// Clamped to between 0.5 and 1.0, so 1.3 becomes 1.0 and 0.2 becomes 0.5;
					// UpdateLayout multiplies the control width by it.
					activeBackgroundWidth = Math.Max(0.5f, Math.Min(value, 1.0f));
					OnPropertyChange(XPItemBasePropertyType.ActiveBackgroundWidthProperty);
				}
			}
		}

		[Category("Active Background"),
		Description("Relative height of the Active Background"),
		DefaultValue(0.9)]
		public double	ActiveBackgroundHeight
		{
			get
			{
				return activeBackgroundHeight;
			}
			set
			{
				if (activeBackgroundHeight != value)
				{
					// Same 0.5 to 1.0 clamp; with the 0.9 default and a height of 128 the active
					// background is 115 pixels tall.
					activeBackgroundHeight = Math.Max(0.5f, Math.Min(value, 1.0f));
					OnPropertyChange(XPItemBasePropertyType.ActiveBackgroundHeightProperty);
				}
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float	Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				if (opacity != value)
				{
					// Applied in OnPaint as the alpha multiplier of the off-screen image, so 0.5
					// draws the whole tile half transparent.
					opacity = value;
					OnPropertyChange(XPItemBasePropertyType.OpacityProperty);
				}
			}
		}

		public event StateChangeEventHandler StateChange
		{
			add
			{
				stateChangeListeners += value;
			} 
			remove 
			{
				stateChangeListeners -= value;
			}
		}

		public event MouseHitEventHandler MouseHit
		{
			add
			{
				mouseHitListeners += value;
			}
			remove
			{
				mouseHitListeners -= value;
			}
		}

		public event EventHandler Completed
		{
			add
			{
				completionListeners += value;
			}
			remove
			{
				completionListeners -= value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new BorderStyle BorderStyle
		{
			get
			{
				return base.BorderStyle;
			}
			// Only BorderStyle.None is accepted; any other value is silently ignored.
			set
			{
				if (value == BorderStyle.None)
				{
					base.BorderStyle = value;
				}
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AutoScroll 
		{
			get 
			{
				return base.AutoScroll;
			}
			// Only false is accepted, so the tile never scrolls.
			set 
			{
				if (value == false)
				{
					base.AutoScroll = value;
				}
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMargin 
		{
			get 
			{
				return base.AutoScrollMargin;
			}
			set 
			{
				base.AutoScrollMargin = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMinSize 
		{
			get 
			{
				return base.AutoScrollMinSize;
			}
			set 
			{
				base.AutoScrollMinSize = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Color BackColor
		{
			get 
			{
				return base.BackColor;
			}
			// Changes only while the current colour is Transparent, which the constructor sets;
			// after one accepted change, later assignments are ignored.
			set 
			{
				if ( (base.BackColor != value) && (base.BackColor == Color.Transparent) )
				{
					base.BackColor = value;
				}
			}
		}

		/// <summary>
		/// Cancels only when the tile is active, AutoCancel is on and AllowAutoCancel agrees; used
		/// when the pointer leaves.
		/// </summary>
		public void AutoCancelActivation()
		{
			if ( IsActive && AutoCancel && AllowAutoCancel )
			{
				OnCancelActivation();
			}
		}

		public void CancelActivation()
		{
			if ( IsActive )
			{
				OnCancelActivation();
			}
		}

		/// <summary>
		/// A hidden, disabled or already active tile stays as it is.
		/// </summary>
		public void Activate()
		{
			if ( Visible && Enabled && !IsActive )
			{
				OnActivation();
			}
		}

		public void CompleteActivation()
		{
			if ( IsActive )
			{
				OnCompleteActivation();
			}
		}

		/// <summary>
		/// Default reaction to a press no MouseHit listener handled: only the left button counts, a
		/// Completion hit finishes an active tile, and any other hit activates an inactive one.
		/// </summary>
		public void DoStandardMouseHitProcessing(MouseEventArgs mouseEventArgs, HitTestType hitTest)
		{
			if (mouseEventArgs.Button != MouseButtons.Left)
			{
				return;
			}
			switch (hitTest)
			{
				case HitTestType.Completion:
					if ( IsActive )
					{
						OnCompleteActivation();
					}
					break;
				default:
					if ( !IsActive )
					{
						OnActivation();
					}
					break;
			}
		}

		#region Overrideable Methods

		/// <summary>
		/// Derived tiles can show the active background in states other than active.
		/// </summary>
		protected virtual bool ShouldRenderActiveBackground
		{
			get
			{
				return IsActive;
			}
		}

		protected virtual bool AllowAutoCancel
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returning false vetoes activation entirely, and then OnPostActivation is not called.
		/// </summary>
		protected virtual bool OnPreActivation()
		{
			return true;
		}

		protected virtual void OnPostActivation()
		{
		}

		/// <summary>
		/// The finally block runs OnPostActivation even if a StateChange listener throws while
		/// IsActive changes.
		/// </summary>
		protected virtual void OnActivation()
		{
			if ( OnPreActivation() )
			{
				try
				{
					IsActive	= true;
				}
				finally
				{
					OnPostActivation();
				}
			}
		}

		/// <summary>
		/// isComplete is false for a cancel and true for a completion; returning false keeps the
		/// tile active.
		/// </summary>
		protected virtual bool OnPreCompleteActivation(bool isComplete)
		{
			return true;
		}

		protected virtual void OnPostCompleteActivation(bool isComplete)
		{
		}

		protected virtual void OnCancelActivation()
		{
			if ( OnPreCompleteActivation(false) )
			{
				try
				{
					IsActive	= false;
				}
				finally
				{
					OnPostCompleteActivation(false);
				}
			}
		}

		/// <summary>
		/// Completed fires after OnPostCompleteActivation, and only when the pre hook allowed the
		/// completion.
		/// </summary>
		protected virtual void OnCompleteActivation()
		{
			if ( OnPreCompleteActivation(true) )
			{
				try
				{
					IsActive	= false;
				}
				finally
				{
					OnPostCompleteActivation(true);
				}
				if (completionListeners != null)
				{
					completionListeners(this, EventArgs.Empty);
				}
			}
		}

		protected virtual bool IsActive
		{
			get
			{
				return isActive;
			}
			// A real change repaints and then raises StateChange with Activation; setting the
			// current value does nothing.
			set
			{
				if (isActive != value)
				{
					isActive	= value;
					OnPropertyChange(XPItemBasePropertyType.ActivationProperty);
					OnStateChange(StateChangeType.Activation, isActive);
				}
			}
		}

		protected virtual bool IsHot 
		{
			get 
			{
				return isHot;
			}
			set 
			{
				// Drives the frame colour in Render; a change repaints and raises StateChange with
				// Highlight.
				if (isHot != value)
				{
					isHot		= value;
					OnPropertyChange(XPItemBasePropertyType.HighlightProperty);
					OnStateChange(StateChangeType.Highlight, isHot);
				}
			}
		}

		/// <summary>
		/// Calls MouseHit listeners one at a time in subscription order, stopping at the first that
		/// sets IsHandled; a listener that throws is skipped. Returns whether any listener handled
		/// the press.
		/// </summary>
		protected virtual bool DoMouseHitEvent(MouseEventArgs mouseEventArgs, HitTestType hitTestType)
		{
			MouseHitEventArgs eventArgs	= new MouseHitEventArgs(mouseEventArgs, hitTestType);
			if (mouseHitListeners != null)
			{
				Delegate[] allListeners;
				// Copies the invocation list so the loop works on a fixed snapshot.
				lock (mouseHitListeners)
				{
					allListeners	= mouseHitListeners.GetInvocationList();
				}
				object[] args			= new object[]{this, eventArgs};
				foreach (Delegate listener in allListeners)
				{
					try
					{
						listener.DynamicInvoke(args);
						if (eventArgs.IsHandled)
						{
							break;
						}
					}
					catch
					{
						// a listener threw an exception - keep going.
					}
				}
			}
			return eventArgs.IsHandled;
		}
		
		/// <summary>
		/// Listeners get the first chance; only an unhandled press falls through to
		/// DoStandardMouseHitProcessing.
		/// </summary>
		protected virtual void OnMouseHit(MouseEventArgs mouseEventArgs, HitTestType hitTestType)
		{
			if (hitTestType == HitTestType.None)
			{
				return;
			}
			if ( !DoMouseHitEvent(mouseEventArgs, hitTestType) )
			{
				DoStandardMouseHitProcessing(mouseEventArgs, hitTestType);
			}
		}

		#endregion Overrideable Methods

		#region Protected Members

		/// <summary>
		/// The gradient spans the control width and height at the moment the brush is first built.
		/// </summary>
		protected LinearGradientBrush BackgroundBrush
		{
			get
			{
				if (backgroundBrush == null)
				{
					backgroundBrush	= new LinearGradientBrush(new Rectangle(0, 0, Width, Height), backgroundGradient.Start, backgroundGradient.End, LinearGradientMode.Horizontal);
				}
				return backgroundBrush;
			}
			set
			{
				if (backgroundBrush != value)
				{
					if (backgroundBrush != null)
					{
						backgroundBrush.Dispose();
					}
					backgroundBrush	= value;
				}
			}
		}

		protected SolidBrush ForegroundBrush
		{
			get
			{
				if (foregroundBrush == null)
				{
					foregroundBrush	= new SolidBrush(this.ForeColor);
				}
				return foregroundBrush;
			}
			set
			{
				if (foregroundBrush != value)
				{
					if (foregroundBrush != null)
					{
						foregroundBrush.Dispose();
					}
					foregroundBrush	= value;
				}
			}
		}

		protected SolidBrush InfoTextBrush
		{
			get
			{
				if (infoTextBrush == null)
				{
					infoTextBrush	= new SolidBrush(InfoTextColor);
				}
				return infoTextBrush;
			}
			set
			{
				if (infoTextBrush != value)
				{
					if (infoTextBrush != null)
					{
						infoTextBrush.Dispose();
					}
					infoTextBrush	= value;
				}
			}
		}

		/// <summary>
		/// Sized to activeBackgroundRect, so UpdateLayout must have set that rectangle before the
		/// first use.
		/// </summary>
		protected LinearGradientBrush ActiveBackgroundBrush
		{
			get
			{
				if (activeBackgroundBrush == null)
				{
					activeBackgroundBrush	= new LinearGradientBrush(new Rectangle(0, 0, activeBackgroundRect.Width, activeBackgroundRect.Height), activeBackgroundGradient.Start, activeBackgroundGradient.End, LinearGradientMode.Horizontal);
				}
				return activeBackgroundBrush;
			}
			set
			{
				if (activeBackgroundBrush != value)
				{
					if (activeBackgroundBrush != null)
					{
						activeBackgroundBrush.Dispose();
					}
					activeBackgroundBrush	= value;
				}
			}
		}

		/// <summary>
		/// Fills a rounded rectangle of radius 8 with ActiveBackgroundBrush and outlines it in
		/// light gray, inset so the pen stays inside the bitmap. Bitmap throws on a zero width or
		/// height, so activeBackgroundRect must already be laid out.
		/// </summary>
		protected Bitmap ActiveBackground
		{
			get
			{
				if (activeBackground == null)
				{
					activeBackground		= new Bitmap(activeBackgroundRect.Width, activeBackgroundRect.Height);
					using (GraphicsPath bgPath	= RoundedRect.CreatePath(new Rectangle(0, 0, activeBackgroundRect.Width, activeBackgroundRect.Height), 8))
					{
						Graphics bkGrnd		= Graphics.FromImage(activeBackground);
						bkGrnd.SmoothingMode= SmoothingMode.AntiAlias;
						bkGrnd.FillPath(ActiveBackgroundBrush, bgPath);
						Pen			p		= new Pen(Color.LightGray, 1.0f);
						p.Alignment			= PenAlignment.Inset;
						bkGrnd.DrawPath(p, bgPath);
						p.Dispose();
						bkGrnd.Dispose();
					}
				}				
				return activeBackground;
			}	
			set
			{
				if (activeBackground != value)
				{
					if (activeBackground != null)
					{
						activeBackground.Dispose();
					}
					activeBackground = value;
				}
			}
		}

		protected Bitmap ActiveRendering
		{
			get
			{
				if (activeRendering == null)
				{
					// A fresh bitmap has nothing drawn on it, so this also asks OnPaint to render.
					activeRendering = new Bitmap(Width, Height);
					isRenderRequired = true;
				}
				return activeRendering;			
			}
			set
			{
				if (activeRendering != value)
				{
					if (activeRendering != null)
					{
						activeRendering.Dispose();
					}
					activeRendering		= value;
				}
			}
		}

		/// <summary>
		/// Reused on every paint; only its Matrix33 entry, the alpha multiplier, is changed in
		/// OnPaint.
		/// </summary>
		protected ColorMatrix ColorMatrix
		{
			get 
			{
				if (colorMatrix == null)
				{
					colorMatrix			= new ColorMatrix();
				}
				return colorMatrix;
			}
			set 
			{
				colorMatrix = value;
			}
		}

		protected ImageAttributes ImageAttributes
		{
			get
			{
				if (imageAttributes == null)
				{
					imageAttributes			= new ImageAttributes();
				}
				return imageAttributes;
			}
			set
			{
				if (imageAttributes != value)
				{
					if (imageAttributes != null)
					{
						imageAttributes.Dispose();
					}
					imageAttributes = value;
				}
			}
		}

		/// <summary>
		/// Measures text wrapped to the given width and rounds the size up to whole pixels.
		/// </summary>
		protected Size GetTextSize(Graphics g, string text, Font font, int width, StringFormat stringFormat)
		{
			return g.MeasureString(text, font, width, stringFormat).ToSize();
		}

		/// <summary>
		/// Places the image frame, the caption beside it, the info text under the caption and
		/// the active background, then asks for a new rendering.
		/// </summary>
		protected virtual void UpdateLayout(Graphics graphics)
		{
			// The image frame is the frame width plus 2 pixels on each side of the image.
			int frame			= imageFrameWidth + 2;
			Rectangle oldActiveBackgroundRect	= activeBackgroundRect;
			// With the 384 by 128 designer size and the defaults this gives 384 by 115, and Y
			// becomes (128 - 115) >> 1 = 6.
			activeBackgroundRect	= new Rectangle(0, 0, (int)(Width * ActiveBackgroundWidth), (int)(Height * ActiveBackgroundHeight));
			activeBackgroundRect.Y	= (Height - activeBackgroundRect.Height) >> 1;
			// The frame is the image plus frame width and 2 on each side, centred vertically.
			userImageRect		= new Rectangle(defaultXSpacing, 0, userImageSize.Width + (frame << 1), userImageSize.Height + (frame << 1));
			// A 48 by 48 image gives a 58 by 58 frame at x 8, and Y is (128 - 58) >> 1 = 35.
			userImageRect.Y		= (Height - userImageRect.Height) >> 1;
			int textLeft		= userImageRect.Right + defaultXSpacing;
			// At least 1 so text measuring gets a positive width; at width 384 the text starts at
			// 74 and is 302 wide.
			int textWidth		= Math.Max(1, Width - textLeft - defaultXSpacing);
			Size captionSize	= GetTextSize(graphics, Caption, CaptionFont, textWidth, StringFormat.GenericDefault);
			captionRect			= new RectangleF(textLeft, userImageRect.Top, textWidth, captionSize.Height);
			Size infoTextSize	= GetTextSize(graphics, InfoText, InfoTextFont, textWidth, StringFormat.GenericDefault);
			infoTextRect		= new RectangleF(textLeft, captionRect.Bottom, textWidth, infoTextSize.Height);
			// Drops the cached active background only when its rectangle actually moved or
			// resized, since it is drawn at that exact size.
			if (activeBackgroundRect != oldActiveBackgroundRect)
			{
				ActiveBackgroundBrush	= null;
				ActiveBackground		= null;
			}
			isLayoutDirty		= false;
			isRenderRequired	= true;
		}

		/// <summary>
		/// Draws the whole tile into the off-screen graphics; OnPaint then copies the result to the
		/// screen with the opacity applied.
		/// </summary>
		protected virtual void Render(Graphics activeGraphics)
		{
			activeGraphics.FillRectangle(BackgroundBrush, 0, 0, Width, Height);
			if ( ShouldRenderActiveBackground )
			{
				activeGraphics.DrawImage(ActiveBackground, activeBackgroundRect);
				// Overlays a horizontal fade from fully transparent to the gradient end colour
				// across the active background.
				using (LinearGradientBrush br = new LinearGradientBrush(activeBackgroundRect, Color.FromArgb(0, 0, 0, 0), activeBackgroundGradient.End, 0.0f, false))
				{
					activeGraphics.FillRectangle(br, activeBackgroundRect);
				}
			}
			using (GraphicsPath imagePath		= RoundedRect.CreatePath(userImageRect, imageFrameRadius))
			{
				activeGraphics.SmoothingMode	= SmoothingMode.HighQuality;
				// A hot tile fills its frame with the pair's Background colour, otherwise with its
				// Foreground colour.
				using (SolidBrush sb = new SolidBrush(IsHot ? UserImageFrameColors.Background : UserImageFrameColors.Foreground))
				{
					activeGraphics.FillPath(sb, imagePath);
				}
			}
			Rectangle imageRect	= userImageRect;
			// Shrinking the frame by 5 on each side puts the image at (13, 40) inside a frame at
			// (8, 35); the size is then forced to UserImageSize.
			imageRect.Inflate(-(imageFrameWidth + 2), -(imageFrameWidth + 2));
			imageRect.Width		= userImageSize.Width;
			imageRect.Height	= userImageSize.Height;
			if (userImage != null)
			{
				if ( Enabled )
				{
					activeGraphics.DrawImage(userImage, imageRect);
				}
				else
				{
					activeGraphics.DrawImage(userImage, imageRect, 0, 0, userImage.Width, userImage.Height, GraphicsUnit.Pixel, GrayScaleAttributes);
				}
			}
			else
			{
				// Without an image, a placeholder rectangle in the fore colour fills the image
				// area.
				activeGraphics.FillRectangle(ForegroundBrush, imageRect);
			}
			
			activeGraphics.TextRenderingHint	= System.Drawing.Text.TextRenderingHint.ClearTypeGridFit; 
			if ( Caption != String.Empty )
			{
				if ( Enabled )
				{
					activeGraphics.DrawString(Caption, CaptionFont, ForegroundBrush, captionRect);
				}
				else
				{
					ControlPaint.DrawStringDisabled(activeGraphics, Caption, CaptionFont, ForeColor, captionRect, StringFormat.GenericDefault);
				}
			}
			// Info text is hidden while the tile is active.
			if ( !IsActive && (InfoText != String.Empty) )
			{
				if ( Enabled )
				{
					activeGraphics.DrawString(InfoText, InfoTextFont, InfoTextBrush, infoTextRect);
				}
				else
				{
					ControlPaint.DrawStringDisabled(activeGraphics, InfoText, InfoTextFont, InfoTextColor, infoTextRect, StringFormat.GenericDefault);
				}
			}
			isRenderRequired	= false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Layout needs a Graphics for text measuring, so it is deferred to the first paint
			// after a change.
			if ( isLayoutDirty )
			{
				UpdateLayout(e.Graphics);
			}
			// Renders only when something changed or the off-screen bitmap was dropped, so plain
			// repaints just recopy the cached image.
			if (isRenderRequired || (activeRendering == null) )
			{
				using (Graphics activeGraphics = Graphics.FromImage(ActiveRendering))
				{
					Render(activeGraphics);
				}
			}
			// Matrix33 scales alpha, so every paint applies the current Opacity to the whole tile.
			ColorMatrix.Matrix33	= Opacity;
			ImageAttributes.SetColorMatrix(ColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			e.Graphics.DrawImage(activeRendering, ClientRectangle, 0, 0, activeRendering.Width, activeRendering.Height, GraphicsUnit.Pixel, ImageAttributes);
		}

		#endregion

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// A disabled tile cancels its activation and loses its highlight before the Enabled
			// state is reported.
			if (!Enabled)
			{
				if ( IsActive )
				{
					OnCancelActivation();
				}
				IsHot	= false;
			}
			OnPropertyChange(XPItemBasePropertyType.EnabledProperty);
			OnStateChange(StateChangeType.Enabled, Enabled);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// A hidden tile likewise cancels its activation and loses its highlight.
			if (!Visible)
			{
				if ( IsActive )
				{
					OnCancelActivation();
				}
				IsHot	= false;
			}
			OnPropertyChange(XPItemBasePropertyType.VisibleProperty);
			OnStateChange(StateChangeType.Visible, Visible);
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			OnPropertyChange(XPItemBasePropertyType.ForeColorProperty);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			// Mark layout as dirty since the control size changed
			ActiveRendering			= null;
			isLayoutDirty			= true;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			Cursor			= Cursors.Hand;
			IsHot			= true;
		}

		protected bool ContainsMouse(Point mousePosition)
		{
			// Takes screen coordinates, as Control.MousePosition gives them, and tests them
			// against the client area.
			mousePosition	= PointToClient(mousePosition);
			return ClientRectangle.Contains(mousePosition);
		}

		protected bool ContainsMouse()
		{
			return ContainsMouse(Control.MousePosition);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Cursor = Cursors.Default;
			// Checks the real pointer position, so a leave reported while the pointer is still
			// inside the client area changes nothing.
			if (!ContainsMouse())
			{
				if (AutoCancel)
				{
					AutoCancelActivation();
				}
				// An active tile keeps its highlight; an inactive one loses it.
				IsHot = IsActive;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Maps the press position to a region; the result decides between listeners and the
			// standard activation rules.
			OnMouseHit(e, HitTest(new Point(e.X, e.Y)));
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
			if ( !ignoreHoverEvent && !IsActive )
			{
				// Set before activating so the next hover in the same visit does nothing;
				// PreFilterMessage clears it once the pointer is outside.
				ignoreHoverEvent	= true;
				if (AutoActivate)
				{
					OnActivation();
				}
			}
		}

		/// <summary>
		/// Sees every mouse move in the application, not only those over this tile, so leaving is
		/// noticed even when no MouseLeave arrives.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WM_MOUSEMOVE)
			{
				bool inside = ContainsMouse();
				// Outside the tile: re-arm hover activation and drop the highlight unless the tile
				// is active.
				if (!inside)
				{
					ignoreHoverEvent	= false;
					if (!IsActive)
					{
						IsHot			= false;
					}
				}
				if (IsActive && AutoCancel && !inside)
				{
					AutoCancelActivation();
				}
			}
			// Never stop the message
			return false;
		}

		/// <summary>
		/// Each property drops only the caches built from it; the AutoActivate and AutoCancel flags
		/// return early because they do not change the drawing. Every other case, including the
		/// dummy keys and Opacity, marks a render and invalidates.
		/// </summary>
		protected void OnPropertyChange(XPItemBasePropertyType property)
		{
			switch (property)
			{
				case XPItemBasePropertyType.ActiveBackgroundGradientProperty:
					ActiveBackgroundBrush	= null;
					ActiveBackground		= null;
					break;
				// A new image size moves the frame and the text, so these cases also force a new
				// layout.
				case XPItemBasePropertyType.UserImageSizeProperty:
				case XPItemBasePropertyType.ActiveBackgroundWidthProperty:
				case XPItemBasePropertyType.ActiveBackgroundHeightProperty:
					ActiveBackgroundBrush	= null;
					ActiveBackground		= null;
					isLayoutDirty			= true;
					break;
				case XPItemBasePropertyType.BackgroundGradientProperty:
					BackgroundBrush			= null;
					break;
				case XPItemBasePropertyType.ForeColorProperty:
					ForegroundBrush			= null;
					break;
				case XPItemBasePropertyType.UserImageProperty:
				case XPItemBasePropertyType.UserImageFrameColorsProperty:
					break;
				case XPItemBasePropertyType.CaptionProperty:
				case XPItemBasePropertyType.CaptionFontProperty:
				case XPItemBasePropertyType.InfoTextProperty:
				case XPItemBasePropertyType.InfoTextFontProperty:
					isLayoutDirty			= true;
					break;
				case XPItemBasePropertyType.InfoTextColorProperty:
					InfoTextBrush			= null;
					break;
				case XPItemBasePropertyType.AutoActivateProperty:
				case XPItemBasePropertyType.AutoCancelProperty:
					return;
			}
			isRenderRequired				= true;
			Invalidate();
		}

		/// <summary>
		/// Raised synchronously with the new state; an exception from a listener propagates to the
		/// caller.
		/// </summary>
		private void OnStateChange(StateChangeType stateChangeType, bool state)
		{
			if (stateChangeListeners != null)
			{
				stateChangeListeners(this, new StateChangeEventArgs(stateChangeType, state));
			}
		}

		/// <summary>
		/// The image frame is tested before the caption, so a point inside both counts as
		/// UserImage; the info text counts as Other.
		/// </summary>
		protected virtual HitTestType HitTest(Point mousePosition)
		{
			HitTestType hitTest	= HitTestType.Other;
			if ( userImageRect.Contains(mousePosition))
			{
				hitTest	= HitTestType.UserImage;
			}
			else if ( captionRect.Contains(mousePosition))
			{
				hitTest	= HitTestType.Caption;
			}
			return hitTest;
		}
	}
}
