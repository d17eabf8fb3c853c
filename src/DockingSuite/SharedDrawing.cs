/*
 * Draws the docking UI pieces that panels share: drag outlines painted straight onto a window or
 * the screen through GDI, and a DockPanel's caption bar with its title, close glyph, push-pin and
 * button borders. The outlines use a pattern brush with PATINVERT, which XORs the pattern into the
 * pixels, so drawing the same rectangle a second time restores them and erases the outline. The
 * static constructor builds the string formats and glyph font once; DockPanel reads the two tab
 * formats to measure auto-hide tabs, and DrawCaption reads the panel's CloseBounds, AutoHideBounds
 * and hover flags, so the panel's layout must run before it paints.
 */
namespace DockingSuite
{
	using System;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	
	internal class SharedDrawing {
		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		static extern IntPtr GetDCEx(HandleRef hWnd, HandleRef hrgnClip, 
			int flags);
		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		static extern int ReleaseDC(HandleRef hWnd, HandleRef hDC);

		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr SelectObject(HandleRef hDC, 
			HandleRef hObject);

		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern bool PatBlt(HandleRef hdc, int left,
			int top, int width, int height, int rop);

		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		private static extern IntPtr CreateBitmap(int nWidth, int nHeight, 
			int nPlanes, int nBitsPerPixel, short[] lpvBits);

		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		private static extern IntPtr CreateBrushIndirect(LOGBRUSH lb);

		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		private static extern bool DeleteObject(HandleRef hObject);

		/// <summary>
		/// An empty rectangle draws nothing. With a null surface the window handle is zero, and
		/// GetDCEx then returns a device context for the whole screen, so the rectangle is in
		/// screen coordinates.
		/// </summary>
		public static void DrawReversibleHatchedRectangle(
			Control surface, Rectangle rectangle) {
			IntPtr dc = IntPtr.Zero;
			if (rectangle == Rectangle.Empty) {
				return;
			}

			// Use the surface's window, or the whole screen when there is
			// no surface.
			dc = (surface == null) ? IntPtr.Zero : surface.Handle;

			// DCX_LOCKWINDOWUPDATE lets the drawing go through even while window updates are
			// locked, and DCX_CACHE takes a context from the system cache.
			const int DCX_CACHE = 0x0002, DCX_LOCKWINDOWUPDATE = 0x0400;
			IntPtr screenDC = GetDCEx(new HandleRef(surface, dc), 
				new HandleRef(null, IntPtr.Zero), DCX_LOCKWINDOWUPDATE |
				DCX_CACHE);

			IntPtr newBrush = CreateHalftoneHBRUSH();
			// The previous brush is selected back before the new one is deleted, since a GDI
			// object still selected into a context must not be deleted, and the context is
			// released against the same window it came from.
			IntPtr prevBrush = SelectObject(new HandleRef(surface, screenDC),
				new HandleRef(null, newBrush));
			PatBlt(new HandleRef(surface, screenDC), rectangle.X, 
				rectangle.Y, rectangle.Width, rectangle.Height, PATINVERT);
			SelectObject(new HandleRef(surface, screenDC),
				new HandleRef(null, prevBrush));
			DeleteObject(new HandleRef(null, newBrush));
			ReleaseDC(new HandleRef(surface, dc), 
				new HandleRef(null, screenDC));
		}

		/// <summary>
		/// Draws the 4-pixel outline as separate strips that never overlap, because an overlap
		/// would be inverted twice and vanish. With drawTab, the sides stop 21 pixels above the
		/// bottom and the bottom edge outlines a tab 70 wide starting 10 pixels in: for a 200 by
		/// 300 rectangle at (0, 0), the sides run from Y 4 to 279 and the tab reaches down to Y
		/// 300.
		/// </summary>
		public static void DrawReversibleHollowRectangle(
			Control surface, Rectangle rectangle, bool drawTab) {
			DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left,
				rectangle.Top, rectangle.Width, 4));
			if (drawTab) {
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left,
					rectangle.Top + 4, 4, rectangle.Height - 4 - 21));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Right -
					4, rectangle.Top + 4, 4, rectangle.Height - 4 - 21));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left,
					rectangle.Bottom - 21, 10, 4));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left + 80,
					rectangle.Bottom - 21, rectangle.Width - 80, 4));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left + 10,
					rectangle.Bottom - 4, 70, 4));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left + 10,
					rectangle.Bottom - 21, 4, 17));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left + 76,
					rectangle.Bottom - 21, 4, 17));
			}
			else {
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left,
					rectangle.Top + 4, 4, rectangle.Height - 8));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Right - 4,
					rectangle.Top + 4, 4, rectangle.Height - 8));
				DrawReversibleHatchedRectangle(surface, new Rectangle(rectangle.Left,
					rectangle.Bottom - 4, rectangle.Width, 4));
			}
		}
		
		/// <summary>
		/// Builds an 8 by 8, one-bit-per-pixel bitmap from eight row values and makes a BS_PATTERN
		/// brush from it through LOGBRUSH; the bitmap is deleted once the brush exists, and the
		/// caller deletes the returned brush.
		/// </summary>
		private static IntPtr CreateHalftoneHBRUSH() {
			short[] grayPattern = new short[8];
			for(int i = 0; i < 8; i++) {
				grayPattern[i] = (short)(0x5555 << (i & 1));
			} //for

			IntPtr monochromeBitmap = CreateBitmap(8, 8, 1, 1, grayPattern);

			LOGBRUSH logicalBrush = new LOGBRUSH();
			logicalBrush.lbColor = ColorTranslator.ToWin32(Color.Black);
			logicalBrush.lbStyle = BS_PATTERN;
			logicalBrush.lbHatch = monochromeBitmap;

			IntPtr logicalBrushHandle = CreateBrushIndirect(logicalBrush);
			DeleteObject(new HandleRef(null, monochromeBitmap));
			return logicalBrushHandle;
		} //proc

		private static StringFormat captionStringFormat = null,
			glyphStringFormat = null;
		internal static StringFormat verticalTabStringFormat = null;
		internal static StringFormat horizontalTabStringFormat = null;

		/// <summary>
		/// Sequential layout matching the GDI structure's field order; as a class it is marshalled
		/// by reference to CreateBrushIndirect.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private class LOGBRUSH {
			public int lbStyle;
			public int lbColor;
			public IntPtr lbHatch;
		} //class

		// Brush styles;
		private const int BS_PATTERN = 3;

		// PatBlt 
		private const int PATINVERT = 0x005A0049;

		/// <summary>
		/// Caption text is single-line, trimmed with an ellipsis and vertically centred; glyphs are
		/// centred both ways without clipping; the vertical format serves tabs of left- and
		/// right-docked hosts.
		/// </summary>
		static SharedDrawing() {
			captionStringFormat = new StringFormat(StringFormatFlags.NoWrap);
			captionStringFormat.Trimming = StringTrimming.EllipsisCharacter;
			captionStringFormat.LineAlignment = StringAlignment.Center;

			glyphStringFormat = new StringFormat(StringFormatFlags.NoClip);
			glyphStringFormat.Alignment = StringAlignment.Center;
			glyphStringFormat.LineAlignment = StringAlignment.Center;

			verticalTabStringFormat = new StringFormat(StringFormatFlags.DirectionVertical);
			verticalTabStringFormat.Trimming = StringTrimming.EllipsisCharacter;
			verticalTabStringFormat.LineAlignment = StringAlignment.Center;

			horizontalTabStringFormat = new StringFormat();
			horizontalTabStringFormat.Trimming = StringTrimming.EllipsisCharacter;
			horizontalTabStringFormat.LineAlignment = StringAlignment.Center;

			glyphFont = new Font("Marlett", 8.25f);
		}//proc
		private static Font glyphFont = null;

		/// <summary>
		/// Fills the caption from Y 1 with height 17 using a horizontal gradient, in active colours
		/// when focused and inactive ones (plus an optional border) otherwise. The title is the
		/// selected tab's text or "Empty Panel", then the close glyph is drawn, the push-pin when
		/// drawAutoHide is set, and a raised or sunken border around whichever button is hovered.
		/// </summary>
		public static void DrawCaption(Graphics g, DockPanel panel, bool pressed, bool hasFocus, bool drawAutoHide) {
			Rectangle rect = new Rectangle(0, 0, panel.ClientRectangle.Width, DockPanel.CAPTIONHEIGHT);
			rect.Y += 1;
			rect.Height -= 3;

			if(hasFocus) {
				LinearGradientBrush lgb = new LinearGradientBrush(rect, panel.layoutInfo.Colors.ActiveTitleBarBackground1, panel.layoutInfo.Colors.ActiveTitleBarBackground2, 0f);
				g.FillRectangle(lgb, rect);
				lgb.Dispose();
			} else {
				LinearGradientBrush lgb = new LinearGradientBrush(rect, panel.layoutInfo.Colors.InactiveTitleBarBackground1, panel.layoutInfo.Colors.InactiveTitleBarBackground2, 0f);
				g.FillRectangle(lgb, rect);
				lgb.Dispose();

				if(panel.layoutInfo.Colors.DrawTitleBarBorder) {
					g.DrawLine(SystemPens.ControlDark, rect.Left + 1, rect.Top, rect.Right - 2, rect.Top);
					g.DrawLine(SystemPens.ControlDark, rect.Left + 1, rect.Bottom, rect.Right - 2, rect.Bottom);
					g.DrawLine(SystemPens.ControlDark, rect.Left, rect.Top + 1, rect.Left, rect.Bottom - 1);
					g.DrawLine(SystemPens.ControlDark, rect.Right - 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
				}
			}

			SolidBrush textBrush;
			Pen widgetPen;
			if(hasFocus) {
				textBrush = new SolidBrush(panel.layoutInfo.Colors.ActiveTitleBarWidgets);
				widgetPen = new Pen(panel.layoutInfo.Colors.ActiveTitleBarWidgets);
			} else {
				textBrush = new SolidBrush(panel.layoutInfo.Colors.InactiveTitleBarWidgets);
				widgetPen = new Pen(panel.layoutInfo.Colors.InactiveTitleBarWidgets);
			}

			string title;
			if(panel.SelectedTab != null) {
				title = panel.SelectedTab.Text;
			} else {
				title = "Empty Panel";
			}

			// The title leaves room for the close button, and for the pin as well when hosted: a
			// 200-wide caption gets 165 pixels of text starting at X 2.
			rect.Width -= 15;
			if(panel.Parent is DockHost) {
				rect.Width -= 20;
			}

			rect.Height += 2;
			rect.X += 2;

			if(hasFocus) {
				g.DrawString(title, panel.Font, textBrush, rect, captionStringFormat);
			} else {
				g.DrawString(title, panel.Font, textBrush, rect, captionStringFormat);
			}

			rect = panel.CloseBounds;
			// A button looks pressed only when the mouse is both pressed and over that button; its
			// glyph then shifts one pixel down and right.
			if(pressed && panel.CloseHover) {
				rect.Offset(1, 1);
			}

			if(hasFocus) {
				g.DrawString("r", glyphFont, textBrush, rect, glyphStringFormat);
			} else {
				g.DrawString("r", glyphFont, textBrush, rect, glyphStringFormat);
			}

			if(drawAutoHide) {
				rect = panel.AutoHideBounds;

				if(pressed && panel.AutoHideHover) {
					rect.Offset(1, 1);
				}
				// The pushed pin shows the auto-hidden state of a hosted panel.
				if(panel.Parent is DockHost && panel.AutoHide) {
					DrawPushPinPushed(g, rect, widgetPen);
				} else {
					DrawPushPin(g, rect, widgetPen);
				}
			}

			// Button borders sit one pixel up and left of the glyph rectangle and one pixel
			// shorter.
			rect = panel.CloseBounds;
			rect.Offset(-1, -1);
			rect.Height -= 1;
			if(panel.CloseHover) {
				DrawButtonBorder(g, rect, pressed);
			}

			if(drawAutoHide) {
				rect = panel.AutoHideBounds;
				rect.Offset(-1, -1);
				rect.Height -= 1;
				if(panel.AutoHideHover) {
					DrawButtonBorder(g, rect, pressed);
				}
			}

			textBrush.Dispose();
			widgetPen.Dispose();
		} //proc

		/// <summary>
		/// Draws the pin standing upright, with a base line at Y + 5 and the needle running down to
		/// Y + 8.
		/// </summary>
		private static void DrawPushPin(Graphics g, Rectangle bounds, Pen pen) {
			bounds.X += 6;
			bounds.Y += 2;

			g.DrawLine(pen, bounds.X, bounds.Y + 5, bounds.X + 6, bounds.Y + 5);
			g.DrawLine(pen, bounds.X + 1, bounds.Y, bounds.X + 1, bounds.Y + 5);
			g.DrawLine(pen, bounds.X + 1, bounds.Y, bounds.X + 5, bounds.Y);
			g.DrawLine(pen, bounds.X + 4, bounds.Y, bounds.X + 4, bounds.Y + 5);
			g.DrawLine(pen, bounds.X + 5, bounds.Y, bounds.X + 5, bounds.Y + 5);
			g.DrawLine(pen, bounds.X + 3, bounds.Y + 5, bounds.X + 3, bounds.Y + 8);
		}

		/// <summary>
		/// Draws the pin lying on its side, with the needle to the left and the head running right
		/// to X + 9.
		/// </summary>
		private static void DrawPushPinPushed(Graphics g, Rectangle bounds, Pen pen) {
			bounds.X += 4;
			bounds.Y += 3;

			g.DrawLine(pen, bounds.X, bounds.Y + 3, bounds.X + 3, bounds.Y + 3);
			g.DrawLine(pen, bounds.X + 3, bounds.Y, bounds.X + 3, bounds.Y + 6);
			g.DrawLine(pen, bounds.X + 3, bounds.Y + 1, bounds.X + 9, bounds.Y + 1);
			g.DrawLine(pen, bounds.X + 3, bounds.Y + 4, bounds.X + 9, bounds.Y + 4);
			g.DrawLine(pen, bounds.X + 3, bounds.Y + 5, bounds.X + 9, bounds.Y + 5);
			g.DrawLine(pen, bounds.X + 9, bounds.Y + 1, bounds.X + 9, bounds.Y + 5);
		}

		/// <summary>
		/// Unpressed buttons get light top and left edges and black bottom and right edges, so they
		/// look raised; pressed swaps the two so they look sunken.
		/// </summary>
		private static void DrawButtonBorder(Graphics g, Rectangle bounds, bool pressed) {
			Pen lightPen, darkPen;
			if(pressed) {
				lightPen = Pens.Black;
				darkPen = SystemPens.ControlLightLight;
			} else {
				lightPen = SystemPens.ControlLightLight;
				darkPen = Pens.Black;
			}

			//	Draw border.
			g.DrawLine(lightPen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
			g.DrawLine(lightPen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
			g.DrawLine(darkPen, bounds.Right, bounds.Bottom, bounds.Right, bounds.Top);
			g.DrawLine(darkPen, bounds.Right, bounds.Bottom, bounds.Left, bounds.Bottom);

			if(pressed) {
				bounds.Offset(1, 1);
			}
		}

	} //class
} //namespace
