using System;
using System.Drawing;
using System.Windows.Forms;
using DockingSuite;

namespace DockingSuite.Example
{
	/// <summary>
	/// A form with a document area and tool windows docked on its four edges.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "DockingSuite example";
			form.ClientSize = new Size(900, 650);

			TextBox document = new TextBox();
			document.Multiline = true;
			document.Dock = DockStyle.Fill;
			document.Text = "The document area.";
			form.Controls.Add(document);

			DockHost left = AddHost(form, DockStyle.Left);
			DockHost right = AddHost(form, DockStyle.Right);
			AddHost(form, DockStyle.Top);
			DockHost bottom = AddHost(form, DockStyle.Bottom);

			AddPanel(left, "Solution Explorer", "Class View");
			AddPanel(left, "Toolbox");
			AddPanel(right, "Properties");
			AddPanel(bottom, "Output", "Error List");

			Application.Run(form);
		}

		static DockHost AddHost(Form form, DockStyle dock)
		{
			DockHost host = new DockHost();
			host.Dock = dock;
			form.Controls.Add(host);
			return host;
		}

		/// <summary>
		/// Puts a panel in the host, then a DockControl for each title into it as tabs.
		/// </summary>
		static void AddPanel(DockHost host, params string[] titles)
		{
			DockPanel panel = new DockPanel();
			host.Controls.Add(panel);

			foreach (string title in titles)
			{
				DockControl control = new DockControl();
				control.Text = title;
				Label label = new Label();
				label.Text = title;
				label.Dock = DockStyle.Fill;
				control.Controls.Add(label);
				panel.Controls.Add(control);
			}
		}
	}
}
