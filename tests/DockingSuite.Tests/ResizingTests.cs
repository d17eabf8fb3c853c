/*
 * Checks resizing by synthetic mouse drags: a host's inner edge changes its size within a minimum
 * and maximum, and the bar between stacked panels moves their split. Every gesture goes through
 * DragHost as one down, one move and one up.
 */
using System;
using System.Drawing;
using Xunit;

namespace DockingSuite.Tests
{
	public class ResizingTests
	{
		static void DragHost(DockHost host, Point from, Point to)
		{
			DockForm.Mouse(host, "OnMouseDown", from);
			DockForm.Mouse(host, "OnMouseMove", to);
			DockForm.Mouse(host, "OnMouseUp", to);
		}

		[Fact]
		public void DraggingTheInnerEdgeResizesTheHostWithinItsBounds()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "Toolbox");
				f.AddPanel(f.Bottom, "Output");

				// Starting from the host's 200-pixel width, a 50-pixel drag right gives 250, and
				// the panel fills it less 4 pixels.
				DragHost(f.Left, new Point(198, 100), new Point(248, 100));
				Assert.Equal(250, f.Left.Width);
				Assert.Equal(250 - 4, panel.Width);

				// This drag would give 502, but the width stops at 300.
				DragHost(f.Left, new Point(248, 100), new Point(500, 100));
				Assert.Equal(300, f.Left.Width);

				// a bottom host grows as its top edge goes up, never under DOCKTOLERANCE
				DragHost(f.Bottom, new Point(100, 2), new Point(100, -38));
				Assert.Equal(240, f.Bottom.Height);
				DragHost(f.Bottom, new Point(100, 2), new Point(100, 400));
				Assert.Equal(DockHost.DOCKTOLERANCE, f.Bottom.Height);

				Assert.Throws<ArgumentException>(() => f.Left.MaximumSize = DockHost.DOCKTOLERANCE - 1);
			}
		}

		[Fact]
		public void DraggingTheBarBetweenPanelsMovesTheSplit()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel first = f.AddPanel(f.Left, "One");
				DockPanel second = f.AddPanel(f.Left, "Two");
				int firstHeight = first.Height, secondHeight = second.DockedHeight;
				Point bar = DockForm.Centre(first.ResizeBounds);

				// A 40-pixel drag down moves 40 pixels from the second panel's DockedHeight to the
				// first panel, keeping the 3-pixel gap.
				DragHost(f.Left, bar, new Point(bar.X, bar.Y + 40));
				Assert.Equal(firstHeight + 40, first.Height);
				Assert.Equal(secondHeight - 40, second.DockedHeight);
				Assert.Equal(first.Bottom + 3, second.Top);

				// neither gets smaller than a caption
				DragHost(f.Left, DockForm.Centre(first.ResizeBounds), new Point(bar.X, -500));
				Assert.Equal(DockPanel.CAPTIONHEIGHT, first.Height);
			}
		}
	}
}
