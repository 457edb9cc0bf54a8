/*
 * Builds a converter for each enum type. Read accepts numbers, [EnumMember] values, member names
 * in any case, numeric strings and, for [Flags] enums, comma-joined names. Write emits the enum's
 * ToString text. The inner generic class fills three static lookup dictionaries once per enum type
 * in its static constructor. Every read of a string then checks them in a fixed order before
 * trying the flags parse.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Scada.Extension.Converters;

public class FlexibleEnumJsonConverterFactory : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert.IsEnum;
    }

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        var converterType = typeof(FlexibleEnumJsonConverterInner<>).MakeGenericType(typeToConvert);
        return (JsonConverter)Activator.CreateInstance(converterType);
    }

    private class FlexibleEnumJsonConverterInner<T> : JsonConverter<T> where T : struct, Enum
    {
        /// <summary>
        /// These maps are static per closed generic type. Each enum type therefore gets its own
        /// maps, filled once and shared by every converter instance for that enum.
        /// </summary>
        private static readonly Dictionary<string, T> _nameMap = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, T> _enumMemberMap = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<int, T> _valueMap = new Dictionary<int, T>();

        static FlexibleEnumJsonConverterInner()
        {
            // 缓存枚举元数据
            var fields = typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var field in fields)
            {
                var name = field.Name;
                var value = (T)field.GetValue(null);
                var intValue = Convert.ToInt32(value);

                _nameMap[name] = value;
                // When two names share one numeric value, this map keeps whichever field is
                // processed last. The name map still holds both names.
                _valueMap[intValue] = value;

                var enumMemberAttr = field.GetCustomAttribute<EnumMemberAttribute>();
                if (enumMemberAttr?.Value != null)
                {
                    // Only fields carrying an EnumMember value are added. Read checks these before
                    // plain names.
                    _enumMemberMap[enumMemberAttr.Value] = value;
                }
            }
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                // JSON 数字直接转换（使用缓存）
                var intValue = reader.GetInt32();
                // Only values declared as members are accepted. For a flags enum with members 1
                // and 2, the number 3 throws even though 1|2 is valid.
                if (_valueMap.TryGetValue(intValue, out var value))
                {
                    return value;
                }
                throw new JsonException($"Cannot parse {typeof(T).Name} from numeric value {intValue}");
            }
            else if (reader.TokenType == JsonTokenType.String)
            {
                var jsonStr = reader.GetString();

                // 优先级：EnumMember > 枚举名称（不区分大小写） > 数值字符串
                if (_enumMemberMap.TryGetValue(jsonStr, out var membermatched))
                {
                    return membermatched;
                }

                if (_nameMap.TryGetValue(jsonStr, out var namematched))
                {
                    return namematched;
                }

                // 最后尝试直接解析为数值
                if (int.TryParse(jsonStr, out var intValue) && _valueMap.TryGetValue(intValue, out var numMatched))
                {
                    // A string such as "2" succeeds here only when 2 is a declared member value.
                    return numMatched;
                }

                // A combined value of a flags enum is written as comma-joined names.
                if (typeof(T).IsDefined(typeof(FlagsAttribute), false) && Enum.TryParse<T>(jsonStr, true, out var flagsMatched))
                {
                    // This path also accepts combined values such as "A, B", and Enum.TryParse
                    // accepts digit strings for a flags enum.
                    return flagsMatched;
                }

                throw new JsonException($"Cannot parse {typeof(T).Name} from string value '{jsonStr}'");
            }
            else
            {
                throw new JsonException($"Unsupported token type for enum deserialization: {reader.TokenType}");
            }
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            // ToString gives member names, not EnumMember values. A flags combination is written
            // as "A, B", which Read accepts through the flags path.
            writer.WriteStringValue(value.ToString());
        }
    }
}
