/*
 * Models a temperature in degrees from -20 to 180 and exposes it through IOperable. Setting Graus
 * or Value passes through onGrausChanged, which validates the range and raises a change for Value
 * too.
 */
using System;
using System.Xml.Serialization;
using ValidationHelpers;

namespace ALMETO.Core {
    [Serializable]
    public class Temperatura : ModelBase, IOperable {

        #region Public Fields

        public const decimal DefaultGraus = 0m;
        public const decimal MaximoGraus = 180m;
        public const decimal MinimoGraus = -20m;

        #endregion

        #region Private Fields

        /// <summary>
        /// Starts at 0, equal to DefaultGraus, without running the change callback.
        /// </summary>
        private decimal _graus;

        #endregion

        #region Constructors

        public Temperatura() {
        }

        public Temperatura(decimal graus) {
            Graus = graus;
        }

        #endregion

        #region Public Properties

        public decimal Graus {
            get {
                return _graus;
            }
            set {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _graus, value, onGrausChanged, propertyName: nameof(Graus));
            }
        }

        protected virtual void onGrausChanged(decimal oldGraus, decimal newGraus) {
            ValidateRange(() => Graus, Graus, MinimoGraus, MaximoGraus, DefaultGraus);
            RaisePropertyChanged(nameof(Value));
        }

        #endregion

        #region IOperable

        public decimal Value {
            get { return Graus; }
            set { Graus = value; }
        }

        /// <summary>
        /// Coarse steps of 10, 50 and 100 degrees, so one small step from the minimum moves -20 to
        /// -10.
        /// </summary>
        public decimal Step => 10;

        public decimal MediumStep => 50;

        public decimal HighStep => 100;

        public decimal Maximo => MaximoGraus;

        public decimal Minimo => MinimoGraus;

        #endregion
    }
}
