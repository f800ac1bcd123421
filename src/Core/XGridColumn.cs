/*
 * Describes one grid column as a JSON object whose property names come from the JsonProperty
 * attributes. The parameterless constructor seeds shared defaults: visible, sortable, sort type
 * "auto", one empty free-text filter and an input renderer for it. The field constructor and the
 * three static factories start from those defaults and override only what their column kind needs.
 */
using Newtonsoft.Json;

namespace Evrerel.Core
{
    public class XGridColumn
    {


        /// <summary>
        /// Ends up true unless overridden, because the parameterless constructor sets it and the
        /// field constructor chains to it.
        /// </summary>
        [JsonProperty("visible")]
        public bool Visible { get; set; } 

        /// <summary>
        /// 字段名
        /// </summary>
        [JsonProperty("field")]
        public string Field { get; set; }

        /// <summary>
        /// 列标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        [JsonProperty("sortType")]
        public string SortType { get; set; }

        /// <summary>
        /// 对齐方式
        /// </summary>
        [JsonProperty("align")]
        public string Align { get; set; }


        /// <summary>
        /// 表头列的对齐方式
        /// </summary>
        [JsonProperty("headerAlign")]
        public string HeaderAlign { get; set; }
        /// <summary>
        /// 是否允许排序
        /// </summary>
        [JsonProperty("sortable")]
        public bool Sortable { get; set; }

        /// <summary>
        /// 筛选配置
        /// </summary>
        [JsonProperty("filters")]
        public object Filters { get; set; }

        /// <summary>
        /// 筛选渲染器
        /// </summary>
        [JsonProperty("filterRender")]
        public object FilterRender { get; set; } 

        /// <summary>
        /// 列宽度
        /// </summary>
        [JsonProperty("width")]
        public int? Width { get; set; }
        /// <summary>
        /// 列最小宽度
        /// </summary>
        [JsonProperty("minWidth")]
        public int? MinWidth { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        public XGridColumn()
        {
            this.Visible = true;
            this.Sortable = true;
            this.SortType = "auto";

            // Serializes as a single entry with empty data, giving the column one free-text filter
            // slot; SeqColumn clears it to null and BooleanColumn swaps in two fixed options.
            this.Filters =new object[] { new { data = "" } };
            // Serializes as an object with a renderer name and a props object holding the input
            // placeholder text.
            this.FilterRender = new { name = "ElInput", props = new { placeholder = "输入查询条件" } };
        }
         

        /// <summary>
        /// Runs the parameterless constructor first, so the filter and sort defaults are in place
        /// before field, title, width and visibility are applied.
        /// </summary>
        public XGridColumn(string field, string title, int? width = null, bool visible=true,int minWidth= 130):this()
        {
            this.Width = width;
            // A minimum width is kept only when no fixed width is given: width null yields
            // MinWidth 130 by default, while width 200 yields Width 200 and MinWidth null,
            // ignoring the minWidth argument.
            this.MinWidth = width == null ? minWidth : null;
            this.Field = field;
            this.Title = title;
            this.Visible = visible;
        }
        /// <summary>
        /// Produces a centred column 70 wide with no filter list and sorting turned off; Field and
        /// Title are left null.
        /// </summary>
        public static XGridColumn SeqColumn()
        {
            return new XGridColumn
            {
                Filters = null,
                Sortable = false,
                Align = "center",
                Width =70
            };
        }

        /// <summary>
        /// The two filter entries pair each label with the value true or false, and the renderer is
        /// removed, so filtering means choosing one of these two options.
        /// </summary>
        public static XGridColumn BooleanColumn(string field, string title, string trueName, string falseName)
        {
            return new XGridColumn
            {
                Filters = new object[] { new { data = trueName, value = true }, new { data = falseName, value = false } },
                FilterRender = null,
                Sortable = true,
                Align = "center",
                Field = field,
                Title = title
            };
        }

        /// <summary>
        /// Sorts numerically, aligns cells right and the header centred; unlike the field
        /// constructor it sets no MinWidth and defaults to a fixed width of 100.
        /// </summary>
        public static XGridColumn NumberColumn(string field, string title, int width = 100, bool visible=true)
        {
            return new XGridColumn
            {
                Sortable = true,
                SortType = "number",
                Align = "right",
                HeaderAlign = "center",
                Width = width,
                Field = field,
                Title = title,
                Visible=visible
            };
        }
    }
}
