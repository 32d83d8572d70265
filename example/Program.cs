/*
 * Builds one window that shows each library control and reports what the user does in a status
 * label along the bottom. The constructor puts an XPItemGroup inside a GradientPanel, fills an
 * IconPanel between BeginInit and EndInit, and adds a layout panel of buttons and a text box. The
 * button, icon and login Completed handlers all write into the shared status label. The form is
 * also the login validator for the first tile: ValidateLogin checks the password and reports a
 * refusal, while the handler set in CreateLogin reports acceptance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UIComponents.Example
{
	/// <summary>
	/// One form with each control of the library; the label at the bottom tells what happened.
	/// </summary>
	public class ExampleForm : Form, XPLoginButton.IValidateLogin
	{
		/// <summary>
		/// The password that Alice's tile accepts
		/// </summary>
		public const string Password = "secret";

		/// <summary>
		/// Created when the field is initialized, so the handlers wired in the constructor can
		/// refer to it even though it is positioned and added to the form last.
		/// </summary>
		private Label status = new Label();

		public ExampleForm()
		{
			Text = "UIComponents example";
			ClientSize = new Size(640, 400);

			GradientPanel background = new GradientPanel();
			background.Bounds = new Rectangle(8, 8, 400, 330);
			background.CornerType = CornerType.All;
			background.Gradient = new GradientColor(Color.SteelBlue, Color.LightSteelBlue);
			Controls.Add(background);

			XPItemGroup group = new XPItemGroup();
			group.Bounds = new Rectangle(16, 16, 368, 298);
			background.Controls.Add(group);
			// The first tile gets this form as its validator, so its password goes through
			// ValidateLogin below.
			group.Controls.Add(CreateLogin("Alice", "Type " + Password, this));
			// The second tile is given no validator.
			group.Controls.Add(CreateLogin("Bob", "Any password", null));
			XPItemButton button = new XPItemButton();
			button.Caption = "Press me";
			button.Height = 80;
			button.Click += delegate { status.Text = "Button clicked"; };
			group.Controls.Add(button);

			IconPanel icons = new IconPanel();
			icons.BeginInit();
			icons.Bounds = new Rectangle(520, 8, 112, 32);
			// One ImageSet is shared by all twelve items. Its four solid 16x16 pictures follow the
			// StateImageItemTypes order, Normal, Highlight, Pressed, Disabled, because
			// IconPanelItem.Image indexes the set by state.
			ImageSet images = new ImageSet();
			foreach (Color color in new Color[] { Color.Gray, Color.LightBlue, Color.SteelBlue, Color.Silver })
			{
				Bitmap bitmap = new Bitmap(16, 16);
				// Only the Graphics is disposed; the bitmap stays in use as a picture of the set.
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				images.Images.Add(bitmap);
			}
			for (int i = 1; i <= 12; i++)
			{
				IconPanelItem item = new IconPanelItem();
				item.Name = "Icon " + i;
				item.Images.ImageSet = images;
				// IconPanelItem.OnClick passes the item itself as sender, so the cast yields the
				// clicked item's name.
				item.Click += delegate(object sender, EventArgs e) { status.Text = ((IconPanelItem)sender).Name + " clicked"; };
				icons.Items.Add(item);
			}
			icons.EndInit();
			Controls.Add(icons);

			AutoLayoutPanel buttons = new AutoLayoutPanel();
			buttons.Bounds = new Rectangle(432, 60, 200, 150);
			Controls.Add(buttons);
			for (int i = 1; i <= 4; i++)
			{
				Button layoutButton = new Button();
				layoutButton.Text = "Button " + i;
				layoutButton.Size = new Size(80, 24);
				buttons.Controls.Add(layoutButton);
			}

			XPTextBox textBox = new XPTextBox();
			textBox.Bounds = new Rectangle(432, 230, 200, 30);
			textBox.Text = "Some text";
			Controls.Add(textBox);

			status.Bounds = new Rectangle(8, 350, 624, 24);
			status.Text = "Log in as Alice with the password " + Password;
			Controls.Add(status);
		}

		private XPLoginButton CreateLogin(string caption, string infoText, XPLoginButton.IValidateLogin validateLogin)
		{
			XPLoginButton login = new XPLoginButton();
			login.Caption = caption;
			login.InfoText = infoText;
			login.Height = 80;
			login.ValidateLogin = validateLogin;
			// The handler captures caption on each call, so every tile reports its own name.
			login.Completed += delegate { status.Text = caption + ": login accepted"; };
			return login;
		}

		/// <summary>
		/// Accepts Password and says so when it refuses another.
		/// </summary>
		public bool ValidateLogin(XPItemBase xpLoginUser, string password)
		{
			// A matching password returns true and leaves status unchanged. Any other string,
			// including null, writes a refusal naming the tile's caption and returns false.
			if (password == Password)
				return true;
			status.Text = ((XPLoginButton)xpLoginUser).Caption + ": login refused";
			return false;
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
