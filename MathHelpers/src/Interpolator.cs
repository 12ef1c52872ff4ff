using System;
using System.Linq;

namespace MathHelpers
{
    /// <summary>
    /// Static class that performs interpolation operations
    /// </summary>
    public static class Interpolator
    {
        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static decimal Linear(decimal x0, decimal f0, decimal xn, decimal fn, decimal x)
        {
            // The difference is multiplied before dividing, so a span that does not divide evenly
            // loses as little decimal precision as possible. If xn equals x0, decimal division
            // throws DivideByZeroException. x is not checked against the range, so values outside
            // it are extrapolated along the same line.
            return f0 + ((x - x0) * (fn - f0) / (xn - x0));
        }

        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static double Linear(double x0, double f0, double xn, double fn, double x)
        {
            // Unlike the decimal overload, a zero span does not throw. It yields NaN or an
            // infinity, following IEEE double rules.
            return f0 + ((x - x0) * (fn - f0) / (xn - x0));
        }

        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static decimal Linear(decimal x0, decimal f0, decimal xn, decimal fn, decimal x, int precisao)
        {
            // decimal.Round uses round half to even here, so with precisao 0 a result of 2.5
            // becomes 2. precisao must be between 0 and 28, or decimal.Round throws.
            return decimal.Round(Interpolator.Linear(x0, f0, xn, fn, x), precisao);
        }

        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static decimal Linear(int x0, decimal f0, int xn, decimal fn, int x)
        {
            // (x - x0) is computed in int and only widens to decimal when multiplied by (fn - f0),
            // so coordinate differences are bounded by int. The divisor is converted explicitly,
            // which keeps the division in decimal rather than integer division.
            return f0 + (x - x0) * (fn - f0) / Convert.ToDecimal(xn - x0);
        }

        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static decimal Linear(int x0, decimal f0, int xn, decimal fn, int x, int precisao)
        {
            // This inlines the formula of the int overload instead of calling it, so a change to
            // one must be copied to the other.
            return decimal.Round(f0 + (x - x0) * (fn - f0) / Convert.ToDecimal(xn - x0), precisao);
        }

        /// <summary>
        /// Performs a linear interpolation between two points (x0, f0) and (xn, fn) to find the corresponding y value for a value x that is greater than x0 and less than xn
        /// </summary>
        /// <typeparam name="T">The type for the output value</typeparam>
        /// <param name="x0">The lower x value</param>
        /// <param name="f0">The f(x) value in x0</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="fn">The f(x) value in xn</param>
        /// <param name="x">The x value that should be estimated a value</param>
        /// <param name="formatProvider">The format provider for case conversion</param>
        /// <returns>The y value that corresponds to the x value</returns>
        public static T Linear<T>(IConvertible x0, IConvertible f0, IConvertible xn, IConvertible fn, IConvertible x, IFormatProvider formatProvider)
        {
            // Every input is first converted to decimal, so the arithmetic always runs in decimal
            // whatever T is. A value outside the decimal range, such as a large double or NaN,
            // makes the conversion throw.
            decimal deci_x0 = x0.ToDecimal(formatProvider);
            decimal deci_f0 = f0.ToDecimal(formatProvider);
            decimal deci_xn = xn.ToDecimal(formatProvider);
            decimal deci_fn = fn.ToDecimal(formatProvider);
            decimal deci_x = x.ToDecimal(formatProvider);

            decimal deci_fx = Linear(deci_x0, deci_f0, deci_xn, deci_fn, deci_x);

            // The conversion to T happens only after interpolating, so a T of int gets an already
            // computed fraction. Convert rounds that fraction half to even, so 2.5 becomes 2 and
            // 3.5 becomes 4.
            return (T)Convert.ChangeType(deci_fx, typeof(T), formatProvider);
        }

        /// <summary>
        /// Performs a bilinear interpolation between four x, y, f(x,y) points to find the f(x,y) associated with x and y values that are between those points
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="y0">The lower y value</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="yn">The higher y value</param>
        /// <param name="f00">The f(x,y) value in (x0, y0)</param>
        /// <param name="f0n">The f(x,y) value in (x0, yn)</param>
        /// <param name="fn0">The f(x,y) value in (xn, y0)</param>
        /// <param name="fnn">The f(x,y) value in (xn, yn)</param>
        /// <param name="x">The x value to be estimated</param>
        /// <param name="y">The y value to be estimated</param>
        /// <returns>The value f(x, y) associated with the x, y values</returns>
        public static decimal BiLinear(decimal x0, decimal y0, decimal xn, decimal yn, decimal f00, decimal f0n, decimal fn0, decimal fnn, decimal x, decimal y)
        {
            // The reciprocal is taken first and then multiplied, so results at grid points can
            // miss the exact corner value in the last digit. With a 3 by 1 cell, 1/3 * 3 gives
            // 0.9999999999999999999999999999 rather than 1. If x0 equals xn or y0 equals yn,
            // decimal division by zero throws DivideByZeroException. x and y are not checked
            // against the cell, so points outside it are extrapolated.
            return (1 / ((xn - x0) * (yn - y0))) * (f00 * ((xn - x) * (yn - y)) + fn0 * ((x - x0) * (yn - y)) + f0n * ((xn - x) * (y - y0)) + fnn * ((x - x0) * (y - y0)));
        }

        /// <summary>
        /// Performs a bilinear interpolation between four x, y, f(x,y) points to find the f(x,y) associated with x and y values that are between those points
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="y0">The lower y value</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="yn">The higher y value</param>
        /// <param name="f00">The f(x,y) value in (x0, y0)</param>
        /// <param name="f0n">The f(x,y) value in (x0, yn)</param>
        /// <param name="fn0">The f(x,y) value in (xn, y0)</param>
        /// <param name="fnn">The f(x,y) value in (xn, yn)</param>
        /// <param name="x">The x value to be estimated</param>
        /// <param name="y">The y value to be estimated</param>
        /// <returns>The value f(x, y) associated with the x, y values</returns>
        public static decimal BiLinear(decimal x0, decimal y0, decimal xn, decimal yn, decimal f00, decimal f0n, decimal fn0, decimal fnn, decimal x, decimal y, int precisao)
        {
            // Rounding applies only to the final sum. The intermediate reciprocal keeps full
            // decimal precision.
            return decimal.Round(BiLinear(x0, y0, xn, yn, f00, f0n, fn0, fnn, x, y), precisao);
        }

        /// <summary>
        /// Performs a bilinear interpolation between four x, y, f(x,y) points to find the f(x,y) associated with x and y values that are between those points
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="y0">The lower y value</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="yn">The higher y value</param>
        /// <param name="f00">The f(x,y) value in (x0, y0)</param>
        /// <param name="f0n">The f(x,y) value in (x0, yn)</param>
        /// <param name="fn0">The f(x,y) value in (xn, y0)</param>
        /// <param name="fnn">The f(x,y) value in (xn, yn)</param>
        /// <param name="x">The x value to be estimated</param>
        /// <param name="y">The y value to be estimated</param>
        /// <returns>The value f(x, y) associated with the x, y values</returns>
        public static decimal BiLinear(int x0, int y0, int xn, int yn, decimal f00, decimal f0n, decimal fn0, decimal fnn, int x, int y)
        {
            // Every product of coordinate differences is computed in int before Convert.ToDecimal,
            // so large coordinates are multiplied in int range. A zero-area cell throws
            // DivideByZeroException, as in the decimal overload.
            return (1 / Convert.ToDecimal((xn - x0) * (yn - y0))) * (f00 * Convert.ToDecimal((xn - x) * (yn - y)) + fn0 * Convert.ToDecimal((x - x0) * (yn - y)) + f0n * Convert.ToDecimal((xn - x) * (y - y0)) + fnn * Convert.ToDecimal((x - x0) * (y - y0)));
        }

        /// <summary>
        /// Performs a bilinear interpolation between four x, y, f(x,y) points to find the f(x,y) associated with x and y values that are between those points
        /// </summary>
        /// <param name="x0">The lower x value</param>
        /// <param name="y0">The lower y value</param>
        /// <param name="xn">The higher x value</param>
        /// <param name="yn">The higher y value</param>
        /// <param name="f00">The f(x,y) value in (x0, y0)</param>
        /// <param name="f0n">The f(x,y) value in (x0, yn)</param>
        /// <param name="fn0">The f(x,y) value in (xn, y0)</param>
        /// <param name="fnn">The f(x,y) value in (xn, yn)</param>
        /// <param name="x">The x value to be estimated</param>
        /// <param name="y">The y value to be estimated</param>
        /// <returns>The value f(x, y) associated with the x, y values</returns>
        public static decimal BiLinear(int x0, int y0, int xn, int yn, decimal f00, decimal f0n, decimal fn0, decimal fnn, int x, int y, int precisao)
        {
            // This repeats the int formula inline rather than calling the overload above, so the
            // two must be kept in step when either changes.
            return decimal.Round((1 / Convert.ToDecimal((xn - x0) * (yn - y0))) * (f00 * Convert.ToDecimal((xn - x) * (yn - y)) + fn0 * Convert.ToDecimal((x - x0) * (yn - y)) + f0n * Convert.ToDecimal((xn - x) * (y - y0)) + fnn * Convert.ToDecimal((x - x0) * (y - y0))), precisao);
        }

        /// <summary>
        /// Creates a vector of elements with number of elements elements from f0 to f1
        /// </summary>
        /// <param name="f0">The value of the first element</param>
        /// <param name="f1">The value of the last element</param>
        /// <param name="numeroElementos">The number of elements in the vector</param>
        /// <returns>The vector</returns>
        public static decimal[] VetorInterpolado(decimal f0, decimal f1, int numeroElementos)
        {
            // A count of zero returns an empty array without calling Linear. A negative count
            // throws when the array is allocated.
            decimal[] resultado = new decimal[numeroElementos];

            for (int i = 0; i < numeroElementos; i++)
            {
                // The index is used as x on the span 0 to numeroElementos - 1, so the first and
                // last elements equal f0 and f1 exactly. For f0 = 0, f1 = 10 and 5 elements, this
                // gives 0, 2.5, 5, 7.5, 10. With exactly one element the span is zero and the call
                // throws DivideByZeroException.
                resultado[i] = Interpolator.Linear(0, f0, numeroElementos - 1, f1, i);
            }

            return resultado;
        }

        /// <summary>
        /// Creates a vector of elements with number of elements elements from f0 to f1
        /// </summary>
        /// <param name="f0">The value of the first element</param>
        /// <param name="f1">The value of the last element</param>
        /// <param name="numeroElementos">The number of elements in the vector</param>
        /// <returns>The vector</returns>
        public static decimal[] VetorInterpolado(decimal f0, decimal f1, int numeroElementos, int precisao)
        {
            decimal[] resultado = new decimal[numeroElementos];

            for (int i = 0; i < numeroElementos; i++)
            {
                // Each element is rounded on its own, so the rounded steps need not be evenly
                // spaced.
                resultado[i] = Interpolator.Linear(0, f0, numeroElementos - 1, f1, i, precisao);
            }

            return resultado;
        }

        /// <summary>
        /// Creates a matrix with numeroLinhas rows and numeroColunas columns interpolated from the corner values f00, f0n, fn0 and fnn
        /// </summary>
        /// <param name="f00">The top left value of the matrix</param>
        /// <param name="f0n">The top right value of the matrix</param>
        /// <param name="fn0">The bottom left value of the matrix</param>
        /// <param name="fnn">The bottom right value of the matrix</param>
        /// <param name="numeroLinhas">The number of rows in the matrix</param>
        /// <param name="numeroColunas">The number of columns in the matrix</param>
        /// <returns>The matrix</returns>
        public static decimal[,] MatrizInterpolada(decimal f00, decimal f0n, decimal fn0, decimal fnn, int numeroLinhas, int numeroColunas)
        {
            // Zero rows or columns give an empty matrix without interpolating. A negative size
            // throws when the array is allocated.
            decimal[,] resultado = new decimal[numeroLinhas, numeroColunas];

            for (int i = 0; i < numeroLinhas; i++)
            {
                for (int j = 0; j < numeroColunas; j++)
                {
                    // The row index i plays the role of x and the column index j the role of y, so
                    // f0n sits at the end of the first row (top right) and fn0 at the start of the
                    // last row (bottom left). A matrix with only one row or only one column gives
                    // a zero span and throws DivideByZeroException. For 3 by 3 with f00, f0n and
                    // fn0 equal to 0 and fnn equal to 4, the centre is 1 * 1 * 4 / 4 = 1.
                    resultado[i, j] = Interpolator.BiLinear(0, 0, numeroLinhas - 1, numeroColunas - 1, f00, f0n, fn0, fnn, i, j);
                }
            }

            return resultado;
        }

        /// <summary>
        /// Creates a matrix with numeroLinhas rows and numeroColunas columns interpolated from the corner values f00, f0n, fn0 and fnn rounding numbers to precisao digits
        /// </summary>
        /// <param name="f00">The top left value of the matrix</param>
        /// <param name="f0n">The top right value of the matrix</param>
        /// <param name="fn0">The bottom left value of the matrix</param>
        /// <param name="fnn">The bottom right value of the matrix</param>
        /// <param name="numeroLinhas">The number of rows in the matrix</param>
        /// <param name="numeroColunas">The number of columns in the matrix</param>
        /// <returns>The matrix</returns>
        public static decimal[,] MatrizInterpolada(decimal f00, decimal f0n, decimal fn0, decimal fnn, int numeroLinhas, int numeroColunas, int precisao)
        {
            decimal[,] resultado = new decimal[numeroLinhas, numeroColunas];

            for (int i = 0; i < numeroLinhas; i++)
            {
                for (int j = 0; j < numeroColunas; j++)
                {
                    // Rounding is applied per cell by the BiLinear overload. Because of that, the
                    // corner cells come back exact even when the reciprocal step leaves a trailing
                    // 9.
                    resultado[i, j] = Interpolator.BiLinear(0, 0, numeroLinhas - 1, numeroColunas - 1, f00, f0n, fn0, fnn, i, j, precisao);
                }
            }

            return resultado;
        }
    }
}
