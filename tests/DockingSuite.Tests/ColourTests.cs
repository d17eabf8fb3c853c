/*
 * Checks that caption colours set through one host's Colors redraw every host and panel, docked or
 * floating, by recording their Invalidated events. The tab strip colour redraws nothing until
 * UseCustomTabStripBackColor is on. The docked panel is then drawn to a bitmap, and one pixel of
 * its caption and one of its strip are sampled.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class ColourTests
	{
		[Fact]
		public void ColoursPaintTheCaptionAndRedrawEveryHostAndPanel()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel docked = f.AddPanel(f.Left, "A", "B");
				DockPanel floating = f.AddPanel(f.Right, "C");
				// The window is pumped before the handlers are attached, so that paints from
				// floating the panel are not counted.
				floating.Pop();
				DockForm.Pump();
				List<Control> redrawn = new List<Control>();
				foreach (Control c in new Control[] { f.Left, f.Right, docked, floating })
				{
					c.Invalidated += delegate { redrawn.Add(c); };
				}

				f.Left.Colors.InactiveTitleBarBackground1 = Color.Red;
				f.Left.Colors.InactiveTitleBarBackground2 = Color.Red;
				f.Left.Colors.ActiveTitleBarBackground1 = Color.Red;
				f.Left.Colors.ActiveTitleBarBackground2 = Color.Red;
				Assert.Contains(f.Left, redrawn);
				Assert.Contains(f.Right, redrawn);
				Assert.Contains(docked, redrawn);
				Assert.Contains(floating, redrawn);

				// the strip colour redraws only when it is used
				redrawn.Clear();
				f.Left.Colors.TabStripBackColor = Color.Blue;
				Assert.Empty(redrawn);
				f.Left.Colors.UseCustomTabStripBackColor = true;
				Assert.Contains(docked, redrawn);

				using (Bitmap bitmap = new Bitmap(docked.Width, docked.Height))
				{
					docked.DrawToBitmap(bitmap, new Rectangle(Point.Empty, docked.Size));
					// A point 10 pixels down lies in the caption, and one 10 pixels above the
					// bottom edge lies in the tab strip.
					Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(docked.Width / 2, 10).ToArgb());
					Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(docked.Width - 5, docked.Height - 10).ToArgb());
				}
			}
		}
	}
}
