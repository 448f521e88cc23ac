/*
 * Maps a JSON record with an sid, cover image source, title and subtitle.
 */
using VelriLia.Common.Interface;
using Newtonsoft.Json;

namespace VelriLia.Common.Entity;

public class InfoData
{
    [JsonProperty("sid")]
    public string Sid { get; set; }

    [JsonProperty("coverImgSrc")]
    public string CoverImgSrc { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("subTitle")]
    public string SubTitle { get; set; }

    /// <summary>
    /// Declared as object, so the outline's JSON shape is not fixed here.
    /// </summary>
    [JsonProperty("outline")]
    public object Outline { get; set; }
}
