// Stand-in for the parts of Accord.NET (Accord.Statistics, Accord.Math) that the dashboard's trend
// analysis calls, as the package is not served: Tools.Expand, Matrix.GetColumn/ToDouble/ToArray and
// LogisticRegressionAnalysis (a logistic regression fitted by Newton-Raphson, with the coefficients
// and the likelihood-ratio chi-square test of the model against the intercept-only model).
namespace Accord.Statistics
{
    using System.Collections.Generic;

    /// <summary>
    /// Statistics helpers.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Expands grouped counts into one row per observation: for each i, positives[i] rows
        /// {data[i], 1} and negatives[i] rows {data[i], 0}.
        /// </summary>
        public static int[][] Expand(int[] data, int[] positives, int[] negatives)
        {
            var rows = new List<int[]>();
            for (int i = 0; i < data.Length; i++)
            {
                for (int j = 0; j < positives[i]; j++)
                {
                    rows.Add(new[] { data[i], 1 });
                }

                for (int j = 0; j < negatives[i]; j++)
                {
                    rows.Add(new[] { data[i], 0 });
                }
            }

            return rows.ToArray();
        }
    }
}

namespace Accord.Math
{
    using System;

    /// <summary>
    /// Matrix helpers.
    /// </summary>
    public static class Matrix
    {
        /// <summary>Gets a column of a jagged matrix.</summary>
        public static T[] GetColumn<T>(T[][] matrix, int index)
        {
            var column = new T[matrix.Length];
            for (int i = 0; i < matrix.Length; i++)
            {
                column[i] = matrix[i][index];
            }

            return column;
        }

        /// <summary>Converts integers to doubles.</summary>
        public static double[] ToDouble(int[] vector)
        {
            return Array.ConvertAll(vector, x => (double)x);
        }

        /// <summary>Makes a jagged matrix of a vector: one row per element (column vector) or one row.</summary>
        public static T[][] ToArray<T>(T[] vector, bool asColumnVector)
        {
            if (!asColumnVector)
            {
                return new[] { (T[])vector.Clone() };
            }

            var matrix = new T[vector.Length][];
            for (int i = 0; i < vector.Length; i++)
            {
                matrix[i] = new[] { vector[i] };
            }

            return matrix;
        }
    }
}

namespace Accord.Statistics.Analysis
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A coefficient of the fitted model.
    /// </summary>
    public class LogisticCoefficient
    {
        /// <summary>Gets the value.</summary>
        public double Value { get; internal set; }
    }

    /// <summary>
    /// A chi-square test.
    /// </summary>
    public class ChiSquareTest
    {
        /// <summary>Initializes the test of a statistic with its degrees of freedom.</summary>
        public ChiSquareTest(double statistic, int degreesOfFreedom)
        {
            this.Statistic = statistic;
            this.DegreesOfFreedom = degreesOfFreedom;
            this.PValue = UpperRegularizedGamma(degreesOfFreedom / 2.0, Math.Max(statistic, 0) / 2.0);
        }

        /// <summary>Gets the statistic.</summary>
        public double Statistic { get; private set; }

        /// <summary>Gets the degrees of freedom.</summary>
        public int DegreesOfFreedom { get; private set; }

        /// <summary>Gets the probability of a statistic at least as large under the null hypothesis.</summary>
        public double PValue { get; private set; }

        private static double UpperRegularizedGamma(double a, double x)
        {
            if (x <= 0)
            {
                return 1;
            }

            double logPrefix = (a * Math.Log(x)) - x - LogGamma(a);
            if (x < a + 1)
            {
                // Series for the lower function.
                double term = 1 / a, sum = term;
                for (int n = 1; n < 500 && Math.Abs(term) > Math.Abs(sum) * 1e-15; n++)
                {
                    term *= x / (a + n);
                    sum += term;
                }

                return 1 - (sum * Math.Exp(logPrefix));
            }

            // Continued fraction (Lentz) for the upper function.
            double b = x + 1 - a, c = 1 / 1e-300, d = 1 / b, h = d;
            for (int i = 1; i < 500; i++)
            {
                double an = -i * (i - a);
                b += 2;
                d = (an * d) + b;
                d = Math.Abs(d) < 1e-300 ? 1e-300 : d;
                c = b + (an / c);
                c = Math.Abs(c) < 1e-300 ? 1e-300 : c;
                d = 1 / d;
                double delta = d * c;
                h *= delta;
                if (Math.Abs(delta - 1) < 1e-15)
                {
                    break;
                }
            }

            return Math.Exp(logPrefix) * h;
        }

        private static double LogGamma(double x)
        {
            // Lanczos approximation.
            double[] g = { 76.18009172947146, -86.50532032941677, 24.01409824083091, -1.231739572450155, 0.1208650973866179e-2, -0.5395239384953e-5 };
            double y = x, tmp = x + 5.5;
            tmp -= (x + 0.5) * Math.Log(tmp);
            double series = 1.000000000190015;
            foreach (double coefficient in g)
            {
                series += coefficient / ++y;
            }

            return -tmp + Math.Log(2.5066282746310005 * series / x);
        }
    }

    /// <summary>
    /// Logistic regression of a 0/1 output on the inputs, with an intercept.
    /// </summary>
    public class LogisticRegressionAnalysis
    {
        private readonly double[][] inputs;
        private readonly double[] outputs;

        /// <summary>Initializes the analysis of the rows of inputs against the outputs.</summary>
        public LogisticRegressionAnalysis(double[][] inputs, double[] outputs)
        {
            this.inputs = inputs;
            this.outputs = outputs;
            this.Coefficients = new ReadOnlyCollection<LogisticCoefficient>(new LogisticCoefficient[0]);
        }

        /// <summary>Gets the coefficients: [0] the intercept, then one per input column.</summary>
        public ReadOnlyCollection<LogisticCoefficient> Coefficients { get; private set; }

        /// <summary>Gets the likelihood-ratio test of the model against the intercept-only model.</summary>
        public ChiSquareTest ChiSquare { get; private set; }

        /// <summary>Fits the model by Newton-Raphson (iteratively reweighted least squares).</summary>
        public void Compute()
        {
            int n = this.inputs.Length, k = this.inputs[0].Length + 1;
            var beta = new double[k];
            for (int iteration = 0; iteration < 100; iteration++)
            {
                var gradient = new double[k];
                var hessian = new double[k, k];
                for (int i = 0; i < n; i++)
                {
                    double[] x = this.Row(i);
                    double p = Probability(beta, x);
                    double w = p * (1 - p);
                    for (int a = 0; a < k; a++)
                    {
                        gradient[a] += x[a] * (this.outputs[i] - p);
                        for (int b = 0; b < k; b++)
                        {
                            hessian[a, b] += x[a] * x[b] * w;
                        }
                    }
                }

                double[] step = Solve(hessian, gradient);
                double largest = 0;
                for (int a = 0; a < k; a++)
                {
                    beta[a] += step[a];
                    largest = Math.Max(largest, Math.Abs(step[a]));
                }

                if (largest < 1e-10)
                {
                    break;
                }
            }

            double logLikelihood = 0;
            for (int i = 0; i < n; i++)
            {
                logLikelihood += LogLikelihood(this.outputs[i], Probability(beta, this.Row(i)));
            }

            double mean = this.outputs.Average();
            double nullLogLikelihood = this.outputs.Sum(y => LogLikelihood(y, mean));
            this.Coefficients = new ReadOnlyCollection<LogisticCoefficient>(beta.Select(b => new LogisticCoefficient { Value = b }).ToList());
            this.ChiSquare = new ChiSquareTest(2 * (logLikelihood - nullLogLikelihood), k - 1);
        }

        private static double Probability(double[] beta, double[] x)
        {
            double z = 0;
            for (int a = 0; a < beta.Length; a++)
            {
                z += beta[a] * x[a];
            }

            return 1 / (1 + Math.Exp(-z));
        }

        private static double LogLikelihood(double y, double p)
        {
            return (y > 0 ? y * Math.Log(p) : 0) + (y < 1 ? (1 - y) * Math.Log(1 - p) : 0);
        }

        private static double[] Solve(double[,] matrix, double[] vector)
        {
            int k = vector.Length;
            var a = (double[,])matrix.Clone();
            var b = (double[])vector.Clone();
            for (int column = 0; column < k; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < k; row++)
                {
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                    {
                        pivot = row;
                    }
                }

                if (Math.Abs(a[pivot, column]) < 1e-12)
                {
                    throw new InvalidOperationException("The matrix is singular.");
                }

                for (int j = 0; j < k; j++)
                {
                    double swap = a[column, j];
                    a[column, j] = a[pivot, j];
                    a[pivot, j] = swap;
                }

                double swapB = b[column];
                b[column] = b[pivot];
                b[pivot] = swapB;
                for (int row = column + 1; row < k; row++)
                {
                    double factor = a[row, column] / a[column, column];
                    for (int j = column; j < k; j++)
                    {
                        a[row, j] -= factor * a[column, j];
                    }

                    b[row] -= factor * b[column];
                }
            }

            var x = new double[k];
            for (int row = k - 1; row >= 0; row--)
            {
                double sum = b[row];
                for (int j = row + 1; j < k; j++)
                {
                    sum -= a[row, j] * x[j];
                }

                x[row] = sum / a[row, row];
            }

            return x;
        }

        private double[] Row(int i)
        {
            var x = new double[this.inputs[i].Length + 1];
            x[0] = 1;
            Array.Copy(this.inputs[i], 0, x, 1, this.inputs[i].Length);
            return x;
        }
    }
}
