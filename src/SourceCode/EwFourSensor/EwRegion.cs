using System;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// The corners of the input plane, one bit each: the byte the four-sensor device sends.
	/// </summary>
	[Flags]
	public enum EwRegion {
		None = 0,
		TopLeft = 1,
		TopRight = 2,
		BottomLeft = 4,
		BottomRight = 8,
		/// <summary>
		/// Top and Bottom are two-bit masks for tests, not single corners.
		/// </summary>
		Top = TopLeft | TopRight,
		Bottom = BottomLeft | BottomRight
	}
}
