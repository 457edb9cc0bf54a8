/*
 * Does calendar arithmetic for UTC instants in a zone given as a whole-hour offset. Each method
 * shifts the instant to local wall-clock time, truncates it to the start of the day, month or year
 * or adds months or years there, then shifts back and tags the result as UTC. Every method except
 * SpecifyKindAs rejects a DateTime whose Kind is not Utc.
 */
using System;

namespace Scada.Extension
{
    public static class DateTimeExt
    {
        public static DateTime GetTimeZoneDayStartUtc(this DateTime utcTime, int utcOffset)
        {
            if (utcTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("utcTime 必须是 UTC 类型", nameof(utcTime));

            // 先按时区计算出“当地日期的开始”
            DateTime localTime = utcTime.AddHours(utcOffset);
            // Example: 18:00 UTC with offset 8 is 02:00 local time on the next day. That day's
            // local midnight is 16:00 UTC on the input's own day.
            DateTime localStart = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0, DateTimeKind.Unspecified);

            // 再转回 UTC
            return DateTime.SpecifyKind(localStart.AddHours(-utcOffset), DateTimeKind.Utc);
        }

        public static DateTime GetTimeZoneMonthStartUtc(this DateTime utcTime, int utcOffset)
        {
            if (utcTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("utcTime 必须是 UTC 类型", nameof(utcTime));
            // Offsets are whole hours, so zones with half-hour offsets cannot be expressed.
            DateTime localTime = utcTime.AddHours(utcOffset);
            DateTime localStart = new DateTime(localTime.Year, localTime.Month, 1, 0, 0, 0, DateTimeKind.Unspecified);
            return DateTime.SpecifyKind(localStart.AddHours(-utcOffset), DateTimeKind.Utc);
        }

        public static DateTime GetTimeZoneYearStartUtc(this DateTime utcTime, int utcOffset)
        {
            if (utcTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("utcTime 必须是 UTC 类型", nameof(utcTime));
            DateTime localTime = utcTime.AddHours(utcOffset);
            DateTime localStart = new DateTime(localTime.Year, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
            return DateTime.SpecifyKind(localStart.AddHours(-utcOffset), DateTimeKind.Utc);
        }

        public static DateTime AddMonthsByTimeZone(this DateTime utcTime, int utcOffset, int months)
        {
            if (utcTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("utcTime 必须是 UTC 类型", nameof(utcTime));
            DateTime localTime = utcTime.AddHours(utcOffset);
            // AddMonths clamps to the last day of the target month, so local day 31 plus one month
            // lands on day 30 or earlier.
            DateTime newLocal = localTime.AddMonths(months);
            return DateTime.SpecifyKind(newLocal.AddHours(-utcOffset), DateTimeKind.Utc);
        }

        public static DateTime AddYearsByTimeZone(this DateTime utcTime, int utcOffset, int year)
        {
            if (utcTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("utcTime 必须是 UTC 类型", nameof(utcTime));
            DateTime localTime = utcTime.AddHours(utcOffset);
            DateTime newLocal = localTime.AddYears(year);
            return DateTime.SpecifyKind(newLocal.AddHours(-utcOffset), DateTimeKind.Utc);
        }

        ///<summary>
        /// 设置类别 打标签，不会改变时间
        ///</summary>
        public static DateTime SpecifyKindAs(this DateTime time, DateTimeKind kind)
        {
            return DateTime.SpecifyKind(time, kind);
        }
    }
}
