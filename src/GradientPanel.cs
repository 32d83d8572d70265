/*
 * Panel that paints its background as a linear-gradient fill of a path that can have rounded
 * corners, with an optional one-pixel outline. Each property setter ignores unchanged values;
 * otherwise it calls OnPropertyChange, which drops the cached path and/or brush and invalidates
 * the control. PanelPath and PanelBrush rebuild those caches lazily from the current property
 * values the next time OnPaintBackground needs them. Size and Enabled changes also drop the
 * caches, and Dispose releases them. Every cache replacement goes through a setter that disposes
 * the object being replaced.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace UIComponents
{
	#region Class GradientPanel
    public class GradientPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Tells OnPropertyChange which property changed, so it can decide which cached drawing
        /// object is now stale.
        /// </summary>
        public enum GradientPanelProperty
        {
            GradientProperty,
            GradientModeProperty,
            GradientOffsetProperty,
            CurveRadiusProperty,
            CornerTypeProperty,
            BorderStyleProperty,
            BorderColorProperty
        }

        private System.ComponentModel.Container components = null;
        private static readonly GradientColor DefaultGradient = new GradientColor(SystemColors.Control, SystemColors.Control);

        private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;
        /// <summary>
        /// Only values strictly between -1 and 1, other than 0, change the brush; see PanelBrush.
        /// </summary>
        private double gradientOffset = 0;
        private int curveRadius = 10;
        private CornerType cornerType = CornerType.None;

        /// <summary>
        /// The panel owns both caches. A null value means the object must be rebuilt on next use.
        /// </summary>
        private GraphicsPath panelPath = null;
        private LinearGradientBrush panelBrush = null;
        private GradientColor panelGradient = new GradientColor(DefaultGradient);
        private BorderStyle borderStyle = BorderStyle.None;
        private Color borderColor = SystemColors.ControlDark;
		
        #region Constructor
		public GradientPanel()
		{
			InitializeComponent();
            
            // ResizeRedraw repaints the whole control on every resize. UserPaint, DoubleBuffer and
            // AllPaintingInWmPaint make painting go through the panel's own handlers into a back
            // buffer, which avoids flicker.
            SetStyle(ControlStyles.ResizeRedraw,true);
            SetStyle(ControlStyles.DoubleBuffer,true);
            SetStyle(ControlStyles.UserPaint,true);
            SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            // Without SupportsTransparentBackColor, setting BackColor to Color.Transparent in the
            // line below would throw an ArgumentException.
            SetStyle(ControlStyles.SupportsTransparentBackColor,true);
            SetStyle(ControlStyles.ContainerControl,true);

            this.BackColor = Color.Transparent;
            // Turning off the native Panel border leaves only the outline drawn in
            // OnPaintBackground. The BorderStyle property declared below hides the base one.
            base.BorderStyle = BorderStyle.None;
		}
        #endregion

        #region Design properties

        /// <summary>
        /// Property that indicates the mode for the gradient
        /// </summary>
        [Category("Appearance"), Description("Mode for the panel gradient"), DefaultValue(LinearGradientMode.Horizontal)]
        public LinearGradientMode GradientMode
        {
            get { return this.gradientMode; }
            set
            {
                // This pattern is shared by every setter: assigning the current value neither
                // clears a cache nor triggers a repaint.
                if (this.gradientMode != value)
                {
                    this.gradientMode = value;
                    this.OnPropertyChange(GradientPanelProperty.GradientModeProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the offset for the gradient
        /// </summary>
        [Category("Appearance"), Description("Offset where panel gradient transition starts"), DefaultValue(0.0)]
        public double GradientOffset
        {
            get { return this.gradientOffset; }
            set
            {
                if (this.gradientOffset != value)
                {
                    this.gradientOffset = value;
                    this.OnPropertyChange(GradientPanelProperty.GradientOffsetProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the curve radius for the panel
        /// </summary>
        [Category("Appearance"), Description("Curve radius for the caption of the XPPanel"), DefaultValue(10)]
        public int CurveRadius
        {
            get { return this.curveRadius; }
            set
            {
                if (this.curveRadius != value)
                {
                    this.curveRadius = value;
                    this.OnPropertyChange(GradientPanelProperty.CurveRadiusProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the panel corner type
        /// </summary>
        [Category("Appearance"), Description("Panel Corner Type"), DefaultValue(CornerType.None)]
        public CornerType CornerType
        {
            get { return this.cornerType; }
            set
            {
                if (this.cornerType != value)
                {
                    this.cornerType = value;
                    this.OnPropertyChange(GradientPanelProperty.CornerTypeProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the panel gradient colors
        /// </summary>
        [Category("Appearance"), Description("The base gradient colors for the panel"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GradientColor Gradient
        {
            get { return this.panelGradient; }
            set
            {
                if (this.panelGradient != value)
                {
                    this.panelGradient = value;
                    this.OnPropertyChange(GradientPanelProperty.GradientProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the panel border style
        /// </summary>
        [Category("Appearance"), Description("The border style for the panel"), DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get { return this.borderStyle; }
            set
            {
                if (this.borderStyle != value)
                {
                    this.borderStyle = value;
                    this.OnPropertyChange(GradientPanelProperty.BorderStyleProperty);
                }
            }
        }

        /// <summary>
        /// Property that indicates the panel border color
        /// </summary>
        [Category("Appearance"), Description("The color of the panel border"), DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            get { return this.borderColor; }
            set
            {
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.OnPropertyChange(GradientPanelProperty.BorderColorProperty);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gradient, mode and offset changes only affect the brush. Curve radius, corner type and
        /// border style change the path geometry, so both caches are cleared; border style also
        /// changes PanelRect, which bounds the brush. BorderColor needs no cache reset because the
        /// pen is created on each paint.
        /// </summary>
        protected virtual void OnPropertyChange(GradientPanelProperty property)
        {
            switch (property)
            {
                case GradientPanelProperty.GradientProperty:
                case GradientPanelProperty.GradientModeProperty:
                case GradientPanelProperty.GradientOffsetProperty:
                    this.PanelBrush = null;
                    break;

                case GradientPanelProperty.CurveRadiusProperty:
                case GradientPanelProperty.CornerTypeProperty:
                case GradientPanelProperty.BorderStyleProperty:
                    this.PanelPath = null;
                    this.PanelBrush = null;
                    break;

                case GradientPanelProperty.BorderColorProperty:
                    break;
            }

            Invalidate();
        }

        /// <summary>
        /// With a border, the rectangle shrinks by one pixel so the stroke on the right and bottom
        /// edges stays inside the client area. For example, a 200x100 client area gives a 199x99
        /// rectangle.
        /// </summary>
        protected Rectangle PanelRect
        {
            get
            {
                Rectangle panelRect = base.ClientRectangle;

                if (this.BorderStyle != BorderStyle.None)
                {
                    panelRect.Height -= 1;
                    panelRect.Width -= 1;
                }

                return panelRect;
            }
        }

        protected GraphicsPath PanelPath
        {
            get
            {
                // Built on first use from PanelRect, CurveRadius and CornerType, then reused until
                // cleared.
                if (this.panelPath == null)
                    this.panelPath = RoundedRect.CreatePath(this.PanelRect, this.CurveRadius, 0, this.CornerType);

                return this.panelPath;
            }
            set
            {
                // Setting a new value, including null, disposes the old path, so assigning null is
                // the way to both release and invalidate the cache.
                if (this.panelPath != null)
                    this.panelPath.Dispose();

                this.panelPath = value;
            }
        }

        protected GraphicsPath PanelOutline
        {
            // Builds a fresh path on every read and never caches it, so the caller owns the result
            // and must dispose it.
            get { return RoundedRect.CreatePath(this.PanelRect, this.CurveRadius, 0, this.CornerType); }
        }

        protected LinearGradientBrush PanelBrush
        {
            get
            {
                if (this.panelBrush == null)
                {
                    // Enabled is read only when the brush is built; OnEnabledChanged clears the
                    // cache so the change shows.
                    if (base.Enabled)
                        this.panelBrush = new LinearGradientBrush(
                                  this.PanelRect,
                                  this.Gradient.Start,
                                  this.Gradient.End,
                                  this.GradientMode);
                    else
                    {
                        // When the panel is disabled, the brush is built from ExtendedColor values
                        // made from the gradient's start and end colors with a second argument of
                        // 0, instead of from the plain colors.
                        ExtendedColor startColor = new ExtendedColor(this.Gradient.Start, 0);
                        ExtendedColor endColor = new ExtendedColor(this.Gradient.End, 0);

                        this.panelBrush = new LinearGradientBrush(
                                  this.PanelRect,
                                  startColor,
                                  endColor,
                                  this.GradientMode);
                    }

                    // A positive offset holds the start color solid up to that fraction, then
                    // blends. For example, 0.3 gives positions 0, 0.3, 1 with colors start, start,
                    // end, so the first 30% is solid start color.
                    if (this.GradientOffset > 0 && this.GradientOffset < 1)
                    {
                        ColorBlend cblend = new ColorBlend();
                        cblend.Colors = new Color[] { this.panelBrush.LinearColors[0], this.panelBrush.LinearColors[0], this.panelBrush.LinearColors[1] };
                        cblend.Positions = new float[] { 0F, (float)this.GradientOffset, 1F };
                        this.panelBrush.InterpolationColors = cblend;
                    }
                    else if (this.GradientOffset > -1 && this.GradientOffset < 0)
                    {
                        ColorBlend cblend = new ColorBlend();
                        cblend.Colors = new Color[] { this.panelBrush.LinearColors[0], this.panelBrush.LinearColors[1], this.panelBrush.LinearColors[1] };
                        cblend.Positions = new float[] { 0F, (float)System.Math.Abs(this.GradientOffset), 1F };
                        this.panelBrush.InterpolationColors = cblend;
                    }
                }

                return this.panelBrush;
            }

            set
            {
                // Assigning the object already cached is skipped, so the brush in use is never
                // disposed and then kept.
                if (value != this.panelBrush)
                {
                    if (this.panelBrush != null)
                        this.panelBrush.Dispose();

                    this.panelBrush = value;
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A new size changes PanelRect, which both cached objects were built from. The repaint
            // itself comes from ResizeRedraw.
            this.PanelBrush = null;
            this.PanelPath = null;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The brush colors depend on Enabled, but the path does not, so only the brush is
            // dropped.
            this.PanelBrush = null;
        }

        #region Dispose Methods

        /// <summary>
        /// Managed cleanup only runs when disposing is true. The caches are released through their
        /// setters, which dispose the current objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
                this.PanelBrush = null;
                this.PanelPath = null;
            }
            base.Dispose(disposing);
        }
        #endregion
		
        #region Initialization
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();		
		}
        #endregion

        #region OnPaintBackground
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // The base call paints the background first; with the default transparent BackColor,
            // that shows the parent behind any area the path leaves uncovered, such as rounded
            // corners.
            base.OnPaintBackground (pevent);

            // the outline is always anti-aliased
            pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // draw the gradient
            pevent.Graphics.FillPath(this.PanelBrush, this.PanelPath);

            // if we have an outline, draw it
            if (this.BorderStyle != BorderStyle.None && this.BorderColor != Color.Empty)
            {
                // The border is drawn after the fill: a renderer that fills half a pixel past the
                // path, as Mono's does, would otherwise cover the whole stroke.
                using (Pen outlinePen = new System.Drawing.Pen(this.BorderColor))
                {
                    // The outline strokes the same cached path that was filled, so the border
                    // follows the rounded corners.
                    pevent.Graphics.DrawPath(outlinePen, this.PanelPath);
                }
            }
        }
        #endregion
    }
	#endregion
}
