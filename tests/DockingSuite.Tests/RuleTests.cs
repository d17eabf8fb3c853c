/*
 * Checks the HSL-to-RGB conversion, with every component given as a fraction from 0 to 1, and the
 * argument and state checks on hosts and panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class RuleTests
	{
		static Color Rgb(double h, double s, double l)
		{
			ColorUtil.HSL hsl = new ColorUtil.HSL();
			hsl.H = h;
			hsl.S = s;
			hsl.L = l;
			return ColorUtil.HSL_to_RGB(hsl);
		}

		[Fact]
		public void HslConvertsToRgb()
		{
			Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), Rgb(0, 1, 0.5).ToArgb());
			Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), Rgb(1.0 / 3, 1, 0.5).ToArgb());
			Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), Rgb(2.0 / 3, 1, 0.5).ToArgb());
			// With saturation 0 the hue has no effect: lightness 0.5 gives 127.5, rounded to 128
			// in each channel.
			Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), Rgb(0.4, 0, 0.5).ToArgb());
			// At 300 degrees, s and l of 0.5 give a high value of 0.75 and a low of 0.25, which
			// scale by 255 to 191 and 64.
			Assert.Equal(Color.FromArgb(191, 64, 191).ToArgb(), Rgb(300.0 / 360, 0.5, 0.5).ToArgb());
			Assert.Equal(Color.White.ToArgb(), DockPanel.GetTabColour().ToArgb());
		}

		[Fact]
		public void HostsAndPanelsRefuseWhatTheyCannotHold()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "A");
				DockPanel other = f.AddPanel(f.Right, "B");

				Assert.Throws<ArgumentException>(() => f.Left.Dock = DockStyle.Fill);
				Assert.Throws<ArgumentException>(() => f.Left.Controls.Add(new Button()));
				Assert.Throws<ArgumentException>(() => panel.Controls.Add(new Button()));
				Assert.Throws<ArgumentException>(() => panel.SelectedTab = other.SelectedTab);
				Assert.Throws<InvalidOperationException>(() => panel.Push(f.Right, 0));
				// Pop succeeds once; a second call on the same panel throws.
				panel.Pop();
				Assert.Throws<InvalidOperationException>(() => panel.Pop());
			}
		}
	}
}
