/*
 * Reads embedded manifest resources as text, as deserialized JSON, or as raw bytes. When no
 * assembly is given, each method uses the assembly declaring the method that called it, found
 * through a stack trace. The string reader takes the first resource name that ends with the given
 * text, while the byte reader needs the exact full name. On failure, the string reader throws, the
 * JSON reader logs to the console and returns null, and the byte reader returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace Scada.Extension;

public static class ResourceReader
{
    /// <summary>
    /// 读取嵌入式资源并返回字符串
    /// </summary>
    /// <param name="resourceName">资源名称</param>
    /// <param name="assembly">资源所在的程序集（默认为当前执行程序集）</param>
    /// <returns>资源内容的字符串</returns>
    public static string ReadEmbeddedResourceAsString(string resourceName, Assembly assembly = null)
    {
        if (assembly == null)
        {
            // Frame 1 is the method that called this one, so a resource in the caller's own
            // assembly is found without passing it.
            assembly = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().DeclaringType.Assembly;
        }

        var all = assembly.GetManifestResourceNames();
        // A suffix match lets "config.json" find "Scada.Resources.config.json". If several names
        // end with the same text, the first in the manifest list wins.
        resourceName = all.FirstOrDefault(x => x.EndsWith(resourceName));
        using (Stream stream = resourceName == null ? null : assembly.GetManifestResourceStream(resourceName))
        {
            if (stream == null)
            {
                throw new Exception("Resource not found.");
            }

            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }

    public static T ReadEmbeddedResourceAsJson<T>(string resourceName, Assembly assembly = null) where T : class
    {
        try
        {
            if (assembly == null)
            {
                // The assembly is resolved here because inside ReadEmbeddedResourceAsString frame
                // 1 would be this method, so it would search the ResourceReader assembly.
                assembly = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().DeclaringType.Assembly;
            }

            var jsonString = ReadEmbeddedResourceAsString(resourceName, assembly);
            return JsonSerializer.Deserialize<T>(jsonString);
        }
        catch (Exception e)
        {
            // Every failure is swallowed, from a missing resource to bad JSON, and the caller only
            // sees null.
            Console.WriteLine(e);
            return null;
        }
    }

    public static byte[] ReadEmbeddedResourceAsByteArray(string resourceName, Assembly assembly = null)
    {
        if (assembly == null)
        {
            assembly = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().DeclaringType.Assembly;
        }

        // Unlike the string reader there is no suffix lookup, so resourceName must be the full
        // manifest name.
        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
        {
            if (stream == null)
            {
                return null;
            }

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
