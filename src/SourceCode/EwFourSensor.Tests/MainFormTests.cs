/*
 * Drives MainForm end to end without a device or a visible window. Reflection reaches its private
 * Recognizer, handlers and OnSerialRead, and each test feeds corner bytes the way the serial
 * reader would, then calls Segment to end the stroke. The constructor opens the Recognizer's log
 * on a temp file, and assertions read back the logged "sequence result" pairs, so each expected
 * list is the recognizer's output stroke by stroke. xUnit builds a fresh instance for every test,
 * so each test starts with a new form and an empty log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace EdgeWrite.FourSensor.Tests {
	/// <summary>
	/// Drives MainForm as the device would: corner reports to OnSerialRead, then Segment.
	/// </summary>
	public class MainFormTests : IDisposable {
		/// <summary>
		/// GetField and GetMethod return null for a misspelt name or for a member that is not a
		/// private instance member, and the following GetValue or Invoke then throws.
		/// </summary>
		private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		private MainForm _form = new MainForm();
		private Recognizer _ew;
		/// <summary>
		/// GetTempFileName creates an empty file, Logger.Open overwrites it, and Dispose deletes
		/// it.
		/// </summary>
		private string _log = Path.GetTempFileName();

		public MainFormTests() {
			_ew = (Recognizer)Field("_ew");
			_ew.Logger.Open(_log);
		}

		public void Dispose() {
			_form.Dispose();
			File.Delete(_log);
		}

		private object Field(string name) {
			return typeof(MainForm).GetField(name, Private).GetValue(_form);
		}

		private void Call(string name, params object[] args) {
			typeof(MainForm).GetMethod(name, Private).Invoke(_form, args);
		}

		private void Click(string handler) {
			Call(handler, null, EventArgs.Empty);
		}

		private void Report(int corner, int times) {
			for (int i = 0; i < times; i++)
				Call("OnSerialRead", null, new SerialReader.SerialReadEventArgs((byte)corner));
		}

		// Each stroke is a corner sequence, first corner in the lowest four bits.
		private void Write(params int[] strokes) {
			foreach (int stroke in strokes) {
				// Consumes the stroke one nibble at a time until none is left, so 0x841 reports 1,
				// 4, 8. A zero nibble inside a stroke would end it early.
				for (int corners = stroke; corners != 0; corners >>= 4)
					Report(corners & 0xF, 1);
				Call("Segment");
			}
		}

		/// <summary>
		/// Repeats one corner, as a held finger does. The expected logs show the corner stored once
		/// (sequence 0x8) however many reports arrive.
		/// </summary>
		private void Dwell(int corner, int times) {
			Report(corner, times);
			Call("Segment");
		}

		// Closes the log and reads back each stroke as "sequence result".
		private List<string> Logged() {
			// Close ends the root element so the file parses as XML, and nothing can be logged
			// afterwards, so this must come last.
			_ew.Logger.Close();
			XmlDocument log = new XmlDocument();
			log.Load(_log);
			List<string> strokes = new List<string>();
			foreach (XmlElement stroke in log.DocumentElement.SelectNodes("stroke"))
				strokes.Add(stroke.GetAttribute("sequence") + " " + stroke.GetAttribute("result"));
			return strokes;
		}

		[Fact]
		public void WritingLogsLettersKeysAndNothingForUnknownStrokes() {
			Write(0x841, 0x84, 0x12, 0x42, 0x81);
			// The expected sequence keeps only the first eight of these nine corners, 0x21212121,
			// and the stroke logs an empty result.
			foreach (int corner in new[] {1, 2, 1, 2, 1, 2, 1, 2, 4}) // more corners than the sequence holds
				Report(corner, 1);
			using (Bitmap plane = new Bitmap(300, 300))
			using (Graphics g = Graphics.FromImage(plane)) {
				PaintEventArgs e = new PaintEventArgs(g, new Rectangle(0, 0, 300, 300));
				// Painting runs on another task with a five-second limit, so a drawing loop that
				// never ends fails the test instead of stalling it.
				Assert.True(Task.Run(() => Call("MainForm_Paint", null, e)).Wait(5000), "painting the stroke hangs");
			}
			Call("Segment");
			Assert.Equal(new[] {"0x841 l", "0x84 space", "0x12 backspace", "0x42 enter", "0x81 ", "0x21212121 "},
			             Logged());
		}

		[Fact]
		public void ShiftCapsAndPunctuationModes() {
			// Each 0x28 steps shift through normal, shift, caps and back, and logs nothing.
			// One-shot shift capitalises a single letter while caps keeps capitalising. After 0x48
			// the next stroke is read from the punctuation table, so 0x41 gives "1" once and then
			// "i".
			Write(0x28, 0x824, 0x824, 0x28, 0x28, 0x824, 0x824, 0x28, 0x824, 0x48, 0x41, 0x41);
			Assert.Equal(new[] {"0x28 ", "0x824 A", "0x824 a", "0x28 ", "0x28 ", "0x824 A", "0x824 A",
			                    "0x28 ", "0x824 a", "0x48 ", "0x41 1", "0x41 i"}, Logged());
		}

		[Fact]
		public void DisableModesIgnoresModeStrokesAndEndsTheMode() {
			Write(0x28);
			// Disabling modes clears the pending shift, so the next 0x824 is lower case. While
			// disabled, 0x28 and 0x48 log empty results as unknown letters.
			Click("NoModes_Click");
			Write(0x824, 0x28, 0x824, 0x48, 0x41);
			Click("NoModes_Click");
			Write(0x28, 0x824);
			Assert.Equal(new[] {"0x28 ", "0x824 a", "0x28 ", "0x824 a", "0x48 ", "0x41 i", "0x28 ", "0x824 A"},
			             Logged());
		}

		[Fact]
		public void DwellingCompletesPredictedWordsUntilStopped() {
			// The vocabulary and trigram paths are relative, so they resolve against the working
			// directory.
			_ew.StartWordEngine("News.vfreq", "News.id3gram", string.Empty, true);
			Write(0x821, 0x8241);
			Dwell(8, 61); // locks "the", then cycles to "that"
			Write(0x12841);
			Dwell(8, 26);
			Write(0x821, 0x8241);
			Dwell(8, 26);
			Dwell(8, 26); // nothing written: the trigrams' next word after "of the"
			// After this click the dwell logs an empty result: 0x8 has no entry in the letter
			// table and no word is locked.
			Click("WordPredict_Click");
			Dwell(8, 61);
			Assert.Equal(new[] {"0x821 t", "0x8241 h", "0x8 at ", "0x12841 o", "0x8 f ", "0x821 t", "0x8241 h",
			                    "0x8 e ", "0x8 world ", "0x8 "}, Logged());
		}

		[Fact]
		public void UserVocabularyAddsWords() {
			string user = Path.GetTempFileName();
			File.WriteAllText(user, "zebra 3\n");
			_ew.StartWordEngine("News.vfreq", "News.id3gram", user, true);
			// The engine reads the user file whole in its constructor, so deleting it now does not
			// change prediction.
			File.Delete(user);
			Write(0x8421);
			Dwell(1, 26);
			// The dwell's locked first prediction is zebra, logged as its remaining letters plus a
			// space.
			Assert.Equal(new[] {"0x8421 z", "0x1 ebra "}, Logged());
		}

		[Fact]
		public void CharacterChartOpensOwnedWindow() {
			Click("Chart_Click");
			Assert.Equal("Character Chart", Assert.Single(_form.OwnedForms).Text);
		}

		[Fact]
		public void PortThatCannotBeOpenedLeavesReaderStopped() {
			// Selecting COM5 restarts the reader on port 5. When that port cannot be opened, Start
			// reports to standard error and returns without starting a thread.
			Click("COM5_Click");
			SerialReader reader = (SerialReader)Field("_reader");
			Assert.Equal(5, reader.Port);
			Assert.False(reader.IsReading);
		}
	}
}
