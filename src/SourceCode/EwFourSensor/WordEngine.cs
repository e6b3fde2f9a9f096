/*
 * Predicts words from a vocabulary and trigram counts. The constructor loads the files, Add takes
 * each recognized result to track the word in progress and the last two finished words, and
 * Predict ranks up to four candidates. While a word is being written, candidates are longer
 * vocabulary words that share its prefix. Between words, when predictNext is set, candidates are
 * words with a trigram count after the last two words.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// Predicts the word being written from a vocabulary (.vfreq, .ufreq) and trigrams (.id3gram).
	/// </summary>
	internal class WordEngine {
		private const int MaxPredictions = 4;

		private List<string> _words = new List<string>();
		private List<int> _freqs = new List<int>();
		private Dictionary<string, int> _ids = new Dictionary<string, int>();
		private Dictionary<string, int> _trigrams = new Dictionary<string, int>();
		private bool _predictNext;
		private string _current = string.Empty;
		private int _prev = -1, _prev2 = -1;
		private List<string> _predictions = new List<string>();

		public WordEngine(string vocabularyFile, string trigramFile, string userFile,
		                  bool predictNext) {
			_predictNext = predictNext;
			LoadVocabulary(vocabularyFile);
			if (userFile.Length > 0)
				LoadVocabulary(userFile);
			foreach (string[] parts in ReadFields(trigramFile))
				_trigrams[parts[0] + " " + parts[1] + " " + parts[2]] = int.Parse(parts[3]);
		}

		/// <summary>
		/// The letters written of the current word.
		/// </summary>
		public string Current {
			get { return _current; }
		}

		public IList<string> Predictions {
			get { return _predictions; }
		}

		public void Add(string text) {
			foreach (char c in text) {
				if (char.IsLetter(c)) {
					_current += char.ToLower(c);
				}
				else if (c == '\b') {
					// Backspace only trims the word in progress; a finished word is not reopened.
					if (_current.Length > 0)
						_current = _current.Substring(0, _current.Length - 1);
				}
				else if (_current.Length > 0) {
					int id;
					// Any other character ends a nonempty word and shifts it into the two-word
					// history, stored as -1 if the vocabulary lacks it.
					_prev2 = _prev;
					_prev = _ids.TryGetValue(_current, out id) ? id : -1;
					_current = string.Empty;
				}
			}
			Predict();
		}

		private void Predict() {
			List<int> candidates = new List<int>();
			for (int id = 0; id < _words.Count; id++) {
				string word = _words[id];
				if (_current.Length > 0 ? word.Length > _current.Length && word.StartsWith(_current, StringComparison.Ordinal)
				                        : _predictNext && Trigram(id) > 0)
					candidates.Add(id);
			}
			// Ranks by trigram count, then frequency, then id, so tied candidates always come out
			// in the same order.
			candidates.Sort(delegate(int a, int b) {
				int order = Trigram(b).CompareTo(Trigram(a));
				if (order == 0)
					order = _freqs[b].CompareTo(_freqs[a]);
				return order != 0 ? order : a.CompareTo(b);
			});
			// A new list, so that the window can paint the last one while this runs.
			List<string> predictions = new List<string>();
			for (int i = 0; i < candidates.Count && i < MaxPredictions; i++)
				predictions.Add(_words[candidates[i]]);
			_predictions = predictions;
		}

		private int Trigram(int id) {
			int count;
			_trigrams.TryGetValue(_prev2 + " " + _prev + " " + id, out count);
			return count;
		}

		private void LoadVocabulary(string filename) {
			foreach (string[] parts in ReadFields(filename)) {
				int id;
				// A repeated word, such as one from the user file, adds to its existing frequency
				// instead of taking a new id.
				if (!_ids.TryGetValue(parts[0], out id)) {
					id = _words.Count;
					_ids[parts[0]] = id;
					_words.Add(parts[0]);
					_freqs.Add(0);
				}
				_freqs[id] += int.Parse(parts[1]);
			}
		}

		private static IEnumerable<string[]> ReadFields(string filename) {
			foreach (string line in File.ReadAllLines(filename)) {
				// A null separator splits on any whitespace, and blank lines yield nothing.
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 0)
					yield return parts;
			}
		}
	}
}
