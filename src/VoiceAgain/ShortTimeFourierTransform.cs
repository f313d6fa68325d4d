using System;

namespace VoiceAgain
{
	/// <summary>
	/// Short-time Fourier transform for the noise reducer: each forward transform takes a window of
	/// the last fftSize samples (sqrt-Hann weighted), each inverse transform overlap-adds the
	/// weighted result and gives back the next hop (fftSize / overlap) of finished samples.
	/// </summary>
	public sealed class ShortTimeFourierTransform
	{
		private int m_size;
		private int m_hop;
		private double[] m_window;
		private double[] m_overlap;
		private double m_gain;

		/// <summary>
		/// Prepares a transform of fftSize points (a power of two) with the given overlap.
		/// </summary>
		public bool Init(int fftSize, int overlap, int bitDepth, int channels, int sampleRate)
		{
			if (fftSize < 2 || (fftSize & (fftSize - 1)) != 0 || overlap < 1)
			{
				return false;
			}
			m_size = fftSize;
			m_hop = fftSize / overlap;
			m_window = new double[fftSize];
			double sum = 0;
			for (int n = 0; n < fftSize; n++)
			{
				double hann = 0.5 - 0.5 * Math.Cos(2.0 * Math.PI * n / fftSize);
				m_window[n] = Math.Sqrt(hann);
				sum += hann;
			}
			// Analysis and synthesis windows together give one Hann window; overlapped at this
			// hop the Hann windows sum to fftSize / (2 * hop), which is sum / hop.
			m_gain = m_hop / sum;
			m_overlap = new double[fftSize];
			return true;
		}

		/// <summary>
		/// Releases the state.
		/// </summary>
		public void Release()
		{
			m_window = null;
			m_overlap = null;
		}

		/// <summary>
		/// Forward transform of the windowed samples into interleaved (re, im) pairs.
		/// </summary>
		public void Forward(double[] samples, double[] complex)
		{
			for (int n = 0; n < m_size; n++)
			{
				complex[2 * n] = samples[n] * m_window[n];
				complex[2 * n + 1] = 0;
			}
			Transform(complex, m_size, false);
		}

		/// <summary>
		/// Inverse transform of a spectrum whose first half holds the positive frequencies; the
		/// negative ones are rebuilt as their conjugates. The next hop of output goes to samples.
		/// </summary>
		public void Inverse(double[] complex, double[] samples)
		{
			for (int k = 1; k < m_size / 2; k++)
			{
				complex[2 * (m_size - k)] = complex[2 * k];
				complex[2 * (m_size - k) + 1] = -complex[2 * k + 1];
			}
			Transform(complex, m_size, true);
			for (int n = 0; n < m_size; n++)
			{
				m_overlap[n] += complex[2 * n] / m_size * m_window[n] * m_gain;
			}
			int count = Math.Min(m_hop, samples.Length);
			Array.Copy(m_overlap, samples, count);
			Array.Copy(m_overlap, m_hop, m_overlap, 0, m_size - m_hop);
			Array.Clear(m_overlap, m_size - m_hop, m_hop);
		}

		/// <summary>
		/// Magnitude spectrum of the windowed samples, on the scale the noise reducer compares
		/// with (twice the modulus), and the phase of each bin.
		/// </summary>
		public void Spectrum(double[] samples, double[] magnitudes, double[] phases)
		{
			double[] complex = new double[2 * m_size];
			Forward(samples, complex);
			int count = Math.Min(m_size, magnitudes.Length);
			for (int k = 0; k < count; k++)
			{
				double x = complex[2 * k];
				double y = complex[2 * k + 1];
				magnitudes[k] = 2.0 * Math.Sqrt(x * x + y * y);
				phases[k] = Math.Atan2(y, x);
			}
		}

		/// <summary>
		/// In-place radix-2 transform of interleaved complex data, unscaled in both directions.
		/// </summary>
		private static void Transform(double[] data, int size, bool inverse)
		{
			for (int i = 1, j = 0; i < size; i++)
			{
				int bit = size >> 1;
				for (; (j & bit) != 0; bit >>= 1)
				{
					j ^= bit;
				}
				j ^= bit;
				if (i < j)
				{
					double tr = data[2 * i];
					double ti = data[2 * i + 1];
					data[2 * i] = data[2 * j];
					data[2 * i + 1] = data[2 * j + 1];
					data[2 * j] = tr;
					data[2 * j + 1] = ti;
				}
			}
			for (int length = 2; length <= size; length <<= 1)
			{
				double angle = 2.0 * Math.PI / length * (inverse ? 1 : -1);
				double wr = Math.Cos(angle);
				double wi = Math.Sin(angle);
				for (int start = 0; start < size; start += length)
				{
					double cr = 1.0;
					double ci = 0.0;
					for (int k = 0; k < length / 2; k++)
					{
						int a = 2 * (start + k);
						int b = 2 * (start + k + length / 2);
						double xr = data[b] * cr - data[b + 1] * ci;
						double xi = data[b] * ci + data[b + 1] * cr;
						data[b] = data[a] - xr;
						data[b + 1] = data[a + 1] - xi;
						data[a] += xr;
						data[a + 1] += xi;
						double next = cr * wr - ci * wi;
						ci = cr * wi + ci * wr;
						cr = next;
					}
				}
			}
		}
	}
}
