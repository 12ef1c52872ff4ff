/*
 * Models a percentage from 0 to 100 and exposes it through IOperable. A change to Porcentagem,
 * direct or through Value, goes to onPorcentagemChanged. That callback validates the range with 0
 * as the fifth argument and raises a change for Value, so bindings to either property update.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class TPS : ModelBase, IOperable {

        #region Public Fields

        public const decimal DefaultPorcentagem = 0m;
        public const decimal MaximoPorcentagem = 100m;
        public const decimal MinimoPorcentagem = 0m;

        #endregion

        #region Private Fields

        private decimal _porcentagem;

        #endregion

        #region Constructors

        public TPS() {
        }

        /// <summary>
        /// Chains to the parameterless constructor, which does nothing, then sets through the
        /// property so the change callback can run.
        /// </summary>
        public TPS(decimal porcentagem) : this() {
            Porcentagem = porcentagem;
        }

        #endregion

        #region Public Properties

        public decimal Porcentagem {
            get {
                return _porcentagem;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _porcentagem, value, onPorcentagemChanged, propertyName: nameof(Porcentagem));
            }
        }

        protected virtual void onPorcentagemChanged(decimal oldPorcentagem, decimal newPorcentagem) {
            ValidateRange(() => Porcentagem, Porcentagem, MinimoPorcentagem, MaximoPorcentagem, DefaultPorcentagem);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region IOperable

        public decimal Value {
            get { return Porcentagem; }
            set { Porcentagem = value; }
        }

        /// <summary>
        /// Steps of 0.1, 1 and 10 points.
        /// </summary>
        public decimal Step => 0.1m;

        public decimal MediumStep => 1;

        public decimal HighStep => 10;

        public decimal Maximo => MaximoPorcentagem;

        public decimal Minimo => MinimoPorcentagem;

        #endregion
    }
}
