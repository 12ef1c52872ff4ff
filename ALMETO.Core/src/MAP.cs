/*
 * Holds one decimal, Pressao, and exposes it again as Value, along with fixed bounds and step
 * sizes, so a generic editor can drive it. Setting either property goes through
 * SetAndRaiseIfNecessary, with onPressaoChanged as the change callback.
 */
using System;
using ValidationHelpers;

namespace ALMETO.Core
{
    [Serializable]
    public class MAP : ModelBase, IOperable
    {
        private decimal _pressao;

        public MAP()
        {
        }

        public MAP(decimal pressao)
        {
            this.Pressao = pressao;
        }

        public decimal Pressao
        {
            get { return _pressao; }
            set
            {
                this.SetAndRaiseIfNecessary(ref _pressao, value, onPressaoChanged, null, propertyName: "Pressao");
            }
        }

        /// <summary>
        /// Passes ValidateRange the bounds -1 and 6 and the default 0. It then raises "Value" too,
        /// because Value only mirrors Pressao and bindings to it would otherwise miss the change.
        /// </summary>
        protected virtual void onPressaoChanged(decimal oldPressao, decimal newPressao)
        {
            this.ValidateRange(() => this.Pressao, this.Pressao, MAP.MinimoPressao, MAP.MaximoPressao, MAP.DefaultPressao);

            this.RaisePropertyChanged("Value");
        }

        public decimal Value
        {
            get { return this.Pressao; }
            set { this.Pressao = value; }
        }

        public decimal Maximo { get { return MaximoPressao; } }

        public decimal Minimo { get { return MinimoPressao; } }

        /// <summary>
        /// 0.1, the finest step an editor can apply.
        /// </summary>
        public decimal Step { get { return 0.1m; } }

        public decimal MediumStep { get { return 1m; } }

        public decimal HighStep { get { return 1m; } }

        public static readonly decimal DefaultPressao = 0m;
        public static readonly decimal MaximoPressao = 6m;
        public static readonly decimal MinimoPressao = -1m;
    }
}
