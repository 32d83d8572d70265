namespace UIComponents
{
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Summary description for XPPasswordTextBox.
	/// </summary>
	public class XPPasswordTextBox : UIComponents.XPTextBox
	{
		/// <summary>
		/// Uses a PasswordTextBox as the inner text box, and everything else is inherited.
		/// </summary>
		public XPPasswordTextBox() : base(new PasswordTextBox())
		{
		}
	}
}
