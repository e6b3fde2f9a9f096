/*
 * Holds the stroke in progress and turns it into text. AddCorner packs each corner into the next
 * four bits of Sequence. Recognize either completes a locked word prediction or looks the sequence
 * up in the letter or punctuation table, then logs the result, feeds the word engine, clears the
 * stroke and can type the text with SendKeys. Shift, caps and punctuation modes are set by mode
 * strokes and cleared by the characters they affect. LockOrCycleWords needs StartWordEngine to
 * have run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// Turns each stroke's corner sequence into a character and types it.
	/// Corners are four bits each, the first corner in the lowest bits.
	/// </summary>
	public class Recognizer {
		#region Character set

		/// <summary>
		/// Mode strokes are checked before the tables. With modes disabled they fall through to the
		/// tables, where neither has an entry.
		/// </summary>
		internal const int ShiftStroke = 0x28;
		internal const int PunctStroke = 0x48;
		internal const int MaxCorners = 8; // an int holds eight corners

		/// <summary>
		/// Keys are corner sequences, so 0x841 is top left, bottom left, bottom right for "l". Many
		/// keys reappear in Punctuation with another meaning, and punctuation mode chooses which
		/// table applies.
		/// </summary>
		internal static readonly Dictionary<int, string> Letters = new Dictionary<int, string> {
			{0x824, "a"}, {0x4841, "b"}, {0x8412, "c"}, {0x2842, "d"}, {0x84128, "e"}, {0x412, "f"},
			{0x42412, "g"}, {0x8241, "h"}, {0x41, "i"}, {0x482, "j"}, {0x842, "k"}, {0x841, "l"},
			{0x82814, "m"}, {0x8214, "n"}, {0x12841, "o"}, {0x4214, "p"}, {0x82412, "q"}, {0x214, "r"},
			{0x4812, "s"}, {0x821, "t"}, {0x2841, "u"}, {0x281, "v"}, {0x28241, "w"}, {0x2481, "x"},
			{0x4281, "y"}, {0x8421, "z"}, {0x84, " "}, {0x12, "\b"}, {0x42, "\r"}
		};

		internal static readonly Dictionary<int, string> Punctuation = new Dictionary<int, string> {
			{0x12841, "0"}, {0x41, "1"}, {0x8421, "2"}, {0x4821, "3"}, {0x8241, "4"}, {0x8412, "5"},
			{0x42841, "6"}, {0x421, "7"}, {0x24812, "8"}, {0x82412, "9"}, {0x8, "."}, {0x4, ","},
			{0x1, "'"}, {0x2, "!"}, {0x84, "-"}, {0x821, "?"}
		};

		#endregion

		private Painter _painter;
		private Logger _logger;
		private Plane _plane;
		private bool _useContextToComplete;
		private bool _disableModes;
		private bool _punct;
		private int _shift; // 0 normal, 1 shift, 2 caps lock
		private EwRegion _lastCorner;
		private int _numCorners;
		/// <summary>
		/// Corner sequence of the current stroke, first corner in the lowest bits; zero means no
		/// stroke.
		/// </summary>
		private int _sequence;
		private string _result = string.Empty;
		private WordEngine _words;
		private int _selected = -1;

		public Recognizer(Rectangle plane) {
			_plane = plane;
			_painter = new Painter(this);
			_painter.CenterResultAt = _plane.Center;
			_logger = new Logger();
		}

		public Painter Painter {
			get { return _painter; }
		}

		public Logger Logger {
			get { return _logger; }
		}

		public Plane Plane {
			get { return _plane; }
			set { _plane = value; }
		}

		public bool UseContextToComplete {
			get { return _useContextToComplete; }
			set { _useContextToComplete = value; }
		}

		public bool DisableModes {
			get { return _disableModes; }
			set {
				_disableModes = value;
				_shift = 0;
				_punct = false;
			}
		}

		public EwRegion LastCorner {
			get { return _lastCorner; }
		}

		public int NumCorners {
			get { return _numCorners; }
		}

		public int Sequence {
			get { return _sequence; }
		}

		internal string Result {
			get { return _result; }
		}

		internal string Mode {
			get { return _punct ? "Punct" : _shift == 2 ? "Caps" : _shift == 1 ? "Shift" : string.Empty; }
		}

		public void AddCorner(EwRegion corner) {
			// Corners past the eighth are counted but not stored, since a shift of 32 would wrap
			// onto the first corner. Nine corners 1,2,1,2,1,2,1,2,4 store 0x21212121.
			if (_numCorners < MaxCorners)
				_sequence |= (int)corner << 4 * _numCorners;
			_numCorners++;
			_lastCorner = corner;
		}

		public string Recognize(bool send) {
			// An empty stroke returns without logging or touching any mode.
			if (_numCorners == 0)
				return string.Empty;
			string text;
			if (AreWordsLocked) {
				string word = _words.Predictions[_selected];
				// Completes the locked word from the letters already written: current "th" with
				// locked "that" gives "at ".
				text = word.Substring(_words.Current.Length) + " ";
				_selected = -1;
			}
			else {
				text = Lookup();
			}
			// Logging comes before the reset below, while _sequence still holds this stroke.
			if (_logger.IsOpen)
				_logger.LogStroke(_sequence, text);
			// The engine sees every result, empty ones included, and recomputes its predictions.
			if (_words != null)
				_words.Add(text);
			_result = text;
			_sequence = 0;
			_numCorners = 0;
			_lastCorner = EwRegion.None;
			// Empty results, such as mode strokes, type nothing.
			if (send && text.Length > 0)
				SendKeys.SendWait(ToKeys(text));
			return text;
		}

		private string Lookup() {
			string text;
			if (!_disableModes && _sequence == ShiftStroke) {
				// Cycles normal, shift, caps lock, then back to normal.
				_shift = (_shift + 1) % 3;
			}
			else if (!_disableModes && _sequence == PunctStroke) {
				_punct = true;
			}
			else if ((_punct ? Punctuation : Letters).TryGetValue(_sequence, out text)) {
				if (_shift > 0)
					text = text.ToUpper();
				_punct = false;
				// Caps lock keeps _shift at 2, while one-shot shift drops back to normal after
				// this character.
				if (_shift == 1)
					_shift = 0;
				return text;
			}
			return string.Empty;
		}

		/// <summary>
		/// Wraps characters that SendKeys treats as commands in braces, so "a+" becomes "a{+}", and
		/// spells out backspace and enter as key names.
		/// </summary>
		private static string ToKeys(string text) {
			StringBuilder keys = new StringBuilder();
			foreach (char c in text) {
				if (c == '\b')
					keys.Append("{BACKSPACE}");
				else if (c == '\r')
					keys.Append("{ENTER}");
				else if ("+^%~(){}[]".IndexOf(c) >= 0)
					keys.Append('{').Append(c).Append('}');
				else
					keys.Append(c);
			}
			return keys.ToString();
		}

		/// <summary>
		/// The name a result is shown and logged by.
		/// </summary>
		public static string DisplayName(string result) {
			// Any other result, the empty one included, is returned unchanged.
			switch (result) {
				case " ": return "space";
				case "\b": return "backspace";
				case "\r": return "enter";
				default: return result;
			}
		}

		#region Word prediction

		public bool IsWordEngineStarted {
			get { return _words != null; }
		}

		public bool AreWordsLocked {
			get { return _selected >= 0; }
		}

		internal IList<string> Predictions {
			// An empty array when no engine runs, so Painter can always iterate it.
			get { return _words != null ? _words.Predictions : new string[0]; }
		}

		internal int SelectedWord {
			get { return _selected; }
		}

		public void StartWordEngine(string vocabularyFile, string trigramFile, string userFile,
		                            bool predictNext) {
			_words = new WordEngine(vocabularyFile, trigramFile, userFile, predictNext);
		}

		public void StopWordEngine() {
			// Also drops any locked word, so the next Recognize looks the stroke up normally.
			_words = null;
			_selected = -1;
		}

		public void LockOrCycleWords() {
			// The first call moves the selection from -1 to 0, locking the first prediction, and
			// later calls cycle and wrap. With no predictions, nothing is locked.
			if (_words.Predictions.Count > 0)
				_selected = (_selected + 1) % _words.Predictions.Count;
		}

		#endregion
	}
}
