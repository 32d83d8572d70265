using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace UIComponents
{
	/// <summary>
	/// A balloon tooltip with a title, shown while the pointer rests on a control.
	/// </summary>
	public class HoverBalloon : ToolTip
	{
		/// <summary>
		/// Creates a balloon owned by container.
		/// </summary>
		public HoverBalloon(IContainer container) : base(container)
		{
			this.IsBalloon = true;
		}

		/// <summary>
		/// The title shown above the balloon's text
		/// </summary>
		public string Title
		{
			get { return this.ToolTipTitle; }
			set { this.ToolTipTitle = value; }
		}
	}
}
