/*
 * Validates event-log paging and filter requests. It checks the page and page-size bounds and
 * checks the optional enum filters only when they are supplied. It caps the length of the text
 * filters and requires the trigger times to be in order when both ends are given.
 */
using FluentValidation;
using Scada.Data.Models.EventLogDomain;

namespace Scada.Data.Validator
{
    public sealed class QueryEventLogRequestValidator : AbstractValidator<QueryEventLogRequest>
    {
        public QueryEventLogRequestValidator()
        {
            RuleFor(x => x.Page)
                .GreaterThanOrEqualTo(1)
                .WithMessage("Page must be greater than or equal to 1.");

            // Caps a page at 1000 rows, so a PageSize of 0 or 1001 is rejected.
            RuleFor(x => x.PageSize)
                .InclusiveBetween(1, 1000)
                .WithMessage("PageSize must be between 1 and 1000.");

            // Because of the When condition, an absent filter passes and only a set value outside
            // the enum fails.
            RuleFor(x => x.EventType)
                .IsInEnum()
                .When(x => x.EventType.HasValue)
                .WithMessage("EventType is invalid.");

            RuleFor(x => x.EventLevel)
                .IsInEnum()
                .When(x => x.EventLevel.HasValue)
                .WithMessage("EventLevel is invalid.");

            // Blank values pass; otherwise length is measured after trimming, so 130 characters
            // including two surrounding spaces still passes at 128.
            RuleFor(x => x.EventStatus)
                .Must(s => string.IsNullOrWhiteSpace(s) || s.Trim().Length <= 128)
                .WithMessage("EventStatus cannot exceed 128 characters.");

            RuleFor(x => x.Source)
                .Must(s => string.IsNullOrWhiteSpace(s) || s.Trim().Length <= 256)
                .WithMessage("Source cannot exceed 256 characters.");

            RuleFor(x => x.DescriptionContains)
                .Must(s => string.IsNullOrWhiteSpace(s) || s.Trim().Length <= 1024)
                .WithMessage("DescriptionContains cannot exceed 1024 characters.");

            // The end must be strictly later, so equal start and end times fail.
            When(x => x.StartTriggerTime.HasValue && x.EndTriggerTime.HasValue, () =>
            {
                RuleFor(x => x)
                    .Must(x => x.EndTriggerTime > x.StartTriggerTime)
                    .WithMessage("EndTriggerTime must be greater than StartTriggerTime when both are provided.");
            });
        }
    }
}
