using Microsoft.DirectX.DirectSound;

namespace WhackAMole
{
	/// <summary>
	/// The result of game setup: which mole each mouse whacks, where each mole's sounds are
	/// panned, and the sound device and buffer description that the sounds are made with.
	/// </summary>
	public class CalibrationInfo
	{
		private int numMoles;
		private int[] mouseToMoleMap;
		private int[] panPositions;
		private Device soundDevice;
		private BufferDescription bufferDesc;

		public CalibrationInfo(int numMoles, int[] mouseToMoleMap, int[] panPositions,
			Device soundDevice, BufferDescription bufferDesc)
		{
			this.numMoles = numMoles;
			this.mouseToMoleMap = mouseToMoleMap;
			this.panPositions = panPositions;
			this.soundDevice = soundDevice;
			this.bufferDesc = bufferDesc;
		}

		public int NumMoles
		{
			get
			{
				return this.numMoles;
			}
		}

		public int[] MouseToMoleMap
		{
			get
			{
				return this.mouseToMoleMap;
			}
		}

		public int[] PanPositions
		{
			get
			{
				return this.panPositions;
			}
		}

		public Device SoundDevice
		{
			get
			{
				return this.soundDevice;
			}
		}

		public BufferDescription BufferDesc
		{
			get
			{
				return this.bufferDesc;
			}
		}
	}
}
