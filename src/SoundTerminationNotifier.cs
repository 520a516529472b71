/*
 * Watches a buffer without blocking. Start polls it every 50 ms on a Windows Forms timer; once the
 * buffer has stopped, polling ends and the callback is called once with that buffer. With a null
 * buffer, Start does nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// Summary description for SoundTerminationNotifier.
	/// </summary>
	public class SoundTerminationNotifier
	{
		private SecondaryBuffer buffer;
		private SoundTerminated callback;
		private Timer terminationTimer = new Timer();

		public SoundTerminationNotifier(SecondaryBuffer buffer, SoundTerminated callback)
		{
			this.buffer = buffer;
			this.callback = callback;

			terminationTimer = new Timer();
			terminationTimer.Interval = 50;
			terminationTimer.Tick += new EventHandler(terminationTimer_Tick);
		}

		public void Start()
		{
			if (buffer != null)
			{
				System.Diagnostics.Trace.WriteLine("MOOOOOO!");
				terminationTimer.Start();
			}
		}

		private void terminationTimer_Tick(object sender, EventArgs e)
		{
			System.Diagnostics.Trace.WriteLine(this.buffer.Status.ToString());
			// Windows Forms timer ticks arrive through the message loop, so the check and the
			// callback run on that UI thread.
			if (!buffer.Status.Playing)
			{
				System.Diagnostics.Trace.WriteLine("FUTHER!");
				terminationTimer.Stop();

				if (callback != null)
				{
					callback(this.buffer);
				}
			}
		}
	}
}
