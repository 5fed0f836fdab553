/*
 * Holds one output's settings: a write mode with its packet code, a numeric value whose display
 * text the Value setter keeps in step, a lock flag for each of mode and value, and a font for
 * drawing.
 */
namespace SequencerControl
{
	/// <summary>
	/// Summary description for Output.
	/// </summary>
	public class Output
	{
		public Output()
		{
		}

		private OutputMode _mode = OutputMode.NoWrite;
		public OutputMode Mode
		{
			get	{	return _mode;	}
			set	{ _mode = value;	}
		}

		/// <summary>
		/// returns the mode function as an integer for
		/// saving data to a packet
		/// </summary>
		/// <returns></returns>
		public int ModeAsInt()
		{
			// Maps the mode to its packet code: Replace gives 0, PulseOnEntry 1, PulseOnExit 2 and
			// NoWrite 3, and a value outside these four also falls to 0.
			switch (_mode)
			{
				case OutputMode.PulseOnEntry:
					return 1;
				case OutputMode.PulseOnExit:
					return 2;
				case OutputMode.NoWrite:
					return 3;
				case OutputMode.Replace:
					return 0;
			}
			return 0;
		}

		private bool _modeLock = false;
		public bool ModeLock
		{
			get { return _modeLock; }
			set { _modeLock = value; }
		}


		private float _value = 0;
		public float Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Text is rewritten on every Value set with one decimal, e.g. 2.46 gives "2.5" and
				// 0 gives ".0"; setting Text directly leaves Value unchanged.
				_text = _value.ToString("#.0");
			}
		}

		private bool _valueLock = false;
		public bool ValueLock
		{
			get { return _valueLock; }
			set { _valueLock = value; }
		}

		// appearance
		private string _text = string.Empty;
		private System.Drawing.Font _font = new System.Drawing.Font("Microsoft Sans Serif, 8.25pt", 8.0F);

		public System.Drawing.Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public string Text
		{
			get	{	return _text;	}
			set { _text = value; }
		}
	}
}
