/*
 * Renders Recognizer state onto a Graphics: the framed input square, the current stroke's corners,
 * the last result centred at CenterResultAt, the active mode at top left and the predicted words
 * stacked at the bottom. DrawStroke decodes a four-bit-per-corner sequence into dots on a square's
 * corners. ShowCharset reuses DrawStroke to draw every letter, mode and punctuation stroke in a
 * separate chart window. Painter only reads the Recognizer and keeps no stroke state of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// Draws the input plane: the stroke so far, the last result, the mode and the word predictions.
	/// </summary>
	public class Painter {
		public enum PointConnectionStyle {
			None,
			BetweenRegions
		}

		private const int Margin = 8;
		private const int DotSize = 8;
		private const int CellSize = 64;
		private const int Columns = 8;

		private Recognizer _ew;
		private PointConnectionStyle _pointConnection;
		private Point _centerResultAt;
		private Font _resultFont = new Font(FontFamily.GenericSansSerif, 20);
		private Font _smallFont = new Font(FontFamily.GenericSansSerif, 9);
		private StringFormat _centered = new StringFormat();

		internal Painter(Recognizer ew) {
			_ew = ew;
			_centered.Alignment = StringAlignment.Center;
			_centered.LineAlignment = StringAlignment.Center;
		}

		public PointConnectionStyle PointConnection {
			get { return _pointConnection; }
			set { _pointConnection = value; }
		}

		public Point CenterResultAt {
			get { return _centerResultAt; }
			set { _centerResultAt = value; }
		}

		public void Paint(Graphics g) {
			Rectangle square = _ew.Plane.Bounds;
			// Insets 8 px on each side, so plane (0,0,300,300) gives the square (8,8,284,284).
			square.Inflate(-Margin, -Margin);
			g.DrawRectangle(Pens.Black, square);
			DrawStroke(g, square, _ew.Sequence);
			g.DrawString(Recognizer.DisplayName(_ew.Result), _resultFont, Brushes.Black,
			             _centerResultAt, _centered);
			g.DrawString(_ew.Mode, _smallFont, Brushes.Blue, square.X + 2, square.Y + 2);

			IList<string> predictions = _ew.Predictions;
			for (int i = 0; i < predictions.Count; i++) {
				string line = (i == _ew.SelectedWord ? "> " : "  ") + predictions[i];
				// Lines stack upward from the bottom: the last prediction sits one font height
				// above the square's bottom edge, each earlier one a further height above it, and
				// "> " marks the locked word.
				g.DrawString(line, _smallFont, Brushes.DarkGreen, square.X + 2,
				             square.Bottom - (predictions.Count - i) * _smallFont.Height - 2);
			}
		}

		/// <summary>
		/// Draws a dot on each corner of the sequence, joined in order when PointConnection asks for it.
		/// </summary>
		private void DrawStroke(Graphics g, Rectangle square, int sequence) {
			Point last = Point.Empty;
			// The MaxCorners bound is required because C# masks int shift counts to five bits.
			// With eight nonzero corners, a shift of 32 would reread the first corner and the loop
			// would never end.
			for (int i = 0; i < Recognizer.MaxCorners && (sequence >> 4 * i & 0xF) != 0; i++) {
				EwRegion corner = (EwRegion)(sequence >> 4 * i & 0xF);
				// Either right-hand corner maps to the right edge and either bottom corner to the
				// bottom edge, so 8 (BottomRight) lands at (Right, Bottom).
				Point p = new Point((corner & (EwRegion.TopRight | EwRegion.BottomRight)) != 0 ? square.Right : square.Left,
				                    (corner & EwRegion.Bottom) != 0 ? square.Bottom : square.Top);
				// A green first dot shows where the stroke starts.
				g.FillEllipse(i == 0 ? Brushes.Green : Brushes.Red, p.X - DotSize / 2, p.Y - DotSize / 2, DotSize, DotSize);
				if (i > 0 && _pointConnection == PointConnectionStyle.BetweenRegions)
					g.DrawLine(Pens.Red, last, p);
				last = p;
			}
		}

		public void ShowCharset(Form owner) {
			List<KeyValuePair<int, string>> entries = new List<KeyValuePair<int, string>>(Recognizer.Letters);
			entries.Add(new KeyValuePair<int, string>(Recognizer.ShiftStroke, "Shift"));
			entries.Add(new KeyValuePair<int, string>(Recognizer.PunctStroke, "Punct"));
			entries.AddRange(Recognizer.Punctuation);

			Form chart = new Form();
			chart.Text = "Character Chart";
			chart.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			// The height rounds the entry count up to whole rows: 29 letters, 2 mode strokes and
			// 16 punctuation entries make 47, which is 6 rows of 64 px, or 384 px.
			chart.ClientSize = new Size(Columns * CellSize, (entries.Count + Columns - 1) / Columns * CellSize);
			chart.Paint += delegate(object sender, PaintEventArgs e) {
				for (int i = 0; i < entries.Count; i++) {
					// Each 64 px cell holds a 32 px stroke box inset 16 px from the left and 6 px
					// from the top, with the label centred under it across the full cell width.
					Rectangle cell = new Rectangle(i % Columns * CellSize + 16, i / Columns * CellSize + 6, 32, 32);
					e.Graphics.DrawRectangle(Pens.Black, cell);
					DrawStroke(e.Graphics, cell, entries[i].Key);
					e.Graphics.DrawString(Recognizer.DisplayName(entries[i].Value), _smallFont, Brushes.Black,
					                      new RectangleF(cell.X - 16, cell.Bottom + 2, CellSize, 16), _centered);
				}
			};
			// Showing it with an owner keeps it non-modal and lists it in the owner's OwnedForms.
			chart.Show(owner);
		}
	}
}
