/*
 * Tests an icon strip control by building panels whose items share one four-image set, each image
 * a solid colour, so the pixel at an item's centre shows which state image was painted. Each test
 * shows the panel on a form through Helpers and draws it to a bitmap so that layout is computed.
 * It then drives the protected mouse handlers by reflection and checks item states, hover balloon
 * text, click events and panel bounds. Layout is read from each item's Properties entry, where a
 * hidden or overflow item reads as Rectangle.Empty. The animated expand and collapse tests pump
 * Application.DoEvents for up to ten seconds so the resize can finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace UIComponents.Tests
{
	public class IconPanelTests
	{
		/// <summary>
		/// Order matters: index 0 is drawn at rest, 1 on hover, 2 while pressed and 3 when
		/// disabled, as the red, lime, blue and gray pixel checks below show.
		/// </summary>
		private static readonly Color[] StateColors = { Color.Red, Color.Lime, Color.Blue, Color.Gray };

		/// <summary>
		/// Items are named "Item 0", "Item 1" and so on, and the tests match those names against
		/// click senders and balloon titles.
		/// </summary>
		private static IconPanel CreatePanel(Rectangle bounds, int count)
		{
			ImageSet images = new ImageSet();
			foreach (Color color in StateColors)
			{
				// 16 by 16 images give 16-pixel cells, and with the 2-pixel gap this makes the
				// 18-pixel pitch that every rectangle assertion assumes.
				Bitmap bitmap = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				images.Images.Add(bitmap);
			}
			IconPanel panel = new IconPanel();
			panel.Bounds = bounds;
			for (int i = 0; i < count; i++)
			{
				IconPanelItem item = new IconPanelItem();
				item.Name = "Item " + i;
				item.Images.ImageSet = images;
				panel.Items.Add(item);
			}
			return panel;
		}

		private static Rectangle ActiveRect(IconPanelItem item)
		{
			// The panel keeps each item's laid-out rectangle in the item's property bag under this
			// key, so tests redraw the panel after any change before reading it.
			return (Rectangle)item.Properties["IconPanel.ActiveRect"];
		}

		private static Color PixelAt(IconPanel panel, IconPanelItem item)
		{
			// Samples the centre of the item's cell in a fresh rendering and disposes the bitmap
			// after that one read.
			using (Bitmap bitmap = Helpers.Draw(panel))
				return bitmap.GetPixel(Helpers.Center(ActiveRect(item)).X, Helpers.Center(ActiveRect(item)).Y);
		}

		[Fact]
		public void ItemsAreDrawnColumnByColumnHighlightedPressedAndClicked()
		{
			// A 200 by 40 panel holds two 18-pixel rows, so the six items fill three columns,
			// going down each column first.
			IconPanel panel = CreatePanel(new Rectangle(0, 0, 200, 40), 6);
			IconPanelItemCollection items = panel.Items;
			items[2].Description = "The third";
			List<string> clicks = new List<string>();
			// Records the sender's name, which shows that the item, not the panel, is the sender.
			items[2].Click += delegate(object sender, EventArgs e) { clicks.Add(((IconPanelItem)sender).Name); };
			using (Form form = Helpers.Show(panel))
			{
				Assert.Equal(Color.Red.ToArgb(), PixelAt(panel, items[0]).ToArgb());
				// Two rows of 18-pixel cells, from y 2 + 1: item 1 is under item 0, item 2 beside it.
				Assert.Equal(new Rectangle(0, 3, 16, 16), ActiveRect(items[0]));
				Assert.Equal(new Rectangle(0, 21, 16, 16), ActiveRect(items[1]));
				Assert.Equal(new Rectangle(18, 3, 16, 16), ActiveRect(items[2]));

				Point third = Helpers.Center(ActiveRect(items[2]));
				// Hovering the third item's centre highlights it and fills the balloon with the
				// item's name as title and its description as text.
				Helpers.Call(panel, "OnMouseMove", Helpers.Left(third));
				// The balloon is a private field of the panel, so it is read by reflection.
				HoverBalloon balloon = Helpers.Get<HoverBalloon>(panel, "hoverTooltip");
				Assert.Equal(StateImageItemTypes.Highlight, items[2].ImageState);
				Assert.Equal("Item 2", balloon.Title);
				Assert.Equal("The third", balloon.GetToolTip(panel));
				Assert.Equal(Color.Lime.ToArgb(), PixelAt(panel, items[2]).ToArgb());

				// OnClick carries no position, so the press and release come first at the item's
				// centre; the single recorded name shows the click reached items[2].
				Helpers.Call(panel, "OnMouseDown", Helpers.Left(third));
				Assert.Equal(StateImageItemTypes.Pressed, items[2].ImageState);
				Helpers.Call(panel, "OnMouseUp", Helpers.Left(third));
				Helpers.Call(panel, "OnClick", EventArgs.Empty);
				Assert.Equal(new string[] { "Item 2" }, clicks.ToArray());

				// A disabled item draws its gray image, gets " (inactive)" added to its balloon
				// title and, with no description, shows its name as the text.
				items[3].Enabled = false;
				Assert.Equal(Color.Gray.ToArgb(), PixelAt(panel, items[3]).ToArgb());
				Helpers.Call(panel, "OnMouseMove", Helpers.Left(Helpers.Center(ActiveRect(items[3]))));
				Assert.Equal("Item 3 (inactive)", balloon.Title);
				Assert.Equal("Item 3", balloon.GetToolTip(panel));

				// Once items[0] is hidden and the panel redrawn, its rectangle is empty and
				// items[1] moves up into the first cell.
				items[0].Visible = false;
				Helpers.Draw(panel).Dispose();
				Assert.Equal(Rectangle.Empty, ActiveRect(items[0]));
				Assert.Equal(new Rectangle(0, 3, 16, 16), ActiveRect(items[1]));
				// The hidden item does not count towards MaxExpandedItems.
				panel.MaxExpandedItems = 3;
				// Only shown items count, so with items[0] hidden items 1 to 3 get cells and
				// items[4] gets none.
				Helpers.Draw(panel).Dispose();
				Assert.NotEqual(Rectangle.Empty, ActiveRect(items[3]));
				Assert.Equal(Rectangle.Empty, ActiveRect(items[4]));

				// Captured while items[1] still has a cell, so that spot can be probed after every
				// item is hidden.
				Rectangle second = ActiveRect(items[1]);
				foreach (IconPanelItem item in items)
					item.Visible = false;
				using (Bitmap bitmap = Helpers.Draw(panel))
					Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(Helpers.Center(second).X, Helpers.Center(second).Y).ToArgb());
				// A move over the spot where a hidden item used to be must not highlight it.
				Helpers.Call(panel, "OnMouseMove", Helpers.Left(Helpers.Center(second)));
				Assert.Equal(StateImageItemTypes.Normal, items[1].ImageState);
			}
		}

		[Fact]
		public void PressBetweenItemsHitsNothing()
		{
			IconPanel panel = CreatePanel(new Rectangle(0, 0, 200, 40), 6);
			using (Form form = Helpers.Show(panel))
			{
				Helpers.Draw(panel).Dispose();
				// x 16 falls in the 2-pixel gap between column 0 (x 0 to 15) and column 1 (from x
				// 18), so no item is pressed.
				Helpers.Call(panel, "OnMouseDown", Helpers.Left(new Point(16, 10)));
				foreach (IconPanelItem item in panel.Items)
					Assert.Equal(StateImageItemTypes.Normal, item.ImageState);
			}
		}

		[Fact]
		public void TooManyItemsCollapseBehindTheButtonThatExpandsAndCollapsesThePanel()
		{
			// The right edge is at x 250, and expansion grows the panel leftwards so that edge
			// stays put, as the expanded bounds check shows.
			Rectangle bounds = new Rectangle(150, 0, 100, 32);
			IconPanel panel = CreatePanel(bounds, 12);
			// Twelve items do not fit 100 by 32, so the panel starts collapsed; once expanded,
			// only 10 items get cells, as counted below.
			panel.MaxExpandedItems = 10;
			// The Custom style, pointed at the shared coloured set, draws the expand/collapse
			// button from the same images, so its pixels can be checked like an item's.
			panel.Style = IconPanel.IconPanelStyle.Custom;
			panel.CustomHorizontalImages = panel.Items[0].Images.ImageSet;
			List<string> events = new List<string>();
			List<int> widths = new List<int>();
			panel.Expanding += delegate { events.Add("Expanding"); };
			panel.Expanded += delegate { events.Add("Expanded"); };
			panel.Collapsing += delegate { events.Add("Collapsing"); };
			panel.Collapsed += delegate { events.Add("Collapsed"); };
			// Logs the width at each state change; more than three entries show the resize went
			// through several steps and did not jump.
			panel.PanelStateChange += delegate { widths.Add(panel.Width); };
			using (Form form = Helpers.Show(panel))
			{
				Helpers.Draw(panel).Dispose();
				Assert.True(panel.IsCollapsed);
				// Drops the events from the first layout so the final check sees only the cycle
				// the test drives.
				events.Clear();
				IconPanelItem button = Helpers.Get<IconPanelItem>(panel, "ExpandCollapseItem");
				Assert.Equal(Color.Red.ToArgb(), PixelAt(panel, button).ToArgb());
				// (8, 16) is the centre of the button's cell at the panel's left edge; it turns
				// from red to lime on hover and to blue when pressed.
				Helpers.Call(panel, "OnMouseMove", Helpers.Left(new Point(8, 16)));
				Assert.Equal(Color.Lime.ToArgb(), PixelAt(panel, button).ToArgb());
				Helpers.Call(panel, "OnMouseDown", Helpers.Left(new Point(8, 16)));
				Assert.Equal(Color.Blue.ToArgb(), PixelAt(panel, button).ToArgb());
				Helpers.Call(panel, "OnMouseUp", Helpers.Left(new Point(8, 16)));
				Helpers.Call(panel, "OnClick", EventArgs.Empty);
				// Expansion is animated, so messages are pumped until the panel reports IsExpanded
				// or ten seconds pass.
				DateTime end = DateTime.Now.AddSeconds(10);
				while (!panel.IsExpanded && DateTime.Now < end)
					Application.DoEvents();
				// 12 items in one row: 12 x 16 + 11 x 2, and the button's 16 + 2.
				Assert.Equal(new Rectangle(250 - 232, 0, 232, 32), panel.Bounds);
				Assert.True(widths.Count > 3);
				Helpers.Draw(panel).Dispose();
				// Counts the items whose rectangle is not empty: of the 12 items, exactly 10 are
				// laid out.
				Assert.Equal(10, panel.Items.Count - new List<IconPanelItem>(ItemsOf(panel)).FindAll(i => ActiveRect(i).IsEmpty).Count);

				// Leaving the panel collapses it back to its first bounds and finishes the four
				// events in order.
				Helpers.Call(panel, "OnMouseLeave", EventArgs.Empty);
				end = DateTime.Now.AddSeconds(10);
				while (!panel.IsCollapsed && DateTime.Now < end)
					Application.DoEvents();
				Assert.Equal(bounds, panel.Bounds);
				Assert.Equal(new string[] { "Expanding", "Expanded", "Collapsing", "Collapsed" }, events.ToArray());
			}
		}

		private static IEnumerable<IconPanelItem> ItemsOf(IconPanel panel)
		{
			foreach (IconPanelItem item in panel.Items)
				yield return item;
		}

		[Fact]
		public void RateZeroExpandsAtOnceAndAutoExpandExpandsOnHover()
		{
			IconPanel panel = CreatePanel(new Rectangle(150, 0, 100, 32), 12);
			// Rates of zero finish expanding and collapsing within the call, so no messages need
			// pumping.
			panel.ExpandRate = 0;
			panel.CollapseRate = 0;
			panel.AutoExpand = true;
			using (Form form = Helpers.Show(panel))
			{
				Helpers.Draw(panel).Dispose();
				Helpers.Call(panel, "OnMouseMove", Helpers.Left(new Point(8, 16)));
				// With AutoExpand on, a hover after moving onto the button expands the panel to
				// 232, the same width as the animated run.
				Helpers.Call(panel, "OnMouseHover", EventArgs.Empty);
				Assert.True(panel.IsExpanded);
				Assert.Equal(232, panel.Width);
				// ToggleExpandState collapses the panel again and restores its exact original
				// bounds.
				panel.ToggleExpandState();
				Assert.True(panel.IsCollapsed);
				Assert.Equal(new Rectangle(150, 0, 100, 32), panel.Bounds);
			}
		}

		[Fact]
		public void StateFollowsTheItemCountStyleAndShape()
		{
			// Five items fit in 100 by 32 and the panel stays normal; a sixth collapses it and
			// removing it makes it normal again.
			IconPanel panel = CreatePanel(new Rectangle(0, 0, 100, 32), 5);
			// With the Classic style, 12 items leave the panel normal where the default style
			// collapses.
			IconPanel classic = CreatePanel(new Rectangle(0, 40, 100, 32), 12);
			classic.Style = IconPanel.IconPanelStyle.Classic;
			// Taller than wide, so this panel reports IsVertical and stacks its items in rows.
			IconPanel tall = CreatePanel(new Rectangle(0, 80, 32, 200), 12);
			tall.BeginInit();
			tall.EndInit();
			using (Form form = Helpers.Show(panel, classic, tall))
			{
				Helpers.Draw(panel).Dispose();
				Assert.True(panel.IsNormal);
				panel.Items.Add(new IconPanelItem());
				Helpers.Draw(panel).Dispose();
				Assert.True(panel.IsCollapsed);
				panel.Items.RemoveAt(5);
				Helpers.Draw(panel).Dispose();
				Assert.True(panel.IsNormal);
				// Assigning a whole new 12-item collection also collapses the panel at the next
				// draw.
				panel.Items = CreatePanel(Rectangle.Empty, 12).Items;
				Helpers.Draw(panel).Dispose();
				Assert.True(panel.IsCollapsed);

				Helpers.Draw(classic).Dispose();
				Assert.True(classic.IsNormal);
				Helpers.Draw(tall).Dispose();
				Assert.True(tall.IsVertical && tall.IsCollapsed);
				tall.ExpandRate = 0;
				tall.ToggleExpandState();
				// 12 rows of 16 + 11 x 2, the button's 16 + 2 and the top and bottom margins of 2.
				Assert.Equal(new Rectangle(0, 280 - 236, 32, 236), tall.Bounds);
				IconPanelItem last = tall.Items[11];
				// After the vertical expansion the last item has a cell and is drawn with its red
				// at-rest image.
				Assert.Equal(Color.Red.ToArgb(), PixelAt(tall, last).ToArgb());
			}
		}

		[Fact]
		public void DesignerWritesAnItemAsItsParameterlessConstructor()
		{
			IconPanelItem item = new IconPanelItem();
			// The item's type converter must describe it as its public parameterless constructor
			// with no arguments, and invoking that descriptor must yield an IconPanelItem.
			InstanceDescriptor descriptor = (InstanceDescriptor)TypeDescriptor.GetConverter(item).ConvertTo(item, typeof(InstanceDescriptor));
			Assert.Equal(typeof(IconPanelItem).GetConstructor(Type.EmptyTypes), descriptor.MemberInfo);
			Assert.Empty(descriptor.Arguments);
			Assert.IsType<IconPanelItem>(descriptor.Invoke());
		}
	}
}
