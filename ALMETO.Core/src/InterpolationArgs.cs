namespace ALMETO.Core
{
    /// <summary>
    /// Corner values of an interpolation: F00 first row and first load, F0N first row and last
    /// load, FN0 last row and first load, FNN last row and last load.
    /// </summary>
    public class InterpolationArgs
    {
        public decimal F00 { get; set; }

        public decimal F0N { get; set; }

        public decimal FN0 { get; set; }

        public decimal FNN { get; set; }
    }
}
