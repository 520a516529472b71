using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Xunit;

// The forms share one UI thread's message queue under Mono, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WhackAMole.Tests
{
	/// <summary>
	/// Reads the forms' private state and raises their Sdgt events as the mouse stand-in does.
	/// </summary>
	public static class TestSupport
	{
		/// <summary>
		/// Makes tests/ the working directory, so that the code's ../sounds are the project's.
		/// </summary>
		public static void UseProjectSounds()
		{
			Directory.SetCurrentDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
		}

		public static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		public static void Raise(Form form, string eventName, EventArgs args)
		{
			object manager = Field(form, "sdgManager");
			((Delegate) Field(manager, eventName)).DynamicInvoke(manager, args);
		}

		public static SecondaryBuffer Buffer(string name)
		{
			UseProjectSounds();
			return new SecondaryBuffer("../sounds/" + name + ".wav", new BufferDescription(), new Device());
		}

		/// <summary>
		/// Runs the message loop until the condition holds or the time is up.
		/// </summary>
		public static bool PumpUntil(Func<bool> condition, int milliseconds)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
			while (!condition() && DateTime.UtcNow < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return condition();
		}
	}
}
