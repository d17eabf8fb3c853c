/*
 * Round-trips a layout through GetLayout and SetLayout. A form with docked, tabbed and floating
 * panels is saved to a string, torn down and rebuilt from it, and the same tab objects come back
 * in the same places and order. The second test checks that malformed input and a lone host both
 * throw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class SaveLayoutTests
	{
		[Fact]
		public void SetLayoutPutsBackTheLayoutThatGetLayoutWrote()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel left = f.AddPanel(f.Left, "A", "B");
				DockControl a = DockForm.Tab(left, 0), b = DockForm.Tab(left, 1);
				left.SelectedTab = b;
				DockControl c = DockForm.Tab(f.AddPanel(f.Right, "C"), 0);
				DockPanel floating = f.AddPanel(f.Bottom, "D");
				DockControl d = DockForm.Tab(floating, 0);
				// The floating width is set before Pop, so the saved layout must carry it to the
				// restored window.
				d.FloatingWidth = 250;
				floating.Pop();
				floating.Parent.Location = new Point(300, 200);
				DockForm.Pump();

				string xml = f.Info.GetLayout();

				// Closing the tabs and hiding the window leaves SetLayout as the only thing that
				// can bring them back.
				c.Close();
				b.Close();
				d.Close();
				floating.Parent.Hide();
				f.Info.SetLayout(xml);
				DockForm.Pump();

				DockPanel restored = (DockPanel)f.Left.Controls[0];
				Assert.Single(f.Left.Controls);
				Assert.Equal(new[] { a, b }, new[] { DockForm.Tab(restored, 0), DockForm.Tab(restored, 1) });
				Assert.Same(b, restored.SelectedTab);
				Assert.Same(f.Right, c.Parent.Parent);
				// D was floating when saved, so the bottom host stays empty.
				Assert.Empty(f.Bottom.Controls);

				DockPanel restoredFloating = f.Info.FloatingPanels[0];
				Assert.Same(restoredFloating, d.Parent);
				Form window = (Form)restoredFloating.Parent;
				Assert.True(window.Visible);
				Assert.Equal(new Point(300, 200), window.Location);
				Assert.Equal(250, d.FloatingWidth);
			}
		}

		[Fact]
		public void LayoutErrors()
		{
			using (DockForm f = new DockForm())
			{
				f.AddPanel(f.Left, "A");
				Assert.Throws<InvalidOperationException>(() => f.Info.SetLayout("<Layout><Left Width="));
			}

			using (Form form = new Form())
			{
				DockHost host = new DockHost();
				host.Dock = DockStyle.Left;
				form.Controls.Add(host);
				Assert.Throws<InvalidOperationException>(() => host.LayoutInfo.GetLayout());
			}
		}
	}
}
