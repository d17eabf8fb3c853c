using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DockingSuite.Tests
{
	/// <summary>
	/// A shown form with a document area and a DockHost on each edge, as a program builds it,
	/// and the mouse as the library sees it: its own handlers raised with the cursor where they read it.
	/// </summary>
	class DockForm : IDisposable
	{
		public readonly Form Form = new Form();
		public readonly DockHost Left, Right, Top, Bottom;

		public DockForm()
		{
			// A manual position at 0,0 keeps the form's screen place fixed, so screen points
			// worked out from client points land where the tests expect.
			Form.StartPosition = FormStartPosition.Manual;
			Form.Location = new Point(0, 0);
			Form.ClientSize = new Size(900, 650);
			// It is added before the hosts, so it is Controls[0], the document the tests focus.
			// WinForms docks later-added controls first, so the hosts take the edges and this
			// fills the rest.
			Form.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill });
			Left = AddHost(DockStyle.Left);
			Right = AddHost(DockStyle.Right);
			Top = AddHost(DockStyle.Top);
			Bottom = AddHost(DockStyle.Bottom);
			// The form is shown and pumped so handles exist and layout has run before any size is
			// read.
			Form.Show();
			Pump();
		}

		public DockLayoutInfo Info
		{
			// Every host shares one DockLayoutInfo, so the left host's stands for all of them.
			get { return Left.LayoutInfo; }
		}

		public IEnumerable<DockPanel> Floating
		{
			get { return Info.FloatingPanels.Cast<DockPanel>(); }
		}

		DockHost AddHost(DockStyle dock)
		{
			DockHost host = new DockHost();
			host.Dock = dock;
			Form.Controls.Add(host);
			return host;
		}

		/// <summary>
		/// Puts a panel in the host, then a DockControl for each title into it.
		/// </summary>
		public DockPanel AddPanel(DockHost host, params string[] titles)
		{
			DockPanel panel = new DockPanel();
			host.Controls.Add(panel);
			foreach (string title in titles)
			{
				panel.Controls.Add(new DockControl { Text = title });
			}
			// The message loop is pumped so the new panel is laid out before its bounds are read.
			Pump();
			return panel;
		}

		public static DockControl Tab(DockPanel panel, int index)
		{
			return (DockControl)panel.Controls[index];
		}

		public static void Pump(int milliseconds = 0)
		{
			// The loop runs in 10 ms steps until the time is up, then once more. With 0 it still
			// runs twice, so timers due in that time get to fire.
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				Application.DoEvents();
				Thread.Sleep(10);
			} while (DateTime.Now < end);
			Application.DoEvents();
		}

		/// <summary>
		/// Whether the tab's window is on the screen where its panel places it (Mono can leave it behind).
		/// </summary>
		public static bool ShownInPanel(DockControl tab)
		{
			return tab.PointToScreen(Point.Empty) == tab.Parent.PointToScreen(tab.Location);
		}

		public static Point Centre(Rectangle r)
		{
			// Halves are integer halves. A rectangle at x 0 that is 25 wide gives x 12.
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		/// <summary>
		/// Raises one of the control's own mouse handlers at a point of its client area, with the cursor there.
		/// </summary>
		public static void Mouse(Control control, string handler, Point at, MouseButtons buttons = MouseButtons.Left)
		{
			// This moves the real cursor, which every test shares, so the tests must run one at a
			// time.
			Cursor.Position = control.PointToScreen(at);
			Raise(control, handler, new MouseEventArgs(buttons, 1, at.X, at.Y, 0));
		}

		public static void Raise(Control control, string handler, EventArgs e)
		{
			// The handlers are protected, so they are found on the runtime type by reflection. The
			// pump afterwards lets posted work run.
			control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
			Pump();
		}

		/// <summary>
		/// Presses on the source at a point, moves with the button held to a point of another control, and lets go there.
		/// </summary>
		public static void Drag(Control source, Point from, Control over, Point to)
		{
			Mouse(source, "OnMouseDown", from);
			Cursor.Position = over.PointToScreen(to);
			// The source holds the mouse during a drag, so the move and the release go to the
			// source, with the target point turned into the source's client coordinates.
			Point local = source.PointToClient(Cursor.Position);
			Raise(source, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, local.X, local.Y, 0));
			Raise(source, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, local.X, local.Y, 0));
		}

		public void Dispose()
		{
			// The pump lets the close and dispose messages be handled before the next test builds
			// its form.
			Form.Close();
			Form.Dispose();
			Pump();
		}
	}
}
