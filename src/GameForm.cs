/*
 * Runs a game session on a background thread while the form's mouse handler feeds it clicks from
 * several mice. The constructor builds one Mole per calibrated position, each with its own four
 * sound buffers, and then starts GameLoop. GameLoop plays spoken prompts and blocks on wakeEvent.
 * sdgManager_MouseDown changes currentState, counts hits and sets wakeEvent, so the two sides
 * share only currentState, molesHit, numMolesUp and that event. Escape or closing the form aborts
 * the thread, and its abort handler lowers every mole.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using Sdgt;
using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// Summary description for GameForm.
	/// </summary>
	public class GameForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private Mole[] moles;
		private CalibrationInfo calibrationInfo;
		private int numMolesUp = 0;
		private int molesHit  = 0;
		private GameState currentState;
		private Thread gameThread = null;
		private AutoResetEvent wakeEvent = new AutoResetEvent(false);
		private SdgManager sdgManager;
		private System.Windows.Forms.Label pressEscLabel;
		private static Random randGen = new Random();

		/// <summary>
		/// Swaps each slot with a random slot. This moves the Mole objects, with their names and
		/// buffers, to new positions.
		/// </summary>
		private static void Shuffle(Object[] arr)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				int r = randGen.Next(0, arr.Length);
				Object t = arr[i];
				arr[i] = arr[r];
				arr[r] = t;
			}
		}

		/// <summary>
		/// Spins, yielding the rest of each time slice, until the buffer stops. It blocks the
		/// caller and is called only from GameLoop, so prompts never overlap.
		/// </summary>
		private void WaitForEndOfSound(SecondaryBuffer buffer)
		{
			while (buffer.Status.Playing)
			{
				Thread.Sleep(0);
			}
		}

		public GameForm(CalibrationInfo calibrationInfo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			foreach (Mouse mouse in sdgManager.Mice)
			{
				mouse.Cursor = Cursors.Default;
				mouse.Hotspot = new Point(10, 11);
				mouse.Visible = false;
			}

			this.calibrationInfo = calibrationInfo;
			int numMoles = calibrationInfo.NumMoles;

			moles = new Mole[numMoles];

			for (int i = 0; i < numMoles; ++i)
			{
				// Each mole loads its own copy of the four sounds, so its buffers can be panned
				// and stopped independently of the other moles.
				SecondaryBuffer soundGetUp = new SecondaryBuffer("../sounds/gup.wav",
					calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
				SecondaryBuffer soundHide = new SecondaryBuffer("../sounds/gdown.wav",
					calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
				SecondaryBuffer soundHit = new SecondaryBuffer("../sounds/ow.wav",
					calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
				SecondaryBuffer soundTaunt = new SecondaryBuffer("../sounds/laugh.wav",
					calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);

				moles[i] = new Mole();
				moles[i].SoundGetUp = soundGetUp;
				moles[i].SoundHide = soundHide;
				moles[i].SoundHit = soundHit;
				moles[i].SoundTaunt = soundTaunt;
				// Assigned last because the PanPosition setter pushes the value into all four
				// buffers, which must already be set. PanPositions needs at least NumMoles
				// entries.
				moles[i].PanPosition = calibrationInfo.PanPositions[i];
			}

			for (int i = 0; i < calibrationInfo.NumMoles; ++i)
			{
				switch (i)
				{
					case 0:
						moles[i].Name = "Mama";
						break;
					case 1:
						moles[i].Name = "Papa";
						break;
					case 2:
						moles[i].Name = "Billy";
						break;
					case 3:
						moles[i].Name = "Milly";
						break;
					default:
						moles[i].Name = "Acme";
						break;
				}
			}

			// Set before the thread starts, so the first click is read as a request to start.
			currentState = GameState.NotStarted;

			gameThread = new Thread(new ThreadStart(this.GameLoop));
			// A background thread, so Quit ends the program while a game is still running.
			gameThread.IsBackground = true;
			gameThread.Start();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Closing the window by any means ends the game, as ESC does.
				gameThread.Abort();
				// Join waits until GameLoop's abort handler has hidden the moles before components
				// are released.
				gameThread.Join();

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.sdgManager = new Sdgt.SdgManager(this.components);
			this.pressEscLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// sdgManager
			// 
			this.sdgManager.EmulateSystemMouseMode = 0;
			this.sdgManager.Keyboards = null;
			this.sdgManager.Mice = null;
			this.sdgManager.MouseToFollow = 0;
			this.sdgManager.ParkSystemMouseLocation = new System.Drawing.Point(10, 10);
			this.sdgManager.RelativeTo = this;
			this.sdgManager.MouseDown += new Sdgt.SdgMouseEventHandler(this.sdgManager_MouseDown);
			this.sdgManager.KeyDown += new Sdgt.SdgKeyEventHandler(this.sdgManager_KeyDown);
			// 
			// pressEscLabel
			// 
			this.pressEscLabel.Location = new System.Drawing.Point(8, 8);
			this.pressEscLabel.Name = "pressEscLabel";
			this.pressEscLabel.Size = new System.Drawing.Size(496, 24);
			this.pressEscLabel.TabIndex = 4;
			this.pressEscLabel.Text = "Press ESC to quit the game.";
			// 
			// GameForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(512, 86);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pressEscLabel});
			this.Name = "GameForm";
			this.Text = "GameForm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loops until aborted. A welcome and training phase repeats until a player clicks, then up
		/// to four levels of ten moles each are played.
		/// </summary>
		public void GameLoop()
		{
			try
			{
				while (true)
				{
					SecondaryBuffer buffer;

					// After a game ends in GameOver, this loop is entered again unless a click has
					// already set GameMode.
					while (currentState != GameState.GameMode)
					{
						currentState = GameState.NotStarted;

						buffer = new SecondaryBuffer("../sounds/WelcomeToWhackAMole.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						// Gives players five seconds to click. A click in NotStarted sets GameMode
						// and ends this wait early.
						wakeEvent.WaitOne(5000, true);

						if (currentState == GameState.GameMode)
						{
							break;
						}

						// From here clicks are handled as training hits, which do not count toward
						// molesHit.
						currentState = GameState.TrainingMode;

						// training begins

						buffer = new SecondaryBuffer("../sounds/TrainingTearingUpGarden.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						buffer = new SecondaryBuffer("../sounds/WhenYouHear.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						buffer = new SecondaryBuffer("../sounds/gup.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						buffer = new SecondaryBuffer("../sounds/TrainingWheneverYouHearGetUp.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						buffer = new SecondaryBuffer("../sounds/TrainingMamaaIsHere.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						// Training raises positions 0 to 3 one at a time and waits with no timeout
						// until that mole is hit. It therefore needs at least four moles.
						moles[0].GetUp();
						Thread.Sleep(500);
						moles[0].Taunt();

						wakeEvent.WaitOne();

						buffer = new SecondaryBuffer("../sounds/TrainingPapaIsHere.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						moles[1].GetUp();
						Thread.Sleep(500);
						moles[1].Taunt();

						wakeEvent.WaitOne();

						buffer = new SecondaryBuffer("../sounds/TrainingBillyIsHere.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						moles[2].GetUp();
						Thread.Sleep(500);
						moles[2].Taunt();

						wakeEvent.WaitOne();

						buffer = new SecondaryBuffer("../sounds/TrainingMillyIsHere.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);

						moles[3].GetUp();
						Thread.Sleep(500);
						moles[3].Taunt();

						wakeEvent.WaitOne();

						buffer = new SecondaryBuffer("../sounds/TrainingAndThatIsAll.wav",
							calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);
					}

					// The level table has timeouts of 2000, 1500, 1000 and 750 ms, and passing
					// needs 7, 6, 5 and 5 hits out of 10. For example, on the second level 6 hits
					// pass and 5 fail.
					int timeout = 0;

					for (int level = 0; level < 4; ++level)
					{
						molesHit = 0;

						switch (level)
						{
							case 0:
								timeout = 2000;
								buffer = new SecondaryBuffer("../sounds/level1.wav",
									calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
								break;
							case 1:
								timeout = 1500;
								buffer = new SecondaryBuffer("../sounds/level2.wav",
									calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
								break;
							case 2:
								timeout = 1000;
								buffer = new SecondaryBuffer("../sounds/level3.wav",
									calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
								break;
							case 3:
								timeout = 750;
								buffer = new SecondaryBuffer("../sounds/level4.wav",
									calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
								break;
							default:
								timeout = 0;
								buffer = null;
								break;
						}

						// new level

						buffer.Play(0, BufferPlayFlags.Default);
						WaitForEndOfSound(buffer);


						// Each round picks a random position, so the same position may come up
						// more than once in a level.
						for (int seq = 0; seq < 10; ++seq)
						{
							// Set before GetUp so the first hit brings it to zero and signals. A signal
							// left from a click that came after a timed-out wait is dropped first.
							wakeEvent.Reset();
							numMolesUp = 1;

							int r = randGen.Next(0, calibrationInfo.NumMoles);
							System.Diagnostics.Trace.WriteLine("r = " + r);

							// The mole is hittable from GetUp until Hide, so level 1 allows 500 +
							// 2000 = 2500 ms. A hit during the Sleep leaves wakeEvent set, so the wait
							// returns at once.
							moles[r].GetUp();
							Thread.Sleep(500);
							moles[r].Taunt();

							wakeEvent.WaitOne(timeout, true);

							moles[r].Hide();
							Thread.Sleep(500);

							// After the shuffle, pan positions are reapplied by index. Each
							// position keeps its speaker placement and its mouse, while a
							// different mole's voice may now sit there.
							Shuffle(moles);

							// set pan positions on all moles

							for (int mole = 0; mole < calibrationInfo.NumMoles; ++mole)
							{
								moles[mole].PanPosition = calibrationInfo.PanPositions[mole];
							}
						}

						// see if the player passed

						bool failed = false;

						switch (level)
						{
							case 0:
								if (molesHit >= 7)
								{
									failed = false;
								}
								else
								{
									failed = true;
								}
								break;
							case 1:
								if (molesHit >= 6)
								{
									failed = false;
								}
								else
								{
									failed = true;
								}
								break;
							case 2:
								if (molesHit >= 5)
								{
									failed = false;
								}
								else
								{
									failed = true;
								}
								break;
							case 3:
								if (molesHit >= 5)
								{
									failed = false;
								}
								else
								{
									failed = true;
								}
								break;
							default:
								break;
						}

						// A click during the five-second wait after a failure arrives in GameOver,
						// which sets GameMode. Level then becomes -1, and the loop's increment
						// restarts play at the first level. With no click, the for loop ends and
						// the outer loop returns to the welcome.
						if (failed)
						{
							// reset back to level 1
							currentState = GameState.GameOver;

							buffer = new SecondaryBuffer("../sounds/OhNoTryAgain.wav",
								calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
							buffer.Play(0, BufferPlayFlags.Default);
							WaitForEndOfSound(buffer);

							// wait for a while, then go back to the welcome
							wakeEvent.WaitOne(5000, true);

							if (currentState != GameState.GameMode)
							{
								break;
							}
							else
							{
								level = -1;
							}
						}
						else if (level == 3)
						{
							// GameOver sends the outer loop back to the welcome. If a click during
							// the win sound has already set GameMode, a new game starts at once
							// instead.
							currentState = GameState.GameOver;

							buffer = new SecondaryBuffer("../sounds/WinDaGame.wav",
								calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
							buffer.Play(0, BufferPlayFlags.Default);
							WaitForEndOfSound(buffer);
						}
						else
						{
							// tell next level coming...
							buffer = new SecondaryBuffer("../sounds/MadeItToNextLevel.wav",
								calibrationInfo.BufferDesc, calibrationInfo.SoundDevice);
							buffer.Play(0, BufferPlayFlags.Default);
							WaitForEndOfSound(buffer);
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
				// An abort can land while a mole is taunting in a loop; Hide stops its sounds.
				// Moles that are already down are unaffected.
				for (int mole = 0; mole < calibrationInfo.NumMoles; ++mole)
				{
					moles[mole].Hide();
				}
			}
		}


		/// <summary>
		/// e.ID indexes MouseToMoleMap, and the value found there is the mole position that this
		/// mouse strikes.
		/// </summary>
		private void sdgManager_MouseDown(object sender, Sdgt.SdgMouseEventArgs e)
		{
			// Clicks from the system mouse, the one mapped to no mole, are ignored.
			if (calibrationInfo.MouseToMoleMap[e.ID] == -1)
			{
				return;
			}

			// NotStarted and GameOver treat any click as a start request. In GameMode and
			// TrainingMode only a click on a mole that is up counts, and a click on a lowered mole
			// does nothing.
			switch (currentState)
			{
				case GameState.NotStarted:
					currentState = GameState.GameMode;
					wakeEvent.Set();
					break;

				case GameState.GameMode:
					if (moles[calibrationInfo.MouseToMoleMap[e.ID]].IsUp)
					{
						// A click counts only once per mole, because Hit lowers the mole. GameLoop
						// zeroes molesHit at the start of each level.
						molesHit += 1;
						moles[calibrationInfo.MouseToMoleMap[e.ID]].Hit();
						--numMolesUp;
						if (numMolesUp == 0)
						{
							wakeEvent.Set();
						}
					}
					break;

				case GameState.TrainingMode:
					if (moles[calibrationInfo.MouseToMoleMap[e.ID]].IsUp)
					{
						moles[calibrationInfo.MouseToMoleMap[e.ID]].Hit();
						// Training waits without a timeout, so this signal is the only thing that
						// moves training on to the next mole.
						wakeEvent.Set();
					}
					break;

				case GameState.GameOver:
					currentState = GameState.GameMode;
					wakeEvent.Set();
					break;
			}
		}

		/// <summary>
		/// Escape stops the game thread and waits for it to hide the moles before closing the form.
		/// </summary>
		private void sdgManager_KeyDown(object sender, Sdgt.SdgKeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				System.Diagnostics.Trace.WriteLine("ESC");
				gameThread.Abort();
				gameThread.Join();

				this.Close();
			}
		}
	}
}
