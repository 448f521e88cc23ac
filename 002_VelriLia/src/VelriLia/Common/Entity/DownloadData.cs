/*
 * Maps a JSON payload holding a progress value and a presentation's id and URL.
 */
using Newtonsoft.Json;

namespace VelriLia.Common.Entity;

public class DownloadData
{
	[JsonProperty("process")]
	public int Process { get; set; }

	[JsonProperty("pptId")]
	public string PptId { get; set; }

	[JsonProperty("pptUrl")]
	public string PptUrl { get; set; }
}
