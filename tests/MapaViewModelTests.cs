/*
 * Builds a 3x3 ignition map, wraps it in map view models and drives their commands by selecting
 * cells by row and column index. Results are read back as a decimal grid. The prompt-driven paths
 * are tested by handling the interaction request's Raised event, setting the prompt's data and
 * calling its callback, as a view would. Trace tests subclass TraceableMapaViewModel to turn (rpm,
 * pressure) into a row and a load.
 */
using System.Linq;
using ALMETO.Core;
using Xunit;

public class MapaViewModelTests
{
    // Ignition advance over RPM rows 1000, 2000, 3000 and MAP loads 0, 1, 2; cell (i, j) holds 10 * i + j.
    private static Mapa<PontoIgnicao, MAP, RPM> CriarMapa()
    {
        var mapa = new Mapa<PontoIgnicao, MAP, RPM>();
        var cargas = new[] { new MAP(0), new MAP(1), new MAP(2) };
        for (int i = 0; i < 3; i++)
        {
            var linha = new RPM((ushort)(1000 * (i + 1)));
            for (int j = 0; j < 3; j++)
                mapa[linha, cargas[j]] = new PontoIgnicao(10 * i + j);
        }
        return mapa;
    }

    private static void Selecionar(MapaViewModel<PontoIgnicao, MAP, RPM> vm, params (int linha, int coluna)[] celulas)
    {
        // Every cell is deselected first, so after each call exactly the listed cells are
        // selected.
        foreach (var celula in vm.Linhas.SelectMany(l => vm.Colunas.Select(c => l[c])))
            celula.IsSelected = false;
        foreach (var (linha, coluna) in celulas)
            vm.Linhas[linha][vm.Colunas[coluna]].IsSelected = true;
    }

    private static decimal[,] Valores(MapaViewModel<PontoIgnicao, MAP, RPM> vm)
    {
        var valores = new decimal[vm.Linhas.Count, vm.Colunas.Count];
        for (int i = 0; i < vm.Linhas.Count; i++)
            for (int j = 0; j < vm.Colunas.Count; j++)
                valores[i, j] = vm.Linhas[i][vm.Colunas[j]].ModelObject.Value;
        return valores;
    }

    [Fact]
    public void BuildsRowsAndColumnsAndTracksSelection()
    {
        var vm = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(CriarMapa());
        Assert.Equal(3, vm.Linhas.Count);
        Assert.Equal(new[] { 0m, 1m, 2m }, vm.Colunas.Select(c => c.ModelObject.Pressao));
        Assert.False(vm.HasSelectedValues);
        Assert.False(vm.IncrementCommand.CanExecute(null));
        var avisos = 0;
        vm.IncrementCommand.CanExecuteChanged += (s, e) => avisos++;

        // Two cells become selected, so CanExecuteChanged fires twice, once for each.
        Selecionar(vm, (2, 1), (0, 2));
        Assert.Equal(2, avisos);
        Assert.True(vm.IncrementCommand.CanExecute(null));
        // Cells are selected as (2,1) then (0,2), yet SelectedCells gives 2 before 21, so it lists
        // cells in grid order, not in the order they were selected.
        Assert.Equal(new[] { 2m, 21m }, vm.SelectedCells.Select(c => c.ModelObject.Value));
    }

    [Fact]
    public void SetsValuesDirectlyThroughThePromptAndByPasting()
    {
        var vm = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(CriarMapa());
        Selecionar(vm, (0, 0), (1, 1));
        vm.SetValueCommand.Execute(new SetValueCommandParameter(15m));
        Assert.Equal(new[] { 15m, 15m }, vm.SelectedCells.Select(c => c.ModelObject.Value));
        // 100 comes back as 60, the same value MaximizeCommand gives later, so a set value is
        // capped at the point's upper limit.
        vm.SetValueCommand.Execute(new SetValueCommandParameter(100m));
        Assert.Equal(new[] { 60m, 60m }, vm.SelectedCells.Select(c => c.ModelObject.Value));

        vm.EnterNumber.Raised += (s, e) =>
        {
            Assert.Equal("Novo Valor", e.Context.Title);
            ((NumberInputViewModel)e.Context).Value = 7m;
            e.Callback();
        };
        // With no parameter, the command raises EnterNumber instead; the handler's 7 is applied to
        // both selected cells once it calls back.
        vm.SetValueCommand.Execute(null);
        Assert.Equal(new[] { 7m, 7m }, vm.SelectedCells.Select(c => c.ModelObject.Value));

        Selecionar(vm, (1, 1));
        // Pasting is anchored at the selected cell (1,1). Only the top-left 2x2 of the block fits,
        // giving (1,1)=1, (1,2)=2, (2,1)=4 and (2,2)=5; the rest of the block is dropped.
        vm.SetMultiValueCommand.Execute(new decimal[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } });
        Assert.Equal(new decimal[,] { { 7, 1, 2 }, { 10, 1, 2 }, { 20, 4, 5 } }, Valores(vm));
    }

    [Fact]
    public void StepsScalesAndFills()
    {
        var vm = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(CriarMapa());
        Selecionar(vm, (1, 0));
        // With no parameter the step is 0.1 (10 to 10.1). The high step then adds 10 and 5 more
        // gives 25.1. The medium step takes 1 and 0.1 more gives 24.
        vm.IncrementCommand.Execute(null);
        Assert.Equal(10.1m, vm.SelectedCells.Single().ModelObject.Value);
        vm.IncrementCommand.Execute(StepConstants.InheritHighStep);
        vm.IncrementCommand.Execute(5m);
        Assert.Equal(25.1m, vm.SelectedCells.Single().ModelObject.Value);
        vm.DecrementCommand.Execute(StepConstants.InheritMediumStep);
        vm.DecrementCommand.Execute(0.1m);
        Assert.Equal(24m, vm.SelectedCells.Single().ModelObject.Value);
        // Adding 50% of 24 gives 36. Maximize and Minimize then set 60 and -20, the ends of the
        // point's range.
        vm.AddPercentageCommand.Execute(50m);
        Assert.Equal(36m, vm.SelectedCells.Single().ModelObject.Value);
        vm.MaximizeCommand.Execute(null);
        Assert.Equal(60m, vm.SelectedCells.Single().ModelObject.Value);
        vm.MinimizeCommand.Execute(null);
        Assert.Equal(-20m, vm.SelectedCells.Single().ModelObject.Value);

        // FillLine copies the selected cell's -20 across row 1, and FillColumn copies 22 up column
        // 2. With two cells in different rows and columns, neither command can execute.
        vm.FillLineCommand.Execute(null);
        Assert.Equal(new decimal[,] { { 0, 1, 2 }, { -20, -20, -20 }, { 20, 21, 22 } }, Valores(vm));
        Selecionar(vm, (2, 2));
        vm.FillColumnCommand.Execute(null);
        Assert.Equal(new decimal[,] { { 0, 1, 22 }, { -20, -20, 22 }, { 20, 21, 22 } }, Valores(vm));
        Selecionar(vm, (0, 0), (1, 1));
        Assert.False(vm.FillLineCommand.CanExecute(null));
        Assert.False(vm.FillColumnCommand.CanExecute(null));
    }

    [Fact]
    public void InterpolatesARowABlockAndThroughThePrompt()
    {
        var vm = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(CriarMapa());
        Selecionar(vm, (0, 0));
        // A single cell cannot be interpolated.
        Assert.False(vm.InterpolateCommand.CanExecute(null));

        Selecionar(vm, (0, 0), (0, 1), (0, 2));
        // A one-row selection uses only F00 and F0N: 0, 5, 10 across the row.
        vm.InterpolateCommand.Execute(new InterpolationArgs { F00 = 0, F0N = 10 });
        Assert.Equal(new decimal[,] { { 0, 5, 10 }, { 10, 11, 12 }, { 20, 21, 22 } }, Valores(vm));

        Selecionar(vm, (0, 0), (0, 1), (0, 2), (1, 0), (1, 1), (1, 2), (2, 0), (2, 1), (2, 2));
        // Bilinear from corners 0, 0, 0, 4: the centre is their mean, 1, and the edge midpoints
        // toward the 4 are 2.
        vm.InterpolateCommand.Execute(new InterpolationArgs { F00 = 0, F0N = 0, FN0 = 0, FNN = 4 });
        Assert.Equal(new decimal[,] { { 0, 0, 0 }, { 0, 1, 2 }, { 0, 2, 4 } }, Valores(vm));

        InterpolationArgs cantos = null;
        // For a column, the prompt is prefilled with the current end values, (0,2)=0 and (2,2)=4,
        // as F00 and FN0. Replacing them with 2 and 6 gives 2, 4, 6 down the column.
        vm.InterpolateInteractionRequest.Raised += (s, e) =>
        {
            var notificacao = (ModelConfirmationPopupWindowNotification<InterpolationArgs>)e.Context;
            Assert.Equal("Interpolar", notificacao.Title);
            cantos = notificacao.ModelObject;
            notificacao.ModelObject = new InterpolationArgs { F00 = 2, FN0 = 6 };
            e.Callback();
        };
        Selecionar(vm, (0, 2), (1, 2), (2, 2));
        vm.InterpolateCommand.Execute(null);
        Assert.Equal((0m, 4m), (cantos.F00, cantos.FN0));
        Assert.Equal(new decimal[,] { { 0, 0, 2 }, { 0, 1, 4 }, { 0, 2, 6 } }, Valores(vm));
    }

    [Fact]
    public void TracksMaximumAndMinimumAndRestores()
    {
        var vm = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(CriarMapa());
        // The extremes are taken over the whole map, 22 and 0 at the start.
        Assert.Equal(22m, vm.MaximumSettedValue.Value);
        Assert.Equal(0m, vm.MinimumSettedValue.Value);

        Selecionar(vm, (1, 1));
        vm.SetValueCommand.Execute(new SetValueCommandParameter(50m));
        // MaximumSettedValue is the cell's own model object. Direct edits to a model are tracked
        // too: lowering the 50 to 1 falls back to the next highest value, 22.
        Assert.Same(vm.Linhas[1][vm.Colunas[1]].ModelObject, vm.MaximumSettedValue);
        vm.Linhas[0][vm.Colunas[2]].ModelObject.Value = -5m;
        Assert.Equal(-5m, vm.MinimumSettedValue.Value);
        vm.Linhas[1][vm.Colunas[1]].ModelObject.Value = 1m;
        Assert.Equal(22m, vm.MaximumSettedValue.Value);

        // Restore brings back the values the map had when the view model was built, undoing both
        // command and direct edits.
        vm.RestoreCommand.Execute(null);
        Assert.Equal(new decimal[,] { { 0, 1, 2 }, { 10, 11, 12 }, { 20, 21, 22 } }, Valores(vm));
        Assert.Equal(0m, vm.MinimumSettedValue.Value);
    }

    // Trace data is (rpm, pressure); the caller of the library supplies how it maps to rows and loads.
    private class PontoIgnicaoRastreavel : TraceableMapaViewModel<PontoIgnicao, MAP, RPM, (ushort rpm, decimal pressao)>
    {
        public PontoIgnicaoRastreavel(IMapa<PontoIgnicao, MAP, RPM> mapa) : base(mapa) { }
        protected override RPM GetLinhaFromTraceData((ushort rpm, decimal pressao) traceData) => new RPM(traceData.rpm);
        protected override decimal GetValorFromLinha(RPM linha) => linha.Rotacoes;
        protected override MAP GetCargaFromTraceData((ushort rpm, decimal pressao) traceData) => new MAP(traceData.pressao);
        protected override decimal GetValorFromCarga(MAP carga) => carga.Pressao;
    }

    [Fact]
    public void TraceDataWeightsTheNearestCellsAndSelectsThem()
    {
        var vm = new PontoIgnicaoRastreavel(CriarMapa());
        // 1250 lies a quarter of the way from 1000 to 2000, and 0.5 lies halfway between loads 0
        // and 1. That gives 0.75 x 0.5 = 0.375 to each row-0 cell and 0.25 x 0.5 = 0.125 to each
        // row-1 cell, summing to 1.
        vm.ApplyTraceDataCommand.Execute(((ushort)1250, 0.5m));
        var pesos = new decimal[3, 3];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                pesos[i, j] = vm.Linhas[i][vm.Colunas[j]].PorcentagemUso;
        Assert.Equal(new decimal[,] { { 0.375m, 0.375m, 0 }, { 0.125m, 0.125m, 0 }, { 0, 0, 0 } }, pesos);

        // 3500 lies past the last row, so at load 2 all the weight goes to the corner cell and the
        // earlier weights are cleared.
        vm.ApplyTraceDataCommand.Execute(((ushort)3500, 2m));
        Assert.Equal(1m, vm.Linhas[2][vm.Colunas[2]].PorcentagemUso);
        Assert.Equal(0m, vm.Linhas[0][vm.Colunas[0]].PorcentagemUso);

        // The selection is replaced by the one cell the current trace falls on.
        vm.SelectCurrentTraceDataCommand.Execute(null);
        Assert.Same(vm.Linhas[2][vm.Colunas[2]], vm.SelectedCells.Single());
    }
}
