namespace Scada.ComponentModel
{
    /// <summary>
    /// Specifies a description of a member, read by EnumHelper as display text.
    /// </summary>
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
