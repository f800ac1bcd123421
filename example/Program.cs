using System;
using System.IO;
using System.Linq;
using Evrerel;
using Evrerel.Core;
using Evrerel.Core.Models;
using Newtonsoft.Json;

// Answers one grid request as a back-end controller would: the rows come from the JSON file named
// by the first argument, the request (GridSearch JSON) from the second, and the response is printed.
var rows = JsonConvert.DeserializeObject<Person[]>(File.ReadAllText(args[0]));
var search = JsonConvert.DeserializeObject<GridSearch>(args.Length > 1 ? args[1] : "{}");

XGridData data = search.GetGridData(rows.AsQueryable(), "Id");
data.Columns = new[]
{
    XGridColumn.SeqColumn(),
    new XGridColumn("Name", "Name"),
    XGridColumn.NumberColumn("Age", "Age"),
    XGridColumn.BooleanColumn("Active", "Active", "Yes", "No")
};
Console.WriteLine(JsonConvert.SerializeObject(data, Formatting.Indented));

/// <summary>
/// The example's row type.
/// </summary>
public class Person
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int Age { get; set; }
    public bool Active { get; set; }
}
