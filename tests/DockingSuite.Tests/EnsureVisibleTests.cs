using System;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class EnsureVisibleTests
	{
		[Fact]
		public void EnsureVisibleBringsAClosedControlBack()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "A", "B");
				DockControl b = DockForm.Tab(panel, 1);

				// back into its last panel
				b.Close();
				// f.Right is given, but b goes back to its last panel, which is still in the left
				// host.
				b.EnsureVisible(f.Right);
				Assert.Same(panel, b.Parent);
				Assert.Same(b, panel.SelectedTab);

				// its panel gone from the host: into a new panel in the given host
				DockControl c = DockForm.Tab(f.AddPanel(f.Left, "C"), 0);
				c.Close();
				// c's panel left the host when its last control closed, so a new panel is made in
				// f.Right.
				c.EnsureVisible(f.Right);
				Assert.Same(f.Right, c.Parent.Parent);
				Assert.True(DockForm.ShownInPanel(c));

				// a hidden floating window is shown again
				DockPanel floating = c.Pop();
				Form window = (Form)floating.Parent;
				// Closing the floating window only hides it, so it can be shown again.
				window.Close();
				DockForm.Pump();
				Assert.False(window.Visible);
				c.EnsureVisible(f.Right);
				Assert.True(window.Visible);

				Assert.Throws<ArgumentNullException>(() => c.EnsureVisible(null));
			}
		}
	}
}
