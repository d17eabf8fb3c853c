/*
 * Exercises a panel's tab strip through synthetic mouse events and property changes. A click
 * selects a tab and shows only its content, dragging a tab along the strip moves it within the
 * panel's Controls, and changing a tab's text or image resizes its tab bounds.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class TabTests
	{
		[Fact]
		public void ClickingSelectsDraggingReordersAndTextRelaysTheTabs()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Bottom, "One", "Two", "Three");
				DockControl one = DockForm.Tab(panel, 0), three = DockForm.Tab(panel, 2);
				int shown = 0;
				three.BeforeFirstShown += delegate { shown++; };

				// Down and up at the same point is a click on the third tab.
				DockForm.Mouse(panel, "OnMouseDown", DockForm.Centre(three.TabBounds));
				DockForm.Mouse(panel, "OnMouseUp", DockForm.Centre(three.TabBounds));
				Assert.Same(three, panel.SelectedTab);
				Assert.True(three.Visible);
				Assert.False(one.Visible);

				panel.SelectedTab = one;
				panel.SelectedTab = three;
				// Selecting away and back does not raise BeforeFirstShown again.
				Assert.Equal(1, shown);

				// the selected tab dragged along the strip onto the first one takes its place
				DockForm.Mouse(panel, "OnMouseDown", DockForm.Centre(three.TabBounds));
				DockForm.Mouse(panel, "OnMouseMove", new Point(one.TabBounds.X + 2, one.TabBounds.Y + 5));
				DockForm.Mouse(panel, "OnMouseUp", new Point(one.TabBounds.X + 2, one.TabBounds.Y + 5));
				Assert.Equal(0, panel.Controls.IndexOf(three));
				Assert.Same(panel, three.Parent);

				int width = one.TabBounds.Width;
				one.Text = "A much longer title";
				Assert.True(one.TabBounds.Width > width);
				one.TabImage = new Bitmap(16, 16);
				Assert.True(one.TabBounds.Width > width + 16);

				// a tab dragged out past the left of the strip is not reordered on its way
				DockPanel right = f.AddPanel(f.Right, "A", "B", "C");
				DockControl c = DockForm.Tab(right, 2);
				DockForm.Mouse(right, "OnMouseDown", DockForm.Centre(c.TabBounds));
				DockForm.Mouse(right, "OnMouseMove", new Point(-30, c.TabBounds.Y + 5));
				// While the pointer is left of the strip, the tab keeps its index 2.
				Assert.Equal(2, right.Controls.IndexOf(c));
				DockForm.Mouse(right, "OnMouseUp", new Point(-30, c.TabBounds.Y + 5));
			}
		}
	}
}
