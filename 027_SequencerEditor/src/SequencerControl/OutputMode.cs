namespace SequencerControl
{
	/// <summary>How an Output writes its value (see Output.ModeAsInt for the saved codes).</summary>
	public enum OutputMode
	{
		Replace,
		PulseOnEntry,
		PulseOnExit,
		NoWrite,
	}
}
