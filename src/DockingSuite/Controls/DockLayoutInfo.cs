/*
 * Saves and restores the arrangement of docked and floating panels as an XML string, and holds
 * options shared across one docking layout: the four edge hosts, the registry of dockable
 * controls, floating-window opacity and close behaviour. GetLayout() walks each host's panels and
 * each floating panel, writing per-panel sizes and the Guid of every control. SetLayout clears the
 * current arrangement and rebuilds it from that XML, creating new DockPanel objects and
 * re-attaching existing DockControls found by Guid in Controls. DockingManager raises DockStart
 * and DockStop around a docking drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using System.Xml;

namespace DockingSuite
{

	public class DockLayoutInfo
	{
		/// <summary>
		/// All four edge hosts must be assigned before SetLayout, Clear or GetLayout() is called;
		/// only GetLayout() checks them for null, the others dereference them directly.
		/// </summary>
		public DockHost LeftDock;
		public DockHost RightDock;
		public DockHost TopDock;
		public DockHost BottomDock;
		/// <summary>
		/// Registry of dockable controls; SetLayout never creates controls, it only moves the ones
		/// found here by Guid into new panels.
		/// </summary>
		public DockControl.DockControlCollection Controls;
		/// <summary>
		/// Panels shown in their own FloatForm; each entry's floatForm is expected to be set, since
		/// the opacity setters, Clear and GetFloatingWindows read it without a null check.
		/// </summary>
		public DockPanel.DockPanelCollection FloatingPanels;
		public Form OwnerForm;

		private UIColours colours;

		public enum PanelCloseBehavior
		{
			/// <summary>
			/// When a close is requested only the active tab is closed.
			/// </summary>
			ActiveTabOnly = 0,

			/// <summary>
			/// When a close is requested all of the visible tabs are closed.
			/// </summary>
			EntirePanel = 1
		}
		
		public bool AutoSelectHiddenPanels = true;
		public PanelCloseBehavior CloseBehavior = PanelCloseBehavior.ActiveTabOnly;

		internal DockLayoutInfo()
		{
			Controls = new DockControl.DockControlCollection();
			FloatingPanels = new DockPanel.DockPanelCollection();

			// The colour settings receive this instance as their owner.
			this.colours = new UIColours(this);
		}

		public UIColours Colors
		{
			get
			{
				return colours;
			}
		}

		/// <summary>
		/// Both default to 1, so floating windows start fully opaque whether or not they have
		/// focus.
		/// </summary>
		private double activeOpacity = 1;
		private double inactiveOpacity = 1;

		/// <summary>
		/// Transparency for inactive windows.
		/// </summary>
		public double InactiveOpacity
		{
			get
			{
				return this.inactiveOpacity;
			}
			set
			{
				// Form.Opacity works on the 0 to 1 range, so anything outside it is rejected
				// before being stored.
				if (value < 0 || value > 1)
				{
					throw new ArgumentException("Value must be between 0 and 1.");
				}

				this.inactiveOpacity = value;

				// Only floating windows without focus are updated; the one holding focus keeps the
				// active opacity. For example, setting 0.5 with two floating windows, one focused,
				// dims just the unfocused one.
				foreach (DockPanel panel in FloatingPanels)
				{
					if (panel.floatForm.ContainsFocus)
					{
						continue;
					}

					panel.floatForm.Opacity = inactiveOpacity;
				}
			}
		}

		/// <summary>
		/// Transparency for the active window.
		/// </summary>
		public double ActiveOpacity
		{
			get
			{
				return this.activeOpacity;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new ArgumentException("Value must be between 0 and 1.");
				}

				this.activeOpacity = value;

				// The mirror of InactiveOpacity: only the floating window that contains focus
				// takes the new value.
				foreach (DockPanel panel in FloatingPanels)
				{
					if (!panel.floatForm.ContainsFocus)
					{
						continue;
					}

					panel.floatForm.Opacity = activeOpacity;
				}
			}
		}

		public event EventHandler DockStart;
		public event EventHandler DockStop;

		/// <summary>
		/// The null check avoids invoking an event with no subscribers, which would throw.
		/// </summary>
		internal void RaiseDockStart()
		{
			if (DockStart != null)
			{
				DockStart(this, EventArgs.Empty);
			}
		}

		internal void RaiseDockStop()
		{
			if (DockStop != null)
			{
				DockStop(this, EventArgs.Empty);
			}
		}

		public void SetLayout(string layoutInfo)
		{
			// Hosts ignore layout changes while panels are added one by one; the flags are
			// restored in the finally block even if parsing throws, and SpreadLayout runs only
			// after all four are back to normal.
			LeftDock.ignoreLayoutChanges = true;
			RightDock.ignoreLayoutChanges = true;
			TopDock.ignoreLayoutChanges = true;
			BottomDock.ignoreLayoutChanges = true;

			// Collapsed state is not stored in the XML, so every host is expanded before the saved
			// panels are restored.
			LeftDock.collapsed = false;
			RightDock.collapsed = false;
			TopDock.collapsed = false;
			BottomDock.collapsed = false;

			// Existing panels are removed first, so the loaded layout replaces the current one
			// instead of merging with it; this happens before parsing starts, so a load that
			// throws midway leaves only what was read so far.
			Clear();

			try
			{
				XmlTextReader xmlReader = new XmlTextReader(new StringReader(layoutInfo));
				xmlReader.XmlResolver = null;

				while (xmlReader.Read())
				{
					// Only the Layout start tag is acted on; GetLayout(XmlTextReader) then
					// consumes the reader up to the matching end tag.
					if (xmlReader.NodeType != XmlNodeType.Whitespace && xmlReader.Name == "Layout")
					{
						GetLayout(xmlReader);
					}
				}

				xmlReader.Close();
			}
			catch (Exception e)
			{
				// Any parse or format failure, such as a missing attribute reaching int.Parse or
				// an invalid Guid string, is rethrown as InvalidOperationException with the
				// original as its inner exception.
				throw new InvalidOperationException("XML string failed to load.", e);
			}
			finally
			{
				LeftDock.ignoreLayoutChanges = false;
				RightDock.ignoreLayoutChanges = false;
				TopDock.ignoreLayoutChanges = false;
				BottomDock.ignoreLayoutChanges = false;
			}

			LeftDock.SpreadLayout();
			RightDock.SpreadLayout();
			TopDock.SpreadLayout();
			BottomDock.SpreadLayout();
		}

		/// <summary>
		/// Dispatches each non-empty Left, Right, Top, Bottom and Floating element to its loader;
		/// each loader consumes through its own end tag, so the loop resumes at the next sibling,
		/// and it stops on the Layout end tag. An empty element such as &lt;Left /&gt; is skipped,
		/// leaving that host without panels.
		/// </summary>
		public void GetLayout(XmlTextReader xml)
		{
			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "Layout")
				{
					return;
				}

				if (xml.Name == "Left" && !xml.IsEmptyElement)
				{
					LoadHostLayout(xml, LeftDock);
				}

				if (xml.Name == "Right" && !xml.IsEmptyElement)
				{
					LoadHostLayout(xml, RightDock);
				}

				if (xml.Name == "Top" && !xml.IsEmptyElement)
				{
					LoadHostLayout(xml, TopDock);
				}

				if (xml.Name == "Bottom" && !xml.IsEmptyElement)
				{
					LoadHostLayout(xml, BottomDock);
				}

				if (xml.Name == "Floating" && !xml.IsEmptyElement)
				{
					LoadFloatingLayout(xml);
				}
			}
		}

		private void LoadHostLayout(XmlTextReader xml, DockHost host)
		{
			// Width and Height are required; a missing one makes int.Parse throw.
			host.Width = int.Parse(xml.GetAttribute("Width"));
			host.Height = int.Parse(xml.GetAttribute("Height"));
			
			// Layout is suspended while panels are added and resumed once the host's end tag is
			// reached.
			host.SuspendLayout();

			while (xml.Read())
			{
				// Any edge end tag ends the loop; panels contain only Control elements, so the
				// first edge end tag met is this host's own.
				if (xml.NodeType == XmlNodeType.EndElement && (xml.Name == "Left" || xml.Name == "Right" || xml.Name == "Top" || xml.Name == "Bottom"))
				{
					break;
				}

				if (xml.Name == "Panel")
				{
					DockPanel panel = new DockPanel();

					panel.SetDockedWidth(int.Parse(xml.GetAttribute("DockedWidth")));
					panel.SetDockedHeight(int.Parse(xml.GetAttribute("DockedHeight")));
					panel.AutoHide = bool.Parse(xml.GetAttribute("AutoHide"));

					// The panel gets its layout reference before its controls are loaded and
					// before it joins the host.
					panel.layoutInfo = this;
					LoadPanelLayout(xml, panel);
					
					// Panels are appended in document order, which is the order GetHostNode wrote
					// them, so their order within the host is kept.
					host.Controls.Add(panel);
				}
			}

			host.ResumeLayout();
		}

		private void LoadFloatingLayout(XmlTextReader xml)
		{
			while (xml.Read())
			{
				if (xml.NodeType == XmlNodeType.EndElement && xml.Name == "Floating")
				{
					return;
				}

				if (xml.Name == "Panel")
				{	
					DockPanel panel = new DockPanel();

					// Width and Height size the floating window, while DockedWidth and
					// DockedHeight are stored on the panel separately.
					int width = int.Parse(xml.GetAttribute("Width"));
					int height = int.Parse(xml.GetAttribute("Height"));

					panel.SetDockedWidth(int.Parse(xml.GetAttribute("DockedWidth")));
					panel.SetDockedHeight(int.Parse(xml.GetAttribute("DockedHeight")));
					panel.AutoHide = bool.Parse(xml.GetAttribute("AutoHide"));

					panel.layoutInfo = this;

					// The floating window is created for the form that contains LeftDock, so that
					// host's parent must be a Form or the cast throws; LeftDock's font is passed
					// along too.
					FloatForm floatForm = DockPanel.CreateFloatingForm((Form)LeftDock.Parent, this, panel, LeftDock.Font, width, height);
					floatForm.Location = new Point(int.Parse(xml.GetAttribute("Left")), int.Parse(xml.GetAttribute("Top")));
					panel.floatForm = floatForm;

					// Visible is optional; when it is absent the form's own visibility is left as
					// it is.
					string vis = xml.GetAttribute("Visible");
					if (vis != null)
					{
						floatForm.Visible = bool.Parse(vis);
					}

					// The panel is registered as floating before its controls are loaded.
					FloatingPanels.Add(panel);
					LoadPanelLayout(xml, panel);
				}
			}
		}

		/// <summary>
		/// Moves the DockControls listed under a Panel element into the panel, reading until the
		/// panel's end tag. Guids not found in Controls are skipped, but SelectedTab must be
		/// present and valid because it is parsed with the Guid constructor.
		/// </summary>
		private void LoadPanelLayout(XmlTextReader xml, DockPanel panel)
		{
			string selectedTab = xml.GetAttribute("SelectedTab");
			panel.SuspendLayout();

			while (xml.Read())
			{
				if (xml.Name == "Panel" && xml.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (xml.Name == "Control" && xml.NodeType == XmlNodeType.Element)
				{
					string guid = xml.GetAttribute("Guid");
					// FloatingWidth and FloatingHeight are optional; a control without them keeps
					// its current floating size.
					string width = xml.GetAttribute("FloatingWidth");
					string height = xml.GetAttribute("FloatingHeight");

					DockControl control = Controls.Find(new Guid(guid));

					if (control != null)
					{
						panel.Controls.Add(control);

						if (width != null)
						{
							control.FloatingWidth = int.Parse(width);
						}

						if (height != null)
						{
							control.FloatingHeight = int.Parse(height);
						}
					}
				}
			}

			panel.SelectedTab = Controls.Find(new Guid(selectedTab));
			panel.ResumeLayout();
		}

		/// <summary>
		/// Empties all four hosts and closes every floating window, leaving the controls themselves
		/// registered in Controls for reuse.
		/// </summary>
		internal void Clear()
		{
			ClearHost(LeftDock);
			ClearHost(RightDock);
			ClearHost(TopDock);
			ClearHost(BottomDock);

			// Iterates backwards over the floating panels; the collection itself is cleared once
			// all forms are closed.
			for (int i = FloatingPanels.Count - 1; i >= 0; i--)
			{
				DockPanel panel = FloatingPanels[i];

				// The panel is removed from its form before the form is disposed, since disposing
				// a form also disposes the controls it still contains.
				panel.floatForm.Controls.Remove(panel);

				panel.floatForm.Close();
				panel.floatForm.Dispose();
			}

			FloatingPanels.Clear();
		}

		private void ClearHost(DockHost host)
		{
			// Each panel's tabs are detached first, so the DockControls are no longer children of
			// the discarded panels and can be added to new ones.
			foreach (DockPanel panel in host.Controls)
			{
				panel.Controls.Clear();
			}

			host.Controls.Clear();
			// VisiblePanel is reset because the panel it referred to is no longer in the host.
			host.VisiblePanel = null;
		}

		/// <summary>
		/// Produces a Layout root with Left, Right, Top, Bottom and Floating children, each holding
		/// Panel elements with Control children, in the structure SetLayout reads back.
		/// </summary>
		public string GetLayout()
		{
			if (LeftDock == null || RightDock == null || TopDock == null || BottomDock == null)
			{
				throw new InvalidOperationException("This method cannot be used unless there are a full set (i.e. four) of DockHosts in the parent container.");
			}
			
			StringWriter sw = new StringWriter();
			XmlTextWriter xml = new XmlTextWriter(sw);

			xml.Formatting = Formatting.Indented;
			xml.WriteStartDocument();
			xml.WriteStartElement("Layout");
				xml.WriteStartElement("Left");
					GetHostNode(xml, LeftDock);
				xml.WriteEndElement();
				xml.WriteStartElement("Right");
					GetHostNode(xml, RightDock);
				xml.WriteEndElement();
				xml.WriteStartElement("Top");
					GetHostNode(xml, TopDock);
				xml.WriteEndElement();
				xml.WriteStartElement("Bottom");
					GetHostNode(xml, BottomDock);
				xml.WriteEndElement();
				xml.WriteStartElement("Floating");
					GetFloatingWindows(xml);
				xml.WriteEndElement();			
			xml.WriteEndElement();
			xml.WriteEndDocument();
			xml.Flush();
			xml.Close();

			return sw.ToString();
		}

		private void GetFloatingWindows(XmlTextWriter xml)
		{
			foreach (DockPanel panel in FloatingPanels)
			{
				xml.WriteStartElement("Panel");
				xml.WriteAttributeString("Width", panel.floatForm.Width.ToString());
				xml.WriteAttributeString("Height", panel.floatForm.Height.ToString());
				xml.WriteAttributeString("Left", panel.floatForm.Left.ToString());
				xml.WriteAttributeString("Top", panel.floatForm.Top.ToString());
				xml.WriteAttributeString("DockedWidth", panel.DockedWidth.ToString());
				xml.WriteAttributeString("DockedHeight", panel.DockedHeight.ToString());
				// SelectedTab is read without a null check, so each floating panel is expected to
				// have a selected control.
				xml.WriteAttributeString("SelectedTab", panel.SelectedTab.Guid.ToString());
				xml.WriteAttributeString("AutoHide", panel.AutoHide.ToString());
				// Visible is written only for floating panels, and it is the one attribute
				// LoadFloatingLayout treats as optional.
				xml.WriteAttributeString("Visible", panel.Visible.ToString());

				foreach (DockControl control in panel.Controls)
				{
					xml.WriteStartElement("Control");
					GetControlNode(xml, control);
					xml.WriteEndElement();
				}

				xml.WriteEndElement();
			}
		}

		private void GetHostNode(XmlTextWriter xml, DockHost host)
		{
			// The host's desiredSize is written as both Width and Height; on load both are applied
			// to the host's Width and Height.
			int size = host.desiredSize;

			xml.WriteAttributeString("Width", size.ToString());
			xml.WriteAttributeString("Height", size.ToString());

			foreach (DockPanel panel in host.Controls)
			{
				xml.WriteStartElement("Panel");
				GetPanelNode(xml, panel);
				xml.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the docked size, selected tab and AutoHide flag that LoadHostLayout reads, then
		/// one Control element per tab in tab order.
		/// </summary>
		private void GetPanelNode(XmlTextWriter xml, DockPanel panel)
		{
			xml.WriteAttributeString("DockedWidth", panel.DockedWidth.ToString());
			xml.WriteAttributeString("DockedHeight", panel.DockedHeight.ToString());
			xml.WriteAttributeString("SelectedTab", panel.SelectedTab.Guid.ToString());
			xml.WriteAttributeString("AutoHide", panel.AutoHide.ToString());

			foreach (DockControl control in panel.Controls)
			{
				xml.WriteStartElement("Control");
				GetControlNode(xml, control);
				xml.WriteEndElement();
			}
		}

		private void GetControlNode(XmlTextWriter xml, DockControl control)
		{
			xml.WriteAttributeString("Guid", control.Guid.ToString());
			// Floating sizes are saved per control, not per panel, so each control's size is
			// restored in whichever panel it is placed.
			xml.WriteAttributeString("FloatingWidth", control.FloatingWidth.ToString());
			xml.WriteAttributeString("FloatingHeight", control.FloatingHeight.ToString());
		}
	}
}
