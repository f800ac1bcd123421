using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Evrerel.Core.Models
{
    /// <summary>
    /// The grid's column filters: rules joined by groupOp ("or", else and).
    /// </summary>
    public class GridFilter
    {
        [JsonProperty("groupOp")]
        public string GroupOp { get; set; }

        [JsonProperty("rules")]
        public List<GridFilterRule> Rules { get; set; }
    }

    /// <summary>
    /// One column's condition. Op is "eq" (the default) or "cn" (contains); data is the text typed
    /// into the filter box or the chosen value of a boolean column.
    /// </summary>
    public class GridFilterRule
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("op")]
        public string Op { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }
    }

    public static class GridFilterExtensions
    {
        /// <summary>
        /// Builds one dynamic condition from the rules, with each value passed as a parameter
        /// (@0, @1 …). A rule with empty data, a field that fails the name check or an unknown op
        /// is left out; with no rule left the query comes back as it was.
        /// </summary>
        public static IQueryable Where(this IQueryable source, GridFilter filter)
        {
            var conditions = new List<string>();
            var values = new List<object>();
            foreach (var rule in filter?.Rules ?? new List<GridFilterRule>())
            {
                if (string.IsNullOrEmpty(rule.Data) || rule.Field == null
                    || !Regex.IsMatch(rule.Field, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                {
                    continue;
                }

                switch (rule.Op ?? "eq")
                {
                    case "eq":
                        conditions.Add($"{rule.Field} == @{values.Count}");
                        break;
                    case "cn":
                        conditions.Add($"{rule.Field}.Contains(@{values.Count})");
                        break;
                    default:
                        continue;
                }
                values.Add(rule.Data);
            }

            if (conditions.Count == 0)
            {
                return source;
            }

            var join = string.Equals(filter.GroupOp, "or", System.StringComparison.OrdinalIgnoreCase) ? " or " : " and ";
            return source.Where(string.Join(join, conditions), values.ToArray());
        }
    }
}
