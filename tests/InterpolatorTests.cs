/*
 * Checks the interpolation helpers against small hand-worked grids, and checks that a zero span
 * throws DivideByZeroException.
 */
using System;
using MathHelpers;
using Xunit;

public class InterpolatorTests
{
    [Fact]
    public void InterpolatesLinearBilinearVectorAndMatrix()
    {
        Assert.Equal(15m, Interpolator.Linear(10m, 10m, 20m, 20m, 15m));
        Assert.Equal(2m, Interpolator.BiLinear(0m, 0m, 2m, 2m, 0m, 2m, 2m, 4m, 1m, 1m));
        Assert.Equal(new[] { 0m, 2.5m, 5m, 7.5m, 10m }, Interpolator.VetorInterpolado(0m, 10m, 5));
        var matriz = Interpolator.MatrizInterpolada(0m, 0m, 0m, 4m, 3, 3);
        Assert.Equal(1m, matriz[1, 1]);
        Assert.Equal(4m, matriz[2, 2]);
    }

    [Fact]
    public void ZeroSpanThrowsDivideByZero()
    {
        Assert.Throws<DivideByZeroException>(() => Interpolator.Linear(1m, 0m, 1m, 5m, 1m));
        // VetorInterpolado(0, 10, 5) steps by 10 / (5 - 1) = 2.5, so asking for one point divides
        // by 1 - 1 = 0.
        Assert.Throws<DivideByZeroException>(() => Interpolator.VetorInterpolado(0m, 1m, 1));
    }
}
