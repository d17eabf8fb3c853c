/*
 * Tests floating panels. Double-clicking the caption floats a panel into its own window and puts
 * it back in its host. Pop tears one tab off into a new floating panel. The window's close box
 * hides the window instead of disposing it, and each of its controls gets Closed with
 * FloatingFormClosed. The window's opacity follows the layout info's active and inactive values,
 * including changes made while the window is open. DockForm raises the protected handlers by
 * reflection and pumps messages after each one, so the assertions see the finished layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DockingSuite.Tests
{
	public class FloatingTests
	{
		/// <summary>
		/// OnDoubleClick gets EventArgs with no position, so the cursor is put on the caption
		/// first.
		/// </summary>
		static void DoubleClickCaption(DockPanel panel)
		{
			Cursor.Position = panel.PointToScreen(new Point(10, 10));
			DockForm.Raise(panel, "OnDoubleClick", EventArgs.Empty);
		}

		[Fact]
		public void DoubleClickingTheCaptionFloatsThePanelAndPutsItBack()
		{
			using (DockForm f = new DockForm())
			{
				f.AddPanel(f.Left, "Solution");
				DockPanel panel = f.AddPanel(f.Left, "Toolbox");

				DoubleClickCaption(panel);
				Form window = panel.Parent as Form;
				Assert.NotNull(window);
				Assert.True(window.Visible);
				Assert.Contains(panel, f.Floating);
				Assert.Single(f.Left.Controls);
				Assert.Equal(panel.SelectedTab.Text, window.Text);

				DoubleClickCaption(panel);
				Assert.Same(f.Left, panel.Parent);
				// It goes back to its old index, behind the Solution panel.
				Assert.Equal(1, f.Left.Controls.IndexOf(panel));
				Assert.DoesNotContain(panel, f.Floating);
				// Going back into a host disposes the window, while a user close only hides it.
				Assert.True(window.IsDisposed);

				// alone in its host, it fills the host on the screen
				DockPanel output = f.AddPanel(f.Bottom, "Output");
				DoubleClickCaption(output);
				DoubleClickCaption(output);
				Assert.Same(f.Bottom, output.Parent);
				// Equal Size and ClientSize means the panel draws no border when it is alone in
				// its host.
				Assert.Equal(output.Size, output.ClientSize);
			}
		}

		[Fact]
		public void PopTearsOneTabOffIntoItsOwnWindowWhoseCloseBoxHidesIt()
		{
			using (DockForm f = new DockForm())
			{
				DockPanel panel = f.AddPanel(f.Left, "A", "B", "C");
				DockControl b = DockForm.Tab(panel, 1), c = DockForm.Tab(panel, 2);
				c.FloatingWidth = 250;

				DockPanel floating = b.Pop();
				Assert.Same(floating, b.Parent);
				Assert.Contains(floating, f.Floating);
				Assert.True(DockForm.ShownInPanel(b));
				Assert.Equal(2, panel.Controls.Count);

				// a tab popped off a floating panel gets a window of its own, at its floating size
				floating.Controls.Add(c);
				DockPanel second = c.Pop();
				Assert.Contains(second, f.Floating);
				Assert.Equal(250, second.Parent.Width);
				// c is now alone in its own floating panel, so popping it again throws.
				Assert.Throws<InvalidOperationException>(() => c.Pop());
				Assert.Throws<ArgumentException>(() => c.FloatingHeight = 0);

				List<CloseAction> actions = new List<CloseAction>();
				b.Closed += (sender, e) => actions.Add(e.CloseAction);
				Form window = (Form)floating.Parent;
				// FloatForm.OnFormClosing cancels this close, hides the window and raises Closed
				// on each control of its panel; only b is listened to here.
				window.Close();
				DockForm.Pump();
				Assert.False(window.Visible);
				Assert.False(window.IsDisposed);
				Assert.Equal(CloseAction.FloatingFormClosed, Assert.Single(actions));
			}
		}

		[Fact]
		public void FloatingWindowsTakeTheActiveOrInactiveOpacity()
		{
			using (DockForm f = new DockForm())
			{
				f.Info.ActiveOpacity = 0.9;
				f.Info.InactiveOpacity = 0.5;
				DockPanel panel = f.AddPanel(f.Left, "A");
				panel.Pop();
				Form window = (Form)panel.Parent;

				// The window has not been activated yet, so it shows the inactive opacity.
				Assert.Equal(0.5, window.Opacity, 2);
				DockForm.Raise(window, "OnActivated", EventArgs.Empty);
				Assert.Equal(0.9, window.Opacity, 2);
				// A change made while the window is active applies to it at once.
				f.Info.ActiveOpacity = 0.8;
				Assert.Equal(0.8, window.Opacity, 2);

				// focus goes to the main form
				f.Form.Controls[0].Focus();
				DockForm.Raise(window, "OnDeactivate", EventArgs.Empty);
				Assert.Equal(0.5, window.Opacity, 2);
				f.Info.InactiveOpacity = 0.3;
				Assert.Equal(0.3, window.Opacity, 2);

				// Values above 1 or below 0 are rejected.
				Assert.Throws<ArgumentException>(() => f.Info.ActiveOpacity = 1.1);
				Assert.Throws<ArgumentException>(() => f.Info.InactiveOpacity = -0.1);
			}
		}
	}
}
