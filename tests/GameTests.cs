/*
 * Drives a GameForm built from a fixed four-mole setup by raising its sdgManager MouseDown and
 * KeyDown events through reflection, then reads its private fields (currentState, molesHit, moles,
 * gameThread) to check where play has reached. Waits on timed steps go through PumpUntil with
 * generous timeouts, so the form's messages keep flowing while the test polls. The last test
 * drives a single Mole's four sound buffers directly and checks which one is playing after each
 * call.
 */
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Sdgt;
using Xunit;
using static WhackAMole.Tests.TestSupport;

namespace WhackAMole.Tests
{
	public class GameTests
	{
		/// <summary>
		/// Mouse i whacks mole Map[i]; the last mouse is the system mouse.
		/// </summary>
		private static readonly int[] Map = { 1, 3, 0, 2, -1 };

		private static GameForm NewGame(int[] map)
		{
			UseProjectSounds();
			// The pans are the four-mole spread that SpeakerCalibrationDialog starts with: -10000
			// + i * 20000 / 3 gives -10000, -3334, 3333 and 10000.
			GameForm form = new GameForm(new CalibrationInfo(4, map,
				new int[] { -10000, -3334, 3333, 10000 }, new Device(), new BufferDescription()));
			form.Show();
			return form;
		}

		private static void Click(GameForm form, int mouse)
		{
			Raise(form, "MouseDown", new SdgMouseEventArgs(mouse));
		}

		/// <summary>
		/// Ends the game with ESC, or else closes the window as its close box does.
		/// </summary>
		private static void EndTheGameAndCheckItEnded(GameForm form, Mole[] moles, bool pressEsc)
		{
			if (pressEsc)
			{
				Raise(form, "KeyDown", new SdgKeyEventArgs(Keys.Escape));
			}
			else
			{
				form.Close();
			}
			// Both ways of ending must stop the game thread, dispose the form and leave no mole
			// up.
			Assert.False(((Thread) Field(form, "gameThread")).IsAlive);
			Assert.True(form.IsDisposed);
			Assert.All(moles, mole => Assert.False(mole.IsUp));
		}

		/// <summary>
		/// The second map puts the system mouse in the middle, so the code cannot assume that it is
		/// the last mouse.
		/// </summary>
		[Theory]
		[InlineData(new int[] { 1, 3, 0, 2, -1 })]
		[InlineData(new int[] { 1, -1, 3, 0, 2 })]
		public void ClickDuringWelcomeStartsLevelsWhereOnlyHitsOnTheUpMoleCount(int[] map)
		{
			GameForm form = NewGame(map);
			Mole[] moles = (Mole[]) Field(form, "moles");
			int systemMouse = System.Array.IndexOf(map, -1);

			Click(form, systemMouse);
			Assert.Equal(GameState.NotStarted, Field(form, "currentState"));
			Click(form, 0);
			Assert.Equal(GameState.GameMode, Field(form, "currentState"));

			Assert.True(PumpUntil(() => System.Array.Exists(moles, mole => mole.IsUp), 5000));
			int up = System.Array.FindIndex(moles, mole => mole.IsUp);
			// Whacks a different mole: if mole 3 is up, (3 + 1) % 4 is mole 0, which the first map
			// gives to mouse 2.
			Click(form, System.Array.IndexOf(map, (up + 1) % 4));
			Click(form, systemMouse);
			Assert.Equal(0, Field(form, "molesHit"));
			Assert.True(moles[up].IsUp);

			Click(form, System.Array.IndexOf(map, up));
			Assert.Equal(1, Field(form, "molesHit"));
			Assert.False(moles[up].IsUp);

			EndTheGameAndCheckItEnded(form, moles, true);
		}

		[Fact]
		public void TrainingWaitsForEachMoleToBeHitInTurn()
		{
			GameForm form = NewGame(Map);
			Mole[] moles = (Mole[]) Field(form, "moles");

			for (int i = 0; i < 4; i++)
			{
				Assert.True(PumpUntil(() => moles[i].IsUp, 12000));
				Assert.Equal(GameState.TrainingMode, Field(form, "currentState"));

				Click(form, System.Array.IndexOf(Map, (i + 1) % 4));
				// Gives the wrong click a second to have any effect before checking that the mole
				// is still the only one up.
				Thread.Sleep(1000);
				Assert.True(moles[i].IsUp);
				Assert.Single(moles, mole => mole.IsUp);

				Click(form, System.Array.IndexOf(Map, i));
				Assert.False(moles[i].IsUp);
			}

			EndTheGameAndCheckItEnded(form, moles, false);
		}

		[Fact]
		public void MolePlaysOneSoundAtATimeAndTauntsUntilStopped()
		{
			SecondaryBuffer getUp = Buffer("gup"), hide = Buffer("gdown"), hit = Buffer("ow"), taunt = Buffer("laugh");
			Mole mole = new Mole();
			mole.SoundGetUp = getUp;
			mole.SoundHide = hide;
			mole.SoundHit = hit;
			mole.SoundTaunt = taunt;

			mole.GetUp();
			Assert.True(getUp.Status.Playing);
			mole.Taunt();
			Assert.False(getUp.Status.Playing);
			// The taunt is still playing after 800 ms.
			Thread.Sleep(800);
			Assert.True(taunt.Status.Playing);

			mole.Hit();
			Assert.False(taunt.Status.Playing);
			Assert.True(hit.Status.Playing);

			// While the hit sound plays, Hide and Taunt start neither of their sounds and do not
			// cut it off.
			mole.Hide();
			mole.Taunt();
			Assert.False(hide.Status.Playing);
			Assert.False(taunt.Status.Playing);
			Assert.True(hit.Status.Playing);
		}
	}
}
