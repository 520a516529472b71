// Stand-in for the Managed DirectX sound library (Microsoft.DirectX.DirectSound), which drives a
// sound device that this machine lacks: nothing is heard. Only the members that the game calls.
// A buffer reads its WAV file's header to know how long it plays, and each Play writes one Trace
// line with the file and the pan, so a run's log tells what would be heard.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel
	{
		Normal
	}

	[Flags]
	public enum BufferPlayFlags
	{
		Default = 0,
		Looping = 1
	}

	/// <summary>
	/// The sound device. The stand-in has none, so it keeps nothing.
	/// </summary>
	public class Device
	{
		public void SetCooperativeLevel(Control owner, CooperativeLevel level)
		{
		}
	}

	public class BufferDescription
	{
		public bool ControlPan { get; set; }

		public bool GlobalFocus { get; set; }
	}

	public struct BufferStatus
	{
		public bool Playing;
	}

	/// <summary>
	/// A WAV file's sound. It plays for the length that the file's header gives: the data chunk's
	/// size over the format's average bytes per second.
	/// </summary>
	public class SecondaryBuffer
	{
		private string fileName;
		private long lengthMs;
		private DateTime stopAt;
		private bool playing;
		private bool looping;
		private object stateLock = new object();

		public SecondaryBuffer(string fileName, BufferDescription desc, Device device)
		{
			this.fileName = fileName;

			using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
			{
				if (new string(reader.ReadChars(4)) != "RIFF")
				{
					throw new InvalidDataException(fileName + " is not a RIFF file.");
				}
				reader.ReadInt32();
				reader.ReadChars(4);

				long bytesPerSecond = 0;
				long dataSize = 0;

				while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
				{
					string chunkId = new string(reader.ReadChars(4));
					int chunkSize = reader.ReadInt32();
					long next = reader.BaseStream.Position + chunkSize + (chunkSize & 1);

					if (chunkId == "fmt ")
					{
						reader.ReadInt32();
						bytesPerSecond = reader.ReadInt32();
					}
					else if (chunkId == "data")
					{
						dataSize = chunkSize;
					}
					reader.BaseStream.Position = next;
				}

				if (bytesPerSecond <= 0)
				{
					throw new InvalidDataException(fileName + " has no fmt chunk.");
				}
				lengthMs = dataSize * 1000 / bytesPerSecond;
			}
		}

		public void Play(int priority, BufferPlayFlags flags)
		{
			lock (stateLock)
			{
				playing = true;
				looping = (flags & BufferPlayFlags.Looping) != 0;
				stopAt = DateTime.UtcNow.AddMilliseconds(lengthMs);
			}
			Trace.WriteLine("play " + fileName + " pan " + Pan + " " + flags);
		}

		public void Stop()
		{
			lock (stateLock)
			{
				playing = false;
			}
		}

		public BufferStatus Status
		{
			get
			{
				BufferStatus status = new BufferStatus();
				lock (stateLock)
				{
					status.Playing = playing && (looping || DateTime.UtcNow < stopAt);
				}
				return status;
			}
		}

		/// <summary>
		/// From -10000 (left) to 10000 (right).
		/// </summary>
		public int Pan { get; set; }
	}
}
