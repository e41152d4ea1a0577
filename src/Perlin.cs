/*
 * Declares noise types: SmoothRandom keeps one static FractalNoise shared by all callers, Perlin
 * holds an int array p and float arrays g1, g2 and g3 of one, two and three dimensions, and
 * FractalNoise holds a Perlin, exponents and octave and lacunarity settings.
 */
using UnityEngine;

public class SmoothRandom
{
	static FractalNoise s_Noise;
}

public class Perlin
{
	const int B = 256;
	const int BM = 255;
	const int N = 4096;

	int[] p;
	float[,] g3;
	float[,] g2;
	float[] g1;

	/// <summary>
	/// All four outputs are zero for any value, since each out parameter must be assigned before
	/// returning.
	/// </summary>
	void setup(float value, out int b0, out int b1, out float r0, out float r1)
	{
		b0 = 0;
		b1 = 0;
		r0 = 0.0f;
		r1 = 0.0f;
	}

	void normalize2(ref float x, ref float y)
	{
	}

	void normalize3(ref float x, ref float y, ref float z)
	{
	}
}

public class FractalNoise
{
	Perlin m_Noise;
	float[] m_Exponent;
	int m_IntOctaves;
	float m_Octaves;
	float m_Lacunarity;

	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
	}

	/// <summary>
	/// Unlike the three-argument constructor, this one also accepts an existing Perlin instance.
	/// </summary>
	public FractalNoise(float inH, float inLacunarity, float inOctaves, Perlin noise)
	{
	}
}
