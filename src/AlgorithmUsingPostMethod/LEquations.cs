using System;
using System.Collections.Generic;

namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// Linear system coef·X = constants. Both matrices are copied, so the caller's coefficient and
    /// constant matrices stay as they were (the UI shows them afterwards). Each GetRootset method
    /// writes the solution into the caller's pre-sized result (one column per right-hand side)
    /// and leaves it untouched when it returns false.
    /// </summary>
    public class LEquations
    {
        private Matrix coef;
        private Matrix constants;

        public LEquations(Matrix coef, Matrix constants)
        {
            this.coef = new Matrix(coef);
            this.constants = new Matrix(constants);
        }

        /// <summary>
        /// Cholesky decomposition; coef must be symmetric positive definite (false otherwise, e.g.
        /// for the singular stiffness matrix of a mechanism).
        /// </summary>
        public bool GetRootsetCholesky(Matrix result)
        {
            int n, m;
            if (!CheckSizes(result, out n, out m)) return false;
            double[,] L = Matrix.CholeskyFactor(ToArray(coef));
            if (L == null) return false;
            for (int c = 0; c < m; c++)
            {
                double[] y = new double[n];
                for (int i = 0; i < n; i++)
                {
                    double s = constants[i, c];
                    for (int k = 0; k < i; k++) s -= L[i, k] * y[k];
                    y[i] = s / L[i, i];
                }
                for (int i = n - 1; i >= 0; i--)
                {
                    double s = y[i];
                    for (int k = i + 1; k < n; k++) s -= L[k, i] * y[k];
                    y[i] = s / L[i, i];
                }
                for (int i = 0; i < n; i++) result[i, c] = y[i];
            }
            return true;
        }

        /// <summary>
        /// Symmetric, possibly indefinite systems (force and displacement method equations).
        /// Solved by Gaussian elimination with partial pivoting, which does not rely on the
        /// symmetry; false when coef is singular.
        /// </summary>
        public bool GetRootsetDjn(Matrix result)
        {
            int n, m;
            if (!CheckSizes(result, out n, out m)) return false;
            double[,] a = ToArray(coef);
            double[,] b = ToArray(constants);
            double tiny = SingularTolerance();
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int i = k + 1; i < n; i++)
                    if (Math.Abs(a[i, k]) > Math.Abs(a[p, k])) p = i;
                if (!(Math.Abs(a[p, k]) > tiny)) return false;
                SwapRows(a, k, p);
                SwapRows(b, k, p);
                for (int i = k + 1; i < n; i++)
                {
                    double f = a[i, k] / a[k, k];
                    if (f == 0) continue;
                    for (int j = k; j < n; j++) a[i, j] -= f * a[k, j];
                    for (int j = 0; j < m; j++) b[i, j] -= f * b[k, j];
                }
            }
            for (int c = 0; c < m; c++)
                for (int i = n - 1; i >= 0; i--)
                {
                    double s = b[i, c];
                    for (int k = i + 1; k < n; k++) s -= a[i, k] * b[k, c];
                    b[i, c] = s / a[i, i];
                }
            for (int i = 0; i < n; i++)
                for (int c = 0; c < m; c++) result[i, c] = b[i, c];
            return true;
        }

        /// <summary>
        /// General systems by Gauss-Jordan elimination with full pivoting; false when coef is
        /// singular.
        /// </summary>
        public bool GetRootsetGaussJordan(Matrix result)
        {
            int n, m;
            if (!CheckSizes(result, out n, out m)) return false;
            double[,] a = ToArray(coef);
            double[,] b = ToArray(constants);
            double tiny = SingularTolerance();
            // colOf[k] is the unknown held in column k after column swaps.
            int[] colOf = new int[n];
            for (int k = 0; k < n; k++) colOf[k] = k;
            for (int k = 0; k < n; k++)
            {
                int pr = k, pc = k;
                double max = -1;
                for (int i = k; i < n; i++)
                    for (int j = k; j < n; j++)
                        if (Math.Abs(a[i, j]) > max)
                        {
                            max = Math.Abs(a[i, j]);
                            pr = i;
                            pc = j;
                        }
                if (!(max > tiny)) return false;
                SwapRows(a, k, pr);
                SwapRows(b, k, pr);
                if (pc != k)
                {
                    for (int i = 0; i < n; i++)
                    {
                        double t = a[i, k]; a[i, k] = a[i, pc]; a[i, pc] = t;
                    }
                    int ti = colOf[k]; colOf[k] = colOf[pc]; colOf[pc] = ti;
                }
                double piv = a[k, k];
                for (int j = k; j < n; j++) a[k, j] /= piv;
                for (int j = 0; j < m; j++) b[k, j] /= piv;
                for (int i = 0; i < n; i++)
                {
                    if (i == k || a[i, k] == 0) continue;
                    double f = a[i, k];
                    for (int j = k; j < n; j++) a[i, j] -= f * a[k, j];
                    for (int j = 0; j < m; j++) b[i, j] -= f * b[k, j];
                }
            }
            for (int k = 0; k < n; k++)
                for (int c = 0; c < m; c++) result[colOf[k], c] = b[k, c];
            return true;
        }

        /// <summary>
        /// General solution of the homogeneous system coef·d = 0 (constants are ignored). Reduces
        /// coef to reduced row echelon form with partial pivoting, taking columns in order; a
        /// column with no entry above the rank tolerance is free. nFree = columns − rank. seq holds
        /// the 0-based column indices, pivot columns first, then the free ones. Entry (r, c) of the
        /// returned rank × nFree matrix is the value of unknown seq[r] when the free unknown
        /// seq[rank + c] is 1 and the other free ones are 0.
        /// </summary>
        public Matrix GetInfiniteRoots(out int nFree, out int[] seq)
        {
            int rows = coef.GetNumRows(), cols = coef.GetNumColumns();
            double[,] a = ToArray(coef);
            double eps = Matrix.RankTolerance(coef.MaxAbs());
            List<int> pivots = new List<int>();
            List<int> frees = new List<int>();
            int r = 0;
            for (int c = 0; c < cols; c++)
            {
                int p = r;
                for (int i = r + 1; i < rows; i++)
                    if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
                if (r >= rows || !(Math.Abs(a[p, c]) > eps))
                {
                    frees.Add(c);
                    continue;
                }
                SwapRows(a, r, p);
                double piv = a[r, c];
                for (int j = c; j < cols; j++) a[r, j] /= piv;
                for (int i = 0; i < rows; i++)
                {
                    if (i == r || a[i, c] == 0) continue;
                    double f = a[i, c];
                    for (int j = c; j < cols; j++) a[i, j] -= f * a[r, j];
                }
                pivots.Add(c);
                r++;
            }
            nFree = frees.Count;
            pivots.AddRange(frees);
            seq = pivots.ToArray();
            Matrix result = new Matrix(r, nFree);
            for (int i = 0; i < r; i++)
                for (int f = 0; f < nFree; f++)
                {
                    double v = -a[i, frees[f]];
                    result[i, f] = Math.Abs(v) <= eps ? 0 : v;
                }
            return result;
        }

        #region helpers
        /// <summary>
        /// coef must be square and match constants and result; m is the number of right-hand
        /// sides filled.
        /// </summary>
        private bool CheckSizes(Matrix result, out int n, out int m)
        {
            n = coef.GetNumRows();
            m = Math.Min(constants.GetNumColumns(), result == null ? 0 : result.GetNumColumns());
            return result != null && coef.GetNumColumns() == n && constants.GetNumRows() == n
                && result.GetNumRows() == n;
        }

        /// <summary>
        /// Pivots at or below 1e-12 of the largest coefficient mean a singular system.
        /// </summary>
        private double SingularTolerance()
        {
            return 1e-12 * coef.MaxAbs();
        }

        private static double[,] ToArray(Matrix a)
        {
            int rows = a.GetNumRows(), cols = a.GetNumColumns();
            double[,] r = new double[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++) r[i, j] = a[i, j];
            return r;
        }

        private static void SwapRows(double[,] a, int r1, int r2)
        {
            if (r1 == r2) return;
            for (int j = 0; j < a.GetLength(1); j++)
            {
                double t = a[r1, j]; a[r1, j] = a[r2, j]; a[r2, j] = t;
            }
        }
        #endregion
    }
}
