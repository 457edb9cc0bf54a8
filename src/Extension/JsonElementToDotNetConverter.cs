/*
 * Converts a JsonElement to a value of a CLR type chosen at runtime, without throwing; the bool
 * result reports success and the out value carries the result. TryConvert first handles null, then
 * unwraps Nullable<T>. Arrays come next: Base64 text becomes a byte array, JSON arrays are
 * converted element by element through recursion, and strings holding array text are parsed again
 * and retried. Then string, bool, DateTime, Guid and the integer and floating types are handled.
 * The numeric helpers widen numbers, booleans and numeric strings to long, ulong or double before
 * the range-checked narrowing. Decimal, char and other types not listed return false.
 */
using System.Text.Json;

namespace Scada.Extension
{
    public static class JsonElementToDotNetConverter
    {
        /// 将 JsonElement 依据调用方给定的 CLR 目标类型进行转换
        public static bool TryConvert(JsonElement elem, Type targetType, out object? value)
        {
            // Null is decided before the Nullable unwrap, so the original target type decides
            // whether null is allowed.
            if (elem.ValueKind == JsonValueKind.Null)
            {
                // 引用类型 / Nullable<T> 允许 null；值类型不允许
                if (!targetType.IsValueType || Nullable.GetUnderlyingType(targetType) is not null)
                {
                    // Reference types and Nullable<T> accept null as a successful result.
                    value = null;
                    return true;
                }
                // For example, null for int fails with a null out value.
                value = null;            // 值类型不允许 null
                return false;
            }

            // A non-null value for Nullable<T> converts as T.
            targetType = Nullable.GetUnderlyingType(targetType) ?? targetType;

            /* ---------- 数组处理 ---------- */
            if (targetType.IsArray)
            {
                // byte[] is an array type, so it is always handled in this branch.
                var elemType = targetType.GetElementType()!;
                /* 1) Base64 字符串 => byte[] */
                if (elemType == typeof(byte) && elem.ValueKind == JsonValueKind.String)
                {
                    // A 4-character Base64 string yields 3 bytes. Text that is not Base64, such as
                    // "[1,2]", fails the decode and continues below.
                    if (TryParseBase64(elem.GetString(), out byte[] binary))
                    {
                        value = binary;
                        return true;
                    }
                    // Text that is not Base64 goes on to the array-text form in 3) below.
                }

                /* 2) JSON 数组 */
                if (elem.ValueKind == JsonValueKind.Array)
                {
                    // Items are converted recursively to the element type. The first item that
                    // fails makes the whole array fail with a null value.
                    var list = new List<object?>();
                    foreach (var item in elem.EnumerateArray())
                    {
                        if (!TryConvert(item, elemType, out var convItem))
                        {
                            value = null;
                            return false;
                        }
                        list.Add(convItem);
                    }

                    // 构造强类型数组
                    var arr = Array.CreateInstance(elemType, list.Count);
                    // Array.CreateInstance gives a typed array, for example int[] rather than
                    // object[]. SetValue then unboxes each converted item into its slot.
                    for (int i = 0; i < list.Count; i++)
                        arr.SetValue(list[i], i);

                    value = arr;
                    return true;
                }

                /* 3) “[1,2,3]”字符串也支持 */
                if (elem.ValueKind == JsonValueKind.String &&
                    TryParseJsonArray(elem.GetString(), out var arrElem))
                {
                    // The reparsed element is a real JSON array, so this recursive call takes
                    // branch 2) above and cannot loop back here.
                    return TryConvert(arrElem, targetType, out value);
                }

                // Numbers, booleans and objects given for an array target end here as failures.
                value = null;
                return false;
            }

            /* ---------- 常用单值类型 ---------- */
            if (targetType == typeof(string))
            {
                // Non-string elements give their JSON text, so the number 42 becomes "42".
                value = elem.ValueKind == JsonValueKind.String
                          ? elem.GetString()
                          : elem.ToString();   // 兜底
                return true;
            }

            if (targetType == typeof(bool))
            {
                // Accepts true/false, any integer, and strings parsed as a bool or an integer.
                return TryToBool(elem, out value);
            }

            if (targetType == typeof(DateTime))
            {
                // Only strings that TryGetDateTime accepts, which are ISO 8601 forms, succeed.
                // Numbers such as Unix timestamps fail.
                if (elem.ValueKind == JsonValueKind.String &&
                    elem.TryGetDateTime(out var dt))
                { value = dt; return true; }

                value = null; return false;
            }

            if (targetType == typeof(Guid))
            {
                // A GUID sent as a number or an object fails.
                if (elem.ValueKind == JsonValueKind.String &&
                    Guid.TryParse(elem.GetString(), out var guid))
                { value = guid; return true; }

                value = null; return false;
            }

            if (targetType == typeof(byte[]))
            {
                // 常见：Base64 或 "x2y3z"
                if (elem.ValueKind == JsonValueKind.String &&
                    TryParseBase64(elem.GetString(), out var bin))
                {
                    value = bin; return true;
                }
                // 或者：[105,67,111,...]
                if (elem.ValueKind == JsonValueKind.Array &&
                    TryArrayOfBytes(elem, out byte[] bytes))
                {
                    value = bytes; return true;
                }

                value = null; return false;
            }

            /* ---------- 数值类型 ---------- */
            switch (Type.GetTypeCode(targetType))
            {
                // Each narrow integer type widens through long or ulong and then checks the range.
                // For example, 200 fails for SByte but 100 succeeds. Enum targets report their
                // underlying type code here, so they come out as the underlying integer.
                case TypeCode.SByte:
                    if (TryToInt64(elem, out var l1) && l1 >= sbyte.MinValue && l1 <= sbyte.MaxValue)
                    { value = (sbyte)l1; return true; }
                    break;
                // The unsigned path rejects negatives, so -1 fails for Byte, and 256 fails the
                // range check.
                case TypeCode.Byte:
                    if (TryToUInt64(elem, out var ul1) && ul1 <= byte.MaxValue)
                    { value = (byte)ul1; return true; }
                    break;
                case TypeCode.Int16:
                    if (TryToInt64(elem, out var l2) && l2 >= short.MinValue && l2 <= short.MaxValue)
                    { value = (short)l2; return true; }
                    break;
                case TypeCode.UInt16:
                    if (TryToUInt64(elem, out var ul2) && ul2 <= ushort.MaxValue)
                    { value = (ushort)ul2; return true; }
                    break;
                case TypeCode.Int32:
                    if (TryToInt64(elem, out var l3) && l3 >= int.MinValue && l3 <= int.MaxValue)
                    { value = (int)l3; return true; }
                    break;
                case TypeCode.UInt32:
                    if (TryToUInt64(elem, out var ul3) && ul3 <= uint.MaxValue)
                    { value = (uint)ul3; return true; }
                    break;
                // Int64 and UInt64 need no extra range check because the helper already guarantees
                // the range.
                case TypeCode.Int64:
                    if (TryToInt64(elem, out var l4))
                    { value = l4; return true; }
                    break;
                case TypeCode.UInt64:
                    if (TryToUInt64(elem, out var ul4))
                    { value = ul4; return true; }
                    break;
                // The double is cast to float. A value beyond the float range, such as 1e39,
                // becomes infinity rather than failing.
                case TypeCode.Single:
                    if (TryToDouble(elem, out var d1))
                    { value = (float)d1; return true; }
                    break;
                case TypeCode.Double:
                    if (TryToDouble(elem, out var d2))
                    { value = d2; return true; }
                    break;
            }

            /* ---------- fallback ---------- */
            value = null;
            // Decimal, char and every other type code not listed fail here.
            return false;
        }

        /* ------------- 辅助函数 ------------- */

        /// bool 兼容布尔、数字、字符串
        private static bool TryToBool(JsonElement e, out object? v)
        {
            // Numbers count as true whenever they are non-zero, so 2 and -1 are both true. A
            // fractional number such as 0.5 fails TryGetInt64 and returns false.
            switch (e.ValueKind)
            {
                case JsonValueKind.True:
                    v = true; return true;
                case JsonValueKind.False:
                    v = false; return true;
                case JsonValueKind.Number:
                    if (e.TryGetInt64(out var n)) { v = n != 0; return true; }
                    break;
                case JsonValueKind.String:
                    var s = e.GetString();
                    // bool.TryParse ignores case and surrounding whitespace, so " FALSE " reads as
                    // false.
                    if (bool.TryParse(s, out var b)) { v = b; return true; }
                    if (long.TryParse(s, System.Globalization.NumberStyles.Integer,
                                     System.Globalization.CultureInfo.InvariantCulture, out var sn))
                    { v = sn != 0; return true; }
                    break;
            }
            v = null; return false;
        }

        /// 把任何数值型 JSON 快速转成 long
        private static bool TryToInt64(JsonElement e, out long v)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    // TryGetInt64 fails for fractional values and for integers beyond the long
                    // range. Those cases then try the double path.
                    if (e.TryGetInt64(out v)) return true;
                    // Non-integral numbers are truncated toward zero, so 3.9 becomes 3 and -3.9
                    // becomes -3. Numbers beyond the long range fail.
                    if (e.TryGetDouble(out var d) && d >= long.MinValue && d < long.MaxValue) { v = (long)d; return true; }
                    break;
                // Booleans widen to 1 and 0, so true converts to any numeric target as 1.
                case JsonValueKind.True: v = 1; return true;
                case JsonValueKind.False: v = 0; return true;
                case JsonValueKind.String:
                    if (long.TryParse(e.GetString(), System.Globalization.NumberStyles.Integer,
                                      System.Globalization.CultureInfo.InvariantCulture, out v))
                        return true;
                    // A string that is not a plain integer is tried as a double. "1e3" gives 1000
                    // and "3.7" gives 3.
                    if (double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float,
                                      System.Globalization.CultureInfo.InvariantCulture, out var d2)
                        && d2 >= long.MinValue && d2 < long.MaxValue)
                    { v = (long)d2; return true; }
                    break;
            }
            v = 0; return false;
        }

        /// 把任何数值型 JSON 快速转成 ulong
        private static bool TryToUInt64(JsonElement e, out ulong v)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    if (e.TryGetUInt64(out v)) return true;
                    // Negative doubles are rejected, so -0.5 fails instead of truncating to 0, and
                    // so are numbers beyond the ulong range.
                    if (e.TryGetDouble(out var d) && d >= 0 && d < ulong.MaxValue) { v = (ulong)d; return true; }
                    break;
                // As in TryToInt64, booleans map to 1 and 0.
                case JsonValueKind.True: v = 1; return true;
                case JsonValueKind.False: v = 0; return true;
                case JsonValueKind.String:
                    if (ulong.TryParse(e.GetString(), System.Globalization.NumberStyles.Integer,
                                     System.Globalization.CultureInfo.InvariantCulture, out v))
                        return true;
                    // Strings such as "2.9" give 2. Negative strings such as "-0.5" fail the d2 >=
                    // 0 check.
                    if (double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float,
                                     System.Globalization.CultureInfo.InvariantCulture, out var d2)
                        && d2 >= 0 && d2 < ulong.MaxValue)
                    { v = (ulong)d2; return true; }
                    break;
            }
            v = 0; return false;
        }

        /// 把任何数值型 JSON 快速转成 double
        private static bool TryToDouble(JsonElement e, out double v)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    // Any JSON number text is taken as a double, which may lose precision for long
                    // integers.
                    if (e.TryGetDouble(out v)) return true;
                    break;
                case JsonValueKind.True: v = 1; return true;
                case JsonValueKind.False: v = 0; return true;
                case JsonValueKind.String:
                    if (double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float,
                                      System.Globalization.CultureInfo.InvariantCulture, out v))
                        return true;
                    break;
            }
            v = 0; return false;
        }

        private static bool TryParseBase64(string s, out byte[] bytes)
        {
            // On any exception the method returns false with an empty array, never null.
            try { bytes = Convert.FromBase64String(s); return true; }
            catch { bytes = Array.Empty<byte>(); return false; }
        }

        /// <summary>
        /// Builds bytes from an array whose items are numbers from 0 to 255 or integer strings such
        /// as "255". A single bad item, such as 256, -1 or 1.5, fails the whole array.
        /// </summary>
        private static bool TryArrayOfBytes(JsonElement arr, out byte[] bytes)
        {
            if (arr.ValueKind != JsonValueKind.Array)
            {
                bytes = Array.Empty<byte>(); return false;
            }

            var list = new List<byte>();
            foreach (var e in arr.EnumerateArray())
            {
                if (e.ValueKind == JsonValueKind.Number &&
                    e.TryGetUInt32(out var n) && n <= byte.MaxValue)
                {
                    list.Add((byte)n);
                    continue;
                }
                if (e.ValueKind == JsonValueKind.String &&
                    byte.TryParse(e.GetString(), System.Globalization.NumberStyles.Integer,
                                  System.Globalization.CultureInfo.InvariantCulture, out var b))
                {
                    list.Add(b);
                    continue;
                }

                bytes = Array.Empty<byte>();
                return false;
            }
            bytes = list.ToArray();
            return true;
        }

        /// 把 "\"[1, 2]\"" 之类解析成 JsonElement(Array)
        private static bool TryParseJsonArray(string? s, out JsonElement arr)
        {
            try
            {
                // Text that is not valid JSON throws here, and the empty catch turns that into a
                // false result.
                using var doc = JsonDocument.Parse(s!);
                if (doc.RootElement.ValueKind == JsonValueKind.Array)
                {
                    // Clone is needed because the document is disposed when this method returns.
                    // Without it the returned element would point into freed memory.
                    arr = doc.RootElement.Clone();
                    return true;
                }
            }
            catch { }
            arr = default; return false;
        }
    }
}
