using System.Windows.Forms;
using System.Drawing;

namespace DockingSuite
{
	internal partial class DockingManager
	{
		/// <summary>
		/// Finds where the dragged panel or tab would go if it were dropped at the mouse position (screen coordinates).
		/// </summary>
		private DockTarget FindDockTarget(Point mousePosition)
		{
			// still on the caption it was picked up by: a click, not a drag
			if (sourceCaptionBounds.Contains(mousePosition))
			{
				return null;
			}

			// CTRL keeps it from docking
			if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
			{
				foreach (DockHost host in new DockHost[] { layoutInfo.LeftDock, layoutInfo.RightDock, layoutInfo.TopDock, layoutInfo.BottomDock })
				{
					DockTarget hostTarget = CheckHostForDock(host, mousePosition);

					if (hostTarget != null)
					{
						return hostTarget;
					}
				}

				foreach (DockPanel floatingPanel in layoutInfo.FloatingPanels)
				{
					if (!floatingPanel.Visible)
					{
						continue;
					}

					DockTarget panelTarget = CheckPanelForDock(floatingPanel, mousePosition);

					if (panelTarget != null)
					{
						return panelTarget;
					}
				}
			}

			// float it, placed at the mouse as a new floating window is
			DockTarget floatTarget = new DockTarget();
			floatTarget.Bounds = new Rectangle(mousePosition.X - floatingWidth / 2, mousePosition.Y - SystemInformation.ToolWindowCaptionHeight / 2, floatingWidth, floatingHeight);
			return floatTarget;
		}
	}
}
