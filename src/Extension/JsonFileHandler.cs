/*
 * Saves an object to a file as indented JSON and reads one back. Both directions use
 * System.Text.Json with default options, plus indentation when writing.
 */
using System.IO;
using System.Text.Json;

namespace Scada.Extension;

public class JsonFileHandler
{
    // 将对象序列化为JSON字符串并保存到文件中
    public static void SerializeToFile<T>(T obj, string filePath)
    {
        var options = new JsonSerializerOptions
        {
            WriteIndented = true
        };
        string json = JsonSerializer.Serialize(obj, options);
        // WriteAllText creates the file or overwrites it completely.
        File.WriteAllText(filePath, json);
    }

    // 从文件中读取JSON字符串并反序列化为对象
    public static T DeserializeFromFile<T>(string filePath)
    {
        // The existence check gives a FileNotFoundException that names the path before any read is
        // attempted.
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException($"文件 {filePath} 不存在");
        }

        string json = File.ReadAllText(filePath);
        // A file whose content is the JSON literal null yields default(T).
        return JsonSerializer.Deserialize<T>(json);
    }
}
