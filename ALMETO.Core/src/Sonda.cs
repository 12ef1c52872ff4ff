/*
 * Models a probe reading limited to 0.54 through 1.25 and exposes it through IOperable. Setting
 * Valor or Value runs onValorChanged, which validates the range and raises a change for Value.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class Sonda : ModelBase, IOperable {

        #region Public Fields

        public const decimal DefaultValor = 0.54m;
        public const decimal MinimoValor = 0.54m;
        public const decimal MaximoValor = 1.25m;

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts at 0.54, the minimum, without passing through the Valor setter.
        /// </summary>
        private decimal _valor = Sonda.DefaultValor;

        #endregion

        #region Constructors

        public Sonda() {
        }

        public Sonda(decimal valor) {
            Valor = valor;
        }

        #endregion

        #region Public Properties

        public decimal Valor {
            get {
                return _valor;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _valor, value, onValorChanged, propertyName: nameof(Valor));
            }
        }

        protected virtual void onValorChanged(decimal oldValor, decimal newValor) {
            // Passes MinimoValor again as the fifth argument, where other models here pass their
            // default; for this class both are 0.54.
            ValidateRange(() => Valor, Valor, MinimoValor, MaximoValor, MinimoValor);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region IOperable

        public decimal Value {
            get { return Valor; }
            set { Valor = value; }
        }

        /// <summary>
        /// Steps of 0.01, 0.1 and 1.
        /// </summary>
        public decimal Step => 0.01m;

        public decimal MediumStep => 0.1m;

        public decimal HighStep => 1;

        public decimal Maximo => MaximoValor;

        public decimal Minimo => MinimoValor;

        #endregion
    }
}
