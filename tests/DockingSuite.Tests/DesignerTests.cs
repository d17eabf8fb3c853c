/*
 * Runs the controls in a DesignSurface, with the DockHost created through the designer host so
 * that it is sited. The first designer verb adds a panel to the host and a control to the panel,
 * and the test checks that each is sited in the designer's container. The designer's hit test
 * decides whether the mouse goes to the control itself, so a point on the tab strip returns true
 * and a point on the caption returns false. A click on a tab selects its control, and a drag along
 * the strip moves it.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace DockingSuite.Tests
{
	public class DesignerTests
	{
		static bool HitTest(IDesignerHost designerHost, Control control, Point client)
		{
			object designer = designerHost.GetDesigner(control);
			// GetHitTest is non-public on ControlDesigner and takes a screen point, so it is
			// reached by reflection and the client point is converted with PointToScreen first.
			MethodInfo hitTest = typeof(ControlDesigner).GetMethod("GetHitTest", BindingFlags.Instance | BindingFlags.NonPublic);
			return (bool)hitTest.Invoke(designer, new object[] { control.PointToScreen(client) });
		}

		[Fact]
		public void VerbsAddPanelsAndControlsAndTheTabStripTakesTheMouse()
		{
			using (DesignSurface surface = new DesignSurface(typeof(Form)))
			{
				IDesignerHost designerHost = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
				Form form = (Form)designerHost.RootComponent;
				Control view = (Control)surface.View;
				DockHost host = (DockHost)designerHost.CreateComponent(typeof(DockHost));
				host.Dock = DockStyle.Left;
				form.Controls.Add(host);

				designerHost.GetDesigner(host).Verbs[0].Invoke();
				DockPanel panel = (DockPanel)host.Controls[0];
				Assert.Same(designerHost.Container, panel.Site.Container);

				designerHost.GetDesigner(panel).Verbs[0].Invoke();
				DockControl control = (DockControl)panel.Controls[0];
				Assert.Same(control, panel.SelectedTab);
				Assert.Same(designerHost.Container, control.Site.Container);

				// Ten pixels above the bottom edge is on the tab strip, and ten pixels from the
				// top is on the caption.
				Assert.True(HitTest(designerHost, panel, new Point(20, panel.Height - 10)));
				Assert.False(HitTest(designerHost, panel, new Point(20, 10)));

				// a click on a tab selects its control, which is marked; a drag along the strip reorders
				designerHost.GetDesigner(panel).Verbs[0].Invoke();
				DockControl second = (DockControl)panel.Controls[1];
				ISelectionService selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
				DockForm.Mouse(panel, "OnMouseDown", DockForm.Centre(second.TabBounds));
				Assert.Same(second, selection.PrimarySelection);
				Assert.True(second.AreWeSelected);
				Assert.Same(second, panel.SelectedTab);

				// Moving to just inside the left edge of the first tab's bounds and releasing
				// there is expected to put the second control at index 0.
				DockForm.Mouse(panel, "OnMouseMove", new Point(control.TabBounds.X + 2, control.TabBounds.Y + 5));
				DockForm.Mouse(panel, "OnMouseUp", new Point(control.TabBounds.X + 2, control.TabBounds.Y + 5));
				Assert.Equal(0, panel.Controls.IndexOf(second));
			}
		}
	}
}
