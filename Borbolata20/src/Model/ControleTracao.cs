/*
 * Holds one switch and seven bounded numeric settings, each a property that stores through
 * PropertyNotifier.SetAndRaiseIfNecessary. Every numeric setter passes an On...Changed callback,
 * which sends the new value to ValidateRange with that property's Minimo, Maximo and Default
 * constants at ErrorLevel.Error. The full constructor assigns all eight values through these
 * setters, so constructor arguments reach the same callbacks as later edits. The parameterless
 * constructor chains to it with the Default constants.
 */
using System.Linq.Expressions;
using ALMETO.Core;
using ValidationHelpers;

namespace Borbolata_2._0.Model
{
    public class ControleTracao : ModelBase
    {
        /// <summary>
        /// Assignments follow the parameter order. None of the callbacks shown reads another
        /// property, so reordering them does not change the outcome.
        /// </summary>
        public ControleTracao(
            bool ativar, decimal diametroTracao,
            decimal diametroLivre, byte pulsosTracao,
            byte pulsosLivre, ushort diferencaMinima,
            ushort diferencaMaxima, ushort velocidadeMinima)
        {
            Ativar = ativar;
            DiametroTracao = diametroTracao;
            DiametroLivre = diametroLivre;
            PulsosTracao = pulsosTracao;
            PulsosLivre = pulsosLivre;
            DiferencaMinima = diferencaMinima;
            DiferencaMaxima = diferencaMaxima;
            VelocidadeMinima = velocidadeMinima;
        }

        /// <summary>
        /// Field initializers run before the chained constructor body. Each setter therefore
        /// receives the value its field already holds; for example, DiametroTracao is 60 both
        /// before and after.
        /// </summary>
        public ControleTracao()
            : this(DefaultAtivar,
                DefaultDiametroTracao,
                DefaultDiametroLivre,
                DefaultPulsosTracao,
                DefaultPulsosLivre,
                DefaultDiferencaMinima,
                DefaultDiferencaMaxima,
                DefaultVelocidadeMinima)
        {
        }

        /// <summary>
        /// Constants may sit below the constructors that use them, because const values are fixed
        /// at compile time and declaration order does not matter.
        /// </summary>
        public const bool DefaultAtivar = false;

        #region Ativar

        private bool _ativar;

        public bool Ativar
        {
            get { return _ativar; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(ref _ativar,
                    value);
            }
        }

        #endregion Ativar

        /// <summary>
        /// Bounds are 0 to 200 with default 60. DiametroLivre uses the same numbers under its own
        /// constants, so changing one set leaves the other alone.
        /// </summary>
        public const decimal MaximoDiametroTracao = 200;
        public const decimal MinimoDiametroTracao = 0;
        public const decimal DefaultDiametroTracao = 60;

        #region DiametroTracao

        /// <summary>
        /// Starting from the default keeps the field within bounds even before the constructor's
        /// setter call.
        /// </summary>
        private decimal _diametroTracao = DefaultDiametroTracao;

        public decimal DiametroTracao
        {
            get { return _diametroTracao; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _diametroTracao,
                    value,
                    OnDiametroTracaoChanged);
            }
        }

        protected virtual void OnDiametroTracaoChanged(
            decimal oldDiametroTracao,
            decimal newDiametroTracao)
        {
            ValidateRange(() => DiametroTracao,
                newDiametroTracao, MinimoDiametroTracao, MaximoDiametroTracao,
                DefaultDiametroTracao, ErrorLevel.Error);
        }

        #endregion DiametroTracao

        public const decimal MaximoDiametroLivre = 200;
        public const decimal MinimoDiametroLivre = 0;
        public const decimal DefaultDiametroLivre = 60;

        #region DiametroLivre

        private decimal _diametroLivre = DefaultDiametroLivre;

        public decimal DiametroLivre
        {
            get { return _diametroLivre; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _diametroLivre,
                    value,
                    OnDiametroLivreChanged);
            }
        }

        protected virtual void OnDiametroLivreChanged(
            decimal oldDiametroLivre,
            decimal newDiametroLivre)
        {
            ValidateRange(() => DiametroLivre,
                newDiametroLivre, MinimoDiametroLivre,
                MaximoDiametroLivre,
                DefaultDiametroLivre, ErrorLevel.Error);
        }

        #endregion DiametroLivre

        /// <summary>
        /// 0 and 255 are the ends of the byte range, so every value the property can hold lies
        /// within them; the same holds for PulsosLivre.
        /// </summary>
        public const byte MaximoPulsosTracao = 255;
        public const byte MinimoPulsosTracao = 0;
        public const byte DefaultPulsosTracao = 30;

        #region PulsosTracao

        private byte _pulsosTracao = DefaultPulsosTracao;

        public byte PulsosTracao
        {
            get { return _pulsosTracao; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _pulsosTracao,
                    value,
                    OnPulsosTracaoChanged);
            }
        }

        protected virtual void OnPulsosTracaoChanged(
            byte oldPulsosTracao,
            byte newPulsosTracao)
        {
            ValidateRange(() => PulsosTracao,
                newPulsosTracao, MinimoPulsosTracao, MaximoPulsosTracao,
                DefaultPulsosTracao, ErrorLevel.Error);
        }

        #endregion PulsosTracao

        public const byte MaximoPulsosLivre = 255;
        public const byte MinimoPulsosLivre = 0;
        public const byte DefaultPulsosLivre = 30;

        #region PulsosLivre

        private byte _pulsosLivre = DefaultPulsosLivre;

        public byte PulsosLivre
        {
            get { return _pulsosLivre; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _pulsosLivre,
                    value,
                    OnPulsosLivreChanged);
            }
        }

        protected virtual void OnPulsosLivreChanged(
            byte oldPulsosLivre,
            byte newPulsosLivre)
        {
            ValidateRange(() => PulsosLivre,
                newPulsosLivre, MinimoPulsosLivre, MaximoPulsosLivre,
                DefaultPulsosLivre, ErrorLevel.Error);
        }

        #endregion PulsosLivre

        /// <summary>
        /// Unlike the byte settings, ushort reaches 65535, so the upper bound of 1000 is narrower
        /// than the type and larger values can reach the check.
        /// </summary>
        public const ushort MaximoDiferencaMinima = 1000;
        public const ushort MinimoDiferencaMinima = 0;
        public const ushort DefaultDiferencaMinima = 10;

        #region DiferencaMinima

        private ushort _diferencaMinima = DefaultDiferencaMinima;

        public ushort DiferencaMinima
        {
            get { return _diferencaMinima; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _diferencaMinima,
                    value,
                    OnDiferencaMinimaChanged);
            }
        }

        protected virtual void OnDiferencaMinimaChanged(
            ushort oldDiferencaMinima,
            ushort newDiferencaMinima)
        {
            ValidateRange(() => DiferencaMinima,
                newDiferencaMinima, MinimoDiferencaMinima,
                MaximoDiferencaMinima,
                DefaultDiferencaMinima, ErrorLevel.Error);
        }

        #endregion DiferencaMinima

        /// <summary>
        /// Range is 0 to 1000 with default 20, above the DiferencaMinima default of 10. Each
        /// difference is checked against its own constants only.
        /// </summary>
        public const ushort MaximoDiferencaMaxima = 1000;
        public const ushort MinimoDiferencaMaxima = 0;
        public const ushort DefaultDiferencaMaxima = 20;

        #region DiferencaMaxima

        private ushort _diferencaMaxima = DefaultDiferencaMaxima;

        public ushort DiferencaMaxima
        {
            get { return _diferencaMaxima; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _diferencaMaxima,
                    value,
                    OnDiferencaMaximaChanged);
            }
        }

        protected virtual void OnDiferencaMaximaChanged(
            ushort oldDiferencaMaxima,
            ushort newDiferencaMaxima)
        {
            ValidateRange(() => DiferencaMaxima,
                newDiferencaMaxima, MinimoDiferencaMaxima,
                MaximoDiferencaMaxima,
                DefaultDiferencaMaxima, ErrorLevel.Error);
        }

        #endregion DiferencaMaxima

        /// <summary>
        /// Bounds are 0 to 400 with default 60, a narrower span than the two difference settings.
        /// </summary>
        public const ushort MaximoVelocidadeMinima = 400;
        public const ushort MinimoVelocidadeMinima = 0;
        public const ushort DefaultVelocidadeMinima = 60;

        #region VelocidadeMinima

        private ushort _velocidadeMinima = DefaultVelocidadeMinima;

        public ushort VelocidadeMinima
        {
            get { return _velocidadeMinima; }
            set
            {
                PropertyNotifier.SetAndRaiseIfNecessary(
                    ref _velocidadeMinima,
                    value,
                    OnVelocidadeMinimaChanged);
            }
        }

        /// <summary>
        /// This callback has the same shape as the others. Because it is protected virtual, a
        /// subclass override replaces this property's range check unless it calls base.
        /// </summary>
        protected virtual void OnVelocidadeMinimaChanged(
            ushort oldVelocidadeMinima,
            ushort newVelocidadeMinima)
        {
            ValidateRange(() => VelocidadeMinima,
                newVelocidadeMinima, MinimoVelocidadeMinima,
                MaximoVelocidadeMinima,
                DefaultVelocidadeMinima, ErrorLevel.Error);
        }

        #endregion VelocidadeMinima
    }
}
