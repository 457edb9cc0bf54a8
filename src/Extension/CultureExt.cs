/*
 * Reads a saved language code from a file under the user's application data folder and maps it to
 * a culture name. A missing or unreadable file, or any unlisted code, gives en-GB.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Scada.Extension;

internal static class CultureExt
{
    internal static string ReadDefault()
    {
        var defaultLang = "";
        try
        {
            defaultLang = File.ReadAllText(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bridavel IDE",
                    "defaultLang"));
        }
        catch
        {
        }

        return defaultLang switch
        {
            "1033" => "en-GB",
            "2052" => "zh-Hans",
            "1049" => "ru-RU",
            _ => "en-GB"
        };
    }
}
