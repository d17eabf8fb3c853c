namespace DockingSuite
{
	internal class ColorUtil
	{
		public ColorUtil()
		{
		}

		/// <summary>
		/// Converts a colour from hue, saturation and lightness, each in 0..1, to RGB.
		/// </summary>
		public static System.Drawing.Color HSL_to_RGB(HSL hsl)
		{
			// Zero saturation leaves every channel at L, a grey; L = 0.5 gives (128, 128, 128).
			double r = hsl.L, g = hsl.L, b = hsl.L;
			if (hsl.S != 0)
			{
				// q is the upper channel bound and p the lower, averaging to L.
				double q = (hsl.L < 0.5) ? hsl.L * (1 + hsl.S) : hsl.L + hsl.S - hsl.L * hsl.S;
				double p = 2 * hsl.L - q;
				// Red and blue sample a third of a turn either side of green.
				r = Hue_to_RGB(p, q, hsl.H + 1.0 / 3);
				g = Hue_to_RGB(p, q, hsl.H);
				b = Hue_to_RGB(p, q, hsl.H - 1.0 / 3);
			}
			return System.Drawing.Color.FromArgb((int)System.Math.Round(r * 255), (int)System.Math.Round(g * 255), (int)System.Math.Round(b * 255));
		}

		private static double Hue_to_RGB(double p, double q, double t)
		{
			// One wrap suffices since H is clamped, keeping t within -1/3..4/3.
			t = (t < 0) ? t + 1 : (t > 1) ? t - 1 : t;
			// Ramps from p to q, holds q until one half, falls back to p by two thirds.
			if (t < 1.0 / 6)
			{
				return p + (q - p) * 6 * t;
			}
			if (t < 0.5)
			{
				return q;
			}
			if (t < 2.0 / 3)
			{
				return p + (q - p) * (2.0 / 3 - t) * 6;
			}
			return p;
		}

		public class HSL
		{
			public HSL()
			{
			_h = 0.0;
			_s = 0.0;
			_l = 0.0;
			}

			private double _h;
			public double H 
			{
				get 
				{
					return _h;
				}
				set 
				{
					_h = value;
					// Clamped, not wrapped: 1.2 becomes 1.
					_h = (_h>1)?1:(_h<0)?0:_h;
				}
			}
			
			private double _s;
			public double S 
			{
				get 
				{
					return _s;
				}
				set 
				{
					_s = value;
					_s = (_s>1)?1:(_s<0)?0:_s;
				}
			}

			private double _l;
			public double L 
			{
				get 
				{
					return _l;
				}
				set 
				{
					_l = value;
					_l = (_l>1)?1:(_l<0)?0:_l;
				}
			}
		}
	}
}
