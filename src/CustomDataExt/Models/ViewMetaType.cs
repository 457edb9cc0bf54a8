namespace Scada.CustomDataExt.Models
{
    /// <summary>
    /// Kind of a custom view node.
    /// </summary>
    public enum ViewMetaType
    {
        View,
        Folder
    }
}
