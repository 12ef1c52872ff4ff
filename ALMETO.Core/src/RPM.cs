/*
 * Models an engine speed in revolutions per minute as a ushort, with conversions between speed,
 * period and revolution count, and exposes it as a decimal through IOperable. Rotacoes is the
 * single stored value. Value converts to and from it, and each change is validated and raised
 * again as a Value change.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class RPM : ModelBase, IOperable {

        #region Public Fields

        public const ushort DefaultRotacao = 400;
        public const ushort MaximoRotacao = 20000;
        public const ushort MinimoRotacao = 0;
        public const ushort MaximoRecomendadoRotacao = 20000;

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts at 400 directly, so the parameterless constructor does not pass through the
        /// Rotacoes setter.
        /// </summary>
        private ushort _rotacoes = RPM.DefaultRotacao;

        #endregion

        #region Constructors

        public RPM() {
        }

        public RPM(ushort rotacoes) {
            Rotacoes = rotacoes;
        }

        /// <summary>
        /// Divides rotacoes by minutos, so (1, 0.5m) gives 2. Zero minutes throws
        /// DivideByZeroException, and a quotient above 65535 throws OverflowException on the ushort
        /// cast.
        /// </summary>
        public RPM(ushort rotacoes, decimal minutos) : this(GetRotacoes(rotacoes, minutos)) { }

        #endregion

        #region Public Properties

        public ushort Rotacoes {
            get {
                return _rotacoes;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _rotacoes, value, onRotacoesChanged, propertyName: nameof(Rotacoes));
            }
        }

        protected virtual void onRotacoesChanged(ushort oldValue, ushort newValue) {
            ValidateRange(() => Rotacoes, Rotacoes, MinimoRotacao, MaximoRotacao, minimoRecomendado: MinimoRotacao, maximoRecomendado: MaximoRecomendadoRotacao, valorIdeal: DefaultRotacao, maximoRotinaErrorLevel: ErrorLevel.Warning);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region Public Methods

        public decimal GetPeriodo() {
            return GetPeriodo(_rotacoes);
        }

        public decimal GetRotacoesIn(decimal minutos) {
            return Rotacoes * minutos;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Minutes per revolution: 400 RPM gives 0.0025, and an rpm of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static decimal GetPeriodo(ushort rpm) {
            return 1m / rpm;
        }

        public static ushort GetRotacoes(ushort rpm, decimal minutos) {
            // The decimal-to-ushort cast truncates toward zero, so (1, 0.3m) gives 3.33 and then
            // 3.
            return (ushort)(rpm / minutos);
        }

        public static RPM FromPeriodo(decimal minutos) {
            return new RPM(1, minutos);
        }

        #endregion

        #region IOperable

        public decimal Value {
            get {
                return Rotacoes;
            }

            set {
                var newValue = value;
                // Clamps only to the ushort range, not to Minimo and Maximo: -5 becomes 0 and
                // 70000 becomes 65535. Math.Round then rounds half to even, so 2.5 becomes 2.
                if (newValue > UInt16.MaxValue) {
                    newValue = UInt16.MaxValue;
                } else if (newValue < UInt16.MinValue) {
                    newValue = UInt16.MinValue;
                }
                Rotacoes = (ushort)Math.Round(newValue);
            }
        }

        public decimal Step => 100;

        public decimal MediumStep => 1000;

        public decimal HighStep => 1000;

        public decimal Maximo => MaximoRotacao;

        public decimal Minimo => MinimoRotacao;

        #endregion

        #region Object Overrides

        public override string ToString() {
            return Rotacoes.ToString();
        }

        #endregion
    }
}
