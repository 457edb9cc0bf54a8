/*
 * Fills a table from an embedded XML resource named after it, such as Scada.StaticData.Units.xml
 * for a table named Units. It returns false when no bytes come back or when reading or loading
 * throws.
 */
using Scada.Data.Tables;

namespace Scada.Extension;

public static class StaticDataExt
{
    private const string StaticDataResourceName = "Scada.StaticData.{0}.xml";

    public static bool TryLoadTableWithStaticData(IBaseTable table)
    {
        var resourcePath = string.Format(StaticDataResourceName, table.Name);

        try
        {
            var xmlBytes = ResourceReader.ReadEmbeddedResourceAsByteArray(resourcePath);

            if (xmlBytes != null)
            {
                table.LoadFromBytes(xmlBytes);
                return true;
            }
        }
        catch
        {
        }

        return false;
    }
}
