using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// Speaker setup: one row per mole, with a TrackBar for the pan of its sounds and a Test button
	/// that plays its laugh from there.
	/// </summary>
	public class SpeakerCalibrationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label instructionLabel;
		private System.Windows.Forms.Button buttonOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Device device;
		private BufferDescription desc;
		private TrackBar[] panTrackBars;
		private Button[] testButtons;
		private SoundTerminationNotifier notifier;

		public SpeakerCalibrationDialog(int numMoles, Device device, BufferDescription desc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.device = device;
			this.desc = desc;

			panTrackBars = new TrackBar[numMoles];
			testButtons = new Button[numMoles];

			// The rows depend on the number of moles, so they are made here.
			for (int i = 0; i < numMoles; ++i)
			{
				int top = 40 + i * 48;

				panTrackBars[i] = new TrackBar();
				panTrackBars[i].Minimum = -10000;
				panTrackBars[i].Maximum = 10000;
				panTrackBars[i].TickFrequency = 2500;
				panTrackBars[i].LargeChange = 2500;
				panTrackBars[i].SmallChange = 500;
				// Spread evenly from full left to full right; one mole sits in the centre.
				panTrackBars[i].Value = (numMoles == 1) ? 0 : -10000 + i * 20000 / (numMoles - 1);
				panTrackBars[i].Location = new Point(8, top);
				panTrackBars[i].Size = new Size(392, 45);

				testButtons[i] = new Button();
				testButtons[i].FlatStyle = FlatStyle.System;
				testButtons[i].Location = new Point(416, top);
				testButtons[i].Size = new Size(80, 32);
				testButtons[i].Tag = i;
				testButtons[i].Text = "Test " + (i + 1);
				testButtons[i].Click += new EventHandler(this.testButton_Click);

				this.Controls.Add(panTrackBars[i]);
				this.Controls.Add(testButtons[i]);
			}

			buttonOK.Location = new Point(416, 40 + numMoles * 48);
			this.ClientSize = new Size(504, 80 + numMoles * 48);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
			this.instructionLabel = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// instructionLabel
			// 
			this.instructionLabel.Location = new System.Drawing.Point(8, 8);
			this.instructionLabel.Name = "instructionLabel";
			this.instructionLabel.Size = new System.Drawing.Size(488, 24);
			this.instructionLabel.TabIndex = 0;
			this.instructionLabel.Text = "Move each mole to its speaker, left to right. Test plays its laugh.";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// SpeakerCalibrationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonOK,
																		  this.instructionLabel});
			this.Name = "SpeakerCalibrationDialog";
			this.Text = "Speaker Setup";
			this.ResumeLayout(false);

		}
		#endregion

		private void testButton_Click(object sender, System.EventArgs e)
		{
			int mole = (int) ((Button) sender).Tag;

			SecondaryBuffer buffer = new SecondaryBuffer("../sounds/laugh.wav", desc, device);
			buffer.Pan = panTrackBars[mole].Value;

			// One test at a time: the buttons come back when the sound has ended.
			EnableTestButtons(false);
			buffer.Play(0, BufferPlayFlags.Default);

			notifier = new SoundTerminationNotifier(buffer, new SoundTerminated(this.soundTerminated));
			notifier.Start();
		}

		private void soundTerminated(SecondaryBuffer buffer)
		{
			EnableTestButtons(true);
		}

		private void EnableTestButtons(bool enabled)
		{
			foreach (Button testButton in testButtons)
			{
				testButton.Enabled = enabled;
			}
		}

		/// <summary>
		/// One pan per mole, from -10000 (left) to 10000 (right).
		/// </summary>
		public int[] PanPositions
		{
			get
			{
				int[] panPositions = new int[panTrackBars.Length];
				for (int i = 0; i < panTrackBars.Length; ++i)
				{
					panPositions[i] = panTrackBars[i].Value;
				}
				return panPositions;
			}
		}
	}
}
