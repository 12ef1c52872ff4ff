/*
 * Holds a bindable set of general settings. Each setting is a private field that starts from a
 * matching public default constant and is exposed through a property whose setter goes through the
 * inherited PropertyNotifier. Six settings (Modo, FrequenciaAtuacao, TempoMaximaRotacao,
 * RPMLimitadorRotacao, NumeroCilindros and ForcaAtuacao) also pass a change callback that runs
 * range or enum validation on the new value. The remaining settings only store and notify. The
 * constructor fills MapaTPS from two parallel default arrays, so a new instance starts with a
 * populated TPS map.
 */
namespace Borbolata_2._0.Model
{
    using System;

    using ALMETO.Core;

    using Almeto.Mvvm;

    using System.Linq;

    using ValidationHelpers;

    /// <summary>
    /// The public Default constants are the starting values of the fields below. The Minimo/Maximo
    /// pairs are the bounds that the change callbacks hand to ValidateRange, together with the
    /// matching default.
    /// </summary>
    public class ConfiguracoesGerais : ModelBase
    {
        public const Modo DefaultModo = Modo.Borboleta;

        /// <summary>
        /// Frequency bounds with default 1. They are checked at ErrorLevel.Warning, as are the
        /// maximum-rotation-time bounds below.
        /// </summary>
        public const byte MaximoFrequenciaAtuacao = 255;
        public const byte MinimoFrequenciaAtuacao = 0;
        public const byte DefaultFrequenciaAtuacao = 1;

        public const byte MaximoTempoRotacaoMaxima = 255;
        public const byte MinimoTempoRotacaoMaxima = 0;
        public const byte DefaultTempoRotacaoMaxima = 10;
        
        public const Boolean DefaultDesativarLimitadorRotacao = false;

        /// <summary>
        /// Limiter bounds are 900 to 20000, with the default of 10000 inside them. These and the
        /// cylinder bounds are checked at ErrorLevel.Error, not the Warning level used for
        /// frequency and maximum-rotation time.
        /// </summary>
        public const ushort MaximoRPMLimitadorRotacao = 20000;
        public const ushort MinimoRPMLimitadorRotacao = 900;
        public const ushort DefaultRPMLimitadorRotacao = 10000;
        
        public const byte MinimoNumeroCilindros = 1;
        public const byte MaximoNumeroCilindros = 12;
        public const byte DefaultNumeroCilindros = 4;

        public const ForcaAtuacao DefaultForcaAtuacao = ForcaAtuacao.Media;

        /// <summary>
        /// Column keys of the default TPS map, 0 to 100 in steps of 10, each decimal wrapped in a
        /// TPS. The size comes from DefaultMapaTPSNumColumns, which is a const and can be used here
        /// even though it is declared further down. The initializer must list exactly that many
        /// values or compilation fails.
        /// </summary>
        public static readonly TPS[] DefaultMapaTPSColumns = new decimal[DefaultMapaTPSNumColumns]
                                                             {
                                                                 0,
                                                                 10,
                                                                 20,
                                                                 30,
                                                                 40,
                                                                 50,
                                                                 60,
                                                                 70,
                                                                 80,
                                                                 90,
                                                                 100
                                                             }.Select(n => new TPS(n)).ToArray();

        /// <summary>
        /// Values paired by index with DefaultMapaTPSColumns. For example, column 30 maps to 12,
        /// column 50 to 30 and column 100 to 100, so the curve rises slowly at first and meets the
        /// columns at both ends. Both arrays are sized by the same constant, so the constructor's
        /// index loop stays inside both.
        /// </summary>
        public static readonly TPS[] DefaultMapaTPSValues = new decimal[DefaultMapaTPSNumColumns]
                                                            {
                                                                0,
                                                                3,
                                                                6,
                                                                12,
                                                                20,
                                                                30,
                                                                45,
                                                                60,
                                                                75,
                                                                90,
                                                                100
                                                            }.Select(n => new TPS(n)).ToArray();

        /// <summary>
        /// Shared length of both default arrays and the loop bound in the constructor. Changing it
        /// means adding or removing an entry in each initializer.
        /// </summary>
        public const int DefaultMapaTPSNumColumns = 11;

        /// <summary>
        /// Default raw calibration points for the two pedal sensors. Pedal 2's high and low
        /// defaults are both lower than pedal 1's, and no validation is attached to these
        /// properties.
        /// </summary>
        public const ushort DefaultPedal1OffsetAlto = 835;
        public const ushort DefaultPedal1OffsetBaixo = 147;
        public const ushort DefaultPedal2OffsetAlto = 407;
        public const ushort DefaultPedal2OffsetBaixo = 71;

        /// <summary>
        /// Sensor 1 defaults rise in order: low offset 115, then idle 147, then high offset 850.
        /// </summary>
        public const ushort DefaultTPS1OffsetAlto    = 850;
        public const ushort DefaultTPS1Lenta         = 147;
        public const ushort DefaultTPS1OffsetBaixo   = 115;

        /// <summary>
        /// Sensor 2 defaults run the opposite way: the high offset of 64 is below idle at 796 and
        /// the low offset at 814. Code that reads these must not assume OffsetAlto is greater than
        /// OffsetBaixo.
        /// </summary>
        public const ushort DefaultTPS2OffsetAlto    = 64;
        public const ushort DefaultTPS2Lenta         = 796;
        public const ushort DefaultTPS2OffsetBaixo   = 814;

        /// <summary>
        /// These byte defaults only seed the matching fields below. Their properties apply no range
        /// check.
        /// </summary>
        public const byte DefaultCalibrandoBorboleta = 0x06;

        public const byte DefaultSentidoAceleracao   = 0x01;

        public const byte DefaultModeloEquipamento   = 0x05;
        
        public const byte DefaultAjusteAtual         = 0x00;
        
        public const byte DefaultLogin               = 0x00;

        /// <summary>
        /// Defaults for the remaining tuning fields. DefaultPorcentagemTpsAc is a ushort holding
        /// 102, while the others fit in a byte.
        /// </summary>
        public const byte DefaultRelacaoAbertura     = 0x02;
        public const ushort DefaultPorcentagemTpsAc  = 102;
        public const byte DefaultNivelReacaoLenta    = 0x01;
        public const byte DefaultLimiteAbertura      = 100;
        public const byte DefaultIntegral            = 0x02;
        public const byte DefaultDerivativo          = 0x00;
        public const byte DefaultVelocidadeBorboleta = 0x01;


        private Modo _modo;
        private byte _frequenciaAtuacao = DefaultFrequenciaAtuacao;
        private byte _tempoMaximaRotacao = DefaultTempoRotacaoMaxima;
        private bool _desativarLimitadorRotacao;
        private ushort _rpmLimitadorRotacao = DefaultRPMLimitadorRotacao;
        private byte _numeroCilindros = DefaultNumeroCilindros;
        private ForcaAtuacao _forcaAtuacao = DefaultForcaAtuacao;
        /// <summary>
        /// Assigned only through the MapaTPS property. It is null until the constructor stores a
        /// new map.
        /// </summary>
        private IMapa<TPS, TPS, RPM> _mapaTPS;

        private ushort _pedal1OffsetAlto = DefaultPedal1OffsetAlto;
        private ushort _pedal1OffsetBaixo = DefaultPedal1OffsetBaixo;
        private ushort _pedal2OffsetAlto = DefaultPedal2OffsetAlto;
        private ushort _pedal2OffsetBaixo = DefaultPedal2OffsetBaixo;
        private ushort _tps1OffsetAlto = DefaultTPS1OffsetAlto;
        private ushort _tps1Lenta = DefaultTPS1Lenta;
        private ushort _tps1OffsetBaixo = DefaultTPS1OffsetBaixo;
        private ushort _tps2OffsetAlto = DefaultTPS2OffsetAlto;
        private ushort _tps2Lenta = DefaultTPS2Lenta;
        private ushort _tps2OffsetBaixo = DefaultTPS2OffsetBaixo;

        private byte _calibrandoBorboleta = DefaultCalibrandoBorboleta;

        private byte _sentidoAceleracao = DefaultSentidoAceleracao;

        /// <summary>
        /// Held as a ushort although its default constant is a byte; the byte widens implicitly on
        /// assignment.
        /// </summary>
        private ushort _modeloEquipamento = DefaultModeloEquipamento;

        private byte _ajusteAtual = DefaultAjusteAtual;

        private byte _login           = DefaultLogin;

        /// <summary>
        /// Four bytes, zero-filled by default. The Senha property returns this same array, so
        /// writing to its elements changes the stored value without calling the setter and without
        /// any change notification.
        /// </summary>
        private byte[] _senha         = new byte[] { 0x00, 0x00, 0x00, 0x00 };

        private byte _relacaoAbertura = DefaultRelacaoAbertura;

        private ushort _porcentagemTpsAc = DefaultPorcentagemTpsAc;

        private byte _nivelReacaoLenta   = DefaultNivelReacaoLenta;

        private byte _limiteAbertura     = DefaultLimiteAbertura;

        private byte _integral           = DefaultIntegral;

        private byte _derivativo         = DefaultDerivativo;

        private byte _velocidadeBorboleta = DefaultVelocidadeBorboleta;

        /// <summary>
        /// Has no initializer, so it starts at 0.
        /// </summary>
        private ushort _reserva;

        /// <summary>
        /// Builds a new Mapa and fills it with the eleven column/value pairs. For example, at i = 3
        /// the entry [rpm, TPS(30)] is set to TPS(12). The assignment to MapaTPS goes through the
        /// property setter, so the notifier already runs during construction.
        /// </summary>
        public ConfiguracoesGerais()
        {
            // One default-constructed RPM is reused as the first key for every column, so all
            // eleven entries are written under the same RPM value.
            var rpm = new RPM();
            this.MapaTPS = new Mapa<TPS, TPS, RPM>();
            for (int i = 0; i < DefaultMapaTPSNumColumns; i++)
            {
                this.MapaTPS[rpm, DefaultMapaTPSColumns[i]] = DefaultMapaTPSValues[i];
            }
        }

        public Modo Modo
        {
            get { return this._modo; }
            set
            {
                // The notifier receives OnModoChanged as its callback, with the old and new
                // values. Validation runs from there rather than inside the setter.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._modo, value, this.OnModoChanged);
            }
        }

        /// <summary>
        /// Checks the new value with ValidateEnum, keyed to the Modo property by the lambda. The
        /// method is virtual, so an override that does not call the base also drops this check.
        /// </summary>
        protected virtual void OnModoChanged(Modo oldModo, Modo newModo)
        {
            this.ValidateEnum(() => this.Modo, newModo);
        }

        public byte FrequenciaAtuacao
        {
            get { return this._frequenciaAtuacao; }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._frequenciaAtuacao, value, this.OnFrequenciaAtuacaoChanged);
            }
        }

        protected virtual void OnFrequenciaAtuacaoChanged(byte oldValue, byte newValue)
        {
            // Passes the bounds 0 and 255, the default 1 and ErrorLevel.Warning to ValidateRange.
            // The lambda identifies which property the result belongs to.
            this.ValidateRange(() => FrequenciaAtuacao, newValue, MinimoFrequenciaAtuacao, MaximoFrequenciaAtuacao, DefaultFrequenciaAtuacao, ErrorLevel.Warning);
        }

        public byte TempoMaximaRotacao
        {
            get { return this._tempoMaximaRotacao; }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tempoMaximaRotacao, value, this.OnTempoMaximaRotacaoChanged);
            }
        }

        protected virtual void OnTempoMaximaRotacaoChanged(byte oldValue, byte newValue)
        {
            // Follows the same pattern as the frequency check: bounds 0 to 255, default 10, level
            // Warning.
            this.ValidateRange(() => TempoMaximaRotacao, newValue, MinimoTempoRotacaoMaxima, MaximoTempoRotacaoMaxima, DefaultTempoRotacaoMaxima, ErrorLevel.Warning);
        }

        public Boolean DesativarLimitadorRotacao
        {
            get
            {
                return this._desativarLimitadorRotacao;
            }
            set
            {
                // No callback is passed, so any bool is stored and only the notification runs.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._desativarLimitadorRotacao, value);
            }
        }

        public ushort RPMLimitadorRotacao
        {
            get { return this._rpmLimitadorRotacao; }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._rpmLimitadorRotacao, value, this.OnRpmLimitadorRotacaoChanged);
            }
        }

        protected virtual void OnRpmLimitadorRotacaoChanged(ushort oldRpmLimitadorRotacao, ushort newRpmLimitadorRotacao)
        {
            // For example, 500 is below the 900 minimum and 25000 is above the 20000 maximum, so
            // either lies outside the bounds given to ValidateRange at ErrorLevel.Error. The value
            // 10000 is both the default and inside the range.
            this.ValidateRange(() => RPMLimitadorRotacao, newRpmLimitadorRotacao, MinimoRPMLimitadorRotacao, MaximoRPMLimitadorRotacao, DefaultRPMLimitadorRotacao, ErrorLevel.Error);
        }

        public byte NumeroCilindros
        {
            get { return this._numeroCilindros; }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._numeroCilindros, value, this.OnNumeroCilindrosChanged);
            }
        }

        protected virtual void OnNumeroCilindrosChanged(byte oldNumeroCilindros, byte newNumeroCilindros)
        {
            // Accepts 1 to 12 with default 4. Values of 0 or 13 fall outside the bounds and are
            // checked at ErrorLevel.Error.
            this.ValidateRange(() => NumeroCilindros, newNumeroCilindros, MinimoNumeroCilindros, MaximoNumeroCilindros, DefaultNumeroCilindros, ErrorLevel.Error);
        }

        public ForcaAtuacao ForcaAtuacao
        {
            get { return this._forcaAtuacao; }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._forcaAtuacao, value, this.OnForcaAtuacaoChanged);
            }
        }

        protected virtual void OnForcaAtuacaoChanged(ForcaAtuacao oldForcaAtuacao, ForcaAtuacao newForcaAtuacao)
        {
            // Applies the same enum check as OnModoChanged, here keyed to ForcaAtuacao.
            this.ValidateEnum(() => this.ForcaAtuacao, newForcaAtuacao);
        }

        public IMapa<TPS, TPS, RPM> MapaTPS
        {
            get { return this._mapaTPS; }
            set
            {
                // Replacing the map raises a notification. Editing cells through the map's own
                // indexer does not pass through this setter, so it raises nothing here.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._mapaTPS, value);
            }
        }

        /// <summary>
        /// This and the other sensor offset properties below accept any ushort. They only store the
        /// value and notify.
        /// </summary>
        public ushort Pedal1OffsetAlto
        {
            get
            {
                return this._pedal1OffsetAlto;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._pedal1OffsetAlto, value);
            }
        }

        public ushort Pedal1OffsetBaixo
        {
            get
            {
                return this._pedal1OffsetBaixo;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._pedal1OffsetBaixo, value);
            }
        }

        public ushort Pedal2OffsetAlto
        {
            get
            {
                return this._pedal2OffsetAlto;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._pedal2OffsetAlto, value);
            }
        }

        public ushort Pedal2OffsetBaixo
        {
            get
            {
                return this._pedal2OffsetBaixo;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._pedal2OffsetBaixo, value);
            }
        }

        public ushort TPS1OffsetAlto
        {
            get
            {
                return this._tps1OffsetAlto;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps1OffsetAlto, value);
            }
        }

        public ushort TPS1Lenta
        {
            get
            {
                return this._tps1Lenta;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps1Lenta, value);
            }
        }

        public ushort TPS1OffsetBaixo
        {
            get
            {
                return this._tps1OffsetBaixo;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps1OffsetBaixo, value);
            }
        }

        public ushort TPS2OffsetAlto
        {
            get
            {
                return this._tps2OffsetAlto;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps2OffsetAlto, value);
            }
        }

        public ushort TPS2Lenta
        {
            get
            {
                return this._tps2Lenta;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps2Lenta, value);
            }
        }

        public ushort TPS2OffsetBaixo
        {
            get
            {
                return this._tps2OffsetBaixo;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._tps2OffsetBaixo, value);
            }
        }

        /// <summary>
        /// From here down, each byte setting follows the same store-and-notify pattern without any
        /// callback or range check.
        /// </summary>
        public byte CalibrandoBorboleta
        {
            get
            {
               return this._calibrandoBorboleta;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._calibrandoBorboleta, value);
            }
        }

        public byte SentidoAceleracao
        {
            get
            {
                return this._sentidoAceleracao;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._sentidoAceleracao, value);
            }
        }

        /// <summary>
        /// Exposed as a ushort to match its field, even though its default constant is a byte.
        /// </summary>
        public ushort ModeloEquipamento
        {
            get
            {
                return this._modeloEquipamento;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._modeloEquipamento, value);
            }
        }

        public byte AjusteAtual
        {
            get
            {
                return this._ajusteAtual;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._ajusteAtual, value);
            }
        }

        public byte[] Senha
        {
            get
            {
                return this._senha;
            }
            set
            {
                // Stores the caller's array reference as is, without copying it or checking its
                // length. Later edits to that array by the caller therefore show up here with no
                // notification.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._senha, value);
            }
        }

        public byte Login
        {
            get
            {
                return this._login;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._login, value);
            }
        }

        public byte RelacaoAbertura
        {
            get
            {
                return this._relacaoAbertura;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._relacaoAbertura, value);
            }
        }

        public ushort PorcentagemTpsAc
        {
            get
            {
                return this._porcentagemTpsAc;
            }
            set
            {
                // The only ushort among the tuning settings. It starts at 102 and is not
                // range-checked.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._porcentagemTpsAc, value);
            }
        }

        public byte NivelReacaoLenta
        {
            get
            {
                return this._nivelReacaoLenta;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._nivelReacaoLenta, value);
            }
        }

        public byte LimiteAbertura
        {
            get
            {
                return this._limiteAbertura;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._limiteAbertura, value);
            }
        }

        public byte Integral
        {
            get
            {
                return this._integral;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._integral, value);
            }
        }

        public byte Derivativo
        {
            get
            {
                return this._derivativo;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._derivativo, value);
            }
        }

        public byte VelocidadeBorboleta
        {
            get
            {
                return this._velocidadeBorboleta;
            }
            set
            {
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._velocidadeBorboleta, value);
            }
        }

        public ushort Reserva
        {
            get
            {
                return this._reserva;
            }
            set
            {
                // Has no default constant, so it starts at 0. Like the settings above, it only
                // stores and notifies.
                this.PropertyNotifier.SetAndRaiseIfNecessary(ref this._reserva, value);
            }
        }
    }
}
