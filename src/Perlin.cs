/*
 * Shuffles 0..255 with Fisher–Yates using a fixed-seed System.Random, then repeats the result to
 * 512 entries. This keeps lookups such as p[p[X]+Y+1] in range, up to index 511. Noise hashes the
 * eight corners of the unit cell, takes gradient dot products, and blends them with a quintic
 * fade.
 */
using System;

// Gradient noise in one, two and three dimensions (values about -1..1), from a fixed permutation so terrains repeat.
[Serializable]
public class Perlin
{
	private const int seed = 1234;
	private int[] p = new int[512];

	public Perlin()
	{
		System.Random random = new System.Random(seed);
		int[] perm = new int[256];
		for (int i = 0; i < 256; i++) perm[i] = i;
		for (int i = 255; i > 0; i--) {
			int j = random.Next(i + 1);
			int t = perm[i]; perm[i] = perm[j]; perm[j] = t;
		}
		for (int i = 0; i < 512; i++) p[i] = perm[i & 255];
	}

	public float Noise(float x)
	{
		return Noise(x, 0f, 0f);
	}

	public float Noise(float x, float y)
	{
		return Noise(x, y, 0f);
	}

	public float Noise(float x, float y, float z)
	{
		double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
		// Masking with 255 wraps cells; e.g. x=-0.5 floors to -1, giving cell 255 with dx 0.5.
		int X = (int)((long)fx & 255), Y = (int)((long)fy & 255), Z = (int)((long)fz & 255);
		double dx = x - fx, dy = y - fy, dz = z - fz;
		double u = Fade(dx), v = Fade(dy), w = Fade(dz);
		int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z;
		int B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
		return (float)Lerp(w,
			Lerp(v, Lerp(u, Grad(p[AA], dx, dy, dz), Grad(p[BA], dx - 1, dy, dz)),
				Lerp(u, Grad(p[AB], dx, dy - 1, dz), Grad(p[BB], dx - 1, dy - 1, dz))),
			Lerp(v, Lerp(u, Grad(p[AA + 1], dx, dy, dz - 1), Grad(p[BA + 1], dx - 1, dy, dz - 1)),
				Lerp(u, Grad(p[AB + 1], dx, dy - 1, dz - 1), Grad(p[BB + 1], dx - 1, dy - 1, dz - 1))));
	}

	private static double Fade(double t)
	{
		// 6t^5-15t^4+10t^3 maps 0 to 0 and 1 to 1 with zero slope at both ends, so cells join
		// smoothly; t=0.5 gives 0.5.
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	private static double Lerp(double t, double a, double b)
	{
		return a + t * (b - a);
	}

	private static double Grad(int hash, double x, double y, double z)
	{
		// The low four bits pick a gradient as sums of ±x, ±y and ±z. For example, hash 5 gives
		// -x+z.
		int h = hash & 15;
		double u = h < 8 ? x : y;
		double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
