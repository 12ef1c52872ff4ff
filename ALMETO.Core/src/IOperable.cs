namespace ALMETO.Core
{
    /// <summary>
    /// A value that can be stepped between limits.
    /// </summary>
    public interface IOperable
    {
        /// <summary>
        /// Valor principal do objeto
        /// </summary>
        decimal Value { get; set; }

        /// <summary>
        /// Valor principal que indica o passo do alvo
        /// </summary>
        decimal Step { get; }

        /// <summary>
        /// Valor principal que indica o aumento do passo em nível médio
        /// </summary>
        decimal MediumStep { get; }

        /// <summary>
        /// Valor principal que indica o aumento do passo em nível alto
        /// </summary>
        decimal HighStep { get; }

        /// <summary>
        /// Valor principal que indica o teto do objeto
        /// </summary>
        decimal Maximo { get; }

        /// <summary>
        /// Valor principal que indica o piso do objeto
        /// </summary>
        decimal Minimo { get; }

    }
}
