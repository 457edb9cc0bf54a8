/*
 * Reads a bool leniently. It accepts true and false tokens, null, integer numbers, and strings
 * such as yes/no/1/0 and 是/否, which are trimmed and compared in lower case. It writes a normal
 * JSON boolean.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Scada.Extension.Converters;

public class FlexibleBoolJsonConverter : JsonConverter<bool>
{
    public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // 处理不同的 JSON 值类型
        switch (reader.TokenType)
        {
            case JsonTokenType.True:
                return true;
            case JsonTokenType.False:
            // A null token reads as false instead of failing.
            case JsonTokenType.Null:
                return false;
            case JsonTokenType.String:
                // 处理字符串表示的布尔值
                string value = reader.GetString()?.Trim().ToLowerInvariant();
                if (string.IsNullOrEmpty(value))
                    return false;

                // 支持的布尔值字符串格式
                switch (value)
                {
                    case "true":
                    case "yes":
                    case "1":
                    case "是":
                        return true;
                    case "false":
                    case "no":
                    case "0":
                    case "否":
                        return false;
                }
                // Strings outside the lists above, such as "y" or "on", fall through to the
                // exception.
                break;

            case JsonTokenType.Number:
                // 处理数字表示的布尔值
                if (reader.TryGetInt32(out int intValue))
                {
                    // Any integer of 1 or more is true, so 2 gives true. Zero and negatives give
                    // false, so -1 gives false. A fractional number such as 0.5 fails TryGetInt32
                    // and reaches the exception.
                    return intValue >= 1;
                }
                break;
        }

        throw new JsonException($"The value '{reader.GetString()}' cannot be converted to a boolean.");
    }

    public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
    {
        writer.WriteBooleanValue(value);
    }
}
