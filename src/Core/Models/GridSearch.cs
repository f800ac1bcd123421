using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evrerel.Core.Models
{
    /// <summary>
    /// The grid's request: paging, sort, column filters and extra field values.
    /// </summary>
    public class GridSearch
    {
        /// <summary>
        /// 当前页
        /// </summary>
        [JsonProperty("page")]
        public int? Page { get; set; }

        /// <summary>
        /// 每页行数，-1 表示不分页
        /// </summary>
        [JsonProperty("rows")]
        public int? Rows { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        [JsonProperty("orderName")]
        public string OrderName { get; set; }

        /// <summary>
        /// 排序方向
        /// </summary>
        [JsonProperty("orderDirection")]
        public string OrderDirection { get; set; }

        /// <summary>
        /// The column filters as JSON text, read as a <see cref="GridFilter"/>.
        /// </summary>
        [JsonProperty("filters")]
        public string Filters { get; set; }

        /// <summary>
        /// Field values the rows must equal, keyed by field name.
        /// </summary>
        [JsonProperty("extraData")]
        public Dictionary<string, object> ExtraData { get; set; }
    }
}
