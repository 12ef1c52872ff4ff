/*
 * Holds a set of idle settings as one ModelBase object: bounded numeric values, two switches, two
 * stage objects, a two-key map and a mode. Each property stores into its backing field through
 * PropertyNotifier.SetAndRaiseIfNecessary. Ranged properties also pass an On...Changed callback,
 * which sends the new value to ValidateRange with that property's Minimo, Maximo and Default
 * constants at ErrorLevel.Error. Switch, stage, map and mode properties pass no callback, so no
 * range check is attached to them here. The constructor fills both stages and builds the map from
 * the paired static Default arrays, so those arrays and the column-count constant must stay in
 * step.
 */
using ALMETO.Core;
using ValidationHelpers;

namespace Borbolata_2._0.Model
{
    public class ControleMarchaLenta : ModelBase
    {
        /// <summary>
        /// _desabilitarRPM has no initializer and relies on the bool default of false, which equals
        /// DefaultDesabilitarRPM.
        /// </summary>
        public const bool DefaultAutomatica = true;
        public const bool DefaultDesabilitarRPM = false;

        /// <summary>
        /// 0 and 255 are the ends of the byte range, so any value TempoAbertura can hold lies
        /// inside these bounds; the same is true of TempoFechamento.
        /// </summary>
        public const byte MaximoTempoAbertura = 255;
        public const byte MinimoTempoAbertura = 0;
        public const byte DefaultTempoAbertura = 10;

        public const byte MaximoTempoFechamento = 255;
        public const byte MinimoTempoFechamento = 0;
        public const byte DefaultTempoFechamento = 10;

        /// <summary>
        /// AberturaMaxima, FechamentoMaximo, CorrecaoArCondicionado and CorrecaoMotorFrio all share
        /// the decimal span 0 to 100, each with its own default.
        /// </summary>
        public const decimal MaximoAberturaMaxima = 100;
        public const decimal MinimoAberturaMaxima = 0;
        public const decimal DefaultAberturaMaxima = 15;

        public const decimal MaximoFechamentoMaximo = 100;
        public const decimal MinimoFechamentoMaximo = 0;
        public const decimal DefaultFechamentoMaximo = 5;

        public const bool DefaultDesativarArCondicionado = true;
        public const decimal MaximoCorrecaoArCondicionado = 100;
        public const decimal MinimoCorrecaoArCondicionado = 0;
        /// <summary>
        /// The m suffix is required here: 10.1 alone is a double literal, which C# will not
        /// implicitly convert to a decimal constant.
        /// </summary>
        public const decimal DefaultCorrecaoArCondicionado = 10.1m;

        /// <summary>
        /// Sets how many map cells the constructor writes. The loop indexes both
        /// DefaultMapaLentaColumns and DefaultMapaLentaValues with it, so it must not exceed either
        /// array's length (both hold 10), or construction throws IndexOutOfRangeException.
        /// </summary>
        public const int DefaultMapaLentaNumColumns = 10;

        /// <summary>
        /// Column keys of the default map, paired by index with DefaultMapaLentaValues. Entry i
        /// here receives value i there, so RPM(400) gets TPS(10) and RPM(2200) gets TPS(3). The
        /// array is static and shared by every instance: readonly fixes only the reference, so
        /// assigning an element changes the map built by every later construction.
        /// </summary>
        public static readonly RPM[] DefaultMapaLentaColumns = new RPM[]
        {
            new RPM(400),
            new RPM(600),
            new RPM(800),
            new RPM(1000),
            new RPM(1200),
            new RPM(1400),
            new RPM(1600),
            new RPM(1800),
            new RPM(2000),
            new RPM(2200)
        };
        /// <summary>
        /// Values fall from 10 to 3 as the paired RPM key rises from 400 to 2200. 9.5m and 8.5m
        /// need the m suffix to be decimal literals.
        /// </summary>
        public static readonly TPS[] DefaultMapaLentaValues = new TPS[]
        {
            new TPS(10),
            new TPS(9.5m),
            new TPS(9),
            new TPS(8.5m),
            new TPS(8),
            new TPS(7),
            new TPS(6),
            new TPS(5),
            new TPS(4),
            new TPS(3)
        };

        public const decimal MaximoCorrecaoMotorFrio = 100;
        public const decimal MinimoCorrecaoMotorFrio = 0;
        public const decimal DefaultCorrecaoMotorFrio = 2;

        public const ModoControleMarchaLenta DefaultModo = ModoControleMarchaLenta.RPMHabilitado;

        #region Automatica

        private bool _automatica = DefaultAutomatica;
        public bool Automatica
        {
            get { return _automatica; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _automatica,
                    value);
            }
        }

        #endregion // Automatica

        #region DesabilitarRPM

        private bool _desabilitarRPM;

        public bool DesabilitarRPM
        {
            get { return _desabilitarRPM; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _desabilitarRPM, value);
            }
        }

        #endregion // DesabilitarRPM

        #region TempoAbertura

        /// <summary>
        /// A field initializer does not go through the setter, so OnTempoAberturaChanged is not run
        /// for this starting value.
        /// </summary>
        private byte _tempoAbertura = DefaultTempoAbertura;

        public byte TempoAbertura
        {
            get { return _tempoAbertura; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _tempoAbertura,
                    value,
                    OnTempoAberturaChanged);
            }
        }

        /// <summary>
        /// Only the new value reaches ValidateRange, and the lambda names the property being
        /// checked. Because the method is protected virtual, a subclass override that does not call
        /// base replaces this range check.
        /// </summary>
        protected virtual void OnTempoAberturaChanged(
            byte oldTempoAbertura,
            byte newTempoAbertura)
        {
            ValidateRange(() => TempoAbertura,
                newTempoAbertura,
                MinimoTempoAbertura,
                MaximoTempoAbertura,
                DefaultTempoAbertura,
                ErrorLevel.Error);
        }

        #endregion // TempoAbertura

        #region TempoFechamento

        private byte _tempoFechamento = DefaultTempoFechamento;

        public byte TempoFechamento
        {
            get { return _tempoFechamento; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _tempoFechamento,
                    value,
                    OnTempoFechamentoChanged);
            }
        }

        protected virtual void OnTempoFechamentoChanged(
            byte oldTempoFechamento,
            byte newTempoFechamento)
        {
            ValidateRange(() => TempoFechamento,
                newTempoFechamento,
                MinimoTempoFechamento,
                MaximoTempoFechamento,
                DefaultTempoFechamento,
                ErrorLevel.Error);
        }

        #endregion // TempoFechamento

        #region AberturaMaxima

        private decimal _aberturaMaxima = DefaultAberturaMaxima;

        public decimal AberturaMaxima
        {
            get { return _aberturaMaxima; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _aberturaMaxima,
                    value,
                    OnAberturaMaximaChanged);
            }
        }

        protected virtual void OnAberturaMaximaChanged(
            decimal oldAberturaMaxima,
            decimal newAberturaMaxima)
        {
            ValidateRange(() => AberturaMaxima,
                newAberturaMaxima,
                MinimoAberturaMaxima,
                MaximoAberturaMaxima,
                DefaultAberturaMaxima,
                ErrorLevel.Error);
        }

        #endregion // AberturaMaxima

        #region FechamentoMaximo

        private decimal _fechamentoMaximo = DefaultFechamentoMaximo;

        public decimal FechamentoMaximo
        {
            get { return _fechamentoMaximo; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _fechamentoMaximo,
                    value,
                    OnFechamentoMaximoChanged);
            }
        }

        protected virtual void OnFechamentoMaximoChanged(
            decimal oldFechamentoMaximo,
            decimal newFechamentoMaximo)
        {
            ValidateRange(() => FechamentoMaximo,
                newFechamentoMaximo,
                MinimoFechamentoMaximo,
                MaximoFechamentoMaximo,
                DefaultFechamentoMaximo,
                ErrorLevel.Error);
        }

        #endregion // FechamentoMaximo

        #region DesativarArCondicionado

        private bool _desativarArCondicionado = DefaultDesativarArCondicionado;
        public bool DesativarArCondicionado
        {
            get { return _desativarArCondicionado; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _desativarArCondicionado,
                    value);
            }
        }

        #endregion // DesativarArCondicionado

        #region CorrecaoArCondicionado

        private decimal _correcaoArCondicionado = DefaultCorrecaoArCondicionado;
        public decimal CorrecaoArCondicionado
        {
            get { return _correcaoArCondicionado; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _correcaoArCondicionado,
                    value,
                    OnCorrecaoArCondicionadoChanged);
            }
        }

        /// <summary>
        /// Checks against 0 to 100 with default 10.1. The constructor never assigns this property,
        /// so the field initializer value stands until a caller sets one.
        /// </summary>
        protected virtual void OnCorrecaoArCondicionadoChanged(
            decimal oldCorrecaoArCondicionado,
            decimal newCorrecaoArCondicionado)
        {
            ValidateRange(() => CorrecaoArCondicionado,
                newCorrecaoArCondicionado,
                MinimoCorrecaoArCondicionado,
                MaximoCorrecaoArCondicionado,
                DefaultCorrecaoArCondicionado,
                ErrorLevel.Error);
        }

        #endregion // CorrecaoArCondicionado

        #region CorrecaoFrio

        /// <summary>
        /// Replacing the whole stage object goes through this class's notifier. Assigning to a
        /// stage's own properties, as the constructor's initializers do, runs that stage's setters
        /// and callbacks instead.
        /// </summary>
        private EstagioMarchaLentaTemperatura _correcaoFrio;
        public EstagioMarchaLentaTemperatura CorrecaoFrio
        {
            get { return _correcaoFrio; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _correcaoFrio,
                    value);
            }
        }

        #endregion CorrecaoFrio

        #region CorrecaoQuente

        private EstagioMarchaLentaTemperatura _correcaoQuente;
        public EstagioMarchaLentaTemperatura CorrecaoQuente
        {
            get { return _correcaoQuente; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _correcaoQuente,
                    value);
            }
        }

        #endregion // CorrecaoQuente

        #region MapaLenta

        /// <summary>
        /// The constructor's assignments show this map is indexed by two RPM keys and holds TPS
        /// values. The field is null until the constructor assigns a new Mapa.
        /// </summary>
        private IMapa<TPS, RPM, RPM> _mapaLenta;
        public IMapa<TPS, RPM, RPM> MapaLenta
        {
            get { return _mapaLenta; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _mapaLenta, value);
            }
        }

        #endregion // MapaLenta

        #region CorrecaoMotorFrio

        private decimal _correcaoMotorFrio = DefaultCorrecaoMotorFrio;

        public decimal CorrecaoMotorFrio
        {
            get { return _correcaoMotorFrio; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _correcaoMotorFrio,
                    value,
                    OnCorrecaoMotorFrioChanged);
            }
        }

        protected virtual void OnCorrecaoMotorFrioChanged(
            decimal oldCorrecaoMotorFrio,
            decimal newCorrecaoMotorFrio)
        {
            ValidateRange(() => CorrecaoMotorFrio,
                newCorrecaoMotorFrio,
                MinimoCorrecaoMotorFrio,
                MaximoCorrecaoMotorFrio,
                DefaultCorrecaoMotorFrio,
                ErrorLevel.Error);
        }

        #endregion // CorrecaoMotorFrio

        #region Modo

        private ModoControleMarchaLenta _modo;
        public ModoControleMarchaLenta Modo
        {
            get { return _modo; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _modo, value);
            }
        }

        #endregion // Modo

        /// <summary>
        /// Fills both stages first, then builds the map. MapaLenta must be assigned before the
        /// loop, because the loop reads it through the getter and would throw
        /// NullReferenceException on a null map.
        /// </summary>
        public ControleMarchaLenta()
        {
            // The object initializer runs the stage's setters after its constructor. So 4.2, 6.4
            // and 1000 each pass through that class's callbacks, with bounds 0 to 100, 0 to 100
            // and 400 to 20000.
            CorrecaoFrio = new EstagioMarchaLentaTemperatura
            {
                PosicaoMinima = 4.2m,
                PosicaoPartida = 6.4m,
                RPM = 1000
            };
            // This second stage has higher positions and a lower RPM of 900, which is still inside
            // the 400 to 20000 range.
            CorrecaoQuente = new EstagioMarchaLentaTemperatura
            {
                PosicaoMinima = 5.3m,
                PosicaoPartida = 7.5m,
                RPM = 900
            };

            // A default-constructed RPM is the first key for every cell written below, so all ten
            // defaults share it and differ only by the column key.
            var empty = new RPM();

            MapaLenta = new Mapa<TPS, RPM, RPM>();

            for (var i = 0; i < DefaultMapaLentaNumColumns; ++i)
            {
                MapaLenta[empty, DefaultMapaLentaColumns[i]] =
                    DefaultMapaLentaValues[i];
            }
        }
    }
}
