/*
 * Checks the two setup dialogs and the sound-end callback. The mouse-to-mole mapping built from
 * clicks, the initial pan spread and its link to the TrackBars, and the Test buttons, which are
 * disabled while one laugh plays, are each checked through private fields.
 */
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using Sdgt;
using Xunit;
using static WhackAMole.Tests.TestSupport;

namespace WhackAMole.Tests
{
	public class SetupTests
	{
		[Fact]
		public void MiceGetTheMolesInClickOrderAndTheMouseLeftIsTheSystemMouse()
		{
			using (CalibrationDialog dlg = new CalibrationDialog())
			{
				Button ok = (Button) Field(dlg, "buttonOK");
				// With five mice, the repeated 3 is ignored, so these four clicks give moles 0, 1
				// and 2 to mice 3, 0 and 4, and OK stays disabled.
				foreach (int mouse in new int[] { 3, 3, 0, 4 })
				{
					Raise(dlg, "MouseDown", new SdgMouseEventArgs(mouse));
					Assert.False(ok.Enabled);
				}
				// Mouse 1 takes mole 3, and mouse 2, the one left at -1, becomes the system mouse.
				Raise(dlg, "MouseDown", new SdgMouseEventArgs(1));

				Assert.True(ok.Enabled);
				Assert.Equal(new int[] { 1, 3, -1, 0, 2 }, dlg.Mapping);
				Assert.Equal(2, dlg.SystemMouse);
			}
		}

		[Fact]
		public void PanPositionsStartSpreadAndFollowTheTrackBars()
		{
			using (SpeakerCalibrationDialog dlg = new SpeakerCalibrationDialog(4, new Device(), new BufferDescription()))
			{
				Assert.Equal(new int[] { -10000, -3334, 3333, 10000 }, dlg.PanPositions);
				((TrackBar[]) Field(dlg, "panTrackBars"))[2].Value = 5000;
				Assert.Equal(5000, dlg.PanPositions[2]);
			}
		}

		[Fact]
		public void NotifierCallsBackOnceWhenTheSoundEndsAndTheTestButtonsComeBack()
		{
			SecondaryBuffer buffer = Buffer("laugh");
			int calls = 0;
			buffer.Play(0, BufferPlayFlags.Default);
			new SoundTerminationNotifier(buffer, ended => calls++).Start();
			// Pumps for the full second, so a second callback would be counted too.
			PumpUntil(() => false, 1000);
			Assert.Equal(1, calls);

			using (SpeakerCalibrationDialog dlg = new SpeakerCalibrationDialog(4, new Device(), new BufferDescription()))
			{
				dlg.Show();
				Button[] buttons = (Button[]) Field(dlg, "testButtons");
				// The click disables every Test button until the laugh ends.
				buttons[1].PerformClick();
				Assert.All(buttons, button => Assert.False(button.Enabled));
				Assert.True(PumpUntil(() => buttons[0].Enabled && buttons[3].Enabled, 3000));
			}
		}
	}
}
