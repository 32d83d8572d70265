/*
 * Checks AutoLayoutPanel against worked pixel positions. Every child is a 40x20 button, and the
 * expected numbers put the first one 8 pixels in and step by 48 across and 28 down. The tests
 * cover the row, column or grid choice by shape, alignment along and across the axis, the order of
 * PropertyChange, relayout after visibility changes and moves, CalculateBestSquare, the automatic
 * orientation thresholds and the argument checks of MoveItem. Panels that are laid out are passed
 * to Helpers.Show, whose form is disposed at the end of each block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace UIComponents.Tests
{
	public class AutoLayoutPanelTests
	{
		/// <summary>
		/// The four buttons are returned in the order they were added to Controls.
		/// </summary>
		private static Button[] AddButtons(AutoLayoutPanel panel)
		{
			Button[] buttons = new Button[4];
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = new Button();
				buttons[i].Size = new Size(40, 20);
				panel.Controls.Add(buttons[i]);
			}
			return buttons;
		}

		private static AutoLayoutPanel CreatePanel(int width, int height)
		{
			AutoLayoutPanel panel = new AutoLayoutPanel();
			panel.Size = new Size(width, height);
			return panel;
		}

		[Fact]
		public void PlacesChildrenInARowAColumnOrAGridByShape()
		{
			// The usable area is the size less 8 on each side. Wide is 364x44, a ratio of about
			// 8.3, which gives a row. Tall is 44x264, about 0.17, which gives a column. Square is
			// 134x134, a ratio of 1, which gives a grid.
			AutoLayoutPanel wide = CreatePanel(380, 60), tall = CreatePanel(60, 280), square = CreatePanel(150, 150);
			using (Form form = Helpers.Show(wide, tall, square))
			{
				Button[] row = AddButtons(wide), column = AddButtons(tall), grid = AddButtons(square);
				for (int i = 0; i < 4; i++)
				{
					// For example, button 3 lands at x 8 + 3 * 48 = 152 in the row and at y 8 + 3
					// * 28 = 92 in the column.
					Assert.Equal(new Point(8 + i * 48, 8), row[i].Location);
					Assert.Equal(new Point(8, 8 + i * 28), column[i].Location);
				}
				// The four buttons form two rows of two.
				Assert.Equal(grid[0].Top, grid[1].Top);
				Assert.Equal(grid[2].Top, grid[3].Top);
				Assert.Equal(grid[0].Top + 28, grid[2].Top);
				Assert.Equal(grid[0].Left, grid[2].Left);
				Assert.Equal(grid[0].Left + 48, grid[1].Left);

				List<AutoLayoutPanel.AutoLayoutPanelProperty> changes = new List<AutoLayoutPanel.AutoLayoutPanelProperty>();
				wide.PropertyChange += delegate(AutoLayoutPanel sender, AutoLayoutPanel.PropertyChangeEventArgs e) { changes.Add(e.XPPanelProperty); };
				wide.Alignment = AutoLayoutAlignment.Center;
				wide.OffAlignment = AutoLayoutAlignment.Center;
				// The 184-wide row is centred in 364 and the 20-high row in 44.
				Assert.Equal(new Point(8 + 90, 8 + 12), row[0].Location);
				// Forcing a single column stacks the same buttons, so they share a left edge.
				wide.Orientation = AutoLayoutStyle.MinimizeColumns;
				Assert.Equal(row[0].Left, row[1].Left);
				// Each setter raised exactly one event, in the order the properties were set.
				Assert.Equal(new AutoLayoutPanel.AutoLayoutPanelProperty[] { AutoLayoutPanel.AutoLayoutPanelProperty.AlignmentProperty, AutoLayoutPanel.AutoLayoutPanelProperty.OffAlignmentProperty, AutoLayoutPanel.AutoLayoutPanelProperty.OrientationProperty }, changes.ToArray());

				// Hiding button 1 closes its gap, so button 2 moves up from 64 to 8 + 28 = 36.
				// Showing it again puts button 2 back at 64.
				column[1].Visible = false;
				Assert.Equal(new Point(8, 36), column[2].Location);
				column[1].Visible = true;
				Assert.Equal(new Point(8, 64), column[2].Location);
				// The first button moves to the last slot, at y 8 + 3 * 28 = 92.
				tall.MoveItem(0, 3);
				Assert.Equal(new Point(8, 8 + 3 * 28), column[0].Location);
				tall.HideAll();
				Assert.DoesNotContain(column, b => b.Visible);
				tall.ShowAll();
				Assert.DoesNotContain(column, b => !b.Visible);
			}
		}

		[Fact]
		public void BestSquareHasColumnsAndRowsThatDifferByOneAtMost()
		{
			// Ten items give 4 columns by 3 rows, 12 cells. A single item gives 2 by 1.
			Assert.Equal(new Size(4, 3), AutoLayoutPanel.CalculateBestSquare(10));
			Assert.Equal(new Size(2, 1), AutoLayoutPanel.CalculateBestSquare(1));
		}

		[Fact]
		public void AutomaticOrientationFollowsTheRatioThresholds()
		{
			AutoLayoutPanel panel = CreatePanel(166, 216);
			// The usable area is the size less 8 on each side: 150 / 200 = 0.75.
			Assert.Equal(AutoLayoutStyle.MinimizeBoth, panel.ActiveOrientation);
			// A usable width of 149 gives 149 / 200 = 0.745, below the 0.75 threshold, so the
			// panel switches to a column.
			panel.Width = 165;
			Assert.Equal(AutoLayoutStyle.MinimizeColumns, panel.ActiveOrientation);
			// 299 / 200 = 1.495 is still a grid, and 300 / 200 = 1.5 at width 316 switches to a
			// row.
			panel.Width = 315;
			Assert.Equal(AutoLayoutStyle.MinimizeBoth, panel.ActiveOrientation);
			panel.Width = 316;
			Assert.Equal(AutoLayoutStyle.MinimizeRows, panel.ActiveOrientation);
		}

		[Fact]
		public void MoveItemAppendsPastTheEndAndRefusesBadArguments()
		{
			AutoLayoutPanel panel = CreatePanel(380, 60);
			Button[] buttons = AddButtons(panel);
			// A target index past the end moves the first button to the last slot, index 3.
			panel.MoveItem(0, 9);
			Assert.Same(buttons[0], panel.Items[3]);
			panel.MoveItem(9, buttons[1]);
			Assert.Same(buttons[1], panel.Items[3]);
			// A source index of 4 with only four items, a negative target, and a control that is
			// not a child each throw ArgumentException.
			Assert.Throws<ArgumentException>(() => panel.MoveItem(4, 0));
			Assert.Throws<ArgumentException>(() => panel.MoveItem(-1, buttons[0]));
			Assert.Throws<ArgumentException>(() => panel.MoveItem(0, new Button()));
		}

		[Fact]
		public void BottomOrRightAlignmentFillsFromTheFarEdge()
		{
			// Narrow is forced into a row 184 wide that cannot fit its usable width of 134. Low is
			// forced into a column 4 * 20 + 3 * 8 = 104 high that cannot fit its usable height of
			// 64.
			AutoLayoutPanel panel = CreatePanel(380, 60), narrow = CreatePanel(150, 60), low = CreatePanel(60, 80);
			foreach (AutoLayoutPanel each in new AutoLayoutPanel[] { panel, narrow, low })
			{
				each.Alignment = AutoLayoutAlignment.BottomOrRight;
				each.OffAlignment = AutoLayoutAlignment.BottomOrRight;
			}
			narrow.Orientation = AutoLayoutStyle.MinimizeRows;
			low.Orientation = AutoLayoutStyle.MinimizeColumns;
			using (Form form = Helpers.Show(panel, narrow, low))
			{
				Button[] buttons = AddButtons(panel);
				// The first button takes the far slot, at 380 - 8 - 1 - 40 = 331 across and 60 - 8
				// - 1 - 20 = 31 down, and the next one sits 48 to its left.
				Assert.Equal(new Point(380 - 8 - 1 - 40, 60 - 8 - 1 - 20), buttons[0].Location);
				Assert.Equal(buttons[0].Left - 48, buttons[1].Left);
				// A row or column that does not fit starts at the margin, so it can be scrolled to.
				Assert.Equal(8, AddButtons(narrow)[3].Left);
				// Index 3 is the one at the margin because bottom or right alignment places the
				// first item at the far end.
				Assert.Equal(8, AddButtons(low)[3].Top);
			}
		}
	}
}
