using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UIComponents
{
	public class AutoLayoutPanel : System.Windows.Forms.Panel, ISupportInitialize
	{
		#region Declarations

		private Size borderMargin;
		private int itemSpacing;
		private ArrayList items;
		private bool isInitializingComponent;

		private AutoLayoutAlignment alignment;
		private AutoLayoutAlignment offAlignment;
		private AutoLayoutAlignment itemAlignment;
		private AutoLayoutStyle orientation;

		private AutoLayoutStyle activeOrientation;
		private Size itemSize;

        private System.ComponentModel.Container components;

		#endregion Declarations

		#region Constructors

		/// <summary>
		/// Creates an empty panel with the defaults its properties name; it scrolls when a row or
		/// column does not fit.
		/// </summary>
		public AutoLayoutPanel()
		{
			InitializeComponent();
			items = new ArrayList();
			borderMargin = new Size(8, 8);
			itemSpacing = 8;
			alignment = AutoLayoutAlignment.TopOrLeft;
			offAlignment = AutoLayoutAlignment.TopOrLeft;
			itemAlignment = AutoLayoutAlignment.Center;
			orientation = AutoLayoutStyle.Automatic;
			itemSize = Size.Empty;
			SetActiveOrientation();
			AutoScroll = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

		#endregion Constructors

		#region Propety Access method implementations


		/// <summary>
		/// Returns true if this panel has items
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasItems
		{
			// Counts hidden items too.
			get { return items.Count > 0; }
		}

		/// <summary>
		/// Returns an ArrayList containing a list of Control items in this panel
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrayList Items
		{
			get { return items; }
		}

		/// <summary>
		/// The X/Y margins for the containing panel
		/// </summary>
		[Category("Layout"), 
		Description("X/Y margins for items in the AutoLayoutPanel")]
		public Size BorderMargin
		{
			get { return borderMargin; }
			set
			{
				if (!borderMargin.Equals(value))
				{
					borderMargin = value;
					OnPropertyChange(AutoLayoutPanelProperty.BorderMarginProperty);
				}
			}
		}

		/// <summary>
		/// Follows the designer serialization convention: BorderMargin is written only when it
		/// differs from the 8 x 8 default that ResetBorderMargin restores.
		/// </summary>
		protected bool ShouldSerializeBorderMargin()
		{
			return ( (borderMargin.Width != 8) || (borderMargin.Height != 8)  );
		}

		protected void ResetBorderMargin()
		{
			BorderMargin = new Size(8, 8);
		}

		/// <summary>
		/// Gets or sets the spacing between the controls in the panel.
		/// </summary>
		[Category("Layout"), 
		DefaultValue(8), 
		Description("Y spacing between Items in the AutoLayoutPanel")]
		public int ItemSpacing
		{
			get { return itemSpacing; }
			set
			{
				if (itemSpacing != value)
				{
					itemSpacing = value;
					OnPropertyChange(AutoLayoutPanelProperty.ItemSpacingProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the panel on the primary axis.
		/// </summary>
		[Category("Layout"), DefaultValue("AutoLayoutAlignment.TopOrLeft"),
		Description("Alignment along the primary axis of the AutoLayoutPanel")]
		public AutoLayoutAlignment Alignment
		{
			get { return alignment; }
			set
			{
				if (alignment != value)
				{
					alignment = value;
					OnPropertyChange(AutoLayoutPanelProperty.AlignmentProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the panel on the off axis (complementing primary)
		/// </summary>
		[Category("Layout"), 
		DefaultValue("AutoLayoutAlignment.TopOrLeft"),
		Description("Alignment along the 'off axis' (non-primary) of the AutoLayoutPanel")]
		public AutoLayoutAlignment OffAlignment
		{
			get { return offAlignment; }
			set
			{
				if (offAlignment != value)
				{
					offAlignment = value;
					OnPropertyChange(AutoLayoutPanelProperty.OffAlignmentProperty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the primary orientation of the panel
		/// (Automatic = based on size of panel)
		/// </summary>
		[Category("Layout"), 
		DefaultValue("AutoLayoutStyle.Automatic"),
		Description("Orientation of the AutoLayoutPanel")]
		public AutoLayoutStyle Orientation
		{
			get { return orientation; }
			set
			{
				if (orientation != value)
				{
					orientation = value;
					OnPropertyChange(AutoLayoutPanelProperty.OrientationProperty);
				}
			}
		}

		/// <summary>
		/// Gets the active orientation of the panel
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoLayoutStyle ActiveOrientation
		{
			get { return activeOrientation; }
		}

		/// <summary>
		/// Gets or sets the alignment of controls (relative to each other) in the panel
		/// </summary>
		[Category("Layout"), 
		DefaultValue("AutoLayoutAlignment.Center"),
		Description("Alignment of controls (relative to each other) in the the AutoLayoutPanel")]
		public AutoLayoutAlignment ItemAlignment
		{
			get { return itemAlignment; }
			set
			{
				if (itemAlignment != value)
				{
					itemAlignment = value;
					OnPropertyChange(AutoLayoutPanelProperty.ItemAlignmentProperty);
				}
			}
		}

		/// <summary>
		/// Size of controls contained in this panel
		/// (if Size.Empty, controls are their natural size)
		/// </summary>
		[Category("Layout"), 
		DefaultValue("Size.Empty"),
		Description("Size of controls in the the AutoLayoutPanel")]
		public Size ItemSize
		{
			get { return itemSize; }
			set
			{
				if (itemSize != value)
				{
					itemSize = value;
					OnPropertyChange(AutoLayoutPanelProperty.ItemSizeProperty);
				}
			}
		}

		#endregion Propety Access method implementations

		#region Public methods

		/// <summary>
		/// Set the best size possible, within constraints, for the size given.
		/// </summary>
		/// <param name="bestHeight">An integer containing the preferred height</param>
		public virtual void SetBestHeight(int bestHeight)
		{
			Height = bestHeight;
		}

		/// <summary>
		/// Changes the index of a control in the panel (layout takes place afterwards)
		/// </summary>
		/// <param name="currIndex">An integer containing the index of item to move</param>
		/// <param name="newIndex">An integer containing the index of new location</param>
		public void MoveItem(int currIndex, int newIndex)
		{
			if ((currIndex < 0) || (currIndex >= items.Count) || (newIndex < 0))
				throw new ArgumentException("AutoLayoutPanel.MoveItem: Invalid item indices");
			if (currIndex != newIndex)
			{
				object o = items[currIndex];
				items.RemoveAt(currIndex);
				// After the removal the list is one shorter, so an index at or past its end
				// appends instead of throwing. With 3 items, moving item 0 to index 5 puts it
				// last.
				if (newIndex < items.Count)
					items.Insert(newIndex, o);
				else
					items.Add(o);
				PerformLayout();
			}
		}

		/// <summary>
		/// Changes the index of a control in the panel (layout takes place afterwards)
		/// </summary>
		/// <param name="newIndex">An integer containing the index of new location</param>
		/// <param name="control">The item to move</param>
		public void MoveItem(int newIndex, Control control)
		{
			if (newIndex < 0)
				throw new ArgumentException("AutoLayoutPanel.MoveItem: Invalid item index");
			// Only items is reordered; the Controls collection keeps its order, and layout follows
			// items.
			int oldIndex = items.IndexOf(control);
			if (oldIndex == -1)
				throw new ArgumentException("AutoLayoutPanel.MoveItem: Unknown control");

			if (oldIndex != newIndex)
			{
				items.RemoveAt(oldIndex);
				// As above, an index at or past the shortened list's end appends.
				if (newIndex < items.Count)
					items.Insert(newIndex, control);
				else
					items.Add(control);
				PerformLayout();
			}
		}

		/// <summary>
		/// Show or hide (based on parameter showItems) items in the panel
		/// </summary>
		/// <param name="showItems">A boolean containing visible flag for items in this panel</param>
		public void ShowAll(bool showItems)
		{
			// Each child whose visibility actually changes triggers its own layout through
			// Control_VisibleChanged.
			foreach (Control item in Controls)
			{
				item.Visible = showItems;
			}
		}

		/// <summary>
		/// Show items in the panel
		/// </summary>
		public void ShowAll()
		{
			ShowAll(true);
		}

		/// <summary>
		/// Hide items in the panel
		/// </summary>
		public void HideAll()
		{
			ShowAll(false);
		}

		#endregion Public methods

		#region XPPanel Events

		/// <summary>
		/// Adds or removes event handlers for Property Change events for the panel
		/// (Properties that affect layout/rendering)
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangeHandler PropertyChange;

		/// <summary>
		/// Base implementation of the PropertyChange event
		/// Inheriting classes should override OnPropertyChange to process this.NET event
		/// passing control back to the base class (this class) which invokes the event.
		/// </summary>
		protected virtual void OnPropertyChange(AutoLayoutPanelProperty property)
		{
			switch(property)
			{
				// Only an Orientation change resolves the active orientation here; size changes do
				// it in OnSizeChanged.
				case AutoLayoutPanelProperty.OrientationProperty:
					SetActiveOrientation();
					break;
			}

			// Subscribers are told before the layout runs.
			if (PropertyChange != null)
				PropertyChange(this, new PropertyChangeEventArgs(property));

			PerformLayout();
		}

		#endregion XPPanel Events

		#region Methods
		
		protected virtual void SetActiveOrientation()
		{
			AutoLayoutStyle orientationTemp = this.Orientation;
			if (this.Orientation == AutoLayoutStyle.Automatic)
			{
				// This is the usable width and height with a margin removed on each side (the
				// shift doubles it). Dividing both by ItemSpacing leaves their ratio unchanged.
				double itemPanelWidth = (this.Width - (this.BorderMargin.Width << 1)) / (double)(this.ItemSpacing);
				double itemPanelHeight = (this.Height - (this.BorderMargin.Height << 1)) / (double)(this.ItemSpacing);
				double scaleFactor = itemPanelWidth / itemPanelHeight;
				// A ratio from 0.75 up to but not including 1.5 counts as squarish and gets the
				// grid. Below that the panel is tall and stacks a column; otherwise it is wide and
				// lays out a row. For 300 x 100 with 8-pixel margins, 284 / 84 is about 3.4,
				// giving MinimizeRows.
				if (scaleFactor >= 0.75 && scaleFactor < 1.5) 
					orientationTemp = AutoLayoutStyle.MinimizeBoth;
				else
					orientationTemp = (scaleFactor < 1.0 ? AutoLayoutStyle.MinimizeColumns : AutoLayoutStyle.MinimizeRows );
			}
			if (activeOrientation != orientationTemp)
			{
				activeOrientation = orientationTemp;
			}
		}

		protected virtual Rectangle HorizontalLayoutRect(Control[] controls)
		{
			// Measures the row of visible controls from the origin, with ItemSpacing only between
			// visible neighbours. Widths 50 and 30 with spacing 8 give a width of 88 and the
			// taller control's height. With no visible controls the result stays Rectangle.Empty,
			// which callers treat as nothing to lay out.
			int spaceBetween = 0;
			int currPos = 0;
			Rectangle parentRect = Rectangle.Empty;
			foreach (Control control in controls)
			{
				if (!control.Visible)
					continue;
				int itemLeft = currPos + spaceBetween;
				currPos = currPos + spaceBetween + control.Width;
				spaceBetween = this.ItemSpacing;
				parentRect = Rectangle.Union(parentRect, new Rectangle(itemLeft, 0, control.Width, control.Height));
			}
			return parentRect;
		}

		protected virtual Rectangle VerticalLayoutRect(Control[] controls)
		{
			int spaceBetween = 0;
			int currPos = 0;
			Rectangle parentRect = Rectangle.Empty;
			foreach (Control control in controls)
			{
				if (!control.Visible)
					continue;
				int itemTop = currPos + spaceBetween;
				currPos = currPos + spaceBetween + control.Height;
				spaceBetween = this.ItemSpacing;
				parentRect = Rectangle.Union(parentRect, new Rectangle(0, itemTop, control.Width, control.Height));
			}
			return parentRect;
		}

		protected virtual Rectangle HorizontalLayout(Rectangle usableRect, Control[] controls, AutoLayoutAlignment horzAlignment, AutoLayoutAlignment vertAlignment)
		{
			Rectangle parentRect = this.HorizontalLayoutRect(controls);
			if (parentRect.IsEmpty)
				return Rectangle.Empty;
			parentRect.Offset(usableRect.Left, usableRect.Top);
			// A row wider than the area will scroll. The horizontal scroll bar's height is
			// therefore taken from the usable height, and the row starts at the left edge instead
			// of being centred or right-aligned.
			if (usableRect.Width  < parentRect.Width )
				usableRect.Height -= SystemInformation.HorizontalScrollBarHeight;
			else if (horzAlignment == AutoLayoutAlignment.Center)
				parentRect.Offset((usableRect.Width - parentRect.Width) >> 1, 0);
			else if (horzAlignment == AutoLayoutAlignment.BottomOrRight)
				parentRect.Offset(usableRect.Width - parentRect.Width - 1, 0);

			if ((usableRect.Height > parentRect.Height) && (vertAlignment == AutoLayoutAlignment.Center))
				parentRect.Offset(0, (usableRect.Height - parentRect.Height) >> 1);
			if (vertAlignment == AutoLayoutAlignment.BottomOrRight)
				parentRect.Offset(0, usableRect.Height - parentRect.Height - 1);

			usableRect = parentRect;
			// Right-aligned rows are filled from the right edge leftward, so the first item ends
			// up rightmost.
			int currX = ((horzAlignment == AutoLayoutAlignment.BottomOrRight) ? usableRect.Right : usableRect.Left);
			int currY = ((vertAlignment == AutoLayoutAlignment.BottomOrRight) ? usableRect.Bottom : usableRect.Top);
			int centerY = usableRect.Top + (usableRect.Height >> 1);
			int centerX = usableRect.Left + (usableRect.Width >> 1);
			int itemSpacing = 0;
			parentRect = Rectangle.Empty;
			foreach (Control control in controls)
			{
				if (!control.Visible)
					continue;
				switch (horzAlignment)
				{
					case AutoLayoutAlignment.TopOrLeft:
					case AutoLayoutAlignment.Center:
						control.Left = currX + itemSpacing;
						currX = currX + itemSpacing + control.Width;
						break;
					case AutoLayoutAlignment.BottomOrRight:
						control.Left = currX - itemSpacing - control.Width;
						currX = control.Left;
						break;
				}
				switch (vertAlignment)
				{
					case AutoLayoutAlignment.BottomOrRight:
						control.Top = currY - control.Height;
						break;
					case AutoLayoutAlignment.TopOrLeft:
						control.Top = currY;
						break;
					case AutoLayoutAlignment.Center:
						control.Top = centerY - (control.Height>>1);
						break;
				}
				itemSpacing = ItemSpacing;
				// The union of rectangles anchored at the origin yields the widest and tallest
				// visible control, not the row's extent. SquareLayout uses its height as the row
				// height.
				parentRect = Rectangle.Union(parentRect, new Rectangle(0, 0, control.Width, control.Height));
			}
			return parentRect;
		}

		protected virtual Rectangle VerticalLayout(Rectangle usableRect, Control[] controls, AutoLayoutAlignment horzAlignment, AutoLayoutAlignment vertAlignment)
		{
			Rectangle parentRect = this.VerticalLayoutRect(controls);
			if (parentRect.IsEmpty)
				return Rectangle.Empty;
			parentRect.Offset(usableRect.Left, usableRect.Top);
			// A column taller than the area will scroll. The vertical scroll bar's width is
			// therefore taken from the usable width, and the column starts at the top instead of
			// being centred or bottom-aligned.
			if (usableRect.Height < parentRect.Height)
				usableRect.Width -= SystemInformation.VerticalScrollBarWidth;
			else if (vertAlignment == AutoLayoutAlignment.Center)
				parentRect.Offset(0, (usableRect.Height - parentRect.Height) >> 1);
			else if (vertAlignment == AutoLayoutAlignment.BottomOrRight)
				parentRect.Offset(0, usableRect.Height - parentRect.Height - 1);

			if ((usableRect.Width > parentRect.Width) && (horzAlignment == AutoLayoutAlignment.Center))
				parentRect.Offset((usableRect.Width - parentRect.Width) >> 1, 0);
			if (horzAlignment == AutoLayoutAlignment.BottomOrRight)
				parentRect.Offset(usableRect.Width - parentRect.Width - 1, 0);

			usableRect = parentRect;
			int currX = ((horzAlignment == AutoLayoutAlignment.BottomOrRight) ? usableRect.Right : usableRect.Left);
			int currY = ((vertAlignment == AutoLayoutAlignment.BottomOrRight) ? usableRect.Bottom : usableRect.Top);
			int centerX = usableRect.Left + (usableRect.Width >> 1);
			int centerY = usableRect.Top + (usableRect.Height >> 1);
			int itemSpacing = 0;
			parentRect = Rectangle.Empty;
			foreach (Control control in controls)
			{
				if (!control.Visible)
					continue;
				switch (vertAlignment)
				{
					case AutoLayoutAlignment.TopOrLeft:
					case AutoLayoutAlignment.Center:
						control.Top = currY + itemSpacing;
						currY = currY + itemSpacing + control.Height;
						break;
					case AutoLayoutAlignment.BottomOrRight:
						control.Top = currY - itemSpacing - control.Height;
						currY = control.Top;
						break;
				}
				switch (horzAlignment)
				{
					case AutoLayoutAlignment.BottomOrRight:
						control.Left = currX - control.Width;
						break;
					case AutoLayoutAlignment.TopOrLeft:
						control.Left = currX;
						break;
					case AutoLayoutAlignment.Center:
						control.Left = centerX - (control.Width>>1);
						break;
				}
				itemSpacing = ItemSpacing;
				parentRect = Rectangle.Union(parentRect, new Rectangle(0, 0, control.Width, control.Height));
			}
			return parentRect;
		}

		/// <summary>
		/// Picks a near-square grid for the given count. Columns start at 2 and grow until columns
		/// and rows differ by at most one, where rows is the ceiling of count over columns. For 10
		/// controls, 2 columns give 5 rows and 3 columns give (10 + 2) / 3 = 4 rows, so the result
		/// is Size(4, 3), with Width being the larger count. SquareLayout reads Width as controls
		/// per row and returns early before it could pass zero.
		/// </summary>
		public static Size CalculateBestSquare(int totalControls)
		{
			// Precompute the numbers for all of the sizes
			int width = 1;
			int height = 0;
			do
			{
				width = width + 1;
				height = ((totalControls + (width - 1)) / width);
			} while (Math.Abs(width - height)>1);
			return new Size(Math.Max(width, height), Math.Min(width, height));
		}

		protected virtual Size SquareLayout(Rectangle usableRect)
		{
			ArrayList controlList = new ArrayList();
			foreach (Control item in items) 
				if (item.Visible)
					controlList.Add(item);
			if (controlList.Count == 0) 
				return new Size(this.Width, this.Height);

			// Without an ItemSize, the first item's size is used, even when that item is hidden.
			Size itemSize = (this.ItemSize != Size.Empty) ?
				this.ItemSize : ((Control)this.items[0]).Size;
			// Precompute the numbers for all of the sizes
			Size numberSize = CalculateBestSquare(controlList.Count);
			int width = numberSize.Width;
			int height = numberSize.Height;

			if (this.OffAlignment == AutoLayoutAlignment.Center)
			{
				// The grid height assumes every row is itemSize tall. With 3 rows of 20 and
				// spacing 8 it is 76; in a 100-pixel area the rect shrinks by 12 at top and
				// bottom, which centres the grid.
				int totalHeight = ((height * itemSize.Height) + ( (height-1) * this.ItemSpacing));
				if (totalHeight < usableRect.Height)
				{
					usableRect.Inflate(0, -((usableRect.Height - totalHeight) >> 1));	// inflate both sides.
				}
			}

			int currY = (this.OffAlignment != AutoLayoutAlignment.BottomOrRight ? usableRect.Top : usableRect.Bottom);
			for (int currentRow = 0; currentRow < height; currentRow++)					// height = number of rows
			{
				// The last row holds only the remainder: with 10 controls and 4 per row, the rows
				// get 4, 4 and 2.
				Control[] rowControls = new Control[Math.Min(width, controlList.Count - (width * currentRow))];
				controlList.CopyTo(currentRow*width, rowControls, 0, rowControls.Length);
				// With BottomOrRight, rows are stacked upward from the bottom.
				int rowTop = ((this.OffAlignment != AutoLayoutAlignment.BottomOrRight) ? currY : (currY - itemSize.Height));
				Rectangle tempRect = new Rectangle(usableRect.Left-1, rowTop-1, usableRect.Width, itemSize.Height);
				tempRect = this.HorizontalLayout(tempRect, rowControls, this.Alignment, this.OffAlignment);
				// The row advances by the height HorizontalLayout returns, which is the tallest
				// visible control in the row, not itemSize.
				if (this.OffAlignment != AutoLayoutAlignment.BottomOrRight)
					currY = currY + tempRect.Height + itemSpacing;
				else
					currY = currY - tempRect.Height - this.ItemSpacing;
			}
			return new Size(this.Width, this.Height);
		}

		protected virtual Size HorizontalLayout(Rectangle usableRect)
		{
			// Alignment applies along the row and OffAlignment across it. VerticalLayout passes
			// them swapped, so Alignment always follows the primary axis.
			this.HorizontalLayout(usableRect, (Control[])items.ToArray(typeof(Control)), Alignment, OffAlignment);
			return new Size(this.Width, this.Height);
		}

		protected virtual Size VerticalLayout(Rectangle usableRect)
		{
			this.VerticalLayout(usableRect, (Control[])items.ToArray(typeof(Control)), OffAlignment, Alignment);
			return new Size(this.Width, this.Height);
		}

		/// <summary>
		/// Update item locations in the panel
		/// </summary>
		protected virtual void UpdateItems()
		{
			// The scroll position is reset so locations are computed from the unscrolled origin.
			AutoScrollPosition = new Point(0, 0);
			Rectangle usableRect = new Rectangle(0, 0, Size.Width, Size.Height);
			// Negative inflation takes BorderMargin off every side.
			usableRect.Inflate(-BorderMargin.Width, -BorderMargin.Height);

			if (ActiveOrientation == AutoLayoutStyle.MinimizeColumns)
			{
				VerticalLayout(usableRect);
			}
			else if (ActiveOrientation == AutoLayoutStyle.MinimizeRows)
			{
				HorizontalLayout(usableRect);
			}
			else
			{
				this.SquareLayout(usableRect);
			}
		}
		#endregion Methods

		/// <summary>
		/// Class to represent event args for the AutoLayoutPanel PropertyChange event
		/// (for changes that affect layout/rendering)
		/// </summary>
		public class PropertyChangeEventArgs : System.EventArgs
		{
			private readonly AutoLayoutPanelProperty property;

			public PropertyChangeEventArgs(AutoLayoutPanelProperty property)
			{
				this.property = property;
			}

			public AutoLayoutPanelProperty XPPanelProperty
			{
				get { return property; }
			}
		}

		/// <summary>
		/// Delegate managing panel events (fired when properties change which affect layout)
		/// </summary>
		public delegate void PropertyChangeHandler(AutoLayoutPanel itemLayoutPanel, AutoLayoutPanel.PropertyChangeEventArgs e);
		
		public enum AutoLayoutPanelProperty
		{
			BorderMarginProperty,
			ItemSpacingProperty,
			AlignmentProperty,
			OffAlignmentProperty,
			ItemAlignmentProperty,
			ItemSizeProperty,
			OrientationProperty
		}

		#region ISupportInitialize Members

		public void BeginInit()
		{
			this.isInitializingComponent = true;
		}

		public void EndInit()
		{
			this.isInitializingComponent = false;
		}

		#endregion

		#region Event method overrides...

		protected override void OnVisibleChanged(System.EventArgs e)
		{
			base.OnVisibleChanged(e);
			this.UpdateItems();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Children are placed before the base layout runs, so base processing, including the
			// AutoScroll range, works from the new positions.
			this.UpdateItems();
			base.OnLayout(levent);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);
			// Controls added between BeginInit and EndInit go to the front of items, so they end
			// up in the reverse of the order they were added. Later additions are appended.
			if (this.isInitializingComponent)
				this.items.Insert(0, e.Control);
			else
				this.items.Add(e.Control);
			PerformLayout();
			// Hiding or showing a child must trigger a new layout, because hidden children take no
			// space.
			e.Control.VisibleChanged += new EventHandler(this.Control_VisibleChanged);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved (e);
			this.items.Remove(e.Control);
			// A new delegate on the same method and target still removes the earlier subscription.
			e.Control.VisibleChanged -= new EventHandler(this.Control_VisibleChanged);
			PerformLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Automatic orientation depends on the panel's shape, so it is recomputed before the
			// layout that follows.
			this.SetActiveOrientation();
			PerformLayout();
		}

		#endregion

		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			// The scroll position is reset as in UpdateItems, so a shown or hidden child is placed
			// from the unscrolled origin.
			AutoScrollPosition = new Point(0, 0);
			PerformLayout();
		}

	}
}
