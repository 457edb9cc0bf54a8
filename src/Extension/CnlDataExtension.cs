/*
 * Reads a channel value's payload as a dynamic object, converts it to a double or a string
 * according to its payload type, and formats any value, including collections, as short display
 * text. Both Try methods go through Get, so the payload type decides which cast is applied.
 */
using Scada.Data.Models;
using Scada.Transport;
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;

namespace Scada.Extension;

public static class CnlDataExtension
{
    public static dynamic? Get(this CnlData cnlData, out PayloadType payloadType)
    {
        payloadType = cnlData.PayloadType;
        return cnlData.Payload.AsDynamic();
    }

    /// <summary>
    /// Integer, floating-point and boolean payloads succeed, with true as 1 and false as 0. Any
    /// other type yields 0 and false. Unsigned values above 2^53 are rounded by the conversion to
    /// double.
    /// </summary>
    public static bool TryGetNumber(this CnlData cnl, out double number)
    {
        switch (cnl.PayloadType)
        {
            case PayloadType.SignedInteger:
                number = (long)cnl.Get(out _);
                return true;
            case PayloadType.UnsignedInteger:
                number = (ulong)cnl.Get(out _);
                return true;
            case PayloadType.FloatingPoint:
                number = (double)cnl.Get(out _);
                return true;
            case PayloadType.Boolean:
                number = (bool)cnl.Get(out _) ? 1 : 0;
                return true;
            default:
                number = 0;
                return false;
        }
    }

    public static bool TryGetString(this CnlData cnl, out string str)
    {
        switch (cnl.PayloadType)
        {
            case PayloadType.String:
                str = cnl.Get(out _).ToString()!;
                return true;
            case PayloadType.Struct:
                str = cnl.Get(out _).ToString()!;
                return true;
            default:
                str = string.Empty;
                return false;
        }
    }

    public static string Print(object value)
    {
        if (value == null)
            return string.Empty;

        if (value is IEnumerable enumerable && value is not string)
        {
            var joined = string.Join(", ", enumerable.Cast<object>().Select(v => v?.ToString()));
            return TruncateString(joined);
        }
        else
        {
            var str = value.ToString();
            return TruncateString(str!);
        }
    }

    private static string TruncateString(string str)
    {
        // Strings of up to 30 characters are kept whole. Longer ones keep only their first 20
        // characters plus the dots, so a 31-character string becomes 23 characters.
        if (str.Length > 30)
            return str.Substring(0, 20) + "...";
        return str;
    }
}
