/*
 * Tests a framed text box, its password variant and a login tile. Typing is simulated by sending
 * WM_CHAR and WM_KEYDOWN straight to the inner TextBox through Helpers.Send, so neither keyboard
 * focus nor real input is needed. The login tests put the tile in an XPItemGroup with animation
 * off and press its user image to activate it. They then drive the password box and read private
 * layout rectangles by reflection. A Validator double records every password it is given and
 * accepts only "secret", which tells accepted, refused and unvalidated submissions apart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace UIComponents.Tests
{
	public class XPTextBoxTests
	{
		private const int WM_KEYDOWN = 0x0100, WM_CHAR = 0x0102;

		/// <summary>
		/// Sends one WM_CHAR per character, with the character code as wParam and lParam left at 0.
		/// </summary>
		private static void Type(Control box, string text)
		{
			foreach (char c in text)
				Helpers.Send(box, WM_CHAR, c, 0);
		}

		/// <summary>
		/// Sends only WM_KEYDOWN; the Enter and Escape checks rely on the key-down message alone.
		/// </summary>
		private static void Press(Control box, Keys key)
		{
			Helpers.Send(box, WM_KEYDOWN, (int)key, 0);
		}

		[Fact]
		public void TypingChangesTextAndTheFrameFollowsTheInnerBox()
		{
			XPTextBox box = new XPTextBox();
			box.Size = new Size(200, 40);
			List<object> senders = new List<object>();
			box.TextChanged += delegate(object sender, EventArgs e) { senders.Add(sender); };
			using (Form form = Helpers.Show(box))
			{
				// The frame's first child is the real TextBox: input goes to it, while Text and
				// TextChanged are read on the frame.
				TextBox inner = (TextBox)box.Controls[0];
				Type(inner, "abc");
				Assert.Equal("abc", box.Text);
				// Three characters give three TextChanged events, each sent by the frame, not by
				// the inner box.
				Assert.Equal(new object[] { box, box, box }, senders.ToArray());
				// The frame is 5 pixels on each side: the inner box sits at (5, 5) and the outer
				// height becomes the inner height plus 10, replacing the 40 set above.
				Assert.Equal(new Point(5, 5), inner.Location);
				Assert.Equal(inner.Height + 10, box.Height);

				inner.Focus();
				Application.DoEvents();
				// While focused, the frame's bottom border at x 100 is drawn orange; once
				// disabled, the frame at x 2 uses SystemColors.ControlLight.
				using (Bitmap bitmap = Helpers.Draw(box))
					Assert.Equal(Color.Orange.ToArgb(), bitmap.GetPixel(100, box.Height - 2).ToArgb());
				box.Enabled = false;
				using (Bitmap bitmap = Helpers.Draw(box))
					Assert.Equal(SystemColors.ControlLight.ToArgb(), bitmap.GetPixel(2, box.Height / 2).ToArgb());
			}
		}

		[Fact]
		public void PasswordBoxMasksWhatIsTyped()
		{
			XPPasswordTextBox box = new XPPasswordTextBox();
			using (Form form = Helpers.Show(box))
			{
				TextBox inner = (TextBox)box.Controls[0];
				Type(inner, "secret");
				Assert.Equal("secret", box.Text);
				// Checks only that some mask character is set, not which one.
				Assert.NotEqual('\0', inner.PasswordChar);
			}
		}

		private class Validator : XPLoginButton.IValidateLogin
		{
			public List<string> Passwords = new List<string>();

			/// <summary>
			/// Records every password it is asked about and accepts only "secret".
			/// </summary>
			public bool ValidateLogin(XPItemBase xpLoginUser, string password)
			{
				Passwords.Add(password);
				return password == "secret";
			}
		}

		private static XPLoginButton CreateLogin(Validator validator, List<string> events)
		{
			XPLoginButton login = new XPLoginButton();
			login.ValidateLogin = validator;
			login.Caption = "Alice";
			login.InfoText = "Some info";
			login.Height = 100;
			login.Completed += delegate { events.Add("Completed"); };
			// Logs only Activation changes, as "Active True" or "Active False".
			login.StateChange += delegate(object sender, StateChangeEventArgs e) { if (e.StateChangeType == XPItemBase.StateChangeType.Activation) events.Add("Active " + e.State); };
			return login;
		}

		private static XPPasswordTextBox ActivateByImage(XPLoginButton login)
		{
			XPItemGroup group = new XPItemGroup();
			// Animation rate 0 lets layout changes take effect at once, so the checks need no
			// message pumping.
			group.AnimationRate = 0;
			group.Size = new Size(380, 280);
			group.Controls.Add(login);
			Helpers.Show(group);
			Helpers.Draw(login).Dispose();
			// A press on the user image's centre activates the tile and shows its password box,
			// which is then read back from a private member.
			Helpers.Call(login, "OnMouseDown", Helpers.Left(Helpers.Center(Helpers.Get<Rectangle>(login, "userImageRect"))));
			return Helpers.Get<XPPasswordTextBox>(login, "XPPasswordTextBox");
		}

		[Fact]
		public void LoginTileAsksForThePasswordAndCompletesWhenItIsAccepted()
		{
			List<string> events = new List<string>();
			Validator validator = new Validator();
			XPLoginButton login = CreateLogin(validator, events);
			XPPasswordTextBox box = ActivateByImage(login);
			// The form made in ActivateByImage is found through the tile so it is disposed at the
			// end.
			using (Form form = login.FindForm())
			{
				Assert.True(box.Visible);
				Assert.Equal("", box.Text);
				Assert.True(box.Focused);
				Rectangle next = Helpers.Get<Rectangle>(login, "nextImageRect");
				RectangleF help = Helpers.Get<RectangleF>(login, "helpTextRect");
				// In the active layout the next image lies right of the password box and the help
				// text lies below it, with some height.
				Assert.True(next.Left > box.Right && help.Top >= box.Bottom && help.Height > 0);
				using (Bitmap bitmap = Helpers.Draw(login))
					Assert.Equal(Color.FromArgb(192, 192, 192).ToArgb(), bitmap.GetPixel(Helpers.Center(next).X, Helpers.Center(next).Y).ToArgb());

				TextBox inner = (TextBox)box.Controls[0];
				Type(inner, "secret");
				// With text typed the pointer leaving does not cancel the tile.
				Helpers.Call(login, "OnMouseLeave", EventArgs.Empty);
				// Enter submits "secret" once; accepted, the tile deactivates, raises Completed
				// and hides the box.
				Press(inner, Keys.Enter);
				Assert.Equal(new string[] { "secret" }, validator.Passwords.ToArray());
				Assert.Equal(new string[] { "Active True", "Active False", "Completed" }, events.ToArray());
				Assert.False(box.Visible);

				// A press on the next image completes it as Enter does; with no validator any password.
				login.ValidateLogin = null;
				// Activate reopens the tile for a second round without a press on its image.
				login.Activate();
				Helpers.Draw(login).Dispose();
				// Reuses the rectangle from the first round, since the tile's layout is the same.
				Helpers.Call(login, "OnMouseDown", Helpers.Left(Helpers.Center(next)));
				Assert.Equal("Completed", events[events.Count - 1]);

				// With an empty box the pointer leaving cancels it.
				login.Activate();
				Helpers.Call(login, "OnMouseLeave", EventArgs.Empty);
				Assert.Equal("Active False", events[events.Count - 1]);
			}
		}

		[Fact]
		public void RefusedPasswordKeepsTheTileActiveAndEscapeCancelsWithoutCompleted()
		{
			List<string> events = new List<string>();
			XPLoginButton login = CreateLogin(new Validator(), events);
			XPPasswordTextBox box = ActivateByImage(login);
			using (Form form = login.FindForm())
			{
				TextBox inner = (TextBox)box.Controls[0];
				Type(inner, "wrong");
				// A refused password raises no deactivation and no Completed and leaves the box
				// shown; Escape then deactivates the tile, still without Completed.
				Press(inner, Keys.Enter);
				Assert.Equal(new string[] { "Active True" }, events.ToArray());
				Assert.True(box.Visible);
				Press(inner, Keys.Escape);
				Assert.Equal(new string[] { "Active True", "Active False" }, events.ToArray());
				Assert.False(box.Visible);
			}
		}

		[Fact]
		public void HelpTextHitTestsAsCustomAndNextImageAsCompletion()
		{
			XPLoginButton login = CreateLogin(new Validator(), new List<string>());
			ActivateByImage(login);
			using (Form form = login.FindForm())
			{
				RectangleF help = Helpers.Get<RectangleF>(login, "helpTextRect");
				// HitTest is protected and returns a boxed enum; a point just inside the help
				// text's top-left corner reports Custom.
				Assert.Equal(XPItemBase.HitTestType.Custom, Helpers.Call(login, "HitTest", new Point((int)help.Left + 1, (int)help.Top + 1)));
				Assert.Equal(XPItemBase.HitTestType.Completion, Helpers.Call(login, "HitTest", Helpers.Center(Helpers.Get<Rectangle>(login, "nextImageRect"))));
			}
		}
	}
}
