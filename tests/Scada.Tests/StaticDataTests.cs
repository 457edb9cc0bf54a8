/*
 * Checks that StaticDataExt fills a table from static data picked by the table's name. "User" gets
 * one admin row with ID 1, while "Device" has none, so the call returns false and Items stays
 * empty.
 */
using Scada.Data.Entities;
using Scada.Data.Tables;
using Scada.Extension;
using Xunit;

namespace Scada.Tests;

public class StaticDataTests
{
    [Fact]
    public void TryLoadTableWithStaticData_FillsUserTable()
    {
        var users = new BaseTable<User>("User");

        Assert.True(StaticDataExt.TryLoadTableWithStaticData(users));
        var user = Assert.Single(users.Items);
        Assert.Equal(1, user.UserID);
        Assert.Equal("admin", user.Name);
    }

    [Fact]
    public void TryLoadTableWithStaticData_NoStaticData_AnswersFalse()
    {
        var table = new BaseTable<User>("Device");

        Assert.False(StaticDataExt.TryLoadTableWithStaticData(table));
        Assert.Empty(table.Items);
    }
}
