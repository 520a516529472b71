/*
 * Holds an up/down flag and four sound buffers for one mole. GetUp, Taunt, Hide and Hit change or
 * check the flag and first stop every buffer, so at most one of the mole's sounds plays at a time.
 * GameForm reads IsUp to decide whether a click counts.
 */
using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	public class Mole
	{
		private string name;
		private bool isUp;
		private int panPosition;

		private SecondaryBuffer soundGetUp;
		private SecondaryBuffer soundHide;
		private SecondaryBuffer soundTaunt;
		private SecondaryBuffer soundHit;

		public void GetUp()
		{
			// Does nothing if the mole is already up, so a repeated call neither replays the sound
			// nor changes state.
			if (!isUp)
			{
				isUp = true;

				StopAllSounds();

				if (this.soundGetUp != null)
				{
					this.soundGetUp.Play(0, BufferPlayFlags.Default);
				}

				System.Diagnostics.Trace.WriteLine(name + " be up!");
			}
		}

		public void Taunt()
		{
			if (isUp)
			{
				StopAllSounds();

				if (this.soundTaunt != null)
				{
					// The taunt loops until a later Hide, Hit or Taunt call stops it.
					this.soundTaunt.Play(0, BufferPlayFlags.Looping);
				}

				System.Diagnostics.Trace.WriteLine(name + " be tauntin'!");
			}
		}

		public void Hide()
		{
			if (isUp)
			{
				isUp = false;

				StopAllSounds();

				if (this.soundHide != null)
				{
					this.soundHide.Play(0, BufferPlayFlags.Default);
				}

				System.Diagnostics.Trace.WriteLine(name + " be hidin'!");
			}
		}

		public void Hit()
		{
			// Works like Hide but plays the hit sound. A lowered mole ignores the call, so it can
			// be hit at most once per GetUp.
			if (isUp)
			{
				isUp = false;

				StopAllSounds();

				if (this.soundHit != null)
				{
					this.soundHit.Play(0, BufferPlayFlags.Default);
				}

				System.Diagnostics.Trace.WriteLine(name + " be hit!");
			}
		}

		private void StopAllSounds()
		{
			if (soundGetUp != null)
			{
				soundGetUp.Stop();
			}
			if (soundHide != null)
			{
				soundHide.Stop();
			}
			if (soundTaunt != null)
			{
				soundTaunt.Stop();
			}
			if (soundHit != null)
			{
				soundHit.Stop();
			}
		}

		/// <summary>
		/// Dereferences all four buffers, so each must be set before PanPosition is assigned.
		/// </summary>
		private void SetPanPositions()
		{
			soundGetUp.Pan = panPosition;
			soundHide.Pan = panPosition;
			soundTaunt.Pan = panPosition;
			soundHit.Pan = panPosition;
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public bool IsUp
		{
			get
			{
				return this.isUp;
			}
			// Setting IsUp directly changes the flag without stopping or playing any sound.
			set
			{
				this.isUp = value;
			}
		}

		public int PanPosition
		{
			get
			{
				return panPosition;
			}
			set
			{
				this.panPosition = value;
				SetPanPositions();
			}
		}


		public SecondaryBuffer SoundGetUp
		{
			set
			{
				this.soundGetUp = value;
			}
		}

		public SecondaryBuffer SoundHide
		{
			set
			{
				this.soundHide = value;
			}
		}

		public SecondaryBuffer SoundTaunt
		{
			set
			{
				this.soundTaunt = value;
			}
		}

		public SecondaryBuffer SoundHit
		{
			set
			{
				this.soundHit = value;
			}
		}
	}
}
