/*
 * Wraps the input plane's rectangle. The implicit conversion lets a Rectangle be assigned wherever
 * a Plane is expected, and Center rounds down, so (0,0,301,301) centres at (150,150).
 */
using System;
using System.Drawing;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// The square input plane.
	/// </summary>
	public struct Plane {
		private Rectangle _bounds;

		public Plane(Rectangle bounds) {
			_bounds = bounds;
		}

		public static implicit operator Plane(Rectangle bounds) {
			return new Plane(bounds);
		}

		public Rectangle Bounds {
			get { return _bounds; }
		}

		public Point Center {
			get { return new Point(_bounds.X + _bounds.Width / 2, _bounds.Y + _bounds.Height / 2); }
		}
	}
}
