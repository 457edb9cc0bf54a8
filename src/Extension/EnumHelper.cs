/*
 * Resolves display text for enum values from their attributes and caches it per value in a shared
 * dictionary that SetDisplayString can overwrite. The bulk methods run every value of an enum type
 * through the same lookup.
 */
using Scada.ComponentModel;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Scada.Extension;

public static class EnumHelper
{
    private static readonly ConcurrentDictionary<Enum, string> EnumDisplayCache = new();

    // 获取枚举值的显示文本
    public static string GetDisplayString(Enum value)
    {
        // 先检查缓存，如果存在则直接返回
        if (EnumDisplayCache.TryGetValue(value, out var cachedValue))
            return cachedValue;

        // GetField finds nothing for a combined flags value or an undefined number, because
        // ToString then gives text such as "A, B" or "5" that names no field. Such values fall
        // through to their ToString text.
        var field = value.GetType().GetField(value.ToString());
        var display = field?.GetCustomAttribute<DisplayAttribute>();
        // Sources are tried in order: the Display name, the EnumMember value, the Scada
        // Description, the System.ComponentModel Description, then the plain name. The first
        // non-null one is cached.
        if (display?.GetName() != null)
            return CacheResult(value, display.GetName()!);

        var emAttr = field?.GetCustomAttribute<EnumMemberAttribute>();
        if (emAttr?.Value != null)
            return CacheResult(value, emAttr.Value);

        var scadaDescAttr = field?.GetCustomAttribute<ComponentModel.DescriptionAttribute>();
        if (scadaDescAttr is not null && scadaDescAttr.Description is not null)
            return CacheResult(value, scadaDescAttr.Description);

        var descAttr = field?.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
        if (descAttr != null && descAttr.Description != null)
            return CacheResult(value, descAttr.Description);

        return CacheResult(value, value.ToString());
    }

    // 辅助方法：存储缓存并返回结果
    private static string CacheResult(Enum value, string displayText)
    {
        // Racing threads may compute the same text; the first write wins, so text that
        // SetDisplayString stored meanwhile is kept.
        return EnumDisplayCache.GetOrAdd(value, displayText);
    }

    //自定义替换特定枚举的描述文本
    public static void SetDisplayString(Enum value, string displayText)
    {
        // Unlike CacheResult, this replaces any existing entry, so custom text wins over attribute
        // text whether it is set before or after the first lookup.
        EnumDisplayCache[value] = displayText;
    }

    // 获取枚举类型的所有值
    public static TEnum[] GetAll<TEnum>() where TEnum : struct, Enum
    {
        return (TEnum[])Enum.GetValues(typeof(TEnum));
    }

    // 获取枚举类型的所有显示文本
    public static string[] GetAllText<TEnum>() where TEnum : struct, Enum
    {
        return GetAll<TEnum>().Select(e => GetDisplayString(e)).ToArray();
    }

    // 获取枚举值和其显示文本的对应集合
    public static (TEnum, string)[] GetPairs<TEnum>() where TEnum : struct, Enum
    {
        return GetAll<TEnum>().Select(e => (e, GetDisplayString(e))).ToArray();
    }
}
