namespace SequencerControl
{
	/// <summary>An item of the pin chart that a BrowseAttributeEventArgs names.</summary>
	public class PinChartItem
	{
	}
}
