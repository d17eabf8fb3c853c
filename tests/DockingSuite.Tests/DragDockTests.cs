using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class DragDockTests
	{
		/// <summary>
		/// This point lies in the panel's 20-pixel caption.
		/// </summary>
		static readonly Point Caption = new Point(10, 10);

		[Fact]
		public void DraggingACaptionDocksThePanelIntoAnotherHost()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel moved = f.AddPanel(f.Left, "Toolbox");
				DockPanel properties = f.AddPanel(f.Right, "Properties");
				int starts = 0, stops = 0;
				f.Info.DockStart += delegate { starts++; };
				f.Info.DockStop += delegate { stops++; };

				// a click on the caption is not a drag
				DockForm.Drag(moved, Caption, moved, new Point(30, 12));
				Assert.Same(f.Left, moved.Parent);

				// dropped on the lower half of a panel: docked below it
				DockForm.Drag(moved, Caption, properties, new Point(100, properties.Height - 30));
				Assert.Same(f.Right, moved.Parent);
				// Index 1 puts it after Properties, which stays first.
				Assert.Equal(1, f.Right.Controls.IndexOf(moved));
				// The left host is now empty and takes no room.
				Assert.Equal(0, f.Left.Width);
				// Two drags have run, so two starts. Stops is only checked to be at least as many.
				Assert.Equal(2, starts);
				Assert.True(stops >= 2);

				// dropped by the edge of an empty host: docked there
				DockForm.Drag(moved, Caption, f.Form, new Point(400, 5));
				Assert.Same(f.Top, moved.Parent);
				// Docked into an empty host, the panel gets the host's desired 200.
				Assert.Equal(200, f.Top.Height);

				// dropped on the document: floated
				DockForm.Drag(moved, Caption, f.Form, new Point(450, 350));
				Assert.Contains(moved, f.Floating);
				// Its only panel has floated away, so the top host shrinks to 0.
				Assert.Equal(0, f.Top.Height);
			}
		}

		[Fact]
		public void DraggingATabDocksItOnAnotherPanelOrFloatsIt()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "A", "B", "C", "D");
				DockPanel target = f.AddPanel(f.Right, "Properties");
				DockControl b = DockForm.Tab(panel, 1), c = DockForm.Tab(panel, 2), d = DockForm.Tab(panel, 3);

				DockForm.Drag(panel, DockForm.Centre(b.TabBounds), target, Caption);
				Assert.Same(target, b.Parent);
				Assert.Same(b, target.SelectedTab);

				DockForm.Drag(panel, DockForm.Centre(c.TabBounds), f.Form, new Point(450, 350));
				DockPanel floating = (DockPanel)c.Parent;
				Assert.Contains(floating, f.Floating);
				// A floated tab gets a new panel whose parent is a Form of its own.
				Assert.True(floating.Parent is Form);
				Assert.True(DockForm.ShownInPanel(c));

				// onto the caption of a floating panel, but not of a hidden one
				floating.Parent.Hide();
				DockForm.Drag(panel, DockForm.Centre(d.TabBounds), floating, Caption);
				Assert.NotSame(floating, d.Parent);
				floating.Parent.Show();
				// d is now in a panel of its own and is dragged by that panel's caption.
				DockForm.Drag((DockPanel)d.Parent, Caption, floating, Caption);
				Assert.Same(floating, d.Parent);
				// Of A to D, B went to target and C and D to floating, leaving only A.
				Assert.Single(panel.Controls);

				// dropped above a panel: a new panel there, as high as the tab floats
				DockPanel bottom = f.AddPanel(f.Bottom, "E", "F");
				DockControl tab = DockForm.Tab(bottom, 1);
				// The new panel takes this height, which is checked below.
				tab.FloatingHeight = 150;
				DockForm.Drag(bottom, DockForm.Centre(tab.TabBounds), target, new Point(100, 40));
				// Index 0 places it before Properties.
				Assert.Equal(0, f.Right.Controls.IndexOf(tab.Parent));
				Assert.Equal(150, tab.Parent.Height);
			}
		}

		[Fact]
		public void AKeyPressCancelsTheDrag()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel moved = f.AddPanel(f.Left, "Toolbox");
				DockPanel properties = f.AddPanel(f.Right, "Properties");

				DockForm.Mouse(moved, "OnMouseDown", Caption);
				// The real cursor goes over Properties, and the move is raised on the source in
				// its own coordinates, as in Drag.
				Cursor.Position = properties.PointToScreen(new Point(100, 100));
				Point local = moved.PointToClient(Cursor.Position);
				DockForm.Mouse(moved, "OnMouseMove", local);
				// the key goes through the application's message filters, as the message loop sends it
				Message key = Message.Create(f.Form.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
				Application.FilterMessage(ref key);
				// The release comes after Escape, over Properties, and the panel still stays in
				// the left host.
				DockForm.Mouse(moved, "OnMouseUp", local);
				Assert.Same(f.Left, moved.Parent);
			}
		}
	}
}
