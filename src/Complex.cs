using UnityEngine;

// A unit complex number (phasor); adding two adds their angles.
public struct Complex
{
    public float re, im;

    public float angle
    {
        get { return Mathf.Atan2(im, re); }
        set { re = Mathf.Cos(value); im = Mathf.Sin(value); }
    }

    public float sin { get { return im; } }

    public static Complex operator +(Complex a, Complex b)
    {
        Complex c;
        c.re = a.re * b.re - a.im * b.im;
        c.im = a.re * b.im + a.im * b.re;
        return c;
    }
}
