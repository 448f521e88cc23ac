using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelriLia.Common.Entity

{
    public class Poi
    {
        /// <summary>
        /// 公司地址
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }

        /// <summary>
        /// 公司电话(注意：多个电话之间用英文分号分隔，在PPT具体应用时，请自行处理多个电话的排版方式)
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// 行业类型
        /// </summary>
        [JsonProperty("poiType")]
        public string PoiType { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 信息来源
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// 首图下载url（有效期30天）
        /// </summary>
        [JsonProperty("hotPointID")]
        public string HotPointID { get; set; }

        /// <summary>
        /// 经纬度
        /// </summary>
        [JsonProperty("lonlat")]
        public string Lonlat { get; set; }
    }


    public class Prompt
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary>
        /// 区域编码与区域名称信息
        /// </summary>
        [JsonProperty("admins")]
        public List<Admin> Admins { get; set; }
    }


    public class Admin
    {
        [JsonProperty("adminName")]
        public string AdminName { get; set; }

        [JsonProperty("adminCode")]
        public string AdminCode { get; set; }
    }

    public class Status
    {
        [JsonProperty("cndesc")]
        public string Cndesc { get; set; }

        [JsonProperty("infocode")]
        public int Infocode { get; set; }
    }


    public  class TemplateInfo
    {
        /// <summary>
        /// 模板id
        /// </summary>
        public string templateIndexId { get; set; }

        /// <summary>
        /// 模板页数
        /// </summary>
        public int pageCount { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 模板颜色
        /// </summary>
        public string color { get; set; }

        /// <summary>
        /// 行业
        /// </summary>
        public string industry { get; set; }

        /// <summary>
        /// 风格
        /// </summary>
        public string style { get; set; }

        /// <summary>
        /// 详图
        /// </summary>
        public string detailImage { get; set; }
    }

    public class DetailImage
    {
        /// <summary>
        /// 片头封面22：12.8
        /// </summary>
        public string titleCoverImageLarge { get; set; }

        /// <summary>
        /// 片头封面16：9
        /// </summary>
        public string titleCoverImage { get; set; }

        /// <summary>
        /// 目录封面
        /// </summary>
        public string catalogueCoverImage { get; set; }

        /// <summary>
        /// 章节封面
        /// </summary>
        public string chapterCoverImage { get; set; }

        /// <summary>
        /// 内容边斜封面
        /// </summary>
        public string contentCoverImage { get; set; }

        /// <summary>
        /// 片尾封面
        /// </summary>
        public string endCoverImage { get; set; }
    }
}
