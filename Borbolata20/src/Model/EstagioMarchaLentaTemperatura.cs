/*
 * Holds one stage of three bounded settings: an RPM count and two position values. Each is stored
 * through PropertyNotifier.SetAndRaiseIfNecessary with a callback that passes the new value to
 * ValidateRange, against its Minimo, Maximo and Default constants at ErrorLevel.Error.
 * ControleMarchaLenta creates two of these with object initializers, so those values run through
 * the same setters.
 */
using ValidationHelpers;

namespace Borbolata_2._0.Model
{
    public class EstagioMarchaLentaTemperatura : ALMETO.Core.ModelBase
    {
        /// <summary>
        /// The default sits exactly on the lower bound of 400. A ushort can hold values above
        /// 20000, up to 65535, so the upper bound is narrower than the type.
        /// </summary>
        public const ushort MaximoRPM = 20000;
        public const ushort MinimoRPM = 400;
        public const ushort DefaultRPM = 400;

        #region RPM

        private ushort _rpm = DefaultRPM;

        public ushort RPM
        {
            get { return _rpm; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _rpm,
                    value,
                    OnRpmChanged);
            }
        }

        protected virtual void OnRpmChanged(
            ushort oldRpm,
            ushort newRpm)
        {
            // Inside this class RPM names the ushort property, so the lambda refers to that
            // property and not to any type of the same name.
            ValidateRange(() => RPM,
                newRpm,
                MinimoRPM,
                MaximoRPM,
                DefaultRPM,
                ErrorLevel.Error);
        }

        #endregion // RPM

        /// <summary>
        /// Positions span 0 to 100 with default 5, and PosicaoPartida uses the same numbers. Each
        /// position is checked against its own constants only.
        /// </summary>
        public const decimal MaximoPosicaoMinima = 100;
        public const decimal MinimoPosicaoMinima = 0;
        public const decimal DefaultPosicaoMinima = 5;

        #region PosicaoMinima

        private decimal _posicaoMinima = DefaultPosicaoMinima;

        public decimal PosicaoMinima
        {
            get { return _posicaoMinima; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _posicaoMinima,
                    value,
                    OnPosicaoMinimaChanged);
            }
        }

        protected virtual void OnPosicaoMinimaChanged(
            decimal oldPosicaoMinima,
            decimal newPosicaoMinima)
        {
            ValidateRange(() => PosicaoMinima,
                newPosicaoMinima,
                MinimoPosicaoMinima,
                MaximoPosicaoMinima,
                DefaultPosicaoMinima,
                ErrorLevel.Error);
        }

        #endregion // PosicaoMinima

        public const decimal MaximoPosicaoPartida = 100;
        public const decimal MinimoPosicaoPartida = 0;
        public const decimal DefaultPosicaoPartida = 5;

        #region PosicaoPartida

        private decimal _posicaoPartida = DefaultPosicaoPartida;

        public decimal PosicaoPartida
        {
            get { return _posicaoPartida; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _posicaoPartida,
                    value,
                    OnPosicaoPartidaChanged);
            }
        }

        protected virtual void OnPosicaoPartidaChanged(
            decimal oldPosicaoPartida,
            decimal newPosicaoPartida)
        {
            ValidateRange(() => PosicaoPartida,
                newPosicaoPartida,
                MinimoPosicaoPartida,
                MaximoPosicaoPartida,
                DefaultPosicaoPartida,
                ErrorLevel.Error);
        }

        #endregion // PosicaoPartida
    }
}
