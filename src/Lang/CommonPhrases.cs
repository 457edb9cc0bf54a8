namespace Scada.Lang
{
    /// <summary>
    /// The phrases used in the library.
    /// </summary>
    public static class CommonPhrases
    {
        public static string InvalidParamVal { get; } = "Invalid value of parameter {0}.";
    }
}
