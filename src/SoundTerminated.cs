using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// Called by SoundTerminationNotifier with the buffer whose sound has ended.
	/// </summary>
	public delegate void SoundTerminated(SecondaryBuffer buffer);
}
