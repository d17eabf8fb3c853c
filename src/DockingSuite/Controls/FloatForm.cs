using System;
using System.Windows.Forms;

namespace DockingSuite
{
	/// <summary>
	/// The window that a floating DockPanel lives in.
	/// </summary>
	internal class FloatForm : Form
	{
		private DockPanel panel = null;

		/// <summary>
		/// Set when the panel goes back into a host, so that the window really closes.
		/// </summary>
		internal bool closing = false;

		public FloatForm(DockPanel panel)
		{
			this.panel = panel;

			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// Closed by the user while it still holds its panel: hide it, so that it can be shown again.
			if (closing || e.CloseReason != CloseReason.UserClosing || panel.Parent != this)
			{
				return;
			}

			e.Cancel = true;
			Hide();
			foreach (DockControl dockControl in panel.Controls)
			{
				dockControl.OnClosed(new ControlClosedEventArgs(CloseAction.FloatingFormClosed));
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			Opacity = panel.layoutInfo.ActiveOpacity;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			Opacity = panel.layoutInfo.InactiveOpacity;
		}
	}
}
