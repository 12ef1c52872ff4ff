/*
 * Checks the engine-quantity models: range validation with ErrorsChanged, change notification only
 * on a real change, a recommended range that warns, injection time measured against a revolution,
 * RPM conversions, the map indexer and the enumerable helpers.
 */
using System;
using System.Linq;
using ALMETO.Core;
using ValidationHelpers;
using Xunit;

public class ModelosTests
{
    /// <summary>
    /// Gives null when the property has no error; SingleOrDefault throws if it has more than one.
    /// </summary>
    private static ValidationError Erro(ModelBase modelo, string propriedade)
    {
        return modelo.GetErrors(propriedade).Cast<ValidationError>().SingleOrDefault();
    }

    [Fact]
    public void EngineQuantitiesReportAndClearAnOutOfRangeValue()
    {
        // Each case gives an out-of-range and an in-range value. They are set through the generic
        // Value property by reflection, and the error is expected under the named property.
        var casos = new (ModelBase modelo, string propriedade, decimal fora, decimal dentro)[]
        {
            (new TPS(), "Porcentagem", 150m, 50m),
            (new RPM(), "Rotacoes", 25000m, 1000m),
            (new MAP(), "Pressao", 7m, 1m),
            (new PontoIgnicao(), "Ponto", 70m, 10m),
            (new Sonda(), "Valor", 2m, 1m),
            (new Temperatura(), "Graus", 200m, 50m),
            (new TempoInjecao(), "Tempo", 25m, 5m),
        };
        foreach (var (modelo, propriedade, fora, dentro) in casos)
        {
            string erroMudou = null;
            modelo.ErrorsChanged += (s, e) => erroMudou = e.PropertyName;
            var valor = modelo.GetType().GetProperty("Value");

            valor.SetValue(modelo, fora);
            Assert.True(modelo.HasErrors, propriedade);
            Assert.NotNull(Erro(modelo, propriedade));
            Assert.Equal(propriedade, erroMudou);

            valor.SetValue(modelo, dentro);
            Assert.False(modelo.HasErrors, propriedade);
            Assert.Empty(modelo.GetErrors(propriedade));
        }
        // The constructor validates too: TPS(-1) starts with an Error.
        Assert.Equal(ErrorLevel.Error, Erro(new TPS(-1), "Porcentagem").Level);
    }

    [Fact]
    public void PropertyChangedIsRaisedOnlyForARealChange()
    {
        var tps = new TPS(10);
        var nomes = new System.Collections.Generic.List<string>();
        tps.PropertyChanged += (s, e) => nomes.Add(e.PropertyName);
        // Assigning the same value raises nothing. A change raises the named property first, then
        // Value.
        tps.Porcentagem = 10;
        Assert.Empty(nomes);
        tps.Porcentagem = 20;
        Assert.Equal(new[] { "Porcentagem", "Value" }, nomes);
    }

    private class ModeloComFaixaRecomendada : ModelBase
    {
        private decimal _valor;

        public decimal Valor
        {
            get { return _valor; }
            // The arguments are the limits 0 and 100, the ideal value 50 and the recommended range
            // 20..80. 90 is inside the limits but outside the recommended range, so it is a
            // Warning; 120 is outside the limits, so it is an Error.
            set { SetAndRaiseIfNecessary(ref _valor, value, (o, n) => ValidateRange(() => Valor, n, 0, 100, 50, minimoRecomendado: 20, maximoRecomendado: 80)); }
        }
    }

    [Fact]
    public void RecommendedRangeWarnsAndRpmIsCappedAtWarning()
    {
        var modelo = new ModeloComFaixaRecomendada { Valor = 90 };
        Assert.Equal(ErrorLevel.Warning, Erro(modelo, "Valor").Level);
        Assert.Equal(50m, Erro(modelo, "Valor").ValorIdeal);
        modelo.Valor = 120;
        Assert.Equal(ErrorLevel.Error, Erro(modelo, "Valor").Level);
        modelo.Valor = 50;
        Assert.False(modelo.HasErrors);

        // 25000 rpm is only a Warning, yet it made HasErrors true above, so warnings count as
        // errors for HasErrors.
        Assert.Equal(ErrorLevel.Warning, Erro(new RPM(25000), "Rotacoes").Level);
    }

    [Fact]
    public void TempoInjecaoChecksAgainstTheRevolution()
    {
        // At 1000 rpm, 60000 / 1000 = 60, and 25 percent of 60 is 15; GetPercentage inverts this,
        // 15 / 60 = 25 percent.
        Assert.Equal(15m, TempoInjecao.CalcularTempo(25, 1000));
        Assert.Equal(25m, TempoInjecao.GetPercentage(15m, 1000));

        Assert.Null(new TempoInjecao(15m).ValidateAgainst(1000));
        Assert.Equal(ErrorLevel.Warning, new TempoInjecao(6m).ValidateAgainst(1000).Level);
        // At 6000 rpm a revolution is 60000 / 6000 = 10, so 15 exceeds it and is an Error.
        Assert.Equal(ErrorLevel.Error, new TempoInjecao(15m).ValidateAgainst(6000).Level);
    }

    [Fact]
    public void RpmFromRevolutionsAndMinutes()
    {
        // 500 revolutions in 0.25 minutes is 2000 rpm, and a period of 0.001 minutes is 1000 rpm.
        Assert.Equal(2000, new RPM(500, 0.25m).Rotacoes);
        Assert.Equal(1000, RPM.FromPeriodo(0.001m).Rotacoes);
        Assert.Equal(0.001m, new RPM(1000).GetPeriodo());
    }

    [Fact]
    public void MapaSetsGetsAndEnumeratesRowsAndCells()
    {
        var mapa = new Mapa<TPS, TPS, RPM>();
        var linha = new RPM(1000);
        var carga0 = new TPS(0);
        var carga1 = new TPS(50);
        mapa[linha, carga0] = new TPS(10);
        mapa[linha, carga1] = new TPS(20);

        Assert.Equal(20m, mapa[linha, carga1].Value);
        // The non-generic IMapa indexer returns object, so the cell is cast back.
        Assert.Equal(10m, ((TPS)((IMapa)mapa)[linha, carga0]).Value);
        var linhas = mapa.AsGenericEnumerable().ToList();
        Assert.Same(linha, Assert.Single(linhas).Linha);
        Assert.Equal(new[] { 10m, 20m }, linhas[0].AsGenericEnumerable().Select(n => n.Data.Value));
        // An RPM that was never used as a row key throws KeyNotFoundException.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => mapa[new RPM(2000), carga0]);
    }

    [Fact]
    public void EnumerableExtensionsPickAndSample()
    {
        var numeros = Enumerable.Range(0, 10).ToList();
        Assert.Equal(4, numeros.OnlyOneOrDefault(n => n == 4));
        // When several elements match (5 to 9), the default, 0, is returned instead of throwing.
        Assert.Equal(0, numeros.OnlyOneOrDefault(n => n > 4));
        Assert.Equal(new[] { 1, 4, 7 }, numeros.Amostrate(3, 1));
        // An index past the end gives the last element. 25 is as near 20 as 30, and index 1 wins
        // the tie; 5 is below all, so index 0.
        Assert.Equal(9, numeros.ElementAtOrLast(50));
        Assert.Equal(1, new[] { 10m, 20m, 30m }.IndexOfNearestElement(25m, n => n));
        Assert.Equal(0, new[] { 10m, 20m, 30m }.IndexOfNearestElement(5m, n => n));
    }
}
