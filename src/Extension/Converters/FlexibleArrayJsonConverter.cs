/*
 * Reads a T[] from either a real JSON array or a JSON string, and writes a T[] back as a plain
 * JSON array. Read branches on the current token. For an array token, each element is deserialized
 * with the same options. For a string token, the text is trimmed: empty text gives an empty array,
 * bracketed text is parsed as JSON, and any other text is split on commas and each piece is
 * converted by ConvertToTargetType. Any failure, including an unsupported token, is rethrown as a
 * JsonException that keeps the original as its inner exception.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Scada.Extension.Converters;

public class FlexibleArrayJsonConverter<T> : JsonConverter<T[]>
{
    public override T[] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        try
        {
            // 处理 JSON 数组
            if (reader.TokenType == JsonTokenType.StartArray)
            {
                // 创建一个列表以收集数组元素
                var list = new List<T>();

                // Each Read moves past the previous element. Deserialize consumes a whole nested
                // object or array, so the next Read lands on the following element or on EndArray.
                while (reader.Read())
                {
                    if (reader.TokenType == JsonTokenType.EndArray)
                    {
                        break;
                    }

                    // Going through the serializer with the caller's options means converters
                    // registered for T also handle each element.
                    var element = JsonSerializer.Deserialize<T>(ref reader, options);
                    list.Add(element);
                }

                return list.ToArray();
            }

            // 处理字符串形式的数组（如 "[1,2,3]" 或 "1,2,3"）
            if (reader.TokenType == JsonTokenType.String)
            {
                // 获取字符串值并去除两端的空格
                var stringValue = reader.GetString()?.Trim();

                // 检查是否为空字符串
                if (string.IsNullOrWhiteSpace(stringValue))
                {
                    // An empty or whitespace-only string gives a zero-length array, not null.
                    return new T[0]; // 返回空数组
                }

                // 检查字符串是否为 JSON 数组格式
                if (stringValue.StartsWith("[") && stringValue.EndsWith("]"))
                {
                    // 将字符串解析为 JSON 数组
                    using var jsonDoc = JsonDocument.Parse(stringValue);

                    // Bracketed text that is not valid JSON makes Parse throw. That exception
                    // reaches the catch below rather than falling back to comma splitting.
                    if (jsonDoc.RootElement.ValueKind == JsonValueKind.Array)
                    {
                        var list = new List<T>();
                        // Each element's raw text is deserialized again, so converters for T in
                        // options apply here too. For example, "[\"1\",\"2\"]" read as int[] needs
                        // a lenient int converter to succeed.
                        foreach (var element in jsonDoc.RootElement.EnumerateArray())
                        {
                            // 重新序列化并反序列化每个元素
                            var item = JsonSerializer.Deserialize<T>(element.GetRawText(), options);
                            list.Add(item);
                        }

                        return list.ToArray();
                    }
                }

                // 如果不是标准 JSON 数组格式，尝试按逗号分隔处理
                return stringValue.Split(',')
                    .Select(s => s.Trim())
                    .Select(s => ConvertToTargetType(s))
                    .ToArray();
            }

            // Numbers, booleans and objects at the top level end up here.
            throw new JsonException($"The JSON token type '{reader.TokenType}' is not supported for array deserialization.");
        }
        catch (Exception ex)
        {
            // This also wraps the JsonException thrown just above, so that message appears nested
            // inside this one.
            throw new JsonException($"An error occurred while deserializing to '{typeof(T[])}': {ex.Message}", ex);
        }
    }

    public override void Write(Utf8JsonWriter writer, T[] value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartArray();
        foreach (var item in value)
        {
            // Items go through the serializer with the same options, so element converters shape
            // the output.
            JsonSerializer.Serialize(writer, item, options);
        }

        writer.WriteEndArray();
    }

    /// <summary>
    /// Converts one piece of comma-separated text. For example, "1, 2,3" read as int[] is split,
    /// trimmed and converted into [1,2,3]. Text that cannot be converted throws, and Read's catch
    /// wraps the error.
    /// </summary>
    private static T ConvertToTargetType(string s)
    {
        // 尝试将字符串转换为目标类型
        if (typeof(T) == typeof(string))
        {
            return (T)(object)s;
        }

        if (typeof(T).IsEnum)
        {
            // The final true argument makes enum names match regardless of case, so "red" and
            // "RED" both parse to a member named Red.
            return (T)Enum.Parse(typeof(T), s, true);
        }

        if (typeof(T) == typeof(Guid))
        {
            return (T)(object)Guid.Parse(s);
        }

        if (typeof(T) == typeof(DateTime))
        {
            // Dates and Convert.ChangeType use the invariant culture, as the parsing elsewhere does.
            return (T)(object)DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        // Other types must be IConvertible. Parsing uses the invariant culture, so "1.5" is read
        // with a dot as the decimal separator on any machine.
        return (T)Convert.ChangeType(s, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
    }
}
