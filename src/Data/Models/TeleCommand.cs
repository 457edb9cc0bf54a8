namespace Scada.Data.Models
{
    /// <summary>
    /// Telecontrol command.
    /// </summary>
    public class TeleCommand
    {
    }
}
