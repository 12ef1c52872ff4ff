using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Almeto.Mvvm;

namespace ALMETO.Core
{
    /// <summary>
    /// Enumerador que indica qual modo de interpolação do mapa foi usado ao carregar um painel
    /// com este enumerador definido, habilitando a troca de cor baseada em porcentagem da etiqueta
    /// da linha da tabela (0% a 100%).
    /// </summary>
    public enum InterpolationMode { None, UnidimensionalHorizontal, UnidimensionalVertical, Bidimensional }

    /// <summary>
    /// ViewModel genérico para mapas operáveis (Unidades atuadoras/Pinos) que também sejam rastreáveis
    /// (Podem utilizar o histórico do objeto de preferência para aplicar valores).
    /// </summary>
    /// <remarks>
    /// Esta classe permite que seja aplicado valores de histórico na tabela de injeção, interpolando,
    /// caso necessário os valores de carga atuais em relação ao histórico.
    /// </remarks>
    public abstract class TraceableMapaViewModel<TData, TCarga, TLinha, TTraceData> : OperableMapaViewModel<TData, TCarga, TLinha>, ISelectableTraceViewModel<TTraceData>
        where TData : ModelBase, IOperable, new()
        where TCarga : ModelBase, new()
        where TLinha : ModelBase, new()
    {
        public TraceableMapaViewModel() { Construct(); }

        public TraceableMapaViewModel(IMapa<TData, TCarga, TLinha> mapa) : base(mapa){ Construct(); }

        /// <summary>
        /// Builds the two commands; ApplyTraceDataCommand passes its command parameter as the trace
        /// data.
        /// </summary>
        private void Construct()
        {
            this.ApplyTraceDataCommand = new DelegateCommand<TTraceData>(ApplyTraceData);
            this.SelectCurrentTraceDataCommand = new DelegateCommand(SelectCurrentTraceData);
        }

        #region Interfaces ITraceable

        /// <summary>
        /// The up to four cells weighted by the last applied trace: first digit is the row (0
        /// lower, 1 upper), second the column (0 left, 1 right).
        /// </summary>
        private MapaItemViewModel<TData, TCarga, TLinha> item00;
        private MapaItemViewModel<TData, TCarga, TLinha> item01;
        private MapaItemViewModel<TData, TCarga, TLinha> item10;
        private MapaItemViewModel<TData, TCarga, TLinha> item11;

        protected abstract TLinha GetLinhaFromTraceData(TTraceData traceData);
        protected abstract decimal GetValorFromLinha(TLinha linha);

        protected abstract TCarga GetCargaFromTraceData(TTraceData traceData);
        protected abstract decimal GetValorFromCarga(TCarga carga);

        public ICommand ApplyTraceDataCommand { get; private set; }

        /// <summary>
        /// Spreads a weight of 1 over the visible cells nearest the logged point; with four cells
        /// the weights are bilinear. Example: columns 100 and 200, pressure 150, single row gives
        /// 0.5 and 0.5.
        /// </summary>
        public void ApplyTraceData(TTraceData data)
        {
            // Clears the weights left by the previous call before the item fields are reassigned,
            // otherwise stale cells would stay marked.
            if (this.item00 != null) this.item00.PorcentagemUso = 0;
            if (this.item01 != null) this.item01.PorcentagemUso = 0;
            if (this.item10 != null) this.item10.PorcentagemUso = 0;
            if (this.item11 != null) this.item11.PorcentagemUso = 0;

            //Armazena a linha e a carga indicadas no histórico
            TLinha linha = this.GetLinhaFromTraceData(data);
            TCarga carga = this.GetCargaFromTraceData(data);

            //Retorna os valores de rotação e pressão indicados no histórico
            decimal rotacao = this.GetValorFromLinha(linha);
            decimal pressao = this.GetValorFromCarga(carga);


            //Aplica somente na parte visível do mapa
            List<MapaLinhaViewModel<TData, TCarga, TLinha>> linhas = this.Linhas.Where(n => n.IsVisible).ToList();
            List<MapaColunaViewModel<TCarga>> cargas = this.Colunas.Where(n => n.IsVisible).ToList();

            //Recebe o par de linhas que são mais próximos ao valor de rotação, seleciona somente o primeiro par mais próximo, onde o inferior é o linhaInferior
            int indiceLinhaInferior = linhas.IndexOfNearestElement(rotacao, n => this.GetValorFromLinha(n.Linha.ModelObject));
            // IndexOfNearestElement gives the lower element of the enclosing pair, so the upper
            // neighbour follows it, even when the value lies nearer the upper one.
            int indiceLinhaSuperior = indiceLinhaInferior + 1;

            //Recebe o par de cargas que são mais próximos ao valor de pressão, seleciona somente o primeiro par mais próximo, onde o inferior é o colunaEsquerda
            int indiceColunaEsquerda = cargas.IndexOfNearestElement(pressao, n => this.GetValorFromCarga(n.ModelObject));
            int indiceColunaDireita = indiceColunaEsquerda + 1;

            //Item ViewModels baseados nos indices
            MapaLinhaViewModel<TData, TCarga, TLinha> linhaInferior = linhas[indiceLinhaInferior];
            // When the nearest row is the last visible one there is no upper neighbour, and the
            // code falls back to one-dimensional or single-cell weighting.
            MapaLinhaViewModel<TData, TCarga, TLinha> linhaSuperior = indiceLinhaSuperior == linhas.Count ? null : linhas[indiceLinhaSuperior];
            MapaColunaViewModel<TCarga> colunaEsquerda = cargas[indiceColunaEsquerda];
            MapaColunaViewModel<TCarga> colunaDireita = indiceColunaDireita == cargas.Count ? null : cargas[indiceColunaDireita];

            this.item00 = linhaInferior[colunaEsquerda];

            //Valores das linhas e cargas baseados nos indices
            decimal valorLinhaInferior = GetValorFromLinha(linhaInferior.Linha.ModelObject);
            decimal valorColunaEsquerda = GetValorFromCarga(colunaEsquerda.ModelObject);

            if (linhaSuperior != null && colunaDireita != null)
            {
                //Preenchimento dos quatro itens
                this.item01 = linhaInferior[colunaDireita];
                this.item10 = linhaSuperior[colunaEsquerda];
                this.item11 = linhaSuperior[colunaDireita];

                //Valores auxiliares para preenchimento de porcentagem
                decimal valorLinhaSuperior = GetValorFromLinha(linhaSuperior.Linha.ModelObject);
                decimal valorColunaDireita = GetValorFromCarga(colunaDireita.ModelObject);

                //Preenche alvo principal com o valor de injeção interpolado à carga extraída do histórico quando bidimensional
                decimal item00val = MathHelpers.Interpolator.BiLinear(valorColunaEsquerda, valorLinhaInferior, valorColunaDireita, valorLinhaSuperior, 1M, 0M, 0M, 0M, pressao, rotacao);
                decimal item01val = MathHelpers.Interpolator.BiLinear(valorColunaEsquerda, valorLinhaInferior, valorColunaDireita, valorLinhaSuperior, 0M, 0M, 1M, 0M, pressao, rotacao);
                decimal item10val = MathHelpers.Interpolator.BiLinear(valorColunaEsquerda, valorLinhaInferior, valorColunaDireita, valorLinhaSuperior, 0M, 1M, 0M, 0M, pressao, rotacao);
                decimal item11val = MathHelpers.Interpolator.BiLinear(valorColunaEsquerda, valorLinhaInferior, valorColunaDireita, valorLinhaSuperior, 0M, 0M, 0M, 1M, pressao, rotacao);

                this.item00.PorcentagemUso = item00val;
                this.item01.PorcentagemUso = item01val;
                this.item10.PorcentagemUso = item10val;
                this.item11.PorcentagemUso = item11val;
            }
            else if (linhaSuperior != null)
            {
                // Only the row pair exists, so weight is linear in speed alone and the column
                // neighbours are cleared.
                this.item01 = null;
                this.item10 = linhaSuperior[colunaEsquerda];
                this.item11 = null;

                decimal valorLinhaSuperior = GetValorFromLinha(linhaSuperior.Linha.ModelObject);

                // Example: rows 1000 and 2000, speed 1250 gives 0.75 to the lower row and 0.25 to
                // the upper.
                decimal item00val = MathHelpers.Interpolator.Linear(valorLinhaInferior, 1M, valorLinhaSuperior, 0M, rotacao);
                decimal item10val = MathHelpers.Interpolator.Linear(valorLinhaInferior, 0M, valorLinhaSuperior, 1M, rotacao);

                this.item00.PorcentagemUso = item00val;
                this.item10.PorcentagemUso = item10val;
            }
            else if (colunaDireita != null)
            {
                // Only the column pair exists, so weight is linear in load alone.
                this.item01 = linhaInferior[colunaDireita];
                this.item10 = null;
                this.item11 = null;

                decimal valorColunaDireita = GetValorFromCarga(colunaDireita.ModelObject);

                decimal item00val = MathHelpers.Interpolator.Linear(valorColunaEsquerda, 1M, valorColunaDireita, 0M, pressao);
                decimal item01val = MathHelpers.Interpolator.Linear(valorColunaEsquerda, 0M, valorColunaDireita, 1M, pressao);

                this.item00.PorcentagemUso = item00val;
                this.item01.PorcentagemUso = item01val;
            }
            else
            {
                // No neighbour in either direction: the single nearest cell takes the full weight.
                this.item01 = null;
                this.item10 = null;
                this.item11 = null;

                this.item00.PorcentagemUso = 1M;
            }
        }

        /// <summary>
        /// Seleciona a(s) célula(s) atuais do mapa de injeção.
        /// Estes objetos vão possuir a propriedade IsSelected marcada.
        /// </summary>
        public ICommand SelectCurrentTraceDataCommand { get; private set; }

        /// <summary>
        /// Marks every cell with positive weight as selected and clears all others, including
        /// hidden cells.
        /// </summary>
        private void SelectCurrentTraceData()
        {
            foreach (var linha in this.Linhas)
            {
                foreach (var coluna in this.Colunas)
                {
                    var item = linha[coluna];
                    if (item.PorcentagemUso > 0)
                        item.IsSelected = true;
                    else item.IsSelected = false;
                }
            }

        }

        #endregion

    }
}
