namespace DockingSuite
{
	internal class ColorUtil
	{
		public ColorUtil()
		{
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
