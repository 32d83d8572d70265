using System;
using System.Collections;

namespace UIComponents
{
	/// <summary>
	/// The items of an IconPanel. Raises Change when items are added, removed or cleared, and
	/// ElementChange when a contained item's property changes.
	/// </summary>
	public class IconPanelItemCollection : CollectionBase
	{
		/// <summary>
		/// Raised when items are added, removed or cleared.
		/// </summary>
		public event EventHandler Change;

		/// <summary>
		/// Raised with the item as sender when a contained item's property changes.
		/// </summary>
		public event IconPanelItem.PropertyChangeEventHandler ElementChange;

		/// <summary>
		/// The item at index
		/// </summary>
		public IconPanelItem this[int index]
		{
			get { return (IconPanelItem)List[index]; }
		}

		/// <summary>
		/// The number of visible items
		/// </summary>
		public int VisibleCount
		{
			get
			{
				int count = 0;
				foreach (IconPanelItem item in List)
					if (item.Visible)
						count++;
				return count;
			}
		}

		/// <summary>
		/// Adds item at the end and returns its index.
		/// </summary>
		public int Add(IconPanelItem item)
		{
			return List.Add(item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((IconPanelItem)value).PropertyChange += new IconPanelItem.PropertyChangeEventHandler(item_PropertyChange);
			OnChange();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((IconPanelItem)value).PropertyChange -= new IconPanelItem.PropertyChangeEventHandler(item_PropertyChange);
			OnChange();
		}

		protected override void OnClear()
		{
			foreach (IconPanelItem item in List)
				item.PropertyChange -= new IconPanelItem.PropertyChangeEventHandler(item_PropertyChange);
		}

		protected override void OnClearComplete()
		{
			OnChange();
		}

		private void OnChange()
		{
			if (Change != null)
				Change(this, EventArgs.Empty);
		}

		private void item_PropertyChange(object sender, IconPanelItem.PropertyChangeEventArgs e)
		{
			if (ElementChange != null)
				ElementChange(sender, e);
		}
	}
}
