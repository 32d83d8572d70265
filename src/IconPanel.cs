/*
 * Shows a set of icon items as a grid inside a WinForms control, highlights the item under the
 * mouse with its own tooltip and context menu, and collapses behind an expand/collapse button when
 * the items do not all fit. Property setters report changes to OnPropertyChange, which sets
 * isLayoutDirty and invalidates. OnPaint then runs CalculateLayout (UpdateActiveItems, then
 * CalculateItemMatrix) and draws CachedBitmapImage, which CreateBitmap builds lazily from a style
 * background plus the active items. Mouse handlers turn a point into an index in activeItems
 * through HitTest and pass it to SetActiveItem, while ToggleExpandState sets PanelDrawState and
 * animationTimer_Tick resizes the control step by step until PanelState becomes Expanded or
 * Collapsed. Between BeginInit and EndInit the Auto orientation is left unresolved.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Resources; 
using System.Drawing; 
using System.Drawing.Imaging; 
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel.Design;

namespace UIComponents
{
	public partial class IconPanel : UserControl, ISupportInitialize
	{
		#region ** STATE ENUMERATIONS
		/// <summary>
		/// Names each property whose change is reported to OnPropertyChange; every member has a
		/// case there, and that case decides whether the layout has to be rebuilt.
		/// </summary>
		public enum IconPanelProperty
		{
			PanelStateProperty,
			PanelDrawStateProperty,
			BorderMarginProperty,
			ItemSpacingProperty,
			ItemsProperty,
			ImageSizeProperty,
			BorderStyleProperty,
			TooltipTextProperty,
			TooltipTitleProperty,
			ContextMenuProperty,
			IconPanelStyleProperty,
			AutoCollapseProperty,
			AutoExpandProperty,
			ActiveItemProperty,
			PanelOrientationProperty,
			ActiveOrientationProperty,
			XPLeftColorProperty,
			AnimationExpandRateProperty,
			AnimationCollapseRateProperty,
			AnimationFadeProperty,
			MaxExpandedItemsProperty,
			CustomVerticalImagesProperty,
			CustomHorizontalImagesProperty,
		}

		/// <summary>
		/// Layout outcome: Normal when every active item fits, Collapsed when they do not and the
		/// expand/collapse button takes a cell, Expanded after ToggleExpandState has grown the
		/// control to show them all.
		/// </summary>
		public enum IconPanelState
		{
			Collapsed,
			Normal,
			Expanded
		}

		/// <summary>
		/// Animation phase, kept apart from PanelState; IsActive is true for any value but Normal,
		/// and while it is true HitTest ignores the mouse and CalculateLayout does not move a
		/// collapsed panel to Normal.
		/// </summary>
		public enum IconPanelDrawState
		{
			Internal,
			Normal,
			Expanding,
			Collapsing
		}

		/// <summary>
		/// Chooses which Draw*Style method CreateBitmap calls and which expand/collapse item
		/// ExpandCollapseItem returns; Classic has no item, so CalculateLayout never collapses a
		/// Classic panel.
		/// </summary>
		public enum IconPanelStyle
		{
			Custom,
			Classic,
			WindowsXP,
			Longhorn,
		}
		
		/// <summary>
		/// Auto is resolved by CalculateBestOrientation, so ActiveOrientation only ever holds
		/// Horizontal or Vertical.
		/// </summary>
		public enum IconPanelOrientation
		{
			Auto,
			Horizontal,
			Vertical,
		}
	
		/// <summary>
		/// None is 0, In 1, Out 2 and Both 3, so Both carries both bits and passes the tests with
		/// &amp; In and with &amp; Out.
		/// </summary>
		[Flags]
		public enum AnimationFadeType
		{
			None,
			In,
			Out,
			Both
		}
		#endregion

		#region ** PUBLIC PROPERTIES 
		#region ** GENERAL CATEGORY PROPERTIES 
		[DescriptionAttribute("The orientation of the IconPanel"),
		CategoryAttribute("Behavior"),
		DefaultValue(IconPanelOrientation.Auto)]
		public IconPanelOrientation Orientation
		{
			get { return panelOrientation; }
			set 
			{ 
				// The stored value changes only on a real change, but outside BeginInit/EndInit
				// the value is always pushed on to ActiveOrientation, so assigning Auto again
				// re-runs CalculateBestOrientation against the current layout.
				if (panelOrientation != value)
				{
					panelOrientation = value;
					OnPropertyChange(IconPanelProperty.PanelOrientationProperty);
				}
				// If we're not in an Init/EndInit mode, then it means
				// that we must have been changed from outside the component so we need to manage the
				// calling of OnPropertyChange ourselves.			
				if (!isInitializingComponent) this.ActiveOrientation = this.panelOrientation;
			}
		}
		/// <summary>
		/// Returning true makes the designer write Orientation even when it holds Auto.
		/// </summary>
		protected bool ShouldSerializeOrientation() 
		{ 
			return true;
		}
		protected void ResetOrientation()
		{ 
			this.Orientation = IconPanelOrientation.Auto; 
		}
			
		[DescriptionAttribute("The orientation of the IconPanel"),
		CategoryAttribute("Behavior"),
		DefaultValue(IconPanelOrientation.Horizontal),
		Browsable(false)]
		public IconPanelOrientation ActiveOrientation
		{
			get { return activeOrientation; }
			set 
			{ 
				// Auto is never stored: CalculateBestOrientation turns it into Horizontal or
				// Vertical, which is what IsHorizontal and IsVertical test.
				if (value == IconPanelOrientation.Auto)
				{
					value = this.CalculateBestOrientation();
					Debug.Assert(value != IconPanelOrientation.Auto);
				}
				if (activeOrientation != value)
				{
					activeOrientation = value; 
					// OnOrientationChange swaps the expand/collapse images before the property
					// change marks the layout dirty, so the next paint uses the images for the new
					// direction.
					OnOrientationChange();
					OnPropertyChange(IconPanelProperty.ActiveOrientationProperty);
				}
			}
		}

		/// <summary>
		/// The expanding rate in logarithmic fashion
		/// </summary>
		[CategoryAttribute("Animation"),
		DefaultValue(50),
		DescriptionAttribute("The initial rate of animation when expanding, or zero (0) for no animation")]
		public int ExpandRate
		{
			// StartAnimation uses this as the animation timer's first Interval in milliseconds;
			// each tick lowers it by 10 down to 10, so 50 gives 50, 40, 30, 20, 10, 10. Zero or
			// less makes ToggleExpandState run every step at once.
			get { return this.animationExpandRate; }
			set 
			{
				if (animationExpandRate != value)
				{
					animationExpandRate = value; 
					OnPropertyChange(IconPanelProperty.AnimationExpandRateProperty);
				}
			}
		} 
		
		/// <summary>
		/// The collapsing rate in arithmetic fashion
		/// </summary>
		[CategoryAttribute("Animation"),
		DefaultValue(50),
		DescriptionAttribute("The initial rate of animation when expanding, or zero (0) for no animation")]
		public int CollapseRate
		{
			// Same mechanism as ExpandRate, applied when the panel collapses.
			get { return animationCollapseRate; }
			set 
			{ 
				if (animationCollapseRate != value)
				{
					animationCollapseRate = value; 
					OnPropertyChange(IconPanelProperty.AnimationCollapseRateProperty);
				}
			}
		} 
		
		/// <summary>
		/// Should the animation use image fading and in which direction
		/// </summary>
		[CategoryAttribute("Animation"),
		DefaultValue(AnimationFadeType.None),
		DescriptionAttribute("Determines how image opacity is handled during expand collapse")]
		public AnimationFadeType AnimationFade
		{
			// In starts an expansion at Opacity 0 and adds 0.05 per tick; Out takes 0.2 off per
			// tick before a collapse starts to shrink the control.
			get { return animationFade; }
			set 
			{ 
				if (animationFade != value)
				{
					animationFade = value; 
					OnPropertyChange(IconPanelProperty.AnimationFadeProperty);
				}
			}
		} 
		
		[CategoryAttribute("Behavior"),
		DefaultValue(-1),
		DescriptionAttribute("The maximum number of items shown when expanded, or -1 for no limit")]
		public int MaxExpandedItems
		{
			// UpdateActiveItems admits only the first N visible items into activeItems; -1 admits
			// all, and any other negative value admits none, since no index is below it.
			get { return this.maxExpandedItems; }
			set 
			{ 
				if (maxExpandedItems != value)
				{
					maxExpandedItems = value; 
					OnPropertyChange(IconPanelProperty.MaxExpandedItemsProperty);
				}
			}
		} 
		#endregion

		#region ** APPEARANCE CATEGORY PROPERTIES 
		[CategoryAttribute("Appearance"),
		DescriptionAttribute("X/Y margins for items in the IconPanel")]
		public Size BorderMargin
		{
			get { return borderMargin; } 
			set 
			{
				// Size is a struct, so Equals compares Width and Height; an unchanged margin
				// raises no change and causes no relayout.
				if (!borderMargin.Equals(value))
				{
					borderMargin = value; 
					OnPropertyChange(IconPanelProperty.BorderMarginProperty);
				}
			}
		}
		protected bool ShouldSerializeBorderMargin() 
		{ 
			// The designer writes BorderMargin only when it differs from DefaultBorderMargin, the
			// same value ResetBorderMargin restores.
			return (borderMargin != DefaultBorderMargin);
		}
		protected void ResetBorderMargin()
		{ 
			this.BorderMargin = DefaultBorderMargin;
		}
	
		
		/// <summary>
		/// A const so that the DefaultValue attribute on ItemSpacing can refer to it.
		/// </summary>
		public const int DefaultSpacing = 2;
		/// <summary>
		/// Set by any change that alters the grid; OnPaint and CalculateBestOrientation run
		/// CalculateLayout while it is set, and CalculateLayout clears it.
		/// </summary>
		private bool isLayoutDirty = false;
		/// <summary>
		/// True between BeginInit and EndInit; during that span the Orientation setter does not
		/// resolve ActiveOrientation and HitTest reports no item.
		/// </summary>
		private bool isInitializingComponent = false;
		private IconPanelState	panelState = IconPanelState.Normal;
		/// <summary>
		/// static readonly rather than const because Size is a struct; serves as the initial margin
		/// and as the reference for ShouldSerializeBorderMargin.
		/// </summary>
		public static readonly Size DefaultBorderMargin = new Size(0,2);
		private IconPanelDrawState	panelDrawState = IconPanelDrawState.Normal;
		Size borderMargin = DefaultBorderMargin;
		
		/// <summary>
		/// X and Y (rows) spacing between items
		/// </summary>
		[CategoryAttribute("Appearance"),
		DefaultValue(DefaultSpacing),
		DescriptionAttribute("X and Y (rows) spacing between items in the IconPanel")]
		public int ItemSpacing
		{
			// The gap applies in both directions: GetItemRect, HitTest and CalculateItemMatrix all
			// step by ImageSize plus ItemSpacing, and CalculateLayout adds it to the cell reserved
			// for the button.
			get { return itemSpacing; } 
			set 
			{
				if (itemSpacing != value)
				{
					itemSpacing = value; 
					OnPropertyChange(IconPanelProperty.ItemSpacingProperty);
				}
			} 
		}
		private int				itemSpacing = DefaultSpacing;
	
		[CategoryAttribute("Appearance"),
		DescriptionAttribute("The display size for the images in the IconPanel")]
		public Size ImageSize
		{ 
			// Every item is drawn scaled to this size, and one image width or height is the size
			// change per animation step.
			get { return imageSize; } 
			set 
			{ 
				if (imageSize != value) 
				{ 
					imageSize = value; 
					OnPropertyChange(IconPanelProperty.ImageSizeProperty);
				} 
			} 
		}
		Size imageSize = new Size(16, 16);
		protected bool ShouldSerializeImageSize() 
		{ 
			// 16x16 is the field's initial value, so only other sizes are written by the designer.
			return (imageSize.Width!=16 || imageSize.Height!=16); 
		}
		protected void ResetImageSize()
		{ 
			this.ImageSize = new Size(16,16);
		}
		/// <summary>
		/// The caller's items; the Items setter keeps the Change and ElementChange handlers
		/// attached to whichever collection is current.
		/// </summary>
		IconPanelItemCollection items;
		BorderStyle		borderStyle = BorderStyle.Fixed3D;
		/// <summary>
		/// Owned by the control and replaced only through CachedBitmapImage, whose setter disposes
		/// the previous bitmap.
		/// </summary>
		Bitmap			cachedBitmapImage = null;
		string			panelTooltipText = "Click any item to activate";
		string			panelTooltipTitle = "Icon Panel";
		ContextMenu		panelContextMenu = null;
		/// <summary>
		/// Grid area inside the margins, less the cell reserved for the expand/collapse button when
		/// one is shown.
		/// </summary>
		Rectangle		imageRect = new Rectangle(0,0,0,0);
		IconPanelStyle	panelStyle = IconPanelStyle.WindowsXP;
		bool			isAutoCollapse = true;
		bool			isAutoExpand = false;
		IconPanelOrientation	panelOrientation = IconPanelOrientation.Auto;
		IconPanelOrientation	activeOrientation = IconPanelOrientation.Horizontal;
		Color			xpLeftColor = Color.Empty;
		private int				animationExpandRate = 50;
		private int				animationCollapseRate = 50;
		private AnimationFadeType animationFade = AnimationFadeType.None;
		/// <summary>
		/// Alpha multiplier between 0 and 1, written into colorMatrix on each paint; the Opacity
		/// setter clamps it.
		/// </summary>
		private float			opacity = 1.0F;
		private int				maxExpandedItems = -1;

		/// <summary>
		/// One expand/collapse item per style; ExpandCollapseItem picks among them by Style, and
		/// all three share the same click and property handlers.
		/// </summary>
		private IconPanelItem	windowsXPExpandCollapseItem;
		private IconPanelItem	longhornExpandCollapseItem;
		private IconPanelItem	customExpandCollapseItem;
		private HoverBalloon	hoverTooltip;
		/// <summary>
		/// Runs animationTimer_Tick while PanelDrawState is Expanding or Collapsing; the tick turns
		/// it off once the draw state is Normal again.
		/// </summary>
		private System.Windows.Forms.Timer animationTimer;
		/// <summary>
		/// One-shot delay, 600 ms as set in InitializeComponent, started when the mouse leaves an
		/// expanded panel and stopped when it comes back.
		/// </summary>
		private System.Windows.Forms.Timer autoCollapseTimer;
		private ImageSet		windowsXPImageSet;
		private ImageSet		windowsXPVImageSet;
		private ImageSet		longhornImageSet;
		private ImageSet		longhornVImageSet;
		/// <summary>
		/// Grid size from CalculateItemMatrix; items fill it column by column, itemRows per column.
		/// </summary>
		private int				itemColumns;
		private int				itemRows;
		/// <summary>
		/// Visible items divided by columns and rounded down; MaxDrawnItemCount, and through it
		/// GetExpandedHeight, use it.
		/// </summary>
		private int				maxRows;
		/// <summary>
		/// Half the space left after the last whole cell, used to centre the grid across its short
		/// axis.
		/// </summary>
		private int				xAdjust;
		private int				yAdjust;
		/// <summary>
		/// The items actually laid out, in order; every non-negative index from HitTest points into
		/// this collection.
		/// </summary>
		private IconPanelItemCollection activeItems;
		/// <summary>
		/// While a button is held, OnMouseMove and OnMouseLeave leave the active item alone, so the
		/// pressed item keeps its Pressed image.
		/// </summary>
		private bool			isMouseDown;
		/// <summary>
		/// Bounds saved when an expansion starts; collapsing shrinks back to its width and height.
		/// </summary>
		private Rectangle		lastRect;
		private IconPanelItem	activeItem;
		/// <summary>
		/// Reused for every paint; only Matrix33, the alpha scale, is changed.
		/// </summary>
		private ColorMatrix		colorMatrix;
		private ImageAttributes	imageAttributes;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Size change per animation tick: one image width for a horizontal panel, one image height
		/// for a vertical one.
		/// </summary>
		private Size			animationSizeAdjustment;

		public ImageSet CustomVerticalImages
		{
			// Without custom images the Custom style falls back to the vertical windowsXP set.
			get { return customVerticalImages == null ? windowsXPVImageSet : customVerticalImages; }
			set 
			{	
				if (customVerticalImages != value)
				{
					this.customVerticalImages = value;
					// Only the orientation in use gets the new set at once; the other set is
					// applied by OnOrientationChange when the orientation changes.
					if (this.IsVertical) 
						this.customExpandCollapseItem.Images.ImageSet = (value == null) ? windowsXPVImageSet : value;
					OnPropertyChange(IconPanelProperty.CustomVerticalImagesProperty);
				}
			}
		}
		private ImageSet customVerticalImages = null;
		
		public ImageSet CustomHorizontalImages
		{
			get { return customHorizontalImages == null ? windowsXPImageSet : customHorizontalImages; }
			set 
			{	
				if (customHorizontalImages != value)
				{
					if (this.IsHorizontal) 
						this.customExpandCollapseItem.Images.ImageSet = (value == null) ? windowsXPImageSet : value;
					this.customHorizontalImages = value;
					OnPropertyChange(IconPanelProperty.CustomHorizontalImagesProperty);
				}
			}
		}
		private ImageSet customHorizontalImages = null;

		#endregion

		#region ** STATE PROPERTIES 
		[Browsable(false)]
		public bool IsExpanded
		{
			get { return PanelState == IconPanelState.Expanded; }
		}

		[Browsable(false)]
		public bool IsCollapsed
		{
			get { return PanelState == IconPanelState.Collapsed; }
		}

		[Browsable(false)]
		public bool IsNormal
		{
			get { return PanelState == IconPanelState.Normal; }
		}

		[Browsable(false)]
		public bool IsActive
		{
			// True whenever an expand or collapse animation is running, or the draw state is
			// Internal.
			get { return PanelDrawState != IconPanelDrawState.Normal; }
		}

		[Browsable(false)]
		public bool IsExpanding
		{
			get { return PanelDrawState == IconPanelDrawState.Expanding; }
		}

		[Browsable(false)]
		public bool IsCollapsing
		{
			get { return PanelDrawState == IconPanelDrawState.Collapsing; }
		}

		[Browsable(false)]
		public bool IsHorizontal
		{
			get { return ActiveOrientation == IconPanelOrientation.Horizontal; }
		}

		[Browsable(false)]
		public bool IsVertical
		{
			get { return ActiveOrientation == IconPanelOrientation.Vertical; }
		}
		#endregion

		#region ** TOOLTIP CATEGORY PROPERTIES 
		/// <summary>
		/// Tooltip text for the IconPanel when no item is targeted
		/// </summary>
		[CategoryAttribute("Tooltip"),
		DefaultValue("Click any item to activate"),
		DescriptionAttribute("Tooltip text for IconPanel")]
		public string TooltipText
		{ 
			get { return panelTooltipText; } 
			set 
			{ 
			    // OnPropertyChange does nothing for this property; the balloon shows the new text
			    // when SetActiveItem next runs with no active item.
			    if (panelTooltipText != value)
			    {
					panelTooltipText = value; 
					OnPropertyChange(IconPanelProperty.TooltipTextProperty);
				}
			} 
		}
	
		/// <summary>
		/// Tooltip title for the IconPanel when no item is targeted
		/// </summary>
		[CategoryAttribute("Tooltip"),
		DefaultValue("Icon Panel"),
		DescriptionAttribute("Tooltip title for IconPanel")]
		public string TooltipTitle
		{ 
			get { return panelTooltipTitle; } 
			set 
			{ 
				// Like TooltipText, reaches the balloon only when SetActiveItem runs with no
				// active item.
				if (panelTooltipTitle != value)
				{
					panelTooltipTitle = value; 
					OnPropertyChange(IconPanelProperty.TooltipTitleProperty);
				}
			}
		}
		#endregion

		#region ** DISPLAY CATEGORY PROPERTIES 
		/// <summary>
		/// The border for the control
		/// </summary>
		[CategoryAttribute("Appearance"),
		DescriptionAttribute("Border for the IconPanel"),
		DefaultValue(System.Windows.Forms.BorderStyle.Fixed3D)]
		public System.Windows.Forms.BorderStyle BorderStyle 
		{ 
			get { return borderStyle; } 
			set 
			{ 
				// Only DrawCustomStyle reads this value; the other styles draw their own frames or
				// none.
				if (borderStyle != value)
				{
					borderStyle = value; 
					OnPropertyChange(IconPanelProperty.BorderStyleProperty);
				}
			}
		} 

		
		#endregion

		#region ** BEHAVIOR CATEGORY PROPERTIES 
		/// <summary>
		/// The ContextMenu for the IconPanel control
		/// </summary>
		[CategoryAttribute("Behavior"),
		DefaultValue(null),
		DescriptionAttribute("ContextMenu for IconPanel area")]
		public override ContextMenu ContextMenu 
		{
			get { return panelContextMenu; }
			set 
			{ 
				// The panel's own menu is kept apart from base.ContextMenu, the menu WinForms
				// shows; SetActiveItem sets base.ContextMenu to the active item's menu, or back to
				// this one when no item is active.
				if (panelContextMenu != value)
			    {
					panelContextMenu = value;
					OnPropertyChange(IconPanelProperty.ContextMenuProperty);
			    }
			}
		}
	
		/// <summary>
		/// The style for the IconPanel
		/// </summary>
		[CategoryAttribute("Behavior"),
		DescriptionAttribute("IconPanel Style")]
		public IconPanelStyle Style
		{ 
			get { return panelStyle; } 
			set 
			{ 
				if (panelStyle != value)
				{
					panelStyle = value; 
					switch (panelStyle)
					{
						case IconPanelStyle.Custom: 
						{
							break;
						}
						case IconPanelStyle.Classic: 
						{
							break;
						}
						case IconPanelStyle.Longhorn: 
						{
							// Longhorn shrinks the control to a single image plus the margin on
							// each side; with margin (0,2) and 16x16 images that is 16 by 20.
							this.Size = new Size((this.BorderMargin.Width<<1) + this.ImageSize.Width, (this.BorderMargin.Height<<1) + this.ImageSize.Height);
							break;
						}
						case IconPanelStyle.WindowsXP: 
						{
							break;
						}
					}
					OnStyleChange();
					OnPropertyChange(IconPanelProperty.IconPanelStyleProperty);
				}
			} 
		}
		public bool ShouldSerializeStyle() 
		{ 
			// Returning true makes Style get written even at its default, WindowsXP.
			return true; 
		}
		public void ResetStyle()
		{ 
			this.Style = IconPanelStyle.WindowsXP; 
		}
	
		/// <summary>
		/// Should the IconPanel collapse when activity has stopped
		/// </summary>
		[CategoryAttribute("Behavior"),
		DefaultValue(true),
		DescriptionAttribute("Auto collapse panel when expanded and mouse exits")]
		public bool AutoCollapse 
		{
			get { return isAutoCollapse; }
			set 
			{
				// OnMouseLeave reads this flag to decide whether to start autoCollapseTimer.
				if (isAutoCollapse != value)
				{
					isAutoCollapse = value; 
					OnPropertyChange(IconPanelProperty.AutoCollapseProperty);
				}
			}
		}
	
		/// <summary>
		/// Should the panel expand when the expand/collapse is moused over
		/// </summary>
		[CategoryAttribute("Behavior"),
		DefaultValue(false),
		DescriptionAttribute("Auto expand panel when mouse hovers over expand button")]
		public bool AutoExpand
		{
			get { return isAutoExpand; }
			set 
			{
				// OnMouseHover expands only when the hovered item is the expand/collapse button
				// and the panel is collapsed.
				if (isAutoExpand != value)
				{
					isAutoExpand = value; 
					OnPropertyChange(IconPanelProperty.AutoExpandProperty);
				}
			} 
		}

		#endregion

		#region ** PANEL ITEMS CATEGORY PROPERTIES 
		/// <summary>
		/// XP Color stripe for items in the IconPanel
		/// </summary>
		[CategoryAttribute("Appearance"),
		DescriptionAttribute("Color used to paint the left-side of the expand/collapse button when Style == WindowsXP")]
		public Color XPLeftColor
		{ 
			get { return xpLeftColor; } 
			set 
			{ 
				// Fills the button strip before the divider in DrawWindowsXPStyle whenever the
				// panel is not Normal.
				if (xpLeftColor != value)
				{
					xpLeftColor = value; 
					OnPropertyChange(IconPanelProperty.XPLeftColorProperty);
				}
			}
		}
		protected bool ShouldSerializeXPLeftColor() 
		{ 
			return (xpLeftColor != Color.Empty); 
		}
		protected void ResetXPLeftColor()
		{ 
			this.XPLeftColor = Color.Empty;
		}
	
		/// <summary>
		/// IconPanel Items
		/// </summary>
		[CategoryAttribute("Items"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		DescriptionAttribute("IconPanel Items Collection")]
		public IconPanelItemCollection Items 
		{
			get { return items; }
			set 
			{ 
				if (items != value)
				{
					// Handlers come off the old collection before the new one is stored, so a
					// replaced collection can no longer mark this panel dirty.
					if (items != null) 
					{
						items.Change -= new EventHandler(this.items_Change);
						items.ElementChange -= new IconPanelItem.PropertyChangeEventHandler(this.items_ElementChange);
					}
					items = value;
					if (items != null)
					{
						items.Change += new EventHandler(this.items_Change);
						items.ElementChange += new IconPanelItem.PropertyChangeEventHandler(this.items_ElementChange);
					}
					OnPropertyChange(IconPanelProperty.ItemsProperty);
				} 
			}
		}
		#endregion
		#endregion

		#region ** PROTECTED PROPERTIES 
		/// <summary>
		/// The state of the panel
		/// </summary>
		[CategoryAttribute("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		DescriptionAttribute("The Expand/Collapse state of the panel")]
		protected IconPanelState PanelState
		{
			get { return panelState; }
			set 
			{ 
				// Listeners see PanelStateChange first and then Expanded or Collapsed; a move to
				// Normal raises only PanelStateChange.
				if (panelState != value)
				{
					panelState = value;
					OnPanelStateChange();
					OnPropertyChange(IconPanelProperty.PanelStateProperty);
					if (panelState == IconPanelState.Expanded) this.OnPanelExpanded();
					else if (panelState == IconPanelState.Collapsed) this.OnPanelCollapsed();
				}
			}
		}
		
		/// <summary>
		/// Drawing actions of the panel
		/// </summary>
		[CategoryAttribute("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		DescriptionAttribute("The internal drawing state of the panel")]
		protected IconPanelDrawState PanelDrawState
		{
			get { return panelDrawState; }
			set 
			{ 
				if (panelDrawState != value)
				{
					// Entering Expanding or Collapsing raises the matching event before
					// StartAnimation runs, because ToggleExpandState sets this property first.
					panelDrawState = value; 
					OnPropertyChange(IconPanelProperty.PanelDrawStateProperty);
					if (panelDrawState == IconPanelDrawState.Collapsing) this.OnPanelCollapsing();
					else if (panelDrawState == IconPanelDrawState.Expanding) this.OnPanelExpanding();
				}
			} 
		}

		protected Bitmap CachedBitmapImage
		{
			get 
			{ 
				// Built on first use after CalculateLayout cleared it; CreateBitmap returns null
				// when the client area has zero width or height, and the next read then tries
				// again.
				if (cachedBitmapImage == null) 
					cachedBitmapImage = CreateBitmap(items, itemRows, itemColumns);
				return cachedBitmapImage;
			}
			set 
			{ 
				if (cachedBitmapImage != value)
				{
					// Assigning null, as CalculateLayout and Dispose do, disposes the old bitmap
					// and forces a rebuild on the next read.
					if (cachedBitmapImage != null) 
						cachedBitmapImage.Dispose();
					cachedBitmapImage = value;
				}
			}
		}
		
		/// <summary>
		/// The region of the control that contains the icons
		/// </summary>
		protected Rectangle ImageRect
			{
			get { return imageRect; }
			set { imageRect = value; } 
		}
		
		protected float Opacity
		{
			get { return opacity; }
			set 
			{ 
				// Clamped to 0..1: the last 0.05 step of a fade in lands on exactly 1.0, and 0.2
				// taken from a value under 0.2 stores 0. The exact 1.0 lets animationTimer_Tick
				// end an expansion by comparing with 1.0F.
				if (opacity != value) 
					opacity = Math.Max(0.0F, Math.Min(value, 1.0F));
			}
		}

		protected IconPanelItem ActiveItem 
		{
			get { return activeItem; }
			set
			{
				// The setter calls SetActiveItem only on a change; SetActiveItemIndex calls
				// SetActiveItem directly when the item must be refreshed anyway.
				if (activeItem != value)
					SetActiveItem(value, activeItem);
			}
		} 
		
		protected virtual IconPanelItem ExpandCollapseItem
		{
			get 
			{ 
				IconPanelItem item = null;
				
				// Classic has no case here, so it yields null and HasExpandCollapseItem is false.
				switch (Style)
				{
					case IconPanelStyle.WindowsXP: 
						item = windowsXPExpandCollapseItem;
						break;
					case IconPanelStyle.Longhorn: 
						item = longhornExpandCollapseItem;
						break;
					case IconPanelStyle.Custom: 
						item = customExpandCollapseItem;
						break;
				} 
				return item; 
			}
		}

		protected bool HasExpandCollapseItem
		{
			get { return ExpandCollapseItem != null; }
		}

		protected int ItemDisplayCapacity
		{
			get { return itemColumns * itemRows; }
		}

		protected int GetExpandedWidth
		{
			get
			{
				// Columns needed for every visible item, rounded up: 7 visible items in 2 rows
				// give (7+1)/2 = 4 columns, and with margin 0, 16-pixel images and spacing 2 the
				// width is 0 + 64 + 3*2 = 70.
				int visibleItemColumns = (items.VisibleCount+(itemRows-1))/itemRows;
				return (BorderMargin.Width<<1) + (visibleItemColumns * ImageSize.Width) + ((visibleItemColumns-1) * ItemSpacing);
			}
		}
		
		protected int GetExpandedWidthWithExtra
		{
			// One more image and gap make room for the expand/collapse cell: 70 + 18 = 88.
			get { return GetExpandedWidth + (ImageSize.Width + ItemSpacing); }
		}

		protected int GetExpandedHeight
		{
			get
			{
				// A single column shows one item per row. Otherwise the rows are MaxDrawnItemCount
				// divided by itemColumns, rounded up as GetExpandedWidth rounds its columns.
				int visibleItemRows = (itemColumns == 1) ? MaxDrawnItemCount : (MaxDrawnItemCount+(itemColumns-1))/itemColumns;
				// With 3 rows, 16-pixel images, spacing 2 and margin height 2 this gives 4 + 48 +
				// 4 = 56.
				return (BorderMargin.Height<<1) + (visibleItemRows * ImageSize.Height) + ((visibleItemRows-1) * ItemSpacing);
			}
		}
		
		protected int GetExpandedHeightWithExtra
		{
			get { return GetExpandedHeight + (ImageSize.Height + ItemSpacing); }
		}

		protected Size GetExpandedSize
		{
			get { return new Size(GetExpandedWidth, GetExpandedHeight); }
		}
		
		protected Size GetExpandedSizeWithExtra
		{
			get { return new Size(GetExpandedWidthWithExtra, GetExpandedHeightWithExtra); }
		}
		#endregion

		#region ** EVENTS 
		/// <summary>
		/// Listeners for the panel state events
		/// </summary>
		private EventHandler		panelStateChangeListeners = null;
		private EventHandler		panelExpandedListeners = null;
		private EventHandler		panelExpandingListeners = null;
		private EventHandler		panelCollapsedListeners = null;
		private EventHandler		panelCollapsingListeners = null;

		/// <summary>
		/// The five events keep their handlers in private delegate fields; the On* dispatch methods
		/// raise them only when a field is not null.
		/// </summary>
		public event EventHandler PanelStateChange
		{
			add { panelStateChangeListeners += value; }
			remove { panelStateChangeListeners -= value; }
		}

		public event EventHandler Collapsed
		{
			add { panelCollapsedListeners += value; }
			remove { panelCollapsedListeners -= value; }
		}
		
		public event EventHandler Collapsing
		{
			add { panelCollapsingListeners += value; }
			remove { panelCollapsingListeners -= value; }
		}
		
		public event EventHandler Expanding
		{
			add { panelExpandingListeners += value; }
			remove { panelExpandingListeners -= value; }
		}
		
		public event EventHandler Expanded
		{
			add { panelExpandedListeners += value; }
			remove { panelExpandedListeners -= value; }
		}
		#endregion

		#region ** IMPLEMENT ISupportInitialize INTERFACE  
		public void BeginInit() 
		{
			// Sets the flag read by the Orientation setter and by HitTest.
			this.isInitializingComponent = true;
		}
	
		public void EndInit()
		{
			this.isInitializingComponent = false;
			// Orientation may have been set during initialization without being resolved, so it is
			// resolved here, once every designer property is in place.
			this.ActiveOrientation = this.Orientation;
			this.isLayoutDirty = true;
			Invalidate();
		}
		#endregion

		#region ** ITEM CHANGE EVENT HANDLERS
		/// <summary>
		/// Handler for when the contents portion of the group changes
		/// </summary>
		/// <param name="sender">The reporter</param>
		/// <param name="e">The EventArgs</param>
		private void items_Change(object sender, EventArgs e)
		{
			// Any change to the collection can change which items are active and where they sit,
			// so the whole layout is rebuilt on the next paint.
			isLayoutDirty = true;
			Invalidate();
		}
		
		/// <summary>
		/// Handler for when an IconPanelItem changes
		/// </summary>
		/// <param name="sender">The reporter</param>
		/// <param name="e">The EventArgs</param>
		protected virtual void items_ElementChange(object sender, IconPanelItem.PropertyChangeEventArgs e)
		{
			switch (e.Property)
			{
				// These changes alter only an item's image, so RefreshPanelItem redraws that one
				// cell into the cached bitmap instead of rebuilding the layout.
				case IconPanelItem.IconPanelItemProperty.EnabledProperty:
				case IconPanelItem.IconPanelItemProperty.ImagesProperty:
				case IconPanelItem.IconPanelItemProperty.ImageStateProperty:
					RefreshPanelItem(e.Item);
					break;
				case IconPanelItem.IconPanelItemProperty.VisibleProperty:
					// Visibility changes which items are active, so the grid is recomputed.
					isLayoutDirty = true;
					break;
				case IconPanelItem.IconPanelItemProperty.ContextMenuProperty:
					// Only the active item's menu is shown, and the return skips Invalidate
					// because nothing drawn changed; properties without a case here fall through
					// to Invalidate.
					if (activeItem != null && activeItem == sender)
						base.ContextMenu = ((IconPanelItem) sender).ContextMenu;
					return;
			} 
			Invalidate();
		}
		#endregion

		#region ** EXPAND/COLLAPSE ITEM CLICK HANDLER
		protected void ExpandCollapseItem_Click(Object sender, EventArgs e)
		{
			// Wired to all three expand/collapse items; reached through OnClick when the button is
			// the active item.
			ToggleExpandState();
		}
		#endregion
	
		#region ** AUTO COLLAPSE TIMER EVENT HANDLER
		/// <summary>
		/// Collapses the expanded panel after the mouse has left it
		/// </summary>
		/// <param name="sender">The timer</param>
		/// <param name="e">The EventArgs</param>
		private void autoCollapseTimer_Tick(object sender, EventArgs e)
		{
			// Disabled first so the timer fires once per mouse exit; the state test skips a panel
			// already collapsed or collapsing.
			autoCollapseTimer.Enabled = false;
			if (IsExpanded && !IsCollapsing) ToggleExpandState();
		}
		#endregion

		#region ** EVENT DISPATCH
		protected virtual void OnPanelStateChange() 
		{
			if (panelStateChangeListeners != null) 
				panelStateChangeListeners(this, EventArgs.Empty);
		}
	
		protected virtual void OnPanelExpanding() 
		{
			if (panelExpandingListeners != null) 
				panelExpandingListeners(this, EventArgs.Empty);
		}
	
		protected virtual void OnPanelExpanded() 
		{
			if (panelExpandedListeners != null) 
				panelExpandedListeners(this, EventArgs.Empty);
		}
	
		protected virtual void OnPanelCollapsing() 
		{
			if (panelCollapsingListeners != null) 
				panelCollapsingListeners(this, EventArgs.Empty);
		}
	
		protected virtual void OnPanelCollapsed() 
		{
			if (panelCollapsedListeners != null) 
				panelCollapsedListeners(this, EventArgs.Empty);
		}
		#endregion

		#region ** ON CHANGE DISPATCH
		protected virtual void OnOrientationChange()
		{
			// All three items are updated, so a later change of Style finds the right images
			// already in place.
			windowsXPExpandCollapseItem.Images.ImageSet = (ActiveOrientation == IconPanelOrientation.Horizontal) ? windowsXPImageSet : windowsXPVImageSet;
			longhornExpandCollapseItem.Images.ImageSet = (ActiveOrientation == IconPanelOrientation.Horizontal) ? longhornImageSet : longhornVImageSet;
			customExpandCollapseItem.Images.ImageSet = (ActiveOrientation == IconPanelOrientation.Horizontal) ? CustomHorizontalImages : CustomVerticalImages;
		}
		
		/// <summary>
		/// Empty hook, called by the Style setter before OnPropertyChange.
		/// </summary>
		protected virtual void OnStyleChange() {}
	
		protected virtual void OnPropertyChange(IconPanelProperty property)
		{ 
			// The first group changes nothing the grid depends on; the second forces a relayout;
			// the custom image sets matter only in the Custom style.
			switch (property)
			{
				case IconPanelProperty.PanelStateProperty:
				case IconPanelProperty.PanelDrawStateProperty:
				case IconPanelProperty.TooltipTextProperty:
				case IconPanelProperty.TooltipTitleProperty:
				case IconPanelProperty.ContextMenuProperty:
				case IconPanelProperty.AutoCollapseProperty:
				case IconPanelProperty.AutoExpandProperty:
				case IconPanelProperty.ActiveItemProperty:
				case IconPanelProperty.PanelOrientationProperty:
				case IconPanelProperty.AnimationExpandRateProperty:
				case IconPanelProperty.AnimationCollapseRateProperty:
				case IconPanelProperty.AnimationFadeProperty:
					break;
				case IconPanelProperty.BorderMarginProperty:
				case IconPanelProperty.ItemsProperty:
				case IconPanelProperty.ItemSpacingProperty: 
				case IconPanelProperty.ImageSizeProperty:
				case IconPanelProperty.BorderStyleProperty: 
				case IconPanelProperty.IconPanelStyleProperty:
				case IconPanelProperty.ActiveOrientationProperty:
				case IconPanelProperty.XPLeftColorProperty:
				case IconPanelProperty.MaxExpandedItemsProperty:
					isLayoutDirty = true;
					Invalidate();
					break; 
				case IconPanelProperty.CustomVerticalImagesProperty:
					if (Style == IconPanelStyle.Custom)
					{
						isLayoutDirty = true;
						Invalidate();
					}
					break; 
				case IconPanelProperty.CustomHorizontalImagesProperty:
					if (Style == IconPanelStyle.Custom)
					{
						isLayoutDirty = true;
						Invalidate();
					}
					break; 
				default:
					// Reached only by values outside the enum, since every named member has a
					// case.
					System.Diagnostics.Debug.WriteLine("IconPanel.OnPropertyChange: " + property + " not handled");
					break;
			}
		}
		#endregion

		#region ** UTILITY METHODS 
		protected virtual IconPanelOrientation CalculateBestOrientation()
		{
			// When the layout is dirty it is rebuilt first, so that itemRows and itemColumns
			// describe the current size.
			if (isLayoutDirty) using (Graphics graphics = base.CreateGraphics()) CalculateLayout(graphics);
			double panelAspectRatio = (double) itemRows / (double) itemColumns;
			// Rows at least twice the columns mean a tall panel: 4 rows by 2 columns gives 2.0 and
			// Vertical, while 1 row by 13 columns gives about 0.08 and Horizontal.
			return (panelAspectRatio >= 2.0) ? IconPanelOrientation.Vertical : IconPanelOrientation.Horizontal;
		}
		
		private IconPanelItem SetActiveItem(IconPanelItem newActiveItem, IconPanelItem oldActiveItem)
		{
			// The previous item goes back to its Normal image before the new one is highlighted,
			// so this path leaves at most one item highlighted.
			if (oldActiveItem != null)
				oldActiveItem.ImageState = StateImageItemTypes.Normal;
			
			if (newActiveItem != null) 
			{
				newActiveItem.ImageState = StateImageItemTypes.Highlight;
				
				// ==>> ActiveItem tooltip
				if (newActiveItem.Enabled) 
				{
					// A disabled item offers no context menu and its title gets the " (inactive)"
					// suffix.
					base.ContextMenu = newActiveItem.ContextMenu;
					hoverTooltip.Title = newActiveItem.Name;
				}
				else 
				{
					base.ContextMenu = null;
					hoverTooltip.Title = newActiveItem.Name + " (inactive)";
				}

				String toolTipText = newActiveItem.Description;
				// An item without a description shows its Name as tooltip text.
				if (toolTipText == null || toolTipText == String.Empty)
					toolTipText = newActiveItem.Name;

				hoverTooltip.SetToolTip(this, toolTipText);
			}
			else 
			{
				// ==>> Panel tooltip
				hoverTooltip.Title = this.TooltipTitle;
				// With no item under the mouse the panel's own title, text and menu come back.
				hoverTooltip.SetToolTip(this, this.TooltipText);
				base.ContextMenu = this.ContextMenu;
			}
		
			this.activeItem = newActiveItem;
			// The forced path from SetActiveItemIndex may pass the same item again; that
			// re-applies images and tooltip but raises no change.
			if (newActiveItem != oldActiveItem)
				OnPropertyChange(IconPanelProperty.ActiveItemProperty);

			return activeItem;
		}

		private Rectangle GetItemRect(int row, int column)
		{
			// Cell position from the pitch of image plus spacing: with ImageRect.Left 20, column
			// 2, 16-pixel images, spacing 2 and xAdjust 0, the cell starts at x = 20 + 2*18 = 56.
			return new Rectangle((this.ImageRect.Left+column*(this.ImageSize.Width+this.ItemSpacing))+xAdjust, (this.ImageRect.Top + row*(this.ImageSize.Height+this.ItemSpacing))+yAdjust, this.ImageSize.Width, this.ImageSize.Height);
		}
		
		private int MaxDrawnItemCount
		{
			// Cells an expanded panel can show: whole rows of maxRows times the current columns,
			// capped by the number of active items.
			get { return Math.Min(maxRows*itemColumns, activeItems.Count); }
		}
		private int DrawnItemCount
		{
			// Cells filled in the current grid: its capacity capped by the number of active items.
			get { return Math.Min(itemRows*itemColumns, activeItems.Count); }
		}

		private Rectangle GetItemIndexRect(int itemIndex)
		{
			// Items fill column by column: index = row + col * itemRows. With itemRows 2, index 5
			// is column 2, row 1.
			int indexColumn = itemIndex/itemRows;
			int indexRow = itemIndex%itemRows;

			// Indexes beyond the filled cells give Rectangle.Empty, which DrawActiveItems skips
			// and stores as the item's ActiveRect.
			return itemIndex < DrawnItemCount ? GetItemRect(indexRow, indexColumn) : Rectangle.Empty;
		}

		private Rectangle GetItemIndexRect(int row, int col)
		{
			return GetItemIndex(row, col) < (DrawnItemCount) ? GetItemRect(row, col) : Rectangle.Empty;
		}

		/// <summary>
		/// The index of an item at a paricular row/column coordinate
		/// </summary>
		/// <param name="row">The 0-based row</param>
		/// <param name="col">The zero-based column</param>
		/// <returns>The zero-based item index</returns>
		private int GetItemIndex(int row, int col)
		{
			// Column-major order: row 1, column 2 with 3 rows gives 1 + 2*3 = 7.
			return row+(col*itemRows);
		}
		
		private int GetActiveItemIndex(int row, int col)
		{
			int itemIndex = GetItemIndex(row, col);
			// A cell past the last filled one, such as the tail of a partly filled last column,
			// gives -1.
			return itemIndex < (DrawnItemCount) ? itemIndex : -1;
		}
	
		/// <summary>
		/// Translate mouse coordinates to an item index
		/// </summary>
		/// <param name="x">X coordinate of the mouse position</param>
		/// <param name="y">Y coordinate of the mouse position</param>
		/// <returns>Index of the item hit</returns>
		private int HitTest(int x, int y)
		{
			// Results: -1 for no item, -2 for the expand/collapse button, otherwise an index into
			// activeItems.
			int itemIndex = -1;
			int itemRow = 0;
			int itemCol = 0;
			Point px;

			// No hits while animating or initializing, so the active item cannot change under a
			// control that is resizing.
			if (this.IsActive || isInitializingComponent) return -1;
			
			// The button's rectangle is stored by DrawExpandCollapseItem, which draws it only when
			// the panel is Expanded or Collapsed, matching the IsNormal test here.
			if (!IsNormal && ((Rectangle)ExpandCollapseItem.Properties["IconPanel.ActiveRect"]).Contains(x, y)) return -2;
			if (ImageRect.Contains(x, y))
			{
				// Mouse position relative to the first cell, after the centring offsets.
				px = new Point(x - ImageRect.Left - xAdjust, y - ImageRect.Top - yAdjust);
				// Integer division by the cell pitch gives the cell: with 16-pixel images and
				// spacing 2, an offset of 40 falls in column 40/18 = 2.
				itemCol = px.X/(this.ImageSize.Width+this.ItemSpacing);
				itemRow = px.Y/(this.ImageSize.Height+this.ItemSpacing);
				// The rectangle test rejects the gaps: offset 34 maps to column 1, whose cell
				// covers offsets 18 to 33, so the point misses.
				if (GetItemIndexRect(itemRow,itemCol).Contains(x,y)) 
				{
					itemIndex = GetActiveItemIndex(itemRow, itemCol);
					Debug.WriteLine(String.Format("activeItem={0} (of {5}),itemRow={1},itemCol={2},itemRows={3},itemCols={4}", itemIndex, itemRow, itemCol, itemRows, itemColumns, activeItems.Count));
				}
			}
			return itemIndex;
		}
		
		private int SetActiveItemIndex(int newItemIndex, bool isForcedRedraw)
		{
			// A forced refresh bypasses the ActiveItem setter's equality test, so OnMouseUp can
			// turn a Pressed image back to Highlight on the same item; -2 selects the
			// expand/collapse button and other negative values clear the active item.
			if (isForcedRedraw)
				if (newItemIndex == -2)
					this.SetActiveItem(ExpandCollapseItem, ActiveItem);
				else
					SetActiveItem((0 <= newItemIndex) ? this.activeItems[newItemIndex] : null, ActiveItem);
			else
				if (newItemIndex == -2)
					ActiveItem = ExpandCollapseItem;
				else
					ActiveItem = (0 <= newItemIndex) ? this.activeItems[newItemIndex] : null;
			
			return newItemIndex;
		}
	
		#region ** PAINT STYLE METHODS
		private void DrawBorderFixedSingle(Graphics g, Rectangle rect)
		{
			using (Pen borderPen = new Pen(Color.Black)) 
			{
				g.DrawRectangle(borderPen, rect);
			}//	using 
		}

		private void DrawBorderFixed3D(Graphics g, Rectangle rect)
		{
			// Dark top and left edges with light bottom and right edges give a sunken frame.
			using (Pen highlightPen = new Pen(SystemColors.ControlDark))
			{
				g.DrawLines(highlightPen, new Point[]{
													 new Point(rect.Left,rect.Bottom),
													 new Point(rect.Left,rect.Top),
													 new Point(rect.Right,rect.Top)});
			}//	using 

			Pen lowlightPen = new Pen(SystemColors.ControlLightLight);
			try
			{
				g.DrawLines(lowlightPen, new Point[]{
													new Point(rect.Left,rect.Bottom),
													new Point(rect.Right, rect.Bottom),
													new Point(rect.Right, rect.Top)});
			}
			finally 
			{
				if (lowlightPen!=null) lowlightPen.Dispose();
			} 
		}

		private void DrawBorderFixed3D(Graphics g, Rectangle rect, Color baseColor)
		{
			// The same sunken frame, with shades derived from baseColor instead of system colours.
			using (Pen highlightPen = new Pen(ControlPaint.Dark(baseColor)))
			{
				g.DrawLines(highlightPen, new Point[]{
													 new Point(rect.Left,rect.Bottom),
													 new Point(rect.Left,rect.Top),
													 new Point(rect.Right,rect.Top)});
			}//	using 

			Pen lowlightPen = new Pen(ControlPaint.LightLight(baseColor));
			
			try 
			{
				g.DrawLines(lowlightPen, new Point[]{
													new Point(rect.Left,rect.Bottom),
													new Point(rect.Right, rect.Bottom),
													new Point(rect.Right, rect.Top)});
			}
			finally 
			{
				if (lowlightPen!=null) lowlightPen.Dispose();
			} 
		}

		private void DrawBorderFixed3DRaised(Graphics g, Rectangle rect, Color baseColor)
		{
			// Two-pixel light left and top edges over a one-pixel dark bottom and right edge give
			// a raised look.
			using (Pen highlightPen = new Pen(ControlPaint.LightLight(baseColor),2.0F))
			{
				g.DrawLine(highlightPen, new Point(rect.Left+1,rect.Bottom+1), new Point(rect.Left+1, rect.Top));
			}//	using 

			using (Pen highlightPen = new Pen(ControlPaint.Light(baseColor),2.0F))
			{
				g.DrawLine(highlightPen, new Point(rect.Left+2,rect.Top+1), new Point(rect.Right, rect.Top+1));
			}//	using 

			using (Pen lowlightPen = new Pen(ControlPaint.Dark(baseColor)))
			{
				g.DrawLines(lowlightPen, new Point[]{
													new Point(rect.Left+2,rect.Bottom),
													new Point(rect.Right-1, rect.Bottom),
													new Point(rect.Right-1, rect.Top)});
			}//	using 
		}
		
		private void PaintBackground(Graphics g, Color color, Rectangle rect)
		{
			// Transparent is skipped so the bitmap cleared to transparent shows through.
			if (color == Color.Transparent) return;
			using (SolidBrush backgroundBrush = new SolidBrush(color))
			{
				g.FillRectangle(backgroundBrush, rect);
			}//	using 
		}

		private void PaintBackground(Graphics g, Color color)
		{
			if (color == Color.Transparent) return;
			using (SolidBrush backgroundBrush = new SolidBrush(color))
			{
				// Fills from the origin over the client size, because the target is the cached
				// bitmap of that size.
				g.FillRectangle(backgroundBrush, 0,0, this.ClientRectangle.Width, this.ClientRectangle.Height);
			}//	using 
		}
		
		private void PaintBackground(Graphics g) { PaintBackground(g, this.BackColor); }		

		protected virtual void DrawClassicStyle(Graphics g)
		{
			// The frame is drawn at Width-1 and Height-1 so its right and bottom edges land on the
			// last pixel column and row of the bitmap.
			PaintBackground(g, SystemColors.Control);

			DrawBorderFixed3D
				(g,
				new Rectangle(0, 0, Width-1, Height-1),
				SystemColors.Control
				);
		}

		protected void DrawExpandCollapseItem(Graphics g)
		{

			if (HasExpandCollapseItem && (IsExpanded || IsCollapsed))
			{
				// Centring offsets: a 32-pixel-high panel with 16-pixel images gives (32-16)>>1 =
				// 8.
				int itemY = (this.Height - this.ImageSize.Height) >> 1; // Y
				int itemX = (this.Width - this.ImageSize.Width) >> 1; // X
				Rectangle imagePlacement = Rectangle.Empty;
				
				// A horizontal panel puts the button at the left margin, centred vertically; a
				// vertical one puts it at the top margin, centred horizontally.
				if (IsHorizontal)
					imagePlacement = new Rectangle(this.BorderMargin.Width, itemY, this.ImageSize.Width, this.ImageSize.Height);
				else
					imagePlacement = new Rectangle(itemX, this.BorderMargin.Height, this.ImageSize.Width, this.ImageSize.Height);
				
				// Stored for HitTest, which returns -2 when the mouse is inside this rectangle,
				// and for RefreshPanelItem.
				ExpandCollapseItem.Properties["IconPanel.ActiveRect"] = imagePlacement;
				g.DrawImage(ExpandCollapseItem.Image, imagePlacement);
			}
		}

		protected virtual void DrawWindowsXPStyle(Graphics g)
		{
			int itemXY = 0;
			using (Pen linePen = new Pen(Color.Black))
			{
				if (IsHorizontal)
				{
					// Divider at the middle of the button image: margin width 0 and 16-pixel
					// images give 0 + (15>>1) = 7; a Normal panel has no button and puts the line
					// at the edge.
					itemXY = IsNormal ? 0 : this.BorderMargin.Width + ((this.ImageSize.Width-1)>>1);     // X
					g.DrawLine(linePen, itemXY, 0, itemXY, this.Height-1);
				}
				else
				{
					itemXY = IsNormal ? 0 : this.BorderMargin.Height + ((this.ImageSize.Height-1)>>1); // Y
					g.DrawLine(linePen, 0, itemXY, this.Width-1, itemXY);
				}
			}
			
			if (IsHorizontal) 
			{
				// The raised area starts just past the divider and takes the rest of the control,
				// leaving the strip before the divider for the button.
				DrawBorderFixed3DRaised(g, new Rectangle(itemXY+1, 0, this.Width-1-itemXY, this.Height-1), this.BackColor);
				PaintBackground(g, this.BackColor, new Rectangle(itemXY+2, 0, this.Width-2-itemXY, this.Height-1));
			}
			else															   
			{
				DrawBorderFixed3DRaised(g, new Rectangle(0, itemXY+1, this.Width, this.Height-itemXY-1), this.BackColor);
				PaintBackground(g, this.BackColor, new Rectangle(0, itemXY+2, this.Width, this.Height-2-itemXY));
			}

			if (!this.IsNormal) 
			{
				Rectangle buttonRect = new Rectangle(0,0, IsHorizontal ? itemXY : this.Width,
					IsHorizontal ? this.Height : itemXY);
				// The strip up to the divider takes XPLeftColor, then the button image is drawn
				// across the divider.
				PaintBackground(g, this.XPLeftColor, buttonRect);
				DrawExpandCollapseItem(g);
			}
		}
		
		protected virtual void DrawLonghornStyle(Graphics g) 
		{ 
			PaintBackground(g);
			DrawExpandCollapseItem(g);
		}

		protected virtual void DrawCustomStyle(Graphics g) 
		{ 
			PaintBackground(g);
			DrawExpandCollapseItem(g);
			// The border comes after the background and button so neither paints over it;
			// BorderStyle.None matches no case and draws no border.
			switch (this.BorderStyle)
			{
				case BorderStyle.Fixed3D: 
					DrawBorderFixed3D(g, new Rectangle(0,0, this.Width-1, this.Height-1), Color.Black);
					break;
				case BorderStyle.FixedSingle: 
					{
						DrawBorderFixedSingle(g, new Rectangle(0,0, this.Width-1, this.Height-1));
						// Case BorderStyle.None: will be handled by default
						break;
					}
			}
		}
		#endregion
		
		#region ** DRAW ITEMS METHODS
		private void RefreshPanelItem(IconPanelItem item)
		{
			// This re-draws the effected item and updates it in the CachedBitmapImage
			// directly instead of re-drawing the entire CachedBitmap.
			Rectangle itemRectangle = (Rectangle) item.Properties["IconPanel.ActiveRect"];
			
			// Uses the rectangle recorded by the last DrawActiveItems or DrawExpandCollapseItem;
			// cells outside the client area, empty cells and a missing cache are left alone, and
			// the caller's Invalidate shows the result.
			if (!this.ClientRectangle.Contains(itemRectangle))
			{
				return;
			}
			
			if (itemRectangle == Rectangle.Empty)
			{
				return;
			}
		
			if (this.cachedBitmapImage == null)
			{
				return;
			}
			
			using (Graphics g = Graphics.FromImage(this.cachedBitmapImage))
			{
				// The new image is drawn over the old cell in place, so only this cell of the
				// cache changes.
				g.DrawImage(item.Image, itemRectangle);
			}
		}
		
		private void DrawActiveItems(Graphics g) 
		{
			// Nothing is drawn when no item is active.
			if (DrawnItemCount < 1) return;
			
			int i=0;
			foreach (IconPanelItem item in activeItems)
			{
				Rectangle itemRectangle = GetItemIndexRect(i);
				// Every active item gets its current rectangle, Empty for those beyond the grid,
				// so HitTest and RefreshPanelItem work from this paint's positions.
				item.Properties["IconPanel.ActiveRect"] = itemRectangle;
				
				if (this.ClientRectangle.Contains(itemRectangle) && itemRectangle != Rectangle.Empty)
				{
					g.DrawImage(item.Image, itemRectangle);
				}
				
				i++;
			}
		}
		#endregion

		#region ** PAINT METHODS 
		protected virtual System.Drawing.Bitmap CreateBitmap(IconPanelItemCollection items, int rows, int columns)
		{
			// A zero-sized client area gives no bitmap.
			if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0) return null;
			
			// 32-bit ARGB so areas the style leaves unpainted stay transparent when the bitmap is
			// drawn onto the control.
			Bitmap bmp = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppArgb);
			
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Clear it with the transparency color key
				g.Clear(Color.Transparent);
				switch (Style)
				{
					case IconPanelStyle.Classic: 
						DrawClassicStyle(g);
						break;
					case IconPanelStyle.WindowsXP: 
						DrawWindowsXPStyle(g);
						break;
					case IconPanelStyle.Longhorn: 
						DrawLonghornStyle(g);
						break;
					case IconPanelStyle.Custom: 
						DrawCustomStyle(g);
						break;
				} 
				// Items are drawn last, over the style background.
				DrawActiveItems(g);
			}//	using 
		
			return bmp;
		}
		#endregion

		protected virtual void UpdateActiveItems()
		{
			// When no item is visible, activeItems is emptied and nothing else changes.
			activeItems.Clear();
			if (items.VisibleCount > 0)
			{
				int itemIndex = 0;
				foreach (IconPanelItem item in items)
				{
					// maxExpandedItems counts visible items only, because itemIndex increases for
					// those alone. -1 means no limit.
					if (item.Visible && (this.maxExpandedItems == -1 || itemIndex < this.maxExpandedItems)) 
					{
						this.activeItems.Add(item);
					}
					else
					{
						// Items left out get an empty rectangle, so RefreshPanelItem ignores them
						// until they are laid out again.
						item.Properties["IconPanel.ActiveRect"] = Rectangle.Empty;
					}
					if (item.Visible) itemIndex++;
				}
			}
		}
		
		protected virtual int CalculateItemMatrix(Rectangle rect, Size itemSize, int itemSpacing, out int columns, out int rows, out int xAdjust, out int yAdjust)
		{
			// n cells need n*(w+s) - s pixels, so n fits when n*(w+s) <= W + s: a 256-wide area
			// with 16-pixel images and spacing 2 gives 258/18 = 14 columns. At least one column
			// and one row are kept even when the area is too small.
			columns = Math.Max(1, (rect.Width + itemSpacing)/(itemSize.Width + itemSpacing));
			maxRows = items.VisibleCount/columns;
			rows = Math.Max(1, (rect.Height + itemSpacing)/(itemSize.Height + itemSpacing));
			xAdjust = 0; yAdjust = 0;
			// The leftover across the short axis is halved to centre the grid: height 28 gives 30
			// % 18 = 12 and an offset of 6.
			if (this.IsHorizontal)
				yAdjust = ((rect.Height + itemSpacing) % (itemSize.Height + itemSpacing))>>1;
			else
				xAdjust = ((rect.Width + itemSpacing) % (itemSize.Width + itemSpacing))>>1;

			// The grid capacity, which CalculateLayout compares with the number of active items.
			return columns*rows;
		}

		protected virtual void CalculateLayout(Graphics graphics)
		{
			// Identify area of usable ClientRectangle and set the ImageRect to the usable rect
			Rectangle effectiveRect = this.ClientRectangle;
			// Inflate with negative values shrinks the client rectangle by the margin on every
			// side.
			effectiveRect.Inflate(-borderMargin.Width, -borderMargin.Height);
			// Active items are gathered first so that the fit test below uses the current count.
			UpdateActiveItems();

			// Everything fits: a collapsed, idle panel returns to Normal, while an expanded or
			// animating one still gives up a cell for its button.
			if (CalculateItemMatrix(effectiveRect, this.ImageSize, this.ItemSpacing, out itemColumns, out itemRows, out xAdjust, out yAdjust) >= activeItems.Count)
			{
				if (IsCollapsed && !IsActive)
				{
					PanelState = IconPanelState.Normal;
				}
				else if (IsExpanded || IsActive)
				{
					if (IsHorizontal) 
					{
						effectiveRect.Offset(ImageSize.Width+ItemSpacing,0);
						effectiveRect.Width = effectiveRect.Width-(ImageSize.Width+ItemSpacing);
					}
					else
					{
						effectiveRect.Offset(0,ImageSize.Height+ItemSpacing);
						effectiveRect.Height = effectiveRect.Height-(ImageSize.Height+ItemSpacing);
					}
				}
			}
			else if (!IsExpanded && HasExpandCollapseItem)
			{
				// Too many items for a panel with a button: collapse, give one cell plus spacing
				// to the button and recompute the grid in the rest. A 256 by 32 panel with margin
				// (0,2), 16-pixel images, spacing 2 and 20 items first gets 14 cells, collapses,
				// and keeps 13 columns in the remaining 238 pixels.
				PanelState = IconPanelState.Collapsed;
				if (IsHorizontal) 
				{
					effectiveRect.Offset(ImageSize.Width+ItemSpacing,0);
					effectiveRect.Width = effectiveRect.Width-(ImageSize.Width+ItemSpacing);
				}
				else
				{
					effectiveRect.Offset(0,ImageSize.Height+ItemSpacing);
					effectiveRect.Height = effectiveRect.Height-(ImageSize.Height+ItemSpacing);
				}

				CalculateItemMatrix(effectiveRect, this.ImageSize, this.ItemSpacing, out itemColumns, out itemRows, out xAdjust, out yAdjust);
			}
		
			// The cached bitmap is dropped because every cell may have moved; the next read of
			// CachedBitmapImage redraws it.
			ImageRect = effectiveRect;
			CachedBitmapImage = null;
			isLayoutDirty = false;
		}
		#endregion
		
		#region ** OnPaint() override 
		protected override void OnPaint(PaintEventArgs e) 
		{ 
			// A transparent BackColor makes every paint rebuild the layout and the cached bitmap.
			if (isLayoutDirty || this.BackColor == Color.Transparent) CalculateLayout(e.Graphics);

			// Matrix33 scales the alpha channel, so Opacity fades the whole cached image.
			colorMatrix.Matrix33 = this.Opacity;
			
			//This colorMatrix can be used to adjust the Opacity
			imageAttributes.SetColorMatrix(this.colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap); 
		
			//Draw the Bitmap
			e.Graphics.DrawImage(CachedBitmapImage, this.ClientRectangle, 0, 0, CachedBitmapImage.Width, CachedBitmapImage.Height, GraphicsUnit.Pixel, imageAttributes);
			
			//Draw the expand/collapse area fully opaque
			if (this.HasExpandCollapseItem && this.Opacity < 1.0f)
			{
				// While faded, the strip before ImageRect, which holds the expand/collapse button,
				// is drawn again without the colour matrix so the button stays fully opaque; a
				// horizontal panel with ImageRect.Left 18 repaints an 18-pixel-wide strip.
				Rectangle uncleared = this.ClientRectangle;
				if (this.IsHorizontal)
					uncleared.Width = this.ImageRect.Left;
				else
					uncleared.Height = this.ImageRect.Top;
				
				e.Graphics.DrawImage(CachedBitmapImage, uncleared, 0,0, uncleared.Width, uncleared.Height, GraphicsUnit.Pixel);
			}
		}
		#endregion

		#region ** EVENT HANDLERS 
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// Hover tracking pauses while a button is down, keeping the pressed item active until
			// the release.
			if (!isMouseDown)
			{
				SetActiveItemIndex(HitTest(e.X, e.Y), false);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			// Re-entering stops a pending auto collapse.
			autoCollapseTimer.Enabled = false;
			base.OnMouseEnter(e);
		}
	
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			
			if (!isMouseDown)
			{
				// Leaving clears the highlight and, for an expanded or expanding panel with
				// AutoCollapse, starts the delay before collapsing.
				SetActiveItemIndex(-1, false);

				if (IsExpanded || IsExpanding)
					if (AutoCollapse && !IsCollapsing)
						autoCollapseTimer.Enabled = true;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			isMouseDown = true;
			// The item under the press becomes active and, if enabled, shows its Pressed image.
			SetActiveItemIndex(HitTest(e.X, e.Y), false);
			
			if (activeItem != null && activeItem.Enabled)
				activeItem.ImageState = StateImageItemTypes.Pressed;
		}
	
		protected override void OnMouseUp(MouseEventArgs e)
		{
			isMouseDown = false;
			// Forced so the item under the release returns to Highlight even when it did not
			// change.
			SetActiveItemIndex(HitTest(e.X, e.Y), true);
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover (e);
			// Auto expansion needs the button to be the hovered item on a collapsed panel that is
			// not already expanding.
			if (ActiveItem == ExpandCollapseItem && IsCollapsed && AutoExpand && !IsExpanding) ToggleExpandState();
			// Re-arms hover detection so another pause over the control raises OnMouseHover again.
			base.ResetMouseEventArgs ();
		}

		protected override void OnClick(EventArgs e)
		{
			// Clicks go to the active item; the expand/collapse items forward theirs to
			// ToggleExpandState.
			if (ActiveItem != null) activeItem.OnClick();
		}
		
		protected override void OnDoubleClick(EventArgs e)
		{
			if (activeItem != null) activeItem.OnDoubleClick();
		}
		
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// In design mode a Longhorn style panel cannot be resized
			if ((specified & (BoundsSpecified.Width | BoundsSpecified.Height)) != 0) 
			{
				// A Longhorn panel in design mode keeps its size; the whole call is dropped,
				// including any location it carries.
				if (base.DesignMode && Style == IconPanelStyle.Longhorn) 
					return;

				// Any other size change invalidates the grid.
				this.isLayoutDirty = true;
			}

			base.SetBoundsCore (x,y,width,height,specified);
		}

		#region ** PANEL OPEN/CLOSE ANIMATION 
		/// <summary>
		/// Animate opening and closing of panel
		/// </summary>
		private void StartAnimation()
		{
			// Each tick moves one image along the active axis.
			this.animationSizeAdjustment = IsHorizontal ? new Size(ImageSize.Width, 0) : new Size(0, ImageSize.Height);
			this.Opacity = 1.0F;
			
			if (PanelDrawState == IconPanelDrawState.Expanding) 
			{ 
				animationTimer.Interval = this.ExpandRate;
				// A fade in starts invisible and becomes opaque during the expansion.
				if ((this.AnimationFade & AnimationFadeType.In) != 0) Opacity = 0.0F;
			}
			else 
			{
				animationTimer.Interval = this.CollapseRate;
			}

			// Only reached with a positive rate; ToggleExpandState handles zero and below itself.
			animationTimer.Enabled = true;
		}
		
		/// <summary>
		/// Runs one animation step: the interval shrinks by 10 per tick to a floor of 10, the size
		/// and opacity move one step toward their targets, and the timer is switched off once the
		/// draw state is Normal again.
		/// </summary>
		private void animationTimer_Tick(object sender, EventArgs e)
		{
			// Every Tick decrement the rate
			if (animationTimer.Interval > 10)
				animationTimer.Interval = Math.Max(animationTimer.Interval-10,10);

			switch (PanelDrawState)
			{
				case IconPanelDrawState.Expanding: 
				{
					// Calculate the adjustments
					int deltaX = Math.Min(this.animationSizeAdjustment.Width, GetExpandedWidthWithExtra-this.Width);
					int deltaY = Math.Min(this.animationSizeAdjustment.Height, GetExpandedHeightWithExtra-this.Height);
					
					//Increment Opacity until the panel is opaque
					if (this.Opacity < 1.0F) this.Opacity+=0.05F;
					
					//Size the panel to the Expanded Size
					if (deltaX>0 || deltaY>0)
					{
						// The control grows upward and leftward, moving Top and Left by the same
						// amount, so its bottom and right edges stay put.
						this.Height += deltaY;
						this.Top -= deltaY;
						this.Width += deltaX;
						this.Left -= deltaX;
						// Raised on every step so listeners can follow the changing size.
						this.OnPanelStateChange();
					}//if
						//After the Expanded Size is reached, set DrawState to Normal
					else if (this.Opacity == 1.0F) 
					{
						// The end waits for full opacity, so with a fade in the control can sit at
						// full size until Opacity reaches 1.0. It is then brought in front of its
						// siblings, PanelState becomes Expanded and only then the draw state
						// returns to Normal, so the Expanded event runs while IsActive is still
						// true.
						isLayoutDirty = true;
						BringToFront();
						PanelState = IconPanelState.Expanded;
						PanelDrawState = IconPanelDrawState.Normal;
					}//if 					
				}//case
					break;
				
				case IconPanelDrawState.Collapsing: 
				{
					// Calculate the adjustments
					int deltaX = Math.Min(animationSizeAdjustment.Width, this.Width-this.lastRect.Width);
					int deltaY = Math.Min(animationSizeAdjustment.Height, this.Height-this.lastRect.Height);

					//Decrement Opacity until the panel is transparent
					if ((this.AnimationFade & AnimationFadeType.Out) != 0 && this.Opacity > 0.0F) this.Opacity-=0.2F;

					//Size the panel to the Collapsed Size
					else if (deltaX>0 || deltaY>0)
					{
						// With fade out, the else-if lets the opacity reach 0 first, 0.2 per tick,
						// before the size starts to shrink; shrinking moves Top and Left back so
						// the bottom and right edges stay put.
						this.Height -= deltaY;
						this.Top += deltaY;
						this.Width -= deltaX;
						this.Left += deltaX;
						this.OnPanelStateChange();
					}//if
						//After the Collapsed Size is reached, set DrawState to Normal and PanelState to Collapsed
					else 
					{
						// Opacity returns to 1.0 for the collapsed look; PanelState becomes
						// Collapsed even if the items now fit, and the next CalculateLayout moves
						// it to Normal in that case.
						isLayoutDirty = true;
						this.Opacity = 1.0F;
						PanelState = IconPanelState.Collapsed;
						PanelDrawState = IconPanelDrawState.Normal;
					}//if
				}//case
					break;

				// A tick with no animation running changes nothing.
				default: return;
			}//switch(PanelDrawState)
		
			// When the mouse is over the control the timer is disabled
			if (!IsActive) animationTimer.Enabled = false;
			// Each step repaints with the new size and opacity.
			Invalidate();
		}

		/// <summary>
		/// Expands a collapsed panel or collapses an expanded one. Expanding remembers the bounds
		/// in lastRect so that collapsing can go back to them.
		/// </summary>
		public void ToggleExpandState()
		{
			// A Normal panel has nothing to toggle and returns at once.
			if (IsCollapsed)
			{
				lastRect = this.Bounds;
				PanelDrawState = IconPanelDrawState.Expanding;
			}
			else if (IsExpanded)
			{
				PanelDrawState = IconPanelDrawState.Collapsing;
			}
			else return;

			// The rate for the direction just chosen decides between a timed animation and an
			// immediate one.
			if ((IsExpanding ? ExpandRate : CollapseRate) > 0)
			{
				StartAnimation();
				return;
			}
			// A Timer refuses an Interval of 0: with no animation all the steps run at once.
			this.animationSizeAdjustment = IsHorizontal ? new Size(int.MaxValue, 0) : new Size(0, int.MaxValue);
			// A step of int.MaxValue lets Math.Min take the whole remaining distance, so an
			// expansion ends on its second tick, while a collapse with fade out first spends about
			// five ticks taking Opacity from 1.0 to 0.
			this.Opacity = 1.0F;
			while (IsActive) animationTimer_Tick(animationTimer, EventArgs.Empty);
		}

		#endregion
		#endregion

		/// <summary>
		/// Creates an empty IconPanel in the WindowsXP style, with its expand/collapse items and
		/// its tooltip.
		/// </summary>
		public IconPanel()
		{
			// InitializeComponent must run first because it creates the image sets and timers that
			// OnOrientationChange and the mouse handlers use.
			InitializeComponent();
			// activeItems exists before Items is assigned, and the Items setter attaches the
			// change handlers to the new collection.
			this.activeItems = new IconPanelItemCollection();
			this.Items = new IconPanelItemCollection();
			this.colorMatrix = new ColorMatrix();
			this.imageAttributes = new ImageAttributes();
			// The balloon is added to components and disposed with them.
			this.hoverTooltip = new HoverBalloon(this.components);
			this.hoverTooltip.Title = this.TooltipTitle;
			this.hoverTooltip.SetToolTip(this, this.TooltipText);
			this.windowsXPExpandCollapseItem = new IconPanelItem();
			this.longhornExpandCollapseItem = new IconPanelItem();
			this.customExpandCollapseItem = new IconPanelItem();
			// All three expand/collapse items toggle the panel on click and report property
			// changes through items_ElementChange, so highlighting the button refreshes its cell.
			this.windowsXPExpandCollapseItem.Click += new EventHandler(this.ExpandCollapseItem_Click);
			this.longhornExpandCollapseItem.Click += new EventHandler(this.ExpandCollapseItem_Click);
			this.customExpandCollapseItem.Click += new EventHandler(this.ExpandCollapseItem_Click);
			this.windowsXPExpandCollapseItem.PropertyChange += new IconPanelItem.PropertyChangeEventHandler(this.items_ElementChange);
			this.longhornExpandCollapseItem.PropertyChange += new IconPanelItem.PropertyChangeEventHandler(this.items_ElementChange);
			this.customExpandCollapseItem.PropertyChange += new IconPanelItem.PropertyChangeEventHandler(this.items_ElementChange);
			// Gives the expand/collapse items their images for the initial Horizontal active
			// orientation.
			OnOrientationChange();
			// UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint, and
			// DoubleBuffer draws it off screen first.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// The first paint lays out the grid.
			this.isLayoutDirty = true;
		}

		protected override void Dispose( bool disposing )
		{
			// Disposing components also disposes both timers and the balloon; setting
			// CachedBitmapImage to null disposes the cached bitmap through its setter.
			if (disposing && components != null) 
			{
				components.Dispose();
				CachedBitmapImage = null;
			}
			base.Dispose (disposing);
		}

		#region ** INIT AND COMPONENT DESIGNER METHODS
		/// <summary>
		/// Creates the container that owns both timers, loads four images into each of the four
		/// expand/collapse image sets from the resources (19-pixel windowsXP sets, 21-pixel
		/// longhorn sets), sets the animation timer to 50 ms and the auto-collapse delay to 600 ms,
		/// and gives the control a 256 by 32 default size.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IconPanel));
			this.windowsXPImageSet = new ImageSet();
			this.longhornImageSet = new ImageSet();
			this.animationTimer = new System.Windows.Forms.Timer(this.components);
			this.autoCollapseTimer = new System.Windows.Forms.Timer(this.components);
			this.windowsXPVImageSet = new ImageSet();
			this.longhornVImageSet = new ImageSet();
			// 
			// windowsXPImageSet.Images
			// 
			this.windowsXPImageSet.Images.AddRange(new System.Drawing.Image[] {
																				  ((System.Drawing.Image)(resources.GetObject("resource"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource1"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource2"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource3")))});
			this.windowsXPImageSet.Size = new System.Drawing.Size(19, 19);
			this.windowsXPImageSet.TransparentColor = System.Drawing.Color.Empty;
			// 
			// longhornImageSet.Images
			// 
			this.longhornImageSet.Images.AddRange(new System.Drawing.Image[] {
																				 ((System.Drawing.Image)(resources.GetObject("resource4"))),
																				 ((System.Drawing.Image)(resources.GetObject("resource5"))),
																				 ((System.Drawing.Image)(resources.GetObject("resource6"))),
																				 ((System.Drawing.Image)(resources.GetObject("resource7")))});
			this.longhornImageSet.Size = new System.Drawing.Size(21, 21);
			this.longhornImageSet.TransparentColor = System.Drawing.Color.Empty;
			// 
			// animationTimer
			// 
			this.animationTimer.Interval = 50;
			this.animationTimer.Tick += new System.EventHandler(this.animationTimer_Tick);
			// 
			// autoCollapseTimer
			// 
			this.autoCollapseTimer.Interval = 600;
			this.autoCollapseTimer.Tick += new System.EventHandler(this.autoCollapseTimer_Tick);
			// 
			// windowsXPVImageSet.Images
			// 
			this.windowsXPVImageSet.Images.AddRange(new System.Drawing.Image[] {
																				   ((System.Drawing.Image)(resources.GetObject("resource8"))),
																				   ((System.Drawing.Image)(resources.GetObject("resource9"))),
																				   ((System.Drawing.Image)(resources.GetObject("resource10"))),
																				   ((System.Drawing.Image)(resources.GetObject("resource11")))});
			this.windowsXPVImageSet.Size = new System.Drawing.Size(19, 19);
			this.windowsXPVImageSet.TransparentColor = System.Drawing.Color.Empty;
			// 
			// longhornVImageSet.Images
			// 
			this.longhornVImageSet.Images.AddRange(new System.Drawing.Image[] {
																				  ((System.Drawing.Image)(resources.GetObject("resource12"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource13"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource14"))),
																				  ((System.Drawing.Image)(resources.GetObject("resource15")))});
			this.longhornVImageSet.Size = new System.Drawing.Size(21, 21);
			this.longhornVImageSet.TransparentColor = System.Drawing.Color.Empty;
			this.Name = "IconPanel";
			this.Size = new System.Drawing.Size(256, 32);

		}
		#endregion
	}
}
