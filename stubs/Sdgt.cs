// Stand-in for the multi-mouse toolkit (Sdgt), which reads several mice at once; this machine has
// one. Here one real mouse stands for N mice, N from the environment variable SDG_MICE (5 when
// unset): RelativeTo's client area is cut into N equal vertical strips, and a press of a mouse
// button in any window of that form is raised as MouseDown from the mouse of the strip that the
// pointer is in, the leftmost strip being mouse 0. A key pressed in a window of that form is
// raised as KeyDown. Only the members that the game calls; nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sdgt
{
	public delegate void SdgMouseEventHandler(object sender, SdgMouseEventArgs e);

	public delegate void SdgKeyEventHandler(object sender, SdgKeyEventArgs e);

	public class SdgMouseEventArgs : EventArgs
	{
		public SdgMouseEventArgs(int id)
		{
			ID = id;
		}

		public int ID { get; private set; }
	}

	public class SdgKeyEventArgs : EventArgs
	{
		public SdgKeyEventArgs(Keys keyCode)
		{
			KeyCode = keyCode;
		}

		public Keys KeyCode { get; private set; }
	}

	/// <summary>
	/// One attached mouse. Its cursor settings are kept; the stand-in draws no cursor.
	/// </summary>
	public class Mouse
	{
		public Cursor Cursor { get; set; }

		public Point Hotspot { get; set; }

		public bool Visible { get; set; }
	}

	public class SdgManager : Component, IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;

		private List<Mouse> mice;

		public event SdgMouseEventHandler MouseDown;
		public event SdgKeyEventHandler KeyDown;

		public SdgManager(IContainer container)
		{
			container.Add(this);
			Application.AddMessageFilter(this);
		}

		public int EmulateSystemMouseMode { get; set; }

		public object Keyboards { get; set; }

		public int MouseToFollow { get; set; }

		public Point ParkSystemMouseLocation { get; set; }

		public Form RelativeTo { get; set; }

		/// <summary>
		/// The attached mice. Set to null, it holds them all again.
		/// </summary>
		public List<Mouse> Mice
		{
			get
			{
				if (mice == null)
				{
					string setting = Environment.GetEnvironmentVariable("SDG_MICE");
					int count = String.IsNullOrEmpty(setting) ? 5 : Int32.Parse(setting);
					mice = new List<Mouse>();
					for (int i = 0; i < count; i++)
					{
						mice.Add(new Mouse());
					}
				}
				return mice;
			}
			set
			{
				mice = value;
			}
		}

		public bool PreFilterMessage(ref Message m)
		{
			Control control = Control.FromHandle(m.HWnd);
			if (RelativeTo == null || control == null
				|| (control != RelativeTo && control.FindForm() != RelativeTo))
			{
				return false;
			}

			if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
			{
				int width = Math.Max(RelativeTo.ClientSize.Width, 1);
				int x = RelativeTo.PointToClient(Control.MousePosition).X;
				int id = Math.Min(Math.Max(x * Mice.Count / width, 0), Mice.Count - 1);
				if (MouseDown != null)
				{
					MouseDown(this, new SdgMouseEventArgs(id));
				}
			}
			else if (m.Msg == WM_KEYDOWN && KeyDown != null)
			{
				KeyDown(this, new SdgKeyEventArgs((Keys) (int) m.WParam & Keys.KeyCode));
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}
	}
}
