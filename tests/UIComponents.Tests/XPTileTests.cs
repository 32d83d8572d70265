/*
 * Tests the tile control and its group container: how the default user image and the text are laid
 * out and drawn, highlight and activation on enter, hover and leave, disabling, hit testing on
 * presses, and the MouseHit handled flag. Tests read private layout rectangles by reflection,
 * which hold values once the tile is drawn or UpdateLayout runs. The group tests check stacking
 * with 8-pixel margins and spacing, vertical centring, fading other tiles to opacity 0.4, and that
 * activating one tile cancels another. The last test drives a button tile with raw mouse messages
 * to count clicks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace UIComponents.Tests
{
	public class XPTileTests
	{
		private static XPItemBase CreateTile(List<string> events)
		{
			XPItemBase tile = new XPItemBase();
			tile.Caption = "Alice";
			tile.InfoText = "Some info";
			tile.ForeColor = Color.Black;
			// Logs each state change as type and value, such as "Highlight True", and each hit as
			// "Hit " plus its type, so the order across both events shows.
			tile.StateChange += delegate(object sender, StateChangeEventArgs e) { events.Add(e.StateChangeType + " " + e.State); };
			tile.MouseHit += delegate(object sender, MouseHitEventArgs e) { events.Add("Hit " + e.HitTestType); };
			return tile;
		}

		[Fact]
		public void TileDrawsActivatesOnHoverCancelsOnLeaveAndGreysWhenDisabled()
		{
			List<string> events = new List<string>();
			XPItemBase tile = CreateTile(events);
			using (Form form = Helpers.Show(tile))
			{
				Rectangle image;
				using (Bitmap bitmap = Helpers.Draw(tile))
				{
					image = Helpers.Get<Rectangle>(tile, "userImageRect");
					// With no UserImage set, the centre of the image area is black and a point 2
					// pixels inside its left edge is white.
					Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(Helpers.Center(image).X, Helpers.Center(image).Y).ToArgb());
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(image.Left + 2, Helpers.Center(image).Y).ToArgb());
					RectangleF info = Helpers.Get<RectangleF>(tile, "infoTextRect");
					// The info text lies below the caption and is not empty.
					Assert.True(info.Top >= Helpers.Get<RectangleF>(tile, "captionRect").Bottom && info.Height > 0);
				}

				events.Clear();
				// Enter gives Highlight, and hover then gives Activation, in that order.
				Helpers.Call(tile, "OnMouseEnter", EventArgs.Empty);
				Helpers.Call(tile, "OnMouseHover", EventArgs.Empty);
				Assert.Equal(new string[] { "Highlight True", "Activation True" }, events.ToArray());
				using (Bitmap bitmap = Helpers.Draw(tile))
				{
					// Once active, the frame's inner edge takes UserImageFrameColors.Background,
					// and 4 pixels left of the image is clearly blue, with blue above red by more
					// than 40.
					Assert.Equal(tile.UserImageFrameColors.Background.ToArgb(), bitmap.GetPixel(image.Left + 2, Helpers.Center(image).Y).ToArgb());
					Color active = bitmap.GetPixel(image.Left - 4, Helpers.Center(image).Y);
					Assert.True(active.B > active.R + 40, active.ToString());
				}

				events.Clear();
				Helpers.Call(tile, "OnMouseLeave", EventArgs.Empty);
				// Leaving reverses the order: activation is dropped before highlight.
				Assert.Equal(new string[] { "Activation False", "Highlight False" }, events.ToArray());

				// A solid red image makes greying visible: when disabled, the centre pixel's
				// channels must be within 8 of each other.
				tile.UserImage = new Bitmap(48, 48);
				using (Graphics g = Graphics.FromImage(tile.UserImage))
					g.Clear(Color.Red);
				tile.Activate();
				events.Clear();
				// Disabling an active tile first cancels activation, then reports Enabled False.
				tile.Enabled = false;
				Assert.Equal(new string[] { "Activation False", "Enabled False" }, events.ToArray());
				using (Bitmap bitmap = Helpers.Draw(tile))
					Assert.True(Helpers.IsGrey(bitmap.GetPixel(Helpers.Center(image).X, Helpers.Center(image).Y)));
			}
		}

		[Fact]
		public void PressOnImageOrCaptionRaisesMouseHitThenActivates()
		{
			List<string> events = new List<string>();
			XPItemBase tile = CreateTile(events);
			using (Form form = Helpers.Show(tile))
			{
				Helpers.Draw(tile).Dispose();
				events.Clear();
				Rectangle image = Helpers.Get<Rectangle>(tile, "userImageRect");
				// MouseHit is raised before activation, for image presses and caption presses
				// alike.
				Helpers.Call(tile, "OnMouseDown", Helpers.Left(Helpers.Center(image)));
				Assert.Equal(new string[] { "Hit UserImage", "Activation True" }, events.ToArray());

				// Cancelled so that the next press can activate the tile again.
				tile.CancelActivation();
				events.Clear();
				RectangleF caption = Helpers.Get<RectangleF>(tile, "captionRect");
				Helpers.Call(tile, "OnMouseDown", Helpers.Left(new Point((int)caption.Left + 2, (int)caption.Top + 2)));
				Assert.Equal(new string[] { "Hit Caption", "Activation True" }, events.ToArray());

				// The image is tested first, so a point inside both is an image hit.
				Helpers.Call(tile, "UpdateLayout", tile.CreateGraphics());
				// Widening the caption rectangle to the whole tile puts the image centre in both
				// areas, while (Width - 2, 2) lies in the caption only.
				typeof(XPItemBase).GetField("captionRect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tile, new RectangleF(0, 0, tile.Width, tile.Height));
				Assert.Equal(XPItemBase.HitTestType.UserImage, Helpers.Call(tile, "HitTest", Helpers.Center(image)));
				Assert.Equal(XPItemBase.HitTestType.Caption, Helpers.Call(tile, "HitTest", new Point(tile.Width - 2, 2)));
			}
		}

		[Fact]
		public void HandledMouseHitStopsLaterListenersAndActivation()
		{
			List<string> events = new List<string>();
			XPItemBase tile = new XPItemBase();
			// The first handler marks the hit as handled; the second listener and the activation
			// must then not run, so nothing is logged.
			tile.MouseHit += delegate(object sender, MouseHitEventArgs e) { e.IsHandled = true; };
			tile.MouseHit += delegate(object sender, MouseHitEventArgs e) { events.Add("second listener"); };
			tile.StateChange += delegate(object sender, StateChangeEventArgs e) { events.Add(e.StateChangeType.ToString()); };
			using (Form form = Helpers.Show(tile))
			{
				events.Clear();
				Helpers.Call(tile, "OnMouseDown", Helpers.Left(new Point(5, 5)));
				Assert.Empty(events);
			}
		}

		[Fact]
		public void ActiveBackgroundSizesAreClamped()
		{
			XPItemBase tile = new XPItemBase();
			// 1.3 comes back as 1.0 and 0.2 as 0.5: width is capped at 1 and height has a floor of
			// 0.5.
			tile.ActiveBackgroundWidth = 1.3;
			tile.ActiveBackgroundHeight = 0.2;
			Assert.Equal(1.0, tile.ActiveBackgroundWidth);
			Assert.Equal(0.5, tile.ActiveBackgroundHeight);
		}

		private static XPItemGroup CreateGroup(XPItemBase[] tiles)
		{
			XPItemGroup group = new XPItemGroup();
			// Animation rate 0 applies positions and opacities at once, so each check can follow
			// its call directly.
			group.AnimationRate = 0;
			group.Size = new Size(300, 300);
			foreach (XPItemBase tile in tiles)
			{
				tile.Height = 60;
				group.Controls.Add(tile);
			}
			return group;
		}

		[Fact]
		public void GroupStacksCentresAndFadesItsTiles()
		{
			XPItemBase[] tiles = { new XPItemBase(), new XPItemBase(), new XPItemBase() };
			XPItemGroup group = CreateGroup(tiles);
			using (Form form = Helpers.Show(group))
			{
				for (int i = 0; i < 3; i++)
				{
					// Margins of 8 give a width of 300 - 16 = 284, and tiles step 60 + 8 = 68;
					// three tiles take 3 x 60 + 2 x 8 + 16 = 212, so centring gives (300 - 212) /
					// 2 = 44, plus 8 = 52.
					Assert.Equal(new Rectangle(8, 52 + i * 68, 284, 60), tiles[i].Bounds);
				}

				// Entering one tile fades the others to 0.4, and leaving restores all three to 1.
				Helpers.Call(tiles[0], "OnMouseEnter", EventArgs.Empty);
				Assert.Equal(new float[] { 1.0f, 0.4f, 0.4f }, new float[] { tiles[0].Opacity, tiles[1].Opacity, tiles[2].Opacity });
				Helpers.Call(tiles[0], "OnMouseLeave", EventArgs.Empty);
				Assert.Equal(new float[] { 1.0f, 1.0f, 1.0f }, new float[] { tiles[0].Opacity, tiles[1].Opacity, tiles[2].Opacity });

				List<string> cancelled = new List<string>();
				tiles[0].StateChange += delegate(object sender, StateChangeEventArgs e) { cancelled.Add("first " + e.State); };
				tiles[1].StateChange += delegate(object sender, StateChangeEventArgs e) { cancelled.Add("second " + e.State); };
				// An active tile also fades the tiles that are not active.
				tiles[0].Activate();
				Assert.Equal(0.4f, tiles[2].Opacity);
				// Activating a second tile cancels the first before the second becomes active.
				tiles[1].Activate();
				Assert.Equal(new string[] { "first True", "first False", "second True" }, cancelled.ToArray());
				// A press on the group itself at (2, 2), outside every tile, cancels the active
				// one.
				Helpers.Call(group, "OnMouseDown", Helpers.Left(new Point(2, 2)));
				Assert.Equal("second False", cancelled[cancelled.Count - 1]);
			}
		}

		[Fact]
		public void GroupCentringSkipsHiddenTilesAndStopsWhenTheyDoNotFit()
		{
			XPItemBase[] tiles = { new XPItemBase(), new XPItemBase(), new XPItemBase() };
			XPItemGroup group = CreateGroup(tiles);
			using (Form form = Helpers.Show(group))
			{
				tiles[1].Visible = false;
				// 2 x 60 + 8 spacing + 2 x 8 margin = 144: (300 - 144) / 2 = 78, plus spacing.
				Assert.Equal(86, tiles[0].Top);
				Assert.Equal(86 + 68, tiles[2].Top);
				// Without centring, the first shown tile sits at the 8-pixel margin.
				group.AutoCenter = false;
				Assert.Equal(8, tiles[0].Top);
				// 60 + 250 + 8 + 16 = 334 is more than 300, so turning centring back on leaves the
				// tiles at the top.
				tiles[2].Height = 250;
				group.AutoCenter = true;
				Assert.Equal(8, tiles[0].Top);
			}
		}

		[Fact]
		public void ButtonRaisesClickOncePerPressAndNeverActivates()
		{
			XPItemButton button = new XPItemButton();
			int clicks = 0;
			List<string> events = new List<string>();
			button.Click += delegate { clicks++; };
			button.StateChange += delegate(object sender, StateChangeEventArgs e) { events.Add(e.StateChangeType + " " + e.State); };
			using (Form form = Helpers.Show(button))
			{
				Helpers.Call(button, "OnMouseHover", EventArgs.Empty);
				// WM_LBUTTONDOWN and WM_LBUTTONUP at (20, 20), as a real press sends them.
				Helpers.Send(button, 0x0201, 1, (20 << 16) | 20);
				Helpers.Send(button, 0x0202, 0, (20 << 16) | 20);
				// One press and release give one click; a further OnMouseUp with no press before
				// it adds none.
				Assert.Equal(1, clicks);
				Helpers.Call(button, "OnMouseUp", Helpers.Left(new Point(20, 20)));
				Assert.Equal(1, clicks);
				// Neither hover nor press activates a button.
				Assert.DoesNotContain("Activation True", events);
			}
		}
	}
}
