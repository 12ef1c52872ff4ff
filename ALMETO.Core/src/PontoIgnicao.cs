/*
 * Models an ignition-point value from -20 to 60 that reports its changes and works as an
 * IOperable. Setting Ponto, directly or through Value, hands the new value to PropertyNotifier
 * with onPontoChanged as the callback. That callback validates the range and then raises a change
 * for Value too, so listeners of either name see the update.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class PontoIgnicao : ModelBase, IOperable {

        #region Public Fields

        public const decimal DefaultPonto = 0M;
        public const decimal MaximoPonto = 60M;
        public const decimal MinimoPonto = -20M;

        /// <summary>
        /// The recommended bounds equal the hard bounds, so ValidateRange receives -20 and 60 for
        /// both pairs.
        /// </summary>
        public const decimal MaximoRecomendadoPonto = 60M;
        public const decimal MinimoRecomendadoPonto = -20M;

        #endregion

        #region Private Fields

        private decimal _ponto;

        #endregion

        #region Constructors

        public PontoIgnicao() {
        }

        public PontoIgnicao(decimal ponto) {
            Ponto = ponto;
        }

        #endregion

        #region Public Properties

        public decimal Ponto {
            get {
                return _ponto;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _ponto, value, onPontoChanged, propertyName: nameof(Ponto));
            }
        }

        protected virtual void onPontoChanged(decimal oldPonto, decimal newPonto) {
            ValidateRange(() => Ponto, Ponto, MinimoPonto, MaximoPonto, minimoRecomendado: MinimoRecomendadoPonto, maximoRecomendado: MaximoRecomendadoPonto, valorIdeal: DefaultPonto);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region IOperable

        public decimal Value {
            get { return Ponto; }
            set { Ponto = value; }
        }

        /// <summary>
        /// Increments of 0.1, 1 and 10 for the three step sizes.
        /// </summary>
        public decimal Step => 0.1m;

        public decimal MediumStep => 1;

        public decimal HighStep => 10;

        public decimal Maximo => MaximoPonto;

        public decimal Minimo => MinimoPonto;

        #endregion
    }
}
