using System;

namespace UIComponents
{
	/// <summary>
	/// The pictures of an IconPanelItem: an ImageSet indexed by StateImageItemTypes.
	/// </summary>
	public class StateImageItem
	{
		private ImageSet imageSet;

		/// <summary>
		/// Raised when ImageSet changes.
		/// </summary>
		public event EventHandler Change;

		/// <summary>
		/// The set that holds the pictures
		/// </summary>
		public ImageSet ImageSet
		{
			get { return imageSet; }
			set
			{
				if (imageSet != value)
				{
					imageSet = value;
					if (Change != null)
						Change(this, EventArgs.Empty);
				}
			}
		}
	}
}
