/*
 * Checks that contract types survive serialization. PagedResult and the user request and response
 * pass through DataContractSerializer via RoundTrip, and ViewMeta passes through System.Text.Json.
 */
using System.Runtime.Serialization;
using System.Text.Json;
using Scada.Contract.EventCenter.Dto;
using Scada.CustomDataExt.Models;
using Scada.Data.Entities;
using Scada.Server.Engine.Core;
using Xunit;

namespace Scada.Tests;

public class ContractTests
{
    private static T RoundTrip<T>(T obj)
    {
        var serializer = new DataContractSerializer(typeof(T));
        using var stream = new MemoryStream();
        serializer.WriteObject(stream, obj);
        // The stream must be rewound after writing, or ReadObject would start at the end and find
        // nothing to read.
        stream.Position = 0;
        return (T)serializer.ReadObject(stream)!;
    }

    [Fact]
    public void PagedResult_CarriedByContractSerializer_CountsPartialLastPage()
    {
        // 45 items at 20 per page need ceiling(45 / 20) = 3 pages. TotalPages is expected to
        // follow from Total and PageSize after the round trip, and to be 0 when PageSize is 0.
        var page = RoundTrip(new PagedResult<int> { Total = 45, Page = 3, PageSize = 20, Items = [41, 42, 43, 44, 45] });

        Assert.Equal(3, page.TotalPages);
        Assert.Equal(new[] { 41, 42, 43, 44, 45 }, page.Items);
        Assert.Equal(0, new PagedResult<int> { Total = 45, PageSize = 0 }.TotalPages);
    }

    [Fact]
    public void ViewMeta_JsonLeavesFileNameOut()
    {
        // FileName is left out of the JSON. After loading, it is expected to come back as the Id
        // in "D" format followed by ".xview".
        var meta = new ViewMeta { Id = Guid.NewGuid(), Name = "Boiler", Type = ViewMetaType.Folder };

        string json = JsonSerializer.Serialize(meta);
        var loaded = JsonSerializer.Deserialize<ViewMeta>(json)!;

        Assert.DoesNotContain("FileName", json);
        Assert.Equal(ViewMetaType.Folder, loaded.Type);
        Assert.Equal($"{meta.Id:D}.xview", loaded.FileName);
    }

    [Fact]
    public void UserContract_SurvivesContractSerializer()
    {
        Assert.Equal(7, RoundTrip(new GetUserRequest { UserID = 7 }).UserID);

        var response = RoundTrip(new GetUserResponse { User = new User { UserID = 7, Name = "operator" } });
        Assert.Equal(7, response.User.UserID);
        Assert.Equal("operator", response.User.Name);
    }
}
