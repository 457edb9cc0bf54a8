/*
 * Checks the error messages of the two query validators. The calculation validator requires
 * channel codes with a calculation suffix and, depending on the mode, an ordered time range or a
 * positive duration. The event-log validator checks paging, enum values, text lengths and the
 * order of trigger times. The Errors helpers keep the order in which messages are reported, so
 * Assert.Equal checks that order too.
 */
using Scada.Data.Dto.DataQuery;
using Scada.Data.Models.EventLogDomain;
using Scada.Data.Validator;
using Xunit;

namespace Scada.Tests;

public class ValidatorTests
{
    private static readonly DateTime Start = new(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc);

    private static string[] Errors(QueryCalculateRequest request) =>
        new QueryCalculateRequestValidator().Validate(request).Errors.Select(e => e.ErrorMessage).ToArray();

    private static string[] Errors(QueryEventLogRequest request) =>
        new QueryEventLogRequestValidator().Validate(request).Errors.Select(e => e.ErrorMessage).ToArray();

    [Fact]
    public void CalculateQuery_ValidRangeAndRecent_Pass()
    {
        // A Range query needs both times, with TimeEnd after TimeStart. A Recent query needs only
        // a positive Duration.
        Assert.Empty(Errors(new QueryCalculateRequest
            { Cnls = ["101.MAX"], Mode = QueryMode.Range, TimeStart = Start, TimeEnd = Start.AddHours(1) }));
        Assert.Empty(Errors(new QueryCalculateRequest { Cnls = ["101.MIN"], Mode = QueryMode.Recent, Duration = 60 }));
    }

    [Fact]
    public void CalculateQuery_BadChannelsAndMode_Fail()
    {
        // An empty list gives the not-empty message. Within a list each code is checked on its
        // own, so "" fails as empty and "101" fails for lacking a suffix.
        Assert.Contains("Cnls (channel and calculation item list) cannot be null or empty.",
            Errors(new QueryCalculateRequest { Cnls = [], Mode = QueryMode.Recent, Duration = 60 }));

        var errors = Errors(new QueryCalculateRequest { Cnls = ["", "101"], Mode = QueryMode.Recent, Duration = 60 });
        Assert.Contains("Channel code cannot be empty.", errors);
        Assert.Contains("Channel code must end with Like '.MAX', '.MIN', etc.", errors);

        // An undefined mode gives only the mode error. Neither the Range nor the Recent rules
        // apply, so no time or duration is asked for.
        Assert.Equal(["Mode (query mode) is invalid."], Errors(new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = (QueryMode)5 }));
    }

    [Fact]
    public void CalculateQuery_RangeTimes_AreRequiredAndOrdered()
    {
        // Both missing times are reported, start first. Equal start and end times fail, since
        // TimeEnd must be strictly later.
        Assert.Equal(
            ["TimeStart (start time) is required when Mode is Range.", "TimeEnd (end time) is required when Mode is Range."],
            Errors(new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = QueryMode.Range }));
        Assert.Equal(["TimeEnd must be greater than TimeStart when Mode is Range."],
            Errors(new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = QueryMode.Range, TimeStart = Start, TimeEnd = Start }));
    }

    [Fact]
    public void CalculateQuery_RecentDuration_IsRequiredAndPositive()
    {
        // A Duration of 0 fails, since it must be strictly greater than 0.
        Assert.Equal(["Duration (recent period in seconds) is required when Mode is Recent."],
            Errors(new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = QueryMode.Recent }));
        Assert.Equal(["Duration must be greater than 0 when Mode is Recent."],
            Errors(new QueryCalculateRequest { Cnls = ["101.MAX"], Mode = QueryMode.Recent, Duration = 0 }));
    }

    [Fact]
    public void EventLogQuery_ValidWithFilters_Passes()
    {
        Assert.Empty(Errors(new QueryEventLogRequest
        {
            Page = 1, PageSize = 1000, EventType = EventType.Alarm, EventLevel = EventLevel.Error,
            EventStatus = "Active", StartTriggerTime = Start, EndTriggerTime = Start.AddMinutes(1)
        }));
    }

    [Fact]
    public void EventLogQuery_PagingAndEnums_AreChecked()
    {
        // Page starts at 1, and PageSize is accepted from 1 to 1000, so 0 and 1001 each give the
        // range message. Undefined enum values give one message each, type before level.
        Assert.Equal(["Page must be greater than or equal to 1."], Errors(new QueryEventLogRequest { Page = 0, PageSize = 10 }));
        Assert.Equal(["PageSize must be between 1 and 1000."], Errors(new QueryEventLogRequest { Page = 1, PageSize = 0 }));
        Assert.Equal(["PageSize must be between 1 and 1000."], Errors(new QueryEventLogRequest { Page = 1, PageSize = 1001 }));
        Assert.Equal(["EventType is invalid.", "EventLevel is invalid."],
            Errors(new QueryEventLogRequest { Page = 1, PageSize = 10, EventType = (EventType)9, EventLevel = (EventLevel)9 }));
    }

    [Fact]
    public void EventLogQuery_TextLimits_CountTrimmedText()
    {
        // The limits are 128, 256 and 1024 characters, and one character over each fails. The
        // limits count trimmed text, so 128 characters padded with spaces pass, and 300 spaces
        // trim to nothing.
        Assert.Equal(
            ["EventStatus cannot exceed 128 characters.", "Source cannot exceed 256 characters.",
             "DescriptionContains cannot exceed 1024 characters."],
            Errors(new QueryEventLogRequest
            {
                Page = 1, PageSize = 10, EventStatus = new string('s', 129), Source = new string('s', 257),
                DescriptionContains = new string('d', 1025)
            }));
        Assert.Empty(Errors(new QueryEventLogRequest
        {
            Page = 1, PageSize = 10, EventStatus = "  " + new string('s', 128) + "  ", Source = new string(' ', 300)
        }));
    }

    [Fact]
    public void EventLogQuery_TriggerTimes_MustBeOrderedWhenBothGiven()
    {
        // Trigger times are compared only when both are given. Equal times fail, and either time
        // alone passes.
        Assert.Equal(["EndTriggerTime must be greater than StartTriggerTime when both are provided."],
            Errors(new QueryEventLogRequest { Page = 1, PageSize = 10, StartTriggerTime = Start, EndTriggerTime = Start }));
        Assert.Empty(Errors(new QueryEventLogRequest { Page = 1, PageSize = 10, StartTriggerTime = Start }));
        Assert.Empty(Errors(new QueryEventLogRequest { Page = 1, PageSize = 10, EndTriggerTime = Start }));
    }
}
