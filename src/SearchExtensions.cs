/*
 * Turns a GridSearch request into one page of an untyped IQueryable using System.Linq.Dynamic.Core
 * string expressions. The optional extraQuery transform runs first, then equality conditions built
 * from ExtraData, then the JSON filter, then ordering, then Skip and Take. The page and the count
 * of the whole filtered query are wrapped in XGridData, optionally after afterPager reshapes the
 * page.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Security.Claims;
using System.Text.RegularExpressions;
using Evrerel.Core.Models;

namespace Evrerel
{
    /// <summary>
    /// 数据接口，
    /// 封装了表格请求服务器端时的一些参数（包括排序、分页、过滤等参数）。
    /// 然后对IQueryable的集合进行处理，
    /// 根据这些参数返回客户端所需的JSON格式的数据。
    /// </summary>
    public static class SearchExtensions
    {
        public static XGridData GetGridData(this GridSearch search,
                               IQueryable queryModel,
                               string defaultOrder = "",
                               System.Func<IQueryable, IQueryable> extraQuery = null,
                               System.Func<IQueryable, IEnumerable> afterPager = null)
        {
            #region 接口参数
            
            var filter = search.Filters;
            var page = search.Page ?? 1;
            // Page falls back to 1 and Rows to 20; for example page 3 with 20 rows makes start 40.
            var limit = search.Rows ?? 20;

            var sortName = search.OrderName;
            var sortOrder = search.OrderDirection ?? "asc";

            var start = (page - 1) * limit;
            #endregion

            if (extraQuery != null)
            {   //额外处理器，进行一些处理
                queryModel = extraQuery(queryModel);
            }

            if (search.ExtraData != null)
            {

                // Keeps entries whose value is non-null and non-empty and whose key consists of
                // letters, digits, underscores and dots without starting with a digit or dot.
                var dataItems = search.ExtraData
                    .Where(f => f.Value != null && f.Value.ToString() != ""
                        && Regex.IsMatch(f.Key, @"^[A-Za-z_][A-Za-z0-9_.]*$"));

                if (dataItems.Count() > 0)
                {
                    // Each entry becomes an equality test with backslashes and double quotes
                    // removed from the value; Name "Tom" and Dept "A" give Name == "Tom" and Dept
                    // == "A".
                    var where = string.Join(" and ", dataItems.Select(s => $"{s.Key} == \"{s.Value.ToString().Replace("\\", "").Replace("\"", "")}\""));
                    queryModel = queryModel.Where(where);
                }
            }

            if (!string.IsNullOrWhiteSpace(filter))
            { //过滤器
                var filters = JsonConvert.DeserializeObject<GridFilter>(filter);

                queryModel = queryModel.Where(filters);

            }

            // A client sort name replaces defaultOrder only when it matches the same identifier
            // pattern; any direction other than asc, desc, ascending or descending, in any case,
            // falls back to asc.
            var sortExpression = defaultOrder;
            if (!string.IsNullOrWhiteSpace(sortName)
                && Regex.IsMatch(sortName.Trim(), @"^[A-Za-z_][A-Za-z0-9_.]*$"))
            {//排序表达式
                var direction = Regex.IsMatch(sortOrder.Trim(), @"^(asc|desc|ascending|descending)$", RegexOptions.IgnoreCase)
                    ? sortOrder.Trim()
                    : "asc";
                sortExpression = $"{sortName.Trim()} {direction}";
            }

            if (!string.IsNullOrWhiteSpace(sortExpression))
            {//排序，调用排序的扩展方法
                queryModel = queryModel.OrderBy(sortExpression);
            }

            // Ordering comes before paging so Skip and Take cut from the sorted sequence; a Rows
            // value of -1 returns every row.
            var dataModel = limit == -1 ? queryModel : queryModel.Skip(start).Take(limit);//先排序再分页

            if (afterPager != null)
            {
                // Total is counted on the filtered query before paging, so it reports all matching
                // rows rather than the page length.
                return new XGridData(afterPager(dataModel), queryModel.Count(), page, limit);
            }


            return new XGridData(dataModel, queryModel.Count(), page, limit);//返回客户端所需的格式
        }

    }
}
