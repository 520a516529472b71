using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Sdgt;

namespace WhackAMole
{
	/// <summary>
	/// Mouse setup: asks for each mole in turn for a click of the mouse that will whack it. The
	/// one mouse left over is the system mouse.
	/// </summary>
	public class CalibrationDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private SdgManager sdgManager;
		private System.Windows.Forms.Label promptLabel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// One entry per mouse: the index of the mole that it whacks, or -1.
		/// </summary>
		private int[] mapping;
		private int systemMouse = -1;
		private int currentMole = 0;

		public CalibrationDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// One mole for each attached mouse but the system mouse.
			mapping = new int[sdgManager.Mice.Count];
			for (int i = 0; i < mapping.Length; ++i)
			{
				mapping[i] = -1;
			}

			ShowPrompt();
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
			this.sdgManager = new Sdgt.SdgManager(this.components);
			this.promptLabel = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// sdgManager
			// 
			this.sdgManager.Mice = null;
			this.sdgManager.RelativeTo = this;
			this.sdgManager.MouseDown += new Sdgt.SdgMouseEventHandler(this.sdgManager_MouseDown);
			// 
			// promptLabel
			// 
			this.promptLabel.Location = new System.Drawing.Point(8, 8);
			this.promptLabel.Name = "promptLabel";
			this.promptLabel.Size = new System.Drawing.Size(488, 48);
			this.promptLabel.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Enabled = false;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(320, 64);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 32);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(416, 64);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 32);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// CalibrationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonCancel,
																		  this.buttonOK,
																		  this.promptLabel});
			this.Name = "CalibrationDialog";
			this.Text = "Mouse Setup";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Asks for the current mole's mouse, or, once every mole has one, names the mouse left
		/// over as the system mouse and lets the user confirm.
		/// </summary>
		private void ShowPrompt()
		{
			if (currentMole < mapping.Length - 1)
			{
				promptLabel.Text = "Mole " + (currentMole + 1) + " of " + (mapping.Length - 1)
					+ ": click the mouse that will whack this mole.";
			}
			else
			{
				systemMouse = Array.IndexOf(mapping, -1);
				promptLabel.Text = "Setup is done: mouse " + systemMouse
					+ " is the system mouse. Click OK.";
				buttonOK.Enabled = true;
			}
		}

		private void sdgManager_MouseDown(object sender, Sdgt.SdgMouseEventArgs e)
		{
			// A mouse that already has a mole keeps it, and the prompt waits for another.
			if (currentMole < mapping.Length - 1 && mapping[e.ID] == -1)
			{
				mapping[e.ID] = currentMole;
				++currentMole;
				ShowPrompt();
			}
		}

		public int[] Mapping
		{
			get
			{
				return this.mapping;
			}
		}

		public int SystemMouse
		{
			get
			{
				return this.systemMouse;
			}
		}
	}
}
