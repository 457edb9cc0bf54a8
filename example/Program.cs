// The library's example: each part of it at work on input made here.
using System.Xml;
using Scada.Data.Dto.DataQuery;
using Scada.Data.Entities;
using Scada.Data.Models;
using Scada.Data.Tables;
using Scada.Data.Validator;
using Scada.Extension;
using Scada.Server;
using Scada.Transport;

// The first request is valid. The second fails twice: "101" lacks an aggregate suffix such as
// ".MAX", and Range mode also needs TimeEnd. Its errors print on the lines below.
var validator = new QueryCalculateRequestValidator();
var requests = new[]
{
    new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = QueryMode.Recent, Duration = 3600 },
    new QueryCalculateRequest { Cnls = ["101"], Mode = QueryMode.Range, TimeStart = DateTime.UtcNow }
};
foreach (var request in requests)
{
    var result = validator.Validate(request);
    Console.WriteLine($"Query of {string.Join(", ", request.Cnls!)}: {(result.IsValid ? "valid" : "invalid")}");
    foreach (var error in result.Errors)
        Console.WriteLine($"  {error.ErrorMessage}");
}

// The PayloadType is set next to the value. TryGetNumber reads a FloatingPoint payload as a
// double, so 21.5 prints.
var cnlData = new CnlData { PayloadType = PayloadType.FloatingPoint, Payload = new Payload(21.5) };
if (cnlData.TryGetNumber(out double number))
    Console.WriteLine($"Channel value: {number}");

var xmlDoc = new XmlDocument();
xmlDoc.LoadXml("<Listener><Port>10002</Port><Timeout>5000</Timeout></Listener>");
var options = new ListenerOptions();
// Elements missing from the XML keep their defaults. With no SecretKey element the key ends up
// null, so "none" prints.
options.LoadFromXml(xmlDoc.DocumentElement!);
Console.WriteLine($"Listener: port {options.Port}, timeout {options.Timeout} ms, " +
    $"secret key {(options.SecretKey == null ? "none" : "set")}");

var users = new BaseTable<User>("User");
// The "User" table name picks the static rows, and tests show one "admin" row.
Console.WriteLine($"User table from static data: {StaticDataExt.TryLoadTableWithStaticData(users)}");
foreach (var user in users.Items)
    Console.WriteLine($"  {user.UserID} {user.Name}");
