using System.Text.Json.Serialization;

namespace Scada.CustomDataExt.Models
{
    
    /// <summary>
    /// Metadata for one custom view or folder; the view content itself lives in a separate file
    /// named after the Id.
    /// </summary>
    public class ViewMeta
    {
        /// <summary>
        /// Custom view unique identifier.
        /// <para>自定义视图唯一标识.</para>
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Custom view name.
        /// <para>自定义视图名称.</para>
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// 类型（View/Folder）
        /// </summary>
        public ViewMetaType Type { get; set; } = ViewMetaType.View;

        /// <summary>
        /// 排序（越小越靠前）
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Is visible to the user.
        /// <para>是否可见.</para>
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// 父节点 Id（Folder 节点用于组织视图； View 节点可选，用于在某个目录下展示）
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// 实际 XML 文件名（id + 扩展名）
        /// </summary>
        [JsonIgnore]
        public string FileName => $"{Id:D}.xview";
    }
}
