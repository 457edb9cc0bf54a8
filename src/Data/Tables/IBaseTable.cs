namespace Scada.Data.Tables
{
    /// <summary>
    /// A table that can be filled from XML bytes.
    /// </summary>
    public interface IBaseTable
    {
        string Name { get; }

        void LoadFromBytes(byte[] bytes);
    }
}
