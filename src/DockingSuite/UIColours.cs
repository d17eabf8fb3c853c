/*
 * Holds the colours and caption-border flag used to paint dock hosts, their panels, caption bars
 * and tab strips. Each public setter stores its value and calls Redraw, which invalidates the four
 * dock hosts from the shared layout object, every panel inside them and every floating panel. The
 * private ShouldSerialize methods pair with the colour properties by name, so a designer persists
 * a colour only when it differs from its starting value. A non-null layout object must be passed
 * to the constructor before any setter runs, because Redraw reads from it.
 */
namespace DockingSuite
{
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	
	public class UIColours
	{
		/// <summary>
		/// Supplies the dock hosts and floating panels that Redraw repaints; it is set only by the
		/// constructor.
		/// </summary>
		private DockLayoutInfo layoutInfo = null;
		private Color activeTitleBarBackground1 = SystemColors.ActiveCaption;
		private Color activeTitleBarBackground2 = SystemColors.ActiveCaption;
		private Color activeTitleBarWidgets = SystemColors.ActiveCaptionText;
		private Color inactiveTitleBarBackground1 = SystemColors.Control;
		private Color inactiveTitleBarBackground2 = SystemColors.Control;
		private Color inactiveTitleBarWidgets = SystemColors.ControlText;
		private bool drawTitleBarBorder = true;

		//	Tab styling.
		private Color tabBackColor = SystemColors.Control;
		/// <summary>
		/// Fixed RGB default rather than a system colour; ShouldSerializeTabStripBackColor compares
		/// against the same triple, so the two must change together.
		/// </summary>
		private Color tabStripBackColor = Color.FromArgb(220, 217, 200);
		private Color tabHighlightColor = SystemColors.ControlLightLight;
		private Color tabShadowColor = Color.Black;
		private Color widgetColor = SystemColors.ControlDarkDark;
		/// <summary>
		/// While false, setting TabStripBackColor only stores the value without a repaint.
		/// </summary>
		private bool useCustomTabStripBackColor = false;
		private Color activeTabText = SystemColors.ControlText;
		private Color inactiveTabText = SystemColors.ControlDarkDark;

		public UIColours(DockLayoutInfo layoutInfo) {
			this.layoutInfo = layoutInfo;
		}

		/// <summary>
		/// Returns true only when the value differs from the field's initial default.
		/// System.Drawing.Color equality also compares known-colour identity, so Color.FromArgb
		/// with the same ARGB as SystemColors.ControlText still counts as different and is saved.
		/// </summary>
		private bool ShouldSerializeActiveTabText() {
			return activeTabText != SystemColors.ControlText;
		}

		[Description("The color used to draw the text on tabs that are selected.")]
		public Color ActiveTabText {
			get { return activeTabText; }
			set {
				activeTabText = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeInactiveTabText() {
			return inactiveTabText != SystemColors.ControlDarkDark;
		}

		[Description("The color used to draw the text on tabs that are not selected.")]
		public Color InactiveTabText {
			get { return inactiveTabText; }
			set {
				inactiveTabText = value;
				Redraw();
			}
		} //proc

		/// <summary>
		/// Booleans use DefaultValue instead of a ShouldSerialize method; the attribute value must
		/// match the field initialiser.
		/// </summary>
		[DefaultValue(false)]
		[Description("Indicates whether to use a custom color or to calculate the color automatically for the background of tabstrips.")]
		public bool UseCustomTabStripBackColor {
			get { return useCustomTabStripBackColor; }
			set {
				useCustomTabStripBackColor = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeTabShadowColor() {
			return tabShadowColor != Color.Black;
		}

		[Description("The color used to draw the shadows on the selected tab in a tabstrip.")]
		public Color TabShadowColor {
			get { return tabShadowColor; }
			set {
				tabShadowColor = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeTabHighlightColor() {
			return tabHighlightColor != SystemColors.ControlLightLight;
		}

		[Description("The color used to draw the highlights on the selected tab in a tabstrip.")]
		public Color TabHighlightColor {
			get { return tabHighlightColor; }
			set {
				tabHighlightColor = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeTabStripBackColor() {
			// Both sides are unnamed FromArgb colours, so equal RGB values compare equal here.
			return tabStripBackColor != Color.FromArgb(220, 217, 200);
		}

		[Description("The color in the background of a tabstrip.")]
		public Color TabStripBackColor {
			get { return tabStripBackColor; }
			set {
				tabStripBackColor = value;
				// A colour set while the flag is false appears once UseCustomTabStripBackColor is
				// set to true, because that setter repaints.
				if(useCustomTabStripBackColor) {
					Redraw();
				}
			}
		} //proc

		private bool ShouldSerializeTabBackColor() {
			return tabBackColor != SystemColors.Control;
		}

		[Description("The color in the background of the selected tab on a tabstrip.")]
		public Color TabBackColor {
			get { return tabBackColor; }
			set {
				tabBackColor = value;
				Redraw();
			}
		} //proc

		/// <summary>
		/// Matches the field initialiser true, so the flag is saved only when turned off.
		/// </summary>
		[Description("Determines whether to draw a thin border around the outside of window captions.")]
		[DefaultValue(true)]
		public bool DrawTitleBarBorder {
			get { return drawTitleBarBorder; }
			set {
				drawTitleBarBorder = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeActiveTitleBarBackground1() {
			return activeTitleBarBackground1 != SystemColors.ActiveCaption;
		} //proc

		[Description("The colour at the left-hand side of the gradient drawn in the background of active captions.")]
		public Color ActiveTitleBarBackground1 {
			get { return activeTitleBarBackground1; }
			set {
				activeTitleBarBackground1 = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeActiveTitleBarBackground2() {
			return activeTitleBarBackground2 != SystemColors.ActiveCaption;
		} //proc

		[Description("The colour at the right-hand side of the gradient drawn in the background of active captions.")]
		public Color ActiveTitleBarBackground2 {
			get { return activeTitleBarBackground2; }
			set {
				activeTitleBarBackground2 = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeActiveTitleBarWidgets() {
			return activeTitleBarWidgets != SystemColors.ActiveCaptionText;
		} //proc

		[Description("The colour of the text and controls displayed on active captions.")]
		public Color ActiveTitleBarWidgets {
			get { return activeTitleBarWidgets; }
			set {
				activeTitleBarWidgets = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeInactiveTitleBarBackground1() {
			return inactiveTitleBarBackground1 != SystemColors.Control;
		} //proc

		[Description("The colour at the left-hand side of the gradient drawn in the background of inactive captions.")]
		public Color InactiveTitleBarBackground1 {
			get { return inactiveTitleBarBackground1; }
			set {
				inactiveTitleBarBackground1 = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeInactiveTitleBarBackground2() {
			return inactiveTitleBarBackground2 != SystemColors.Control;
		} //proc

		[Description("The colour at the right-hand side of the gradient drawn in the background of inactive captions.")]
		public Color InactiveTitleBarBackground2 {
			get { return inactiveTitleBarBackground2; }
			set {
				inactiveTitleBarBackground2 = value;
				Redraw();
			}
		} //proc

		private bool ShouldSerializeInactiveTitleBarWidgets() {
			return inactiveTitleBarWidgets != SystemColors.ControlText;
		} //proc

		[Description("The colour of the text and controls displayed on inactive captions.")]
		public Color InactiveTitleBarWidgets {
			get { return inactiveTitleBarWidgets; }
			set {
				inactiveTitleBarWidgets = value;
				Redraw();
			}
		} //proc

		/// <summary>
		/// Invalidate only queues repaints, so the order of hosts has no effect. A null dock is
		/// skipped inside RedrawHost, but FloatingPanels must be enumerable.
		/// </summary>
		private void Redraw() {
			RedrawHost(layoutInfo.LeftDock);
			RedrawHost(layoutInfo.RightDock);
			RedrawHost(layoutInfo.TopDock);
			RedrawHost(layoutInfo.BottomDock);
			foreach(DockPanel p in layoutInfo.FloatingPanels) {
				p.Invalidate();
			}
		} //proc

		/// <summary>
		/// A null host is ignored, so a layout with fewer than four docks still repaints cleanly.
		/// </summary>
		private void RedrawHost(DockHost host) {
			if(host == null) {
				return;
			}
			host.Invalidate();
			// Control.Invalidate without arguments does not repaint child controls, hence the
			// loop. The foreach casts each child to DockPanel, so every control in a host must be
			// a DockPanel or an InvalidCastException is thrown.
			foreach(DockPanel p in host.Controls) {
				p.Invalidate();
			}
		} //proc
	} //class
} //namespace
