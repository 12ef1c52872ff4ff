namespace ValidationHelpers
{
    /// <summary>
    /// How serious a validation finding is; Warning sorts below Error.
    /// </summary>
    public enum ErrorLevel
    {
        Warning, Error
    }
}
