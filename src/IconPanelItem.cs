using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UIComponents
{
	/// <summary>
	/// An item of an IconPanel: a picture for each state, a name and description for its tooltip,
	/// an optional context menu, and Click and DoubleClick events.
	/// </summary>
	[TypeConverter(typeof(Designers.IconPanelItemTypeConverter))]
	public class IconPanelItem
	{
		/// <summary>
		/// The properties whose change raises PropertyChange
		/// </summary>
		public enum IconPanelItemProperty
		{
			EnabledProperty,
			VisibleProperty,
			ImagesProperty,
			ImageStateProperty,
			ContextMenuProperty
		}

		/// <summary>
		/// Handler for PropertyChange; the sender is the item.
		/// </summary>
		public delegate void PropertyChangeEventHandler(object sender, PropertyChangeEventArgs e);

		/// <summary>
		/// Which property of which item changed.
		/// </summary>
		public class PropertyChangeEventArgs : EventArgs
		{
			private readonly IconPanelItemProperty property;
			private readonly IconPanelItem item;

			/// <summary>
			/// Args for a change of property on item.
			/// </summary>
			public PropertyChangeEventArgs(IconPanelItemProperty property, IconPanelItem item)
			{
				this.property = property;
				this.item = item;
			}

			/// <summary>
			/// The property that changed
			/// </summary>
			public IconPanelItemProperty Property
			{
				get { return property; }
			}

			/// <summary>
			/// The item whose property changed
			/// </summary>
			public IconPanelItem Item
			{
				get { return item; }
			}
		}

		private string name = String.Empty;
		private string description = String.Empty;
		private bool enabled = true;
		private bool visible = true;
		private ContextMenu contextMenu;
		private StateImageItem images = new StateImageItem();
		private StateImageItemTypes imageState = StateImageItemTypes.Normal;
		private Hashtable properties = new Hashtable();

		/// <summary>
		/// Raised when the item is clicked.
		/// </summary>
		public event EventHandler Click;

		/// <summary>
		/// Raised when the item is double-clicked.
		/// </summary>
		public event EventHandler DoubleClick;

		/// <summary>
		/// Raised when Enabled, Visible, Images, ImageState or ContextMenu changes.
		/// </summary>
		public event PropertyChangeEventHandler PropertyChange;

		/// <summary>
		/// Creates an enabled, visible item with no pictures.
		/// </summary>
		public IconPanelItem()
		{
			// An item that was never drawn has no place in any panel.
			properties["IconPanel.ActiveRect"] = Rectangle.Empty;
			images.Change += new EventHandler(images_Change);
		}

		/// <summary>
		/// Name of the item, the title of its tooltip
		/// </summary>
		[Category("Appearance"), DefaultValue("")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Description of the item, the text of its tooltip
		/// </summary>
		[Category("Appearance"), DefaultValue("")]
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// False draws the Disabled picture and shows no context menu
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					OnPropertyChange(IconPanelItemProperty.EnabledProperty);
				}
			}
		}

		/// <summary>
		/// False takes the item out of the panel's layout
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible != value)
				{
					visible = value;
					OnPropertyChange(IconPanelItemProperty.VisibleProperty);
				}
			}
		}

		/// <summary>
		/// Context menu of the panel while the pointer is on the item
		/// </summary>
		[Category("Behavior"), DefaultValue(null)]
		public ContextMenu ContextMenu
		{
			get { return contextMenu; }
			set
			{
				if (contextMenu != value)
				{
					contextMenu = value;
					OnPropertyChange(IconPanelItemProperty.ContextMenuProperty);
				}
			}
		}

		/// <summary>
		/// The item's pictures
		/// </summary>
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StateImageItem Images
		{
			get { return images; }
		}

		/// <summary>
		/// The state that picks the picture
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StateImageItemTypes ImageState
		{
			get { return imageState; }
			set
			{
				if (imageState != value)
				{
					imageState = value;
					OnPropertyChange(IconPanelItemProperty.ImageStateProperty);
				}
			}
		}

		/// <summary>
		/// The picture for the current state: the Disabled one when the item is disabled, the
		/// first one where the set holds fewer, null without pictures.
		/// </summary>
		[Browsable(false)]
		public Image Image
		{
			get
			{
				ImageSet imageSet = images.ImageSet;
				if (imageSet == null || imageSet.Images.Count == 0)
					return null;
				int index = (int)(enabled ? imageState : StateImageItemTypes.Disabled);
				return imageSet.Images[(index < imageSet.Images.Count) ? index : 0];
			}
		}

		/// <summary>
		/// Values that the panel keeps for the item, by name
		/// </summary>
		[Browsable(false)]
		public Hashtable Properties
		{
			get { return properties; }
		}

		/// <summary>
		/// Raises Click.
		/// </summary>
		public void OnClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises DoubleClick.
		/// </summary>
		public void OnDoubleClick()
		{
			if (DoubleClick != null)
				DoubleClick(this, EventArgs.Empty);
		}

		protected virtual void OnPropertyChange(IconPanelItemProperty property)
		{
			if (PropertyChange != null)
				PropertyChange(this, new PropertyChangeEventArgs(property, this));
		}

		private void images_Change(object sender, EventArgs e)
		{
			OnPropertyChange(IconPanelItemProperty.ImagesProperty);
		}
	}
}
