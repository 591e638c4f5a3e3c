/*
 * Checks SMatrix through its public calls: inversion through MMultiOperation, products through
 * MMultiProd and MProduct, and MVectorV turning a product into a plain vector. It also checks two
 * text helpers, DividiTesto and estraiFrazione. Every matrix is built by the Matrix helper from a
 * flat list read row by row, and the tests share no state.
 */
using System;
using Xunit;

namespace MelraRen.Tests
{
    /// <summary>
    /// SMatrix as the datum shift uses it: inversion, matrix times vector, and the refusals that
    /// make Geo3D.ConvertPointDatum return null. Matrices are written row by row.
    /// </summary>
    public class SMatrixTests
    {
        /// <summary>
        /// Worked case: for [[4,7],[2,6]] the determinant is 4·6 − 7·2 = 10, so the inverse is
        /// [[6,−7],[−2,4]] / 10, which is the listed expectation.
        /// </summary>
        [Theory]
        [InlineData(2, new double[] { 4, 7, 2, 6 }, new double[] { 0.6, -0.7, -0.2, 0.4 })]
        // A zero first pivot: rows have to be swapped.
        [InlineData(3, new double[] { 0, 1, 2, 1, 0, 3, 4, -3, 8 }, new double[] { -4.5, 7, -1.5, -2, 4, -1, 1.5, -2, 0.5 })]
        public void InverseMatchesTheKnownInverse(int n, double[] values, double[] expected)
        {
            Array inverse = null;

            // MMultiOperation reports success through its return value and hands the result back
            // through the ref argument; each entry is compared to 9 decimals.
            Assert.True(SMatrix.MMultiOperation(Matrix(n, n, values), ref inverse, "inv"));
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    Assert.Equal(expected[i * n + j], (double)inverse.GetValue(i, j), 9);
        }

        [Theory]
        [InlineData(3, 3, new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 })] // singular
        [InlineData(2, 3, new double[] { 1, 2, 3, 4, 5, 6 })] // not square
        public void MatrixWithoutInverseIsRefused(int rows, int cols, double[] values)
        {
            Array inverse = null;

            // The rows 1,2,3 / 4,5,6 / 7,8,9 have determinant zero, and a 2×3 matrix has no
            // inverse at all, so both cases must come back false rather than throw.
            Assert.False(SMatrix.MMultiOperation(Matrix(rows, cols, values), ref inverse, "inv"));
        }

        [Fact]
        public void MatrixTimesVectorAsTheDatumShiftDoesIt()
        {
            Array m = Matrix(3, 3, new double[] { 1, 2, 3, 0, 1, 4, 5, 6, 0 });
            Array v = new double[] { 1, -1, 2 };
            double[] result = null;

            // Row by row against (1, −1, 2): 1 − 2 + 6 = 5, 0 − 1 + 8 = 7 and 5 − 6 + 0 = −1.
            // MVectorV then flattens the product into the result array.
            Array product = SMatrix.MMultiProd(m, v, new[] { 1, 2 });

            Assert.True(SMatrix.MVectorV(ref product, ref result, true));
            Assert.Equal(new double[] { 5, 7, -1 }, result);
        }

        [Fact]
        public void ProductOfMatricesThatDoNotChainIsRefused()
        {
            Array a = Matrix(2, 2, new double[] { 1, 2, 3, 4 });
            Array b = Matrix(3, 2, new double[] { 1, 2, 3, 4, 5, 6 });

            // a has 2 columns but b has 3 rows, so the product is undefined and MProduct returns
            // null.
            Assert.Null(SMatrix.MProduct(ref a, ref b));
        }

        [Fact]
        public void VectorIsTakenAsAColumn()
        {
            Array root = null;

            // The one-dimensional input is read as a column, so the square root of 9 comes back in
            // a two-dimensional array at (0, 0).
            Assert.True(SMatrix.MMultiOperation(new double[] { 9 }, ref root, "sqr"));
            Assert.Equal(3, (double)root.GetValue(0, 0));
        }

        [Fact]
        public void ScalingByAOneByOneMatrixLeavesTheOperandAsItWas()
        {
            Array b = Matrix(2, 2, new double[] { 1, 2, 3, 4 });

            Array product = SMatrix.MMultiProd(Matrix(1, 1, new double[] { 2 }), b, new[] { 1, 2 });

            Assert.Equal(new double[,] { { 2, 4 }, { 6, 8 } }, product);
            // Checking b again shows that the scaled result is a separate array and the operand
            // was not changed in place.
            Assert.Equal(new double[,] { { 1, 2 }, { 3, 4 } }, b);
        }

        [Theory]
        [InlineData("Pioggia debole e schiarite", "Pioggia debole e schiarite", "")] // 26: fits on one line
        [InlineData("Pioggia moderata e schiarite", "Pioggia moderata e", "schiarite")]
        public void LongTextIsSplitAtTheLastSpaceThatFits(string text, string first, string second)
        {
            string rest = string.Empty;

            // "Pioggia debole e schiarite" has 26 characters and stays whole. The 28-character
            // "Pioggia moderata e schiarite" is cut at the space after "e", and that space goes to
            // neither part.
            SMatrix.DividiTesto(ref text, ref rest);

            Assert.Equal((first, second), (text, rest));
        }

        [Theory]
        [InlineData(0.75, "3/4", false, true)]
        [InlineData(1.0 / 3, "1/3", true, true)]
        [InlineData(7.0 / 6, "7/6", true, true)] // 1.1666...: a digit before the period
        [InlineData(Math.PI, "3141593/1000000", false, true)] // neither: rounded to 6 decimals
        [InlineData(2.0, "2", false, false)] // no decimals
        public void DecimalBecomesItsFraction(double value, string expected, bool periodic, bool isFraction)
        {
            string fraction = null;
            // repeating starts as the opposite of the expected value, so the test passes only if
            // estraiFrazione writes it in every case. For PI, 3.14159265… rounds to 3.141593,
            // giving 3141593/1000000. For 2.0 there are no decimals, so the call returns false but
            // still writes "2".
            bool repeating = !periodic;

            Assert.Equal(isFraction, SMatrix.estraiFrazione(value, ref fraction, ref repeating));
            Assert.Equal(expected, fraction);
            Assert.Equal(periodic, repeating);
        }

        private static Array Matrix(int rows, int cols, double[] values)
        {
            var m = new double[rows, cols];
            // Flat index i·cols + j: in a 2×3 matrix, values[4] lands in m[1, 1].
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    m[i, j] = values[i * cols + j];
            return m;
        }
    }
}
