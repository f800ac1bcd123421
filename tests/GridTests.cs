/*
 * Tests the grid pipeline against five fixed rows. Each request JSON is read into a GridSearch,
 * and GetGridData filters, sorts and pages the rows; the tests then compare the returned ids and
 * page counts. Other tests fix the JSON shape of the response, the column setup and the save
 * request.
 */
using System.Linq;
using System.Linq.Dynamic.Core;
using Evrerel.Core;
using Evrerel.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Evrerel.Tests
{
    public class Row
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public bool Active { get; set; }
        public string Group { get; set; }
    }

    public class GridTests
    {
        /// <summary>
        /// Every expected id list below is traced from these five rows. Changing an age, name or
        /// group changes those lists.
        /// </summary>
        static readonly Row[] Rows =
        {
            new Row { Id = 1, Name = "Ann", Age = 30, Active = true, Group = "a" },
            new Row { Id = 2, Name = "Bob", Age = 25, Active = false, Group = "a" },
            new Row { Id = 3, Name = "Dan", Age = 41, Active = true, Group = "a" },
            new Row { Id = 4, Name = "Eve", Age = 35, Active = true, Group = "b" },
            new Row { Id = 5, Name = "Hana", Age = 19, Active = true, Group = "a" },
        };

        /// <summary>
        /// The default order is Id, so tests that send no sort expect ids in ascending order.
        /// </summary>
        static XGridData Query(string request, string defaultOrder = "Id") =>
            JsonConvert.DeserializeObject<GridSearch>(request).GetGridData(Rows.AsQueryable(), defaultOrder);

        static int[] Ids(XGridData data) => data.Data.Cast<Row>().Select(r => r.Id).ToArray();

        /// <summary>
        /// Wraps the filter JSON as a string inside a request, since GridSearch.Filters holds JSON
        /// text and not an object.
        /// </summary>
        static string Filter(string filters) => JsonConvert.SerializeObject(new { filters });

        [Fact]
        public void GridQuery_AppliesExtraQueryExtraDataFiltersSortAndPaging()
        {
            var search = JsonConvert.DeserializeObject<GridSearch>("""
                {"page":2,"rows":1,"orderName":"Age","orderDirection":"desc","extraData":{"Group":"a"},
                 "filters":"{\"rules\":[{\"field\":\"Active\",\"op\":\"eq\",\"data\":true}]}"}
                """);
            // Traced step by step: Group a keeps 1,2,3,5; the extra query drops 3; Active true
            // keeps 1,5; Age desc gives 1 (30) then 5 (19); page 2 of size 1 gives [5]. Total is
            // 2, the count before paging.
            var data = search.GetGridData(Rows.AsQueryable(), "Id", q => q.Where("Id != 3"));

            Assert.Equal(new[] { 5 }, Ids(data));
            Assert.Equal(2, data.Page.Total);
            Assert.Equal(2, data.Page.CurrentPage);
            Assert.Equal(1, data.Page.PageSize);
        }

        /// <summary>
        /// Contains is case-sensitive, so "an" matches Dan and Hana but not Ann. A rule without op
        /// is treated as eq, and groupOp or joins Age 25 (Bob) with "Ev" (Eve).
        /// </summary>
        [Theory]
        [InlineData("""{"rules":[{"field":"Name","op":"cn","data":"an"}]}""", new[] { 3, 5 })]
        [InlineData("""{"rules":[{"field":"Age","data":"30"}]}""", new[] { 1 })]
        [InlineData("""{"rules":[{"field":"Active","op":"eq","data":"false"}]}""", new[] { 2 })]
        [InlineData("""{"groupOp":"or","rules":[{"field":"Age","op":"eq","data":25},{"field":"Name","op":"cn","data":"Ev"}]}""", new[] { 2, 4 })]
        public void ColumnFilters_BecomeConditions(string filters, int[] ids)
        {
            Assert.Equal(ids, Ids(Query(Filter(filters))));
        }

        /// <summary>
        /// In the first case, only Group b survives: the empty data, the field that fails the name
        /// pattern and the unknown bw op are each skipped. In the second case, no condition is
        /// left, so every row comes back.
        /// </summary>
        [Theory]
        [InlineData("""{"rules":[{"field":"Name","data":""},{"field":"Name)||true||(Name","data":"x"},{"field":"Name","op":"bw","data":"Z"},{"field":"Group","data":"b"}]}""", new[] { 4 })]
        [InlineData("""{"rules":[{"field":"Name","op":"bw","data":"Z"}]}""", new[] { 1, 2, 3, 4, 5 })]
        public void ColumnFilters_LeaveOutBadRules(string filters, int[] ids)
        {
            Assert.Equal(ids, Ids(Query(Filter(filters))));
        }

        [Fact]
        public void ResponseBody_UsesGridNames()
        {
            // The constructor takes the rows, total, current page and page size, in the order the
            // JSON shows them as 12, 2 and 5.
            var data = new XGridData(new[] { 7 }, 12, 2, 5) { Columns = new[] { "c" } };

            Assert.Equal("""{"result":[7],"page":{"currentPage":2,"pageSize":5,"total":12},"list":["c"]}""",
                JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// Compares only the properties named in the expected JSON, so each check below can ignore
        /// the column's other options.
        /// </summary>
        static void Has(XGridColumn column, string json)
        {
            var actual = JObject.FromObject(column);
            foreach (var p in JObject.Parse(json).Properties())
            {
                Assert.True(JToken.DeepEquals(p.Value, actual[p.Name]), p.Name + ": " + actual[p.Name]);
            }
        }

        [Fact]
        public void ColumnSetup_SerializesColumnOptions()
        {
            Assert.Equal("""{"visible":true,"field":"Name","title":"Name","sortType":"auto","align":null,"headerAlign":null,"sortable":true,"filters":[{"data":""}],"filterRender":{"name":"ElInput","props":{"placeholder":"输入查询条件"}},"width":null,"minWidth":130}""",
                JsonConvert.SerializeObject(new XGridColumn("Name", "Name")));
            Has(new XGridColumn("Name", "Name", 90, false), """{"visible":false,"width":90,"minWidth":null}""");
            Has(XGridColumn.SeqColumn(), """{"filters":null,"sortable":false,"align":"center","width":70}""");
            Has(XGridColumn.BooleanColumn("Active", "On", "Yes", "No"),
                """{"field":"Active","filters":[{"data":"Yes","value":true},{"data":"No","value":false}],"filterRender":null,"align":"center"}""");
            Has(XGridColumn.NumberColumn("Age", "Age"),
                """{"sortType":"number","align":"right","headerAlign":"center","width":100,"minWidth":null}""");
        }

        [Fact]
        public void SaveRequest_ReadsEditedRecordsAndExtraData()
        {
            var data = JsonConvert.DeserializeObject<XUploadData<Row>>("""
                {"updateRecords":[{"Id":1,"Name":"Ann"}],"insertRecords":[{"Name":"New"}],
                 "pendingRecords":[],"removeRecords":[{"Id":2}],"extraData":{"Group":"a"}}
                """);

            Assert.Equal("Ann", data.UpdateRecords.Single().Name);
            Assert.Equal("New", data.InsertRecords.Single().Name);
            Assert.Empty(data.PendingRecords);
            Assert.Equal(2, data.RemoveRecords.Single().Id);
            Assert.Equal("a", data.ExtraData["Group"]);
        }

        [Fact]
        public void Paging_RowsMinusOneReturnsEveryRow()
        {
            // Rows -1 turns paging off, so page 2 is ignored and all five rows come back.
            var data = Query("""{"page":2,"rows":-1}""");

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Ids(data));
            Assert.Equal(5, data.Page.Total);
        }

        [Fact]
        public void AfterPager_SeesOnlyThePageWhileTotalCountsAll()
        {
            // With no page given, the first page of two is used. The projection runs only on those
            // two rows, while the total still counts all five.
            var data = new GridSearch { Rows = 2 }.GetGridData(Rows.AsQueryable(), "Id",
                afterPager: q => q.Cast<Row>().Select(r => r.Name).ToList());

            Assert.Equal(new[] { "Ann", "Bob" }, data.Data.Cast<string>());
            Assert.Equal(5, data.Page.Total);
        }

        /// <summary>
        /// The fallback order is Name desc: Hana, Eve, Dan, Bob, Ann, which gives 5,4,3,2,1. With a
        /// bad direction, Age sorts ascending: 19, 25, 30, 35, 41, which gives 5,2,1,4,3.
        /// </summary>
        [Theory]
        [InlineData("""{"orderName":"Age; drop","orderDirection":"asc"}""", new[] { 5, 4, 3, 2, 1 })]
        [InlineData("""{"orderName":"Age","orderDirection":"sideways"}""", new[] { 5, 2, 1, 4, 3 })]
        public void Sort_FallsBackOnBadNameOrDirection(string request, int[] ids)
        {
            Assert.Equal(ids, Ids(Query(request, "Name desc")));
        }

        [Fact]
        public void ExtraData_LeavesOutEmptyValuesAndBadKeys()
        {
            // Only Group b is applied. The empty Age value and the key that fails the name check
            // are both dropped.
            Assert.Equal(new[] { 4 }, Ids(Query("""{"extraData":{"Group":"b","Age":"","Name == \"x\" or Id":"1"}}""")));
        }
    }
}
