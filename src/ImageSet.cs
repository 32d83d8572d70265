using System;
using System.Collections.Generic;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// A set of pictures, such as one for each StateImageItemTypes value.
	/// </summary>
	public class ImageSet
	{
		private List<Image> images = new List<Image>();
		private Size size = Size.Empty;
		private Color transparentColor = Color.Empty;

		/// <summary>
		/// The pictures of the set
		/// </summary>
		public List<Image> Images
		{
			get { return images; }
		}

		/// <summary>
		/// The size of the pictures
		/// </summary>
		public Size Size
		{
			get { return size; }
			set { size = value; }
		}

		/// <summary>
		/// The colour that the pictures treat as transparent
		/// </summary>
		public Color TransparentColor
		{
			get { return transparentColor; }
			set { transparentColor = value; }
		}
	}
}
