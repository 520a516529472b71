/*
 * Main window that owns the DirectSound device and the calibration result, and opens a GameForm
 * for each Play click. Calibration runs two dialogs in order: mouse mapping, then speaker panning.
 * Only a confirmed mouse mapping enables Play and produces the CalibrationInfo that GameForm
 * reads.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonCalibrate;
		private System.Windows.Forms.Button buttonPlay;
		private System.Windows.Forms.Button buttonQuit;
		private CalibrationInfo calibrationInfo;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Device device;
		private BufferDescription desc;
		private GameForm gameForm = null;
		private bool calibrated = false;
		private int[] mouseToMoleMap;
		private int systemMouse;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Trace.WriteLine("--- LOG START ---");

			device = new Device();
			// The sound device is bound to this form's window, and every game buffer is created on
			// it.
			device.SetCooperativeLevel(this, CooperativeLevel.Normal);

			desc = new BufferDescription();
			// ControlPan lets Mole set Pan on every buffer made from this description. GlobalFocus
			// keeps those buffers audible while this window lacks focus, for example while
			// GameForm is active.
			desc.ControlPan = true;
			desc.GlobalFocus = true;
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
			this.components = new System.ComponentModel.Container();
			this.buttonCalibrate = new System.Windows.Forms.Button();
			this.buttonPlay = new System.Windows.Forms.Button();
			this.buttonQuit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonCalibrate
			// 
			this.buttonCalibrate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCalibrate.Location = new System.Drawing.Point(8, 8);
			this.buttonCalibrate.Name = "buttonCalibrate";
			this.buttonCalibrate.Size = new System.Drawing.Size(152, 56);
			this.buttonCalibrate.TabIndex = 0;
			this.buttonCalibrate.Text = "Game Setup";
			this.buttonCalibrate.Click += new System.EventHandler(this.buttonCalibrate_Click);
			// 
			// buttonPlay
			// 
			this.buttonPlay.Enabled = false;
			this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonPlay.Location = new System.Drawing.Point(176, 8);
			this.buttonPlay.Name = "buttonPlay";
			this.buttonPlay.Size = new System.Drawing.Size(152, 56);
			this.buttonPlay.TabIndex = 1;
			this.buttonPlay.Text = "Play!";
			this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
			// 
			// buttonQuit
			// 
			this.buttonQuit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonQuit.Location = new System.Drawing.Point(344, 8);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new System.Drawing.Size(152, 56);
			this.buttonQuit.TabIndex = 2;
			this.buttonQuit.Text = "Quit";
			this.buttonQuit.Click += new System.EventHandler(this.buttonQuit_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 78);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonQuit,
																		  this.buttonPlay,
																		  this.buttonCalibrate});
			this.Name = "MainForm";
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Text = "Whack-a-Mole!";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main() 
		{
			// Any exception that escapes the message loop is shown in a message box before Main
			// returns.
			try
			{
				Application.EnableVisualStyles();
				Application.DoEvents();

				Application.Run(new MainForm());
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// The mapping holds one entry per mouse, and one of those mice is the system mouse, so the
		/// mole count is the mapping length minus one. If the mouse dialog is cancelled, any
		/// earlier calibration is kept. The speaker dialog's result is used whatever it returns.
		/// </summary>
		private void calibrateMice()
		{
			CalibrationDialog dlg = new CalibrationDialog();

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// save off mapping and system mouse
				mouseToMoleMap = dlg.Mapping;
				systemMouse = dlg.SystemMouse;

				// pan the speakers
				SpeakerCalibrationDialog speakerDlg =
					new SpeakerCalibrationDialog(mouseToMoleMap.Length - 1, device, desc);

				speakerDlg.ShowDialog();

				// save off the calibration info

				calibrationInfo = new CalibrationInfo(
					mouseToMoleMap.Length - 1, mouseToMoleMap, speakerDlg.PanPositions, device, desc);

				// write out the info
				for (int i = 0; i < mouseToMoleMap.Length; ++i)
				{
					Trace.WriteLine("[mouse " + i + "]: mole " + mouseToMoleMap[i]);
				}

				Trace.WriteLine("System mouse: " + systemMouse);

				for (int i = 0; i < mouseToMoleMap.Length - 1; ++i)
				{
					Trace.WriteLine("pan[" + i + "]: " + speakerDlg.PanPositions[i]);
				}

				// indicate a successful calibration
				buttonPlay.Enabled = true;
				calibrated = true;
			}

			// Returns focus to this window after the dialogs close.
			Focus();
		}

		private void buttonCalibrate_Click(object sender, System.EventArgs e)
		{
			// calibrate the mice
			calibrateMice();
		}

		private void buttonPlay_Click(object sender, System.EventArgs e)
		{
			// Play calibrates first when needed and opens the game only if calibration succeeded.
			// Each click creates a new GameForm from the same CalibrationInfo.
			if (!calibrated)
			{
				// calibrate the mice, if they haven't been done already
				calibrateMice();
			}

			if (calibrated)
			{
				// create the game controller
				gameForm = new GameForm(calibrationInfo);
				gameForm.Show();
			}
		}

		private void buttonQuit_Click(object sender, System.EventArgs e)
		{
			// exit, etc
			Close();
		}
	}
}
