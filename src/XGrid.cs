/*
 * Defines the JSON shapes the grid exchanges with the server. XGridData carries rows under
 * "result" and paging details under "page", building XGridPage from its constructor arguments.
 * XUploadData groups edited rows by kind when they are posted back.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evrerel
{

    public class XGridData
    {
        [JsonProperty("result")]
        public IEnumerable Data { get; set; }
        [JsonProperty("page")]
        public XGridPage Page { get; set; }

        /// <summary>
        /// Neither constructor assigns it, so it serializes as null unless set.
        /// </summary>
        [JsonProperty("list")]
        public object Columns { get; set; }


        public XGridData(IEnumerable data, int total = 0, int currentpage = 1, int pagesize=20)
        {
            this.Data = data;
            // Argument order differs here: XGridData takes total before page, while XGridPage
            // takes page, size, then total.
            this.Page = new XGridPage(currentpage,pagesize,total);
        }

        /// <summary>
        /// Uses the Count of an ICollection directly, otherwise walks the enumerator once; null
        /// gives 0.
        /// </summary>
        private int GetCount(IEnumerable source)
        {
            if (source == null)
            {
                return 0;
            }

            if (source is ICollection collection)
            {
                return collection.Count;
            }

            int count = 0;
            IEnumerator enumerator = source.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Produces no rows, total 0, page 1 and page size 20 through the main constructor's
        /// defaults.
        /// </summary>
        public XGridData() : this(null)
        {
        }
    }
    public class XGridPage
    {
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        public XGridPage(int currentPage, int pageSize, int total)
        {
            this.Total = total;
            this.CurrentPage = currentPage;
            this.PageSize = pageSize;
        }
    }

    /// <summary>
    /// 上传的数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class XUploadData<T>
    {
        /// <summary>
        /// Each array holds rows of T under its JSON key; a key absent from the posted JSON leaves
        /// its array null.
        /// </summary>
        [JsonProperty("updateRecords")]
        public T[] UpdateRecords { get; set; }
        [JsonProperty("insertRecords")]
        public T[] InsertRecords { get; set; }
        [JsonProperty("pendingRecords")]
        public T[] PendingRecords { get; set; }
        [JsonProperty("removeRecords")]
        public T[] RemoveRecords { get; set; }
        [JsonProperty("extraData")]
        public Dictionary<string,object> ExtraData { get; set; }

    }
}
