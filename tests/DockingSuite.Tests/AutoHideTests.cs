using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class AutoHideTests
	{
		/// <summary>
		/// A move with no button comes first, then a press and a release at the same point, so the
		/// panel sees the pin hovered before the click, as a real mouse would do it.
		/// </summary>
		static void ClickPin(DockPanel panel)
		{
			Point pin = DockForm.Centre(panel.AutoHideBounds);
			DockForm.Mouse(panel, "OnMouseMove", pin, MouseButtons.None);
			DockForm.Mouse(panel, "OnMouseDown", pin);
			DockForm.Mouse(panel, "OnMouseUp", pin);
		}

		[Fact]
		public void PinHidesThePanelToTheStripWhichSlidesItOutAndBack()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Right, "Properties", "Events");
				Control document = f.Form.Controls[0];

				// pinned, it first slides out over the whole host beside the strip
				ClickPin(panel);
				Assert.True(panel.AutoHide);
				Assert.Same(panel, f.Right.VisiblePanel);
				Assert.Equal(200, f.Right.Width);
				// The host is 200 wide. The panel starts at x 4, past the host's inner edge, and
				// is 200 - 4 - 22 = 174 wide, which leaves the 22 of the strip.
				Assert.Equal(new Rectangle(4, 0, 200 - 4 - 22, f.Right.Height), panel.Bounds);

				// the mouse leaves the host: it hides, and the host keeps just the strip
				document.Focus();
				DockForm.Mouse(document, "OnMouseMove", new Point(10, 10), MouseButtons.None);
				// The 700 ms of pumping gives the host's timer time to fire and slide the panel
				// back in.
				DockForm.Pump(700);
				Assert.Null(f.Right.VisiblePanel);
				Assert.True(f.Right.Collapsed);
				// Collapsed, the host is only as wide as the strip.
				Assert.Equal(22, f.Right.Width);
				Assert.False(panel.Visible);

				// resting on the second control's tab in the strip slides the panel out with that tab
				DockControl events = DockForm.Tab(panel, 1);
				DockForm.Mouse(f.Right, "OnMouseMove", DockForm.Centre(events.TabBounds), MouseButtons.None);
				DockForm.Pump(700);
				Assert.Same(panel, f.Right.VisiblePanel);
				Assert.Same(events, panel.SelectedTab);
				Assert.True(panel.Visible);
				Assert.False(f.Right.Collapsed);

				// pinned again, it is docked again
				ClickPin(panel);
				Assert.False(panel.AutoHide);
				Assert.Null(f.Right.VisiblePanel);
				// Docked again, the panel keeps all but the 4 of the edge, so it is 196 wide.
				Assert.Equal(new Rectangle(4, 0, 200 - 4, f.Right.Height), panel.Bounds);

				// the host's timer stops once the mouse is away
				DockForm.Mouse(document, "OnMouseMove", new Point(10, 10), MouseButtons.None);
				DockForm.Pump(700);
			}
		}

		[Fact]
		public void AutoHiddenPanelBesideADockedOneLeavesItTheHost()
		{
			using (DockForm f = new DockForm())
			{
				// With auto-selection off, pinning slides nothing out, so the docked panel can be
				// checked on its own.
				f.Info.AutoSelectHiddenPanels = false;
				DockPanel hidden = f.AddPanel(f.Bottom, "Output");
				DockPanel docked = f.AddPanel(f.Bottom, "Errors");

				ClickPin(hidden);
				Assert.Null(f.Bottom.VisiblePanel);
				Assert.False(hidden.Visible);
				Assert.False(f.Bottom.Collapsed);
				Assert.Equal(200, f.Bottom.Height);
				// The docked panel gets the host's 200 less the 4 edge and the 22 strip, so it is
				// 174 high from y 4.
				Assert.Equal(new Rectangle(0, 4, f.Bottom.Width, 200 - 4 - 22), docked.Bounds);
			}
		}

		[Fact]
		public void VisiblePanelMustBeAnAutoHiddenPanelOfTheHost()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Right, "Properties");
				DockPanel elsewhere = f.AddPanel(f.Left, "Toolbox");
				elsewhere.AutoHide = true;
				// A docked panel of this host is refused, and so is an auto-hidden panel of
				// another host.
				Assert.Throws<System.InvalidOperationException>(() => f.Right.VisiblePanel = panel);
				Assert.Throws<System.InvalidOperationException>(() => f.Right.VisiblePanel = elsewhere);
			}
		}
	}
}
