namespace BelviVo.Settings;

public partial class Settings
{
	/// <summary>
	/// The text searched for when a location is looked up.
	/// </summary>
	public string SearchLocationString { get; set; } = "";

	/// <summary>
	/// The zoom steps applied around a found location.
	/// </summary>
	public int AutoZoomSteps { get; set; }
}
