/*
 * Maps a JSON response: a numeric code, a description and the download data.
 */
using Newtonsoft.Json;

namespace VelriLia.Common.Entity;

public class PptDownloadResult
{
	[JsonProperty("code")]
	public int Code { get; set; }

	[JsonProperty("desc")]
	public string Description { get; set; }

	[JsonProperty("data")]
	public DownloadData Data { get; set; }
}
