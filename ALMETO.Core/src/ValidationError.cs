namespace ValidationHelpers
{
    /// <summary>
    /// One validation finding: its level, the message shown and the ideal value to suggest.
    /// </summary>
    public class ValidationError
    {
        public ValidationError(ErrorLevel level, string message, decimal? valorIdeal)
        {
            Level = level;
            Message = message;
            ValorIdeal = valorIdeal;
        }

        public ErrorLevel Level { get; private set; }

        public string Message { get; private set; }

        public decimal? ValorIdeal { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }
}
