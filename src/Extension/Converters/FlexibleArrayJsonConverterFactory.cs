/*
 * Makes every array type handled by FlexibleArrayJsonConverter<T>. It builds the closed generic
 * converter at runtime by reflection, using the array's element type as T.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Scada.Extension.Converters;

/// <summary>
/// 通用的泛型转换器工厂，用于处理任意类型的数组
/// </summary>
public class FlexibleArrayJsonConverterFactory : JsonConverterFactory
{
    public override bool CanConvert(Type typeToConvert)
    {
        // 检查是否为数组类型
        return typeToConvert.IsArray && typeToConvert.GetElementType() != null;
    }

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        // 获取数组元素类型
        var elementType = typeToConvert.GetElementType();

        // 创建对应元素类型的转换器
        var converterType = typeof(FlexibleArrayJsonConverter<>).MakeGenericType(elementType);
        // Each call creates a new converter instance.
        return (JsonConverter)Activator.CreateInstance(converterType);
    }
}
