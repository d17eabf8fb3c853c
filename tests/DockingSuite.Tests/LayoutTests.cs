using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class LayoutTests
	{
		[Fact]
		public void HostsShareOneLayoutAndPlacePanelsAlongTheirLength()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel first = f.AddPanel(f.Left, "Solution", "Classes");
				DockPanel second = f.AddPanel(f.Left, "Toolbox");
				DockPanel output = f.AddPanel(f.Bottom, "Output");

				Assert.Same(f.Info, f.Right.LayoutInfo);
				Assert.Same(f.Info, f.Bottom.LayoutInfo);
				Assert.Same(f.Bottom, f.Info.BottomDock);

				// an empty host takes no room; the others take their desired size
				Assert.Equal(0, f.Top.Height);
				Assert.Equal(0, f.Right.Width);
				Assert.Equal(200, f.Left.Width);
				Assert.Equal(200, f.Bottom.Height);

				// stacked in Controls order, shared by DockedHeight, the last taking the rest
				Assert.Equal(0, first.Top);
				Assert.Equal(first.DockedHeight, first.Height);
				// A 3-pixel bar lies between stacked panels.
				Assert.Equal(first.Bottom + 3, second.Top);
				// The last panel runs to the host's bottom.
				Assert.Equal(f.Left.ClientRectangle.Height, second.Bottom);
				// DockedHeight values are fractional, so their sum is compared within 1 pixel.
				Assert.Equal(f.Left.ClientRectangle.Height, first.DockedHeight + second.DockedHeight, 1.0);
				Assert.Equal(f.Bottom.ClientRectangle.Width, output.Width);

				// below the caption: a tab strip only with more than one tab
				Assert.Equal(first.Height - 20 - 23, DockForm.Tab(first, 0).Height);
				Assert.Equal(second.Height - 20, DockForm.Tab(second, 0).Height);

				// a panel docked later into the empty host gets the host's desired size
				f.AddPanel(f.Top, "Find");
				// The top host was 0 high, and docking grows it to 200.
				Assert.Equal(200, f.Top.Height);
			}
		}
	}
}
