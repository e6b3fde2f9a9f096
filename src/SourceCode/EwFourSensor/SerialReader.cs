/*
 * Opens COM<port> and reads it byte by byte on a background thread, raising SerialReadEvent for
 * each byte on that thread, so handlers that touch controls have to marshal. Stop assumes an
 * earlier Start succeeded, and the Port setter stops any running read before starting on the new
 * port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace EdgeWrite.FourSensor {
	/// <summary>
	/// Reads the four-sensor device's bytes from a serial port on a background thread.
	/// </summary>
	public class SerialReader {
		public delegate void SerialReadEventHandler(object sender, SerialReadEventArgs e);

		public class SerialReadEventArgs : EventArgs {
			private byte _data;

			public SerialReadEventArgs(byte data) {
				_data = data;
			}

			public byte Data {
				get { return _data; }
			}
		}

		public event SerialReadEventHandler SerialReadEvent;

		private int _port;
		private int _baudRate;
		private SerialPort _serial;
		private Thread _thread;
		private volatile bool _reading;

		public SerialReader(int port, int baudRate) {
			_port = port;
			_baudRate = baudRate;
		}

		public int Port {
			get { return _port; }
			set {
				if (_reading)
					Stop();
				_port = value;
				Start();
			}
		}

		public bool IsReading {
			get { return _reading; }
		}

		public void Start() {
			_serial = new SerialPort("COM" + _port, _baudRate);
			// The timeout wakes the read loop every 200 ms to recheck _reading, which bounds how
			// long Stop's Join waits.
			_serial.ReadTimeout = 200;
			try {
				_serial.Open();
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
				Console.Error.WriteLine("Cannot open serial port COM{0}: {1}", _port, ex.Message);
				// On failure _reading stays false and no thread starts.
				return;
			}
			_reading = true;
			_thread = new Thread(new ThreadStart(Read));
			// A background thread does not keep the process alive.
			_thread.IsBackground = true;
			_thread.Start();
		}

		public void Stop() {
			_reading = false;
			_thread.Join();
			_serial.Close();
		}

		private void Read() {
			while (_reading) {
				int data;
				try {
					data = _serial.ReadByte();
				}
				catch (TimeoutException) {
					continue;
				}
				catch (Exception ex) when (ex is IOException || ex is InvalidOperationException) {
					break; // the device was unplugged
				}
				if (data < 0)
					break; // the line is gone
				// Copied to a local so that an unsubscribe between the check and the call cannot
				// leave it null.
				SerialReadEventHandler handler = SerialReadEvent;
				if (handler != null)
					handler(this, new SerialReadEventArgs((byte)data));
			}
		}
	}
}
