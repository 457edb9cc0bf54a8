/*
 * Validates a calculation query request with FluentValidation. The channel list must be present
 * and each entry at least five characters long. The mode must be a defined enum value, and further
 * rules apply only to the mode chosen.
 */
using FluentValidation;
using Scada.Data.Dto.DataQuery;

namespace Scada.Data.Validator
{
    public  class QueryCalculateRequestValidator : AbstractValidator<QueryCalculateRequest>
    {

        public QueryCalculateRequestValidator()
        {
            RuleFor(x => x.Cnls)
                .NotEmpty()
                .WithMessage("Cnls (channel and calculation item list) cannot be null or empty.");

            // Each list entry is checked on its own, so a four-character entry fails the length
            // rule even when the list itself is valid.
            RuleForEach(x => x.Cnls)
                .NotEmpty()
                .WithMessage("Channel code cannot be empty.")
                .MinimumLength(5)
                .WithMessage("Channel code must end with Like '.MAX', '.MIN', etc.");

            RuleFor(x => x.Mode)
                .IsInEnum()
                .WithMessage("Mode (query mode) is invalid.");

         

            // Range mode requires both bounds. The ordering check runs only when both are set, so
            // a missing bound reports just its own required error.
            When(x => x.Mode == QueryMode.Range, () =>
            {
                RuleFor(x => x.TimeStart)
               .NotNull()
               .WithMessage("TimeStart (start time) is required when Mode is Range.");
            RuleFor(x => x.TimeEnd)
                .NotNull()
                .WithMessage("TimeEnd (end time) is required when Mode is Range.");

                RuleFor(x => x)
                    .Must(x => x.TimeEnd > x.TimeStart)
                    .When(x => x.TimeStart.HasValue && x.TimeEnd.HasValue)
                    .WithMessage("TimeEnd must be greater than TimeStart when Mode is Range.");
            });

            When(x => x.Mode == QueryMode.Recent, () =>
            {
                // Recent mode needs a Duration, and it must be positive, so a Duration of 0 fails.
                RuleFor(x => x.Duration)
                .NotNull()
                .WithMessage("Duration (recent period in seconds) is required when Mode is Recent.")
                .GreaterThan(0)
                .WithMessage("Duration must be greater than 0 when Mode is Recent.");
            });
        }
    }
}
