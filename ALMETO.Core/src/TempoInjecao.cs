/*
 * Models an injection time in milliseconds and converts between that time and the share of one
 * engine revolution it takes at a given RPM. Value, Step and the related members route through
 * protected virtual methods, so a subclass can present a different value, range or step without
 * touching Tempo. ValidateAgainst ties the two together: it checks the percentage for a given
 * speed first against hard limits and then against recommended ones.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class TempoInjecao : ModelBase {

        #region Public Fields

        public const decimal DefaultTempo = 1m;
        public const decimal MaximoTempo = 20m;
        public const decimal MinimoTempo = 0m;

        public const decimal MaximoPorcentagem = 100m;
        public const decimal MinimoPorcentagem = 0m;

        public const decimal MaximoRecomendadoPorcentagem = 80m;
        public const decimal MinimoRecomendadoPorcentagem = 20m;

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts at 1, the default, without running the change callback.
        /// </summary>
        private decimal _tempo = DefaultTempo;

        #endregion

        #region Constructors

        public TempoInjecao() {
        }

        public TempoInjecao(decimal tempo) {
            Tempo = tempo;
        }

        #endregion

        #region Public Properties

        public decimal Tempo {
            get {
                return _tempo;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _tempo, value, onTempoChanged, propertyName: nameof(Tempo));
            }
        }

        protected virtual void onTempoChanged(decimal oldTempo, decimal newTempo) {
            // Only the ideal value is passed here; the range checks for this class depend on RPM
            // and live in ValidateAgainst.
            ValidateRange(() => Tempo, _tempo, valorIdeal: DefaultTempo);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region IOperable

        public decimal Value {
            get {
                return GetOperableValue();
            }
            set {
                SetOperableValue(value);
            }
        }

        public decimal Step => GetOperableStep();

        public decimal MediumStep => GetOperableMediumStep();

        public decimal HighStep => GetOperableHighStep();

        public decimal Maximo => GetOperableMaximo();

        public decimal Minimo => GetOperableMinimo();

        #endregion

        #region Protected Methods

        protected virtual decimal GetOperableValue() {
            return Tempo;
        }

        protected virtual void SetOperableValue(decimal value) {
            Tempo = value;
        }

        protected virtual decimal GetOperableMaximo() {
            return MaximoTempo;
        }

        protected virtual decimal GetOperableMinimo() {
            return MinimoTempo;
        }

        protected virtual decimal GetOperableStep() {
            return 0.01m;
        }

        protected virtual decimal GetOperableMediumStep() {
            return 0.1m;
        }

        protected virtual decimal GetOperableHighStep() {
            return 1;
        }

        #endregion

        #region Public Methods

        public decimal GetPercentageRelativeTo(ushort rpm) {
            return GetPercentage(Tempo, rpm);
        }

        public ValidationError ValidateAgainst(ushort rpm) {
            decimal porcentagem = GetPercentageRelativeTo(rpm);

            // The hard 0 to 100 check uses ErrorLevel.Error, and only when it finds nothing does
            // the 20 to 80 check run, at warning level. A default Tempo of 1 at 1000 RPM is about
            // 1.67 percent, within the hard range but below 20.
            var errorMessage = GetRangeValidationError(porcentagem, MinimoPorcentagem, MaximoPorcentagem, 10m, ErrorLevel.Error);
            if (errorMessage == null) {
                errorMessage = GetRangeValidationError(porcentagem, MinimoRecomendadoPorcentagem, MaximoRecomendadoPorcentagem, 10m, maximoRotinaErrorLevel: ErrorLevel.Warning);
            }

            return errorMessage;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// At 1000 RPM the period is 60 ms, so 50 percent gives 30 ms; an rpm of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static decimal CalcularTempo(decimal porcentagemBicoAberto, ushort rpm) {
            //Periodo é quanto tempo o motor demora pra completar uma rotação, em milissegundos
            decimal periodo = (1 / (decimal)rpm) * 60 * 1000;

            //Regra de três simples para calcular quanto desse ciclo, vai ser gasto com o bico aberto
            var tempoBicoAberto = (periodo * porcentagemBicoAberto) / 100;

            return tempoBicoAberto;
        }

        public static decimal GetPercentage(decimal tempoBicoAberto, ushort rpm) {
            //Periodo é quanto tempo o motor demora pra completar uma rotação, em milissegundos
            decimal periodo = (1 / (decimal)rpm) * 60 * 1000;

            // Inverse of CalcularTempo: 15 ms at 1000 RPM gives 15 * 100 / 60 = 25 percent.
            var porcentagem = (tempoBicoAberto * 100) / periodo;

            return porcentagem;
        }

        /// <summary>
        /// Builds a new instance from a percentage and ignores this instance's state. For example,
        /// 50 at 1000 RPM yields a Tempo of 30, above MaximoTempo, and that value still goes
        /// through the Tempo setter.
        /// </summary>
        public TempoInjecao FromPorcentagem(byte porcentagemBicoAberto, ushort rpm) {
            var tempoBicoAberto = CalcularTempo(porcentagemBicoAberto, rpm);

            return new TempoInjecao(tempoBicoAberto);
        }

        #endregion
    }
}
