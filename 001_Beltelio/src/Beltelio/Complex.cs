/*
 * Single-precision complex number value type holding a real part r and an imaginary part i. The
 * static Create methods return new values and leave their arguments alone. Conjugate, Mul, Add,
 * Madd and Sub change the instance in place, so calling them on a copy leaves the original
 * unchanged. Sqrt and CubicRoot return every square or cube root through out parameters. They
 * handle purely real input on its own path and use the polar form otherwise.
 */
using System;
using UnityEngine;

namespace Beltelio
{
    internal struct Complex
    {
        public float r;
        public float i;

        /// <summary>
        /// The imaginary part is set to zero, so new Complex(5) is 5 + 0i.
        /// </summary>
        public Complex(float r) { this.r = r; this.i = 0; }
        public Complex(float r, float i) { this.r = r; this.i = i; }

        public static Complex CreateConjugate(in Complex a) { return new Complex(a.r, -a.i); }
        public static Complex CreateAdd(in Complex a, in Complex b) { return new Complex(a.r + b.r, a.i + b.i); }
        /// <summary>
        /// Expands (a.r + a.i·i)(b.r + b.i·i) with i² = −1, for example (1+2i)(3+4i) gives r = 3 −
        /// 8 = −5 and i = 6 + 4 = 10.
        /// </summary>
        public static Complex CreateMul(in Complex a, in Complex b) { return new Complex(a.r * b.r - a.i * b.i, a.i * b.r + a.r * b.i); }

        public void Conjugate()
        {
            i = -i;
        }
        /// <summary>
        /// A zero part is dropped and a unit imaginary coefficient is written as a bare i: (3,0)
        /// gives "3", (0,1) gives "i", (0,2) gives "2i", (1,−1) gives "1 - i" and (1,−2) gives "1 -
        /// 2i".
        /// </summary>
        public override string ToString()
        {
            return i == 0
                ? r.ToString()
                : r == 0
                    ? (i == 1f
                        ? "i"
                        : $"{i}i")
                    : (i < 0
                        ? (i == -1f
                                ? $"{r} - i"
                                : $"{r} - {-i}i")
                        : (i == 1f
                                ? $"{r} + i"
                                : $"{r} + {i}i"));
        }

        /// <summary>
        /// x1 is always the negation of x0. A non-negative real gives ±√r, and a negative real
        /// gives purely imaginary roots, so −4 gives 2i and −2i.
        /// </summary>
        public void Sqrt(out Complex x0, out Complex x1)
        {
            if (i == 0)
            {
                if (r >= 0)
                {
                    x0 = new Complex((float)Math.Sqrt(r), 0);
                    x1 = new Complex(-(float)Math.Sqrt(r), 0);
                    return;
                }
                if (r <= 0)
                {
                    x0 = new Complex(0, (float)Math.Sqrt(-r));
                    x1 = new Complex(0, -(float)Math.Sqrt(-r));
                    return;
                }
            }
            var z = this;
            // Half-angle form: the real part is √((|z|+r)/2) and the imaginary part is
            // √((|z|−r)/2). For 3+4i, nrm = 5, so the root is √4 + √1·i = 2 + i, and (2+i)² =
            // 3+4i.
            var nrm = (float)Math.Sqrt(r * r + i * i);
            z.r = (float)Math.Sqrt((nrm + r) / 2);
            // The imaginary part of the root takes the sign of i so that x0 squares back to this
            // value: 3−4i gives 2 − i.
            var sign = i < 0 ? -1 : 1;
            z.i = sign * (float)Math.Sqrt((nrm - r) / 2);

            x0 = z;
            x1 = new Complex(-z.r, -z.i);
        }

        /// <summary>
        /// Infinite real parts return infinities directly, without looking at i. Otherwise x0 is
        /// one cube root, and x1 and x2 are x0 rotated by the unit roots, so the results are only
        /// as exact as float cos and sin allow.
        /// </summary>
        public void CubicRoot(out Complex x0, out Complex x1, out Complex x2)
        {
            if (r == Mathf.NegativeInfinity)
            {
                x0 = new Complex(float.NegativeInfinity, 0);
                x1 = new Complex(float.PositiveInfinity, 0);
                x2 = new Complex(float.PositiveInfinity, 0);
                return;
            }
            if (r == float.PositiveInfinity)
            {
                x0 = new Complex(float.PositiveInfinity, 0);
                x1 = new Complex(float.NegativeInfinity, 0);
                x2 = new Complex(float.NegativeInfinity, 0);
                return;
            }
            // The unit roots at 120° and 240°. Multiplying by them rotates a root by those angles.
            var unitRoot120 = new Complex((float)Math.Cos(2 * Math.PI / 3), (float)Math.Sin(2 * Math.PI / 3));
            var unitRoot240 = new Complex((float)Math.Cos(2 * Math.PI * 2 / 3), (float)Math.Sin(2 * Math.PI * 2 / 3));

            if (i == 0)
            {
                if (r >= 0)
                {
                    // A real input gets a real x0, for example 8 gives 2, and the rotations then
                    // give about −1 ± 1.732i.
                    x0 = new Complex((float)Math.Pow(r, 1 / 3.0), 0);
                    x1 = CreateMul(unitRoot120, x0);
                    x2 = CreateMul(unitRoot240, x0);
                    return;
                }
                if (r <= 0)
                {
                    // Math.Pow with a negative base and a fractional exponent returns NaN, so the
                    // cube root is taken of −r and negated: −8 gives x0 = −2.
                    x0 = new Complex(-(float)Math.Pow(-r, 1 / 3.0), 0);
                    x1 = CreateMul(unitRoot120, x0);
                    x2 = CreateMul(unitRoot240, x0);
                    return;
                }
            }
            // Polar form: the cube root of the modulus and a third of the Atan2 angle. For z = i,
            // nrm = 1 and the angle π/2 becomes π/6, so x0 ≈ 0.866 + 0.5i, whose cube is i.
            var nrm = (float)Math.Sqrt(r * r + i * i);
            // nrm is 0 only when both parts are 0. The root takes the cube root of nrm and a third of
            // the angle.
            var nr = nrm != 0 ?
                new Complex((float)(Math.Pow(nrm, 1 / 3.0) * Math.Cos(Math.Atan2(i, r) / 3)), (float)(Math.Pow(nrm, 1 / 3.0) * Math.Sin(Math.Atan2(i, r) / 3))) :
                new Complex(0);

            x0 = nr;
            x1 = CreateMul(unitRoot120, nr);
            x2 = CreateMul(unitRoot240, nr);
        }

        /// <summary>
        /// Returns the same value as x0 of the three-root overload, following the same infinity,
        /// real and polar cases.
        /// </summary>
        public void CubicRoot(out Complex x)
        {
            if (r == Mathf.NegativeInfinity)
            {
                x = new Complex(float.NegativeInfinity, 0);
                return;
            }
            if (r == float.PositiveInfinity)
            {
                x = new Complex(float.PositiveInfinity, 0);
                return;
            }
            if (i == 0)
            {
                if (r >= 0)
                {
                    x = new Complex((float)Math.Pow(r, 1 / 3.0), 0);
                    return;
                }
                if (r <= 0)
                {
                    x = new Complex(-(float)Math.Pow(-r, 1 / 3.0), 0);
                    return;
                }
            }
            var nrm = (float)Math.Sqrt(r * r + i * i);
            var nr = nrm != 0 ?
                new Complex((float)(Math.Pow(nrm, 1 / 3.0) * Math.Cos(Math.Atan2(i, r) / 3)), (float)(Math.Pow(nrm, 1 / 3.0) * Math.Sin(Math.Atan2(i, r) / 3))) :
                new Complex(0);

            x = nr;
        }

        public void Mul(in Complex a)
        {
            // Both results go into temporaries before any field is written, so d uses the old r
            // even when a refers to this same value.
            var s = r * a.r - i * a.i;
            var d = i * a.r + r * a.i;

            r = s;
            i = d;
        }
        public void Add(in Complex a)
        {
            r += a.r;
            i += a.i;
        }
        /// <summary>
        /// Adds the product a·b to this value without a temporary Complex: with this = 1 and a = b
        /// = i, the result is 1 + (−1) = 0.
        /// </summary>
        public void Madd(in Complex a, in Complex b)
        {
            r += a.r * b.r - a.i * b.i;
            i += a.i * b.r + a.r * b.i;
        }
        public void Sub(in Complex a)
        {
            r -= a.r;
            i -= a.i;
        }
    }
}
