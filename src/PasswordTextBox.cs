namespace UIComponents
{
	using System.Windows.Forms;

	/// <summary>
	/// A TextBox that masks what is typed from the start; the inner box of XPPasswordTextBox.
	/// </summary>
	public class PasswordTextBox : TextBox
	{
		/// <summary>
		/// Creates a text box that shows '*' for each character.
		/// </summary>
		public PasswordTextBox()
		{
			this.PasswordChar = '*';
		}
	}
}
