// Stand-in for the outside cubic-spline routine `Spline3.spline3` (DataBasePatient.ConversECGtoSpline,
// DataBasePatient.cs:732,737). Only the two members the callers use. The spline itself is built by
// the NuGet package MathNet.Numerics (CubicSpline); its per-segment polynomials are stored in `c`,
// so that splineinterpolation needs nothing but `c`.
using System;
using MathNet.Numerics.Interpolation;

namespace Spline3
{
    public static class spline3
    {
        // Layout of c: c[0] = n, c[1..n] = knots x, then 4 coefficients a, b, c, d per segment
        // (value a + b*t + c*t^2 + d*t^3, t = x - x[i]).

        /// <summary>
        /// Cubic spline through (x[i], y[i]), i = 0..n-1, x ascending. Boundary type 0 is a
        /// parabolically terminated end, 1 a given first derivative, 2 a given second derivative.
        /// </summary>
        public static void buildcubicspline(double[] x, double[] y, int n, int lboundtype, double lboundval,
            int rboundtype, double rboundval, ref double[] c)
        {
            double[] xs = new double[n];
            double[] ys = new double[n];
            Array.Copy(x, xs, n);
            Array.Copy(y, ys, n);
            CubicSpline s = CubicSpline.InterpolateBoundariesSorted(xs, ys, Boundary(lboundtype), lboundval,
                Boundary(rboundtype), rboundval);
            int size = 1 + n + 4 * (n - 1);
            if (c == null || c.Length < size)
                c = new double[size];
            c[0] = n;
            Array.Copy(xs, 0, c, 1, n);
            for (int i = 0; i < n - 1; i++)
            {
                double h = xs[i + 1] - xs[i];
                // The second derivative is linear inside a segment and continuous at the knots, so
                // its change over the segment gives the cubic term.
                double d2a = s.Differentiate2(xs[i]);
                double d2b = s.Differentiate2(xs[i + 1]);
                int k = 1 + n + 4 * i;
                c[k] = ys[i];
                c[k + 1] = s.Differentiate(xs[i]);
                c[k + 2] = d2a / 2;
                c[k + 3] = (d2b - d2a) / (6 * h);
            }
        }

        /// <summary>Value of the spline in c at x (the end segments are extended outside the knots).</summary>
        public static double splineinterpolation(ref double[] c, double x)
        {
            int n = (int)c[0];
            int lo = 0, hi = n - 2;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (c[1 + mid] <= x)
                    lo = mid;
                else
                    hi = mid - 1;
            }
            int k = 1 + n + 4 * lo;
            double t = x - c[1 + lo];
            return c[k] + t * (c[k + 1] + t * (c[k + 2] + t * c[k + 3]));
        }

        static SplineBoundaryCondition Boundary(int type)
        {
            switch (type)
            {
                case 1: return SplineBoundaryCondition.FirstDerivative;
                case 2: return SplineBoundaryCondition.SecondDerivative;
                default: return SplineBoundaryCondition.ParabolicallyTerminated;
            }
        }
    }
}
