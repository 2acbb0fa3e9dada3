/*
 * Holds one parsed line of the server update list: machine, disk serial, version and file name.
 */
namespace Regie_Synchro2
{
	public class UpdateInfos
	{
    public string Machine { get; set; } = "";
		public string Hdd_serial { get; set; } = "";
		public string Version { get; set; } = "";
    public string Filename { get; set; } = "";
	}
}
