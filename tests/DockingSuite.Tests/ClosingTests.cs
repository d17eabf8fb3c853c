/*
 * Tests closing DockControls, both through a panel's close button and by calling Close in code, on
 * the shown form that DockForm builds. Record hooks Closed on the given controls and collects each
 * CloseAction name in one list, so the assertions can check the count and order of the events. The
 * close behaviour in DockLayoutInfo decides which controls go: ActiveTabOnly removes only the
 * selected tab, while EntirePanel takes the whole panel out of its host.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace DockingSuite.Tests
{
	public class ClosingTests
	{
		/// <summary>
		/// Moves over the centre of the close box with no button pressed, then presses and releases
		/// there; DockForm.Mouse also puts the cursor on each point.
		/// </summary>
		static void ClickClose(DockPanel panel)
		{
			Point close = DockForm.Centre(panel.CloseBounds);
			DockForm.Mouse(panel, "OnMouseMove", close, System.Windows.Forms.MouseButtons.None);
			DockForm.Mouse(panel, "OnMouseDown", close);
			DockForm.Mouse(panel, "OnMouseUp", close);
		}

		/// <summary>
		/// Notes each Closed event of the controls as the name of its CloseAction.
		/// </summary>
		static List<string> Record(params DockControl[] controls)
		{
			List<string> actions = new List<string>();
			foreach (DockControl control in controls)
			{
				// Every handler adds to the same captured list, so the events of all the controls
				// land in it in the order they are raised.
				control.Closed += delegate(object sender, ControlClosedEventArgs e) { actions.Add(e.CloseAction.ToString()); };
			}
			return actions;
		}

		[Fact]
		public void CloseButtonClosesTheSelectedTabOrTheWholePanel()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "One", "Two");
				DockControl one = DockForm.Tab(panel, 0), two = DockForm.Tab(panel, 1);
				List<string> actions = Record(one, two);

				// a cancelled Closing keeps the tab
				one.Closing += (sender, e) => e.Cancel = true;
				ClickClose(panel);
				Assert.Same(panel, one.Parent);
				// Cancelling Closing also stops Closed from being raised.
				Assert.Empty(actions);

				// ActiveTabOnly: only the selected tab goes
				panel.SelectedTab = two;
				ClickClose(panel);
				Assert.Null(two.Parent);
				Assert.Same(f.Left, panel.Parent);
				// The panel keeps its place in the host because tab one is still in it.
				Assert.Equal(new[] { "RemovedFromPanel" }, actions);

				// EntirePanel: the panel leaves its host with its controls
				DockPanel other = f.AddPanel(f.Right, "Three", "Four");
				List<string> otherActions = Record(DockForm.Tab(other, 0), DockForm.Tab(other, 1));
				// Set only after the first panel's checks, so those ran under ActiveTabOnly; here
				// both of the panel's controls report RemovedFromHost, one event each.
				f.Info.CloseBehavior = DockLayoutInfo.PanelCloseBehavior.EntirePanel;
				ClickClose(other);
				Assert.Null(other.Parent);
				Assert.Empty(f.Right.Controls);
				Assert.Equal(new[] { "RemovedFromHost", "RemovedFromHost" }, otherActions);
			}
		}

		[Fact]
		public void CloseInCodeRemovesTheControlAndItsLastPanel()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "One", "Two");
				DockForm.Tab(panel, 1).Close();
				Assert.Single(panel.Controls);
				Assert.Same(f.Left, panel.Parent);

				DockForm.Tab(panel, 0).Close();
				Assert.Null(panel.Parent);
				// Closing the last control removes its panel, and the host, now empty, shrinks to
				// zero width.
				Assert.Equal(0, f.Left.Width);
			}
		}
	}
}
