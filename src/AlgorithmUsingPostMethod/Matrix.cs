using System;
using System.Globalization;
using System.Text;

namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// Dense real matrix indexed [row, col] from 0. New matrices are zero-filled. It is a reference
    /// type on purpose: solvers fill caller-owned matrices in place, and PostMethod clones it with
    /// BinaryFormatter, hence [Serializable]. == and != keep reference semantics.
    /// </summary>
    [Serializable]
    public class Matrix
    {
        private double[,] elements;

        public Matrix(int rows, int cols)
        {
            elements = new double[rows, cols];
        }

        public Matrix(int n) : this(n, n)
        {
        }

        /// <summary>
        /// value is read row by row; a short array leaves the remaining entries zero.
        /// </summary>
        public Matrix(int rows, int cols, double[] value) : this(rows, cols)
        {
            int count = Math.Min(value.Length, rows * cols);
            for (int k = 0; k < count; k++)
            {
                elements[k / cols, k % cols] = value[k];
            }
        }

        public Matrix(double[,] value)
        {
            elements = (double[,])value.Clone();
        }

        public Matrix(Matrix other)
        {
            elements = (double[,])other.elements.Clone();
        }

        public double this[int row, int col]
        {
            get { return elements[row, col]; }
            set { elements[row, col] = value; }
        }

        public void SetElement(int row, int col, double value)
        {
            elements[row, col] = value;
        }

        public double GetElement(int row, int col)
        {
            return elements[row, col];
        }

        public void PlusElement(int row, int col, double value)
        {
            elements[row, col] += value;
        }

        public void MultiplyElement(int row, int col, double factor)
        {
            elements[row, col] *= factor;
        }

        public int GetNumRows()
        {
            return elements.GetLength(0);
        }

        public int GetNumColumns()
        {
            return elements.GetLength(1);
        }

        public Matrix Transpose()
        {
            int rows = GetNumRows(), cols = GetNumColumns();
            Matrix result = new Matrix(cols, rows);
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    result.elements[j, i] = elements[i, j];
            return result;
        }

        public Matrix Multiply(double factor)
        {
            Matrix result = new Matrix(this);
            int rows = GetNumRows(), cols = GetNumColumns();
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    result.elements[i, j] *= factor;
            return result;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            int n = a.GetNumRows(), m = a.GetNumColumns(), p = b.GetNumColumns();
            if (m != b.GetNumRows())
            {
                throw new ArgumentException("Matrix product: inner dimensions differ.");
            }
            Matrix result = new Matrix(n, p);
            for (int i = 0; i < n; i++)
                for (int k = 0; k < m; k++)
                {
                    double aik = a.elements[i, k];
                    if (aik == 0) continue;
                    for (int j = 0; j < p; j++)
                        result.elements[i, j] += aik * b.elements[k, j];
                }
            return result;
        }

        public static Matrix operator +(Matrix a, Matrix b)
        {
            return Combine(a, b, 1);
        }

        public static Matrix operator -(Matrix a, Matrix b)
        {
            return Combine(a, b, -1);
        }

        private static Matrix Combine(Matrix a, Matrix b, double sign)
        {
            int rows = a.GetNumRows(), cols = a.GetNumColumns();
            if (rows != b.GetNumRows() || cols != b.GetNumColumns())
            {
                throw new ArgumentException("Matrix sum: dimensions differ.");
            }
            Matrix result = new Matrix(a);
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    result.elements[i, j] += sign * b.elements[i, j];
            return result;
        }

        /// <summary>
        /// Inverts in place by Gauss-Jordan elimination with full pivoting. Returns false, leaving
        /// the matrix unchanged, when it is not square or is singular.
        /// </summary>
        public bool InvertGaussJordan()
        {
            int n = GetNumRows();
            if (n != GetNumColumns()) return false;
            double[,] a = (double[,])elements.Clone();
            double tiny = 1e-14 * MaxAbs();
            int[] pivRow = new int[n], pivCol = new int[n];
            for (int k = 0; k < n; k++)
            {
                double max = 0;
                for (int i = k; i < n; i++)
                    for (int j = k; j < n; j++)
                        if (Math.Abs(a[i, j]) > max)
                        {
                            max = Math.Abs(a[i, j]);
                            pivRow[k] = i;
                            pivCol[k] = j;
                        }
                if (max <= tiny || double.IsNaN(max)) return false;
                SwapRows(a, k, pivRow[k]);
                SwapColumns(a, k, pivCol[k]);
                a[k, k] = 1 / a[k, k];
                for (int j = 0; j < n; j++)
                    if (j != k) a[k, j] *= a[k, k];
                for (int i = 0; i < n; i++)
                {
                    if (i == k || a[i, k] == 0) continue;
                    for (int j = 0; j < n; j++)
                        if (j != k) a[i, j] -= a[i, k] * a[k, j];
                }
                for (int i = 0; i < n; i++)
                    if (i != k) a[i, k] = -a[i, k] * a[k, k];
            }
            // Undo the pivoting: a row swap of A is a column swap of A^-1, and vice versa.
            for (int k = n - 1; k >= 0; k--)
            {
                SwapRows(a, k, pivCol[k]);
                SwapColumns(a, k, pivRow[k]);
            }
            elements = a;
            return true;
        }

        /// <summary>
        /// Inverts a symmetric positive definite matrix in place through its Cholesky factor
        /// (A^-1 = L^-T·L^-1). Returns false, leaving the matrix unchanged, if it is not positive
        /// definite.
        /// </summary>
        public bool InvertSsgj()
        {
            int n = GetNumRows();
            if (n != GetNumColumns()) return false;
            double[,] L = CholeskyFactor(elements);
            if (L == null) return false;
            // Li = L^-1, lower triangular.
            double[,] Li = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                Li[i, i] = 1 / L[i, i];
                for (int j = 0; j < i; j++)
                {
                    double sum = 0;
                    for (int k = j; k < i; k++) sum += L[i, k] * Li[k, j];
                    Li[i, j] = -sum / L[i, i];
                }
            }
            for (int i = 0; i < n; i++)
                for (int j = 0; j <= i; j++)
                {
                    double sum = 0;
                    for (int k = i; k < n; k++) sum += Li[k, i] * Li[k, j];
                    elements[i, j] = sum;
                    elements[j, i] = sum;
                }
            return true;
        }

        /// <summary>
        /// Row echelon form in place (partial pivoting). A column whose remaining entries are all
        /// within the rank tolerance is treated as zero there and cleared, so every row below the
        /// rank ends up exactly zero.
        /// </summary>
        public void GaussRowStep()
        {
            int rows = GetNumRows(), cols = GetNumColumns();
            double eps = RankTolerance(MaxAbs());
            int r = 0;
            for (int c = 0; c < cols && r < rows; c++)
            {
                int p = r;
                for (int i = r + 1; i < rows; i++)
                    if (Math.Abs(elements[i, c]) > Math.Abs(elements[p, c])) p = i;
                if (Math.Abs(elements[p, c]) <= eps)
                {
                    for (int i = r; i < rows; i++) elements[i, c] = 0;
                    continue;
                }
                SwapRows(elements, r, p);
                for (int i = r + 1; i < rows; i++)
                {
                    double f = elements[i, c] / elements[r, c];
                    elements[i, c] = 0;
                    if (f == 0) continue;
                    for (int j = c + 1; j < cols; j++) elements[i, j] -= f * elements[r, j];
                }
                r++;
            }
        }

        /// <summary>
        /// Number of rows holding an entry above the rank tolerance; after GaussRowStep this is the
        /// rank.
        /// </summary>
        public int ComputeNoneZeroRows()
        {
            int rows = GetNumRows(), cols = GetNumColumns();
            double eps = RankTolerance(MaxAbs());
            int count = 0;
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    if (Math.Abs(elements[i, j]) > eps)
                    {
                        count++;
                        break;
                    }
            return count;
        }

        /// <summary>
        /// Generalized symmetric eigenproblem this·x = λ·B·x with B positive definite: B = L·L^T,
        /// C = L^-1·this·L^-T, then cyclic Jacobi on C. The n eigenvalues go into vals in
        /// ascending order; this and B are not changed. Returns false when the sizes do not fit, B
        /// is not positive definite or Jacobi does not converge. The off-diagonal part is driven
        /// below min(eps, 1e-12) (at least 1e-14) times the norm of C.
        /// </summary>
        public bool computeGeneralEigenValue(Matrix B, double[] vals, double eps)
        {
            int n = GetNumRows();
            if (n != GetNumColumns() || B == null || B.GetNumRows() != n || B.GetNumColumns() != n
                || vals == null || vals.Length < n)
            {
                return false;
            }
            double[,] L = CholeskyFactor(B.elements);
            if (L == null) return false;
            // Y = L^-1·A by forward substitution, then C = L^-1·Y^T (= L^-1·A·L^-T as A = A^T).
            double[,] Y = ForwardSubstitute(L, elements, false);
            double[,] C = ForwardSubstitute(L, Y, true);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < i; j++)
                    C[i, j] = C[j, i] = 0.5 * (C[i, j] + C[j, i]);
            double[] d = Jacobi(C, Math.Max(1e-14, Math.Min(Math.Abs(eps), 1e-12)));
            if (d == null) return false;
            Array.Sort(d);
            Array.Copy(d, vals, n);
            return true;
        }

        /// <summary>
        /// Mode shape for eigenvalue λ of the pencil (this, B): an n×1 x with (this − λ·B)·x ≈ 0,
        /// found by inverse iteration x ← (this − λ·B)^-1·B·x, so an inexact λ still gives the
        /// eigenvector whose eigenvalue lies nearest. Normalized so that the first non-negligible
        /// component (|x_i| > 1e-6·max|x|) equals 1, the textbook convention.
        /// </summary>
        public Matrix getModeResolution(Matrix B, double lambda)
        {
            int n = GetNumRows();
            Matrix result = new Matrix(n, 1);
            if (n == 0) return result;
            Matrix C = this - B.Multiply(lambda);
            double tiny = 1e-13 * Math.Max(C.MaxAbs(), 1e-300);
            // LU with partial pivoting; a (near) zero pivot is replaced by a tiny one, which makes
            // the solve blow up along the null direction, as inverse iteration wants.
            double[,] lu = (double[,])C.elements.Clone();
            int[] perm = new int[n];
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int i = k + 1; i < n; i++)
                    if (Math.Abs(lu[i, k]) > Math.Abs(lu[p, k])) p = i;
                perm[k] = p;
                SwapRows(lu, k, p);
                if (Math.Abs(lu[k, k]) < tiny) lu[k, k] = lu[k, k] < 0 ? -tiny : tiny;
                for (int i = k + 1; i < n; i++)
                {
                    double f = lu[i, k] /= lu[k, k];
                    if (f == 0) continue;
                    for (int j = k + 1; j < n; j++) lu[i, j] -= f * lu[k, j];
                }
            }
            double[] x = new double[n];
            for (int i = 0; i < n; i++)
            {
                // A start vector unlikely to be B-orthogonal to any mode (golden-ratio sequence).
                x[i] = 0.5 + (0.6180339887 * (i + 1)) % 1.0;
            }
            for (int iter = 0; iter < 50; iter++)
            {
                double[] y = new double[n];
                bool any = false;
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++) y[i] += B.elements[i, j] * x[j];
                    any |= y[i] != 0;
                }
                if (!any) Array.Copy(x, y, n);
                for (int k = 0; k < n; k++)
                {
                    double t = y[k]; y[k] = y[perm[k]]; y[perm[k]] = t;
                }
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < i; j++) y[i] -= lu[i, j] * y[j];
                for (int i = n - 1; i >= 0; i--)
                {
                    for (int j = i + 1; j < n; j++) y[i] -= lu[i, j] * y[j];
                    y[i] /= lu[i, i];
                }
                // Scale by the signed largest component so successive iterates are comparable.
                int im = 0;
                for (int i = 1; i < n; i++)
                    if (Math.Abs(y[i]) > Math.Abs(y[im])) im = i;
                double s = y[im];
                if (s == 0 || double.IsNaN(s) || double.IsInfinity(s)) break;
                double change = 0;
                for (int i = 0; i < n; i++)
                {
                    y[i] /= s;
                    change = Math.Max(change, Math.Abs(y[i] - x[i]));
                }
                x = y;
                if (change < 1e-13) break;
            }
            double maxAbs = 0;
            for (int i = 0; i < n; i++) maxAbs = Math.Max(maxAbs, Math.Abs(x[i]));
            int first = 0;
            while (first < n - 1 && Math.Abs(x[first]) <= 1e-6 * maxAbs) first++;
            double scale = x[first] == 0 ? 1 : x[first];
            for (int i = 0; i < n; i++)
            {
                double v = x[i] / scale;
                result.elements[i, 0] = Math.Abs(v) <= 1e-12 ? 0 : v;
            }
            return result;
        }

        /// <summary>
        /// b without row and column idx, and rhs = −(column idx of b without row idx): fixing
        /// x[idx] = 1 in b·x = 0 leaves returned·y = rhs for the other unknowns.
        /// </summary>
        public static Matrix removeIndex(Matrix b, int idx, out Matrix rhs)
        {
            int n = b.GetNumRows();
            Matrix result = new Matrix(n - 1, b.GetNumColumns() - 1);
            rhs = new Matrix(n - 1, 1);
            for (int i = 0, ri = 0; i < n; i++)
            {
                if (i == idx) continue;
                rhs.elements[ri, 0] = -b.elements[i, idx];
                for (int j = 0, cj = 0; j < b.GetNumColumns(); j++)
                {
                    if (j == idx) continue;
                    result.elements[ri, cj++] = b.elements[i, j];
                }
                ri++;
            }
            return result;
        }

        /// <summary>
        /// One line per row, entries rounded to 4 decimals and separated by two spaces.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            int rows = GetNumRows(), cols = GetNumColumns();
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (j > 0) sb.Append("  ");
                    double v = Math.Round(elements[i, j], 4);
                    sb.Append((v == 0 ? 0.0 : v).ToString("0.####", CultureInfo.InvariantCulture));
                }
                if (i < rows - 1) sb.Append('\n');
            }
            return sb.ToString();
        }

        #region helpers
        /// <summary>
        /// Entries at or below this count as zero in rank work. Geometry coefficients are of order
        /// 1..10 and PostMethod's transient test moves joints by 1e-4, so the cut sits far below
        /// that and far above round-off.
        /// </summary>
        internal static double RankTolerance(double maxAbs)
        {
            return 1e-9 * Math.Max(1.0, maxAbs);
        }

        internal double MaxAbs()
        {
            double max = 0;
            foreach (double v in elements) max = Math.Max(max, Math.Abs(v));
            return max;
        }

        /// <summary>
        /// Lower factor L of a symmetric positive definite a = L·L^T (lower triangle read), or null
        /// when a pivot is not clearly positive (at most 1e-13 of its diagonal entry).
        /// </summary>
        internal static double[,] CholeskyFactor(double[,] a)
        {
            int n = a.GetLength(0);
            double[,] L = new double[n, n];
            for (int j = 0; j < n; j++)
            {
                double d = a[j, j];
                for (int k = 0; k < j; k++) d -= L[j, k] * L[j, k];
                if (!(d > 1e-13 * Math.Abs(a[j, j]))) return null;
                L[j, j] = Math.Sqrt(d);
                for (int i = j + 1; i < n; i++)
                {
                    double s = a[i, j];
                    for (int k = 0; k < j; k++) s -= L[i, k] * L[j, k];
                    L[i, j] = s / L[j, j];
                }
            }
            return L;
        }

        /// <summary>
        /// Solves L·X = R (or L·X = R^T when transposed) for lower triangular L.
        /// </summary>
        private static double[,] ForwardSubstitute(double[,] L, double[,] R, bool transposed)
        {
            int n = L.GetLength(0);
            int m = transposed ? R.GetLength(0) : R.GetLength(1);
            double[,] X = new double[n, m];
            for (int c = 0; c < m; c++)
                for (int i = 0; i < n; i++)
                {
                    double s = transposed ? R[c, i] : R[i, c];
                    for (int k = 0; k < i; k++) s -= L[i, k] * X[k, c];
                    X[i, c] = s / L[i, i];
                }
            return X;
        }

        /// <summary>
        /// Eigenvalues of symmetric a by cyclic Jacobi rotations (a is overwritten); null when it
        /// fails to converge or meets NaN.
        /// </summary>
        private static double[] Jacobi(double[,] a, double relTol)
        {
            int n = a.GetLength(0);
            double norm = 0;
            foreach (double v in a) norm += v * v;
            norm = Math.Sqrt(norm);
            if (double.IsNaN(norm) || double.IsInfinity(norm)) return null;
            for (int sweep = 0; sweep < 100; sweep++)
            {
                double off = 0;
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++) off += 2 * a[p, q] * a[p, q];
                if (Math.Sqrt(off) <= relTol * norm)
                {
                    double[] d = new double[n];
                    for (int i = 0; i < n; i++) d[i] = a[i, i];
                    return d;
                }
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++)
                    {
                        double apq = a[p, q];
                        if (apq == 0) continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * apq);
                        double t = Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        if (theta == 0) t = 1;
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < n; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                        a[p, q] = a[q, p] = 0;
                    }
            }
            return null;
        }

        private static void SwapRows(double[,] a, int r1, int r2)
        {
            if (r1 == r2) return;
            for (int j = 0; j < a.GetLength(1); j++)
            {
                double t = a[r1, j]; a[r1, j] = a[r2, j]; a[r2, j] = t;
            }
        }

        private static void SwapColumns(double[,] a, int c1, int c2)
        {
            if (c1 == c2) return;
            for (int i = 0; i < a.GetLength(0); i++)
            {
                double t = a[i, c1]; a[i, c1] = a[i, c2]; a[i, c2] = t;
            }
        }
        #endregion
    }
}
