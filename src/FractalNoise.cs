using System;

// Musgrave's fractal sums of Perlin noise; octaves may be fractional.
[Serializable]
public class FractalNoise
{
	private Perlin noise;
	private float lacunarity;
	private float octaves;
	private int intOctaves;
	private float[] exponent;

	public FractalNoise(float inH, float inLacunarity, float inOctaves, Perlin noise)
	{
		this.noise = noise == null ? new Perlin() : noise;
		lacunarity = inLacunarity;
		octaves = inOctaves;
		intOctaves = (int)inOctaves;
		exponent = new float[intOctaves + 2];
		float frequency = 1f;
		// Weights fall off as frequency^-H; e.g. H=1 and lacunarity 2 give frequencies 1, 2, 4 and
		// exponents 1, 0.5, 0.25. The array has intOctaves+2 entries so that exponent[i] is in
		// range for the remainder step after the loop.
		for (int i = 0; i < exponent.Length; i++) {
			exponent[i] = (float)Math.Pow(frequency, -inH);
			frequency *= lacunarity;
		}
	}

	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (noise.Noise(x, y) + offset) * exponent[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i;
		for (i = 1; i < intOctaves; i++) {
			// Clamping the weight at 1 stops one strong octave from more than fully passing
			// through to the next.
			if (weight > 1f) weight = 1f;
			float signal = (noise.Noise(x, y) + offset) * exponent[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		// After the loop, i is intOctaves, or 1 when intOctaves is below 2. Octaves 3.5 adds half
		// of a fourth octave.
		float remainder = octaves - intOctaves;
		result += remainder * noise.Noise(x, y) * exponent[i];
		return result;
	}
}
