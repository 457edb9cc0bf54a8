using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Scada.Extension.Converters
{
    /// <summary>
    /// 序列化：Kind 为 Utc 或 Unspecified 时按 UTC 转换成目标时区，Local 原样保留，均按照指定格式输出。<br/>
    /// 反序列化：只能接受国内隐式本地 或 带 Z 结尾带时区信息的UTC。尤其一定确保**时区信息**。
    /// </summary>
    public class LocalDateTimeConverter : JsonConverter<DateTime>
    {
        private readonly string _format;
        private readonly TimeZoneInfo _tz;

        /// <summary>
        /// The default format has no offset, so the written text does not carry its time zone.
        /// </summary>
        public LocalDateTimeConverter(
            string format = "yyyy-MM-dd HH:mm:ss",
            string timeZoneId = null)      // null = 系统时区
        {
            _format = format;
            _tz = string.IsNullOrEmpty(timeZoneId)
                ? TimeZoneInfo.Local
                : TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        }

        public override DateTime Read(ref Utf8JsonReader reader,
                                      Type typeToConvert,
                                      JsonSerializerOptions options)
        {
            var str = reader.GetString();
            // Empty strings become default(DateTime). A JSON null token also ends up here.
            if (string.IsNullOrWhiteSpace(str)) return default;

            // Text with no offset is taken as time in _tz, and text ending in Z or carrying an
            // offset is honoured. The result is always UTC.
            var parsed = DateTime.Parse(str, null, DateTimeStyles.None);
            return parsed.Kind == DateTimeKind.Unspecified
                ? TimeZoneInfo.ConvertTimeToUtc(parsed, _tz)              // 前端本地时间发来无Z -> 认作本地
                : parsed.ToUniversalTime();
        }

        public override void Write(Utf8JsonWriter writer,
                                   DateTime value,
                                   JsonSerializerOptions options)
        {
            // Unspecified values are treated as UTC. Local values are written as they are, without
            // converting them to _tz.
            DateTime local = value.Kind switch
            {
                DateTimeKind.Utc => TimeZoneInfo.ConvertTimeFromUtc(value, _tz),
                DateTimeKind.Unspecified => TimeZoneInfo.ConvertTimeFromUtc(
                                           DateTime.SpecifyKind(value, DateTimeKind.Utc), _tz),
                DateTimeKind.Local => value,
                _ => value
            };

            writer.WriteStringValue(local.ToString(_format));
        }
    }
}
