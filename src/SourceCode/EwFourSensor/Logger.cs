/*
 * Writes an indented UTF-8 XML log. Open starts the EdgeWriteLog root and records the start time,
 * LogStroke adds one stroke element per call, and Close ends the document. That order is required,
 * since LogStroke and Close use the writer that only Open creates.
 */
using System;
using System.Text;
using System.Xml;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// Writes every recognized stroke to an XML log file.
	/// </summary>
	public class Logger {
		private XmlTextWriter _writer;
		private int _startTime;

		public bool IsOpen {
			get { return _writer != null; }
		}

		public void Open(string filename) {
			_writer = new XmlTextWriter(filename, Encoding.UTF8);
			_writer.Formatting = Formatting.Indented;
			_writer.WriteStartDocument();
			_writer.WriteStartElement("EdgeWriteLog");
			_writer.WriteAttributeString("start", DateTime.Now.ToString("s"));
			_writer.Flush();
			_startTime = Environment.TickCount;
		}

		public void LogStroke(int sequence, string result) {
			_writer.WriteStartElement("stroke");
			// Milliseconds since Open, from the tick counter.
			_writer.WriteAttributeString("time", (Environment.TickCount - _startTime).ToString());
			_writer.WriteAttributeString("sequence", "0x" + sequence.ToString("x"));
			_writer.WriteAttributeString("result", Recognizer.DisplayName(result));
			_writer.WriteEndElement();
			// Flushing after each stroke keeps everything logged so far on disk, though the root
			// element stays open until Close.
			_writer.Flush();
		}

		public void Close() {
			_writer.WriteEndDocument();
			_writer.Close();
			// Null marks the log closed, so IsOpen turns false and Recognizer stops logging.
			_writer = null;
		}
	}
}
