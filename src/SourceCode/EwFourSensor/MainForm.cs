/*
 * Turns corner readings from a serial sensor reader into EdgeWrite input and draws the result on a
 * square form. SerialReader raises OnSerialRead for each reading, which passes new corners to the
 * Recognizer and re-arms a one-shot timer. When no new reading arrives before the timer runs out,
 * OnTimer calls Segment, which recognizes the pending corners and resets the timing counters
 * shared with OnSerialRead. The menus toggle word prediction, logging, the segmentation time
 * factor, the serial port and window options, and each Popup handler re-syncs check marks from
 * live state before a menu is shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using System.Drawing;
using System.Windows.Forms;

namespace EdgeWrite.FourSensor {
	public class MainForm : Form {
		#region Private fields

		// Minimum timeout between segmentations in milliseconds.
		private const int MinTime = 200;
		/// <summary>
		/// Upper bound in milliseconds for the adaptive segmentation timeout, applied before the
		/// two-corner doubling, so the final wait can reach twice this value.
		/// </summary>
		private const int MaxInterval = 2000;
		/// <summary>
		/// Base timeouts in milliseconds, scaled by _timeFactor: one for when predicted words are
		/// locked, and one for when only one distinct corner has been touched.
		/// </summary>
		private const int LockedWordsTime = 250;
		private const int OneCornerTime = 350;
		/// <summary>
		/// Counts of repeated readings of the same corner that trigger LockOrCycleWords: the lower
		/// count when words are unlocked, the higher count once they are locked.
		/// </summary>
		private const int LockTouches = 25;
		private const int CycleTouches = 35;

		private Recognizer _ew;
		private SerialReader _reader;
		private Process _noteProc;
		private bool _settingSize;
		private System.Threading.Timer _timer;
		private double _timeFactor;
		/// <summary>
		/// Timing state reset by Segment: the sum of gaps between distinct corners, the tick count
		/// of the last distinct corner (-1 means none yet), and counts of distinct and repeated
		/// touches.
		/// </summary>
		private int _timeSum, _lastTime;
		private int _uniqueTouches, _repeatTouches;

		private System.ComponentModel.Container components;
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem FileMenu;
		private System.Windows.Forms.MenuItem Separator0;
		private System.Windows.Forms.MenuItem About;
		private System.Windows.Forms.MenuItem Exit;
		private System.Windows.Forms.MenuItem OnTop;
		private System.Windows.Forms.MenuItem InTaskbar;
		private System.Windows.Forms.MenuItem Notepad;
		private System.Windows.Forms.MenuItem WindowMenu;
		private System.Windows.Forms.MenuItem HelpMenu;
		private System.Windows.Forms.MenuItem Web;
		private System.Windows.Forms.MenuItem Chart;
		private System.Windows.Forms.MenuItem NoModes;
		private System.Windows.Forms.MenuItem Logging;
		private System.Windows.Forms.MenuItem Separator1;
		private System.Windows.Forms.MenuItem WordPredict;
		private System.Windows.Forms.MenuItem Separator2;
		private System.Windows.Forms.MenuItem OptionsMenu;
		private System.Windows.Forms.MenuItem SegmentationMenu;
		private System.Windows.Forms.MenuItem COMMenu;
		private System.Windows.Forms.MenuItem COM1;
		private System.Windows.Forms.MenuItem COM2;
		private System.Windows.Forms.MenuItem COM3;
		private System.Windows.Forms.MenuItem COM4;
		private System.Windows.Forms.MenuItem Time125;
		private System.Windows.Forms.MenuItem Time150;
		private System.Windows.Forms.MenuItem Time200;
		private System.Windows.Forms.MenuItem Time300;
		private System.Windows.Forms.MenuItem COM5;

		#endregion

		#region Initialization and dispose methods

		[STAThread]
		private static void Main(string[] args) {
			Application.Run(new MainForm());
		}

		public MainForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SetStyle(ControlStyles.UserPaint |
			         ControlStyles.AllPaintingInWmPaint |
			         ControlStyles.DoubleBuffer, true);

			// The plane starts as the current client area; MainForm_Resize replaces it whenever
			// the window size changes.
			_ew = new Recognizer(this.ClientRectangle);
			_ew.Painter.PointConnection = Painter.PointConnectionStyle.BetweenRegions;
			// Since GUI doesn't specify exact corners, turn off alts completion.
			_ew.UseContextToComplete = false;
			// Created disabled with Infinite due time and period, so nothing fires until
			// OnSerialRead arms it; the form is passed as the state object because OnTimer is
			// static.
			_timer = new System.Threading.Timer(new TimerCallback(OnTimer), this, Timeout.Infinite, Timeout.Infinite);
			// Starts at 1.5 even though the designer checks Time125; SegmentationMenu_Popup
			// corrects the check marks from this value when the menu opens.
			_timeFactor = 1.5;
			_lastTime = -1;

			// Port 3 matches COM3 being checked in InitializeComponent.
			_reader = new SerialReader(3, 115200);
			_reader.SerialReadEvent += new SerialReader.SerialReadEventHandler(OnSerialRead);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				if (_timer != null) {
					_timer.Dispose();
				}
				// Any open log is closed when the form is disposed, not only through the Logging
				// menu.
				if (_ew.Logger.IsOpen) {
					_ew.Logger.Close();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Control event handlers

		private void MainForm_Load(object sender, EventArgs e) {
			_reader.Start();
		}

		private void MainForm_Closed(object sender, EventArgs e) {
			if (_reader != null && _reader.IsReading)
				_reader.Stop();
		}

		#endregion

		#region Private methods

		#region InitializeComponent methods

		private void InitializeComponent() {
			System.Resources.ResourceManager resources =
			    new System.Resources.ResourceManager(typeof(MainForm));

			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.Notepad = new System.Windows.Forms.MenuItem();
			this.Separator1 = new System.Windows.Forms.MenuItem();
			this.WordPredict = new System.Windows.Forms.MenuItem();
			this.Logging = new System.Windows.Forms.MenuItem();
			this.Separator2 = new System.Windows.Forms.MenuItem();
			this.Exit = new System.Windows.Forms.MenuItem();
			this.OptionsMenu = new System.Windows.Forms.MenuItem();
			this.SegmentationMenu = new System.Windows.Forms.MenuItem();
			this.Time125 = new System.Windows.Forms.MenuItem();
			this.Time150 = new System.Windows.Forms.MenuItem();
			this.Time200 = new System.Windows.Forms.MenuItem();
			this.Time300 = new System.Windows.Forms.MenuItem();
			this.COMMenu = new System.Windows.Forms.MenuItem();
			this.COM1 = new System.Windows.Forms.MenuItem();
			this.COM2 = new System.Windows.Forms.MenuItem();
			this.COM3 = new System.Windows.Forms.MenuItem();
			this.COM4 = new System.Windows.Forms.MenuItem();
			this.COM5 = new System.Windows.Forms.MenuItem();
			this.Separator0 = new System.Windows.Forms.MenuItem();
			this.NoModes = new System.Windows.Forms.MenuItem();
			this.WindowMenu = new System.Windows.Forms.MenuItem();
			this.OnTop = new System.Windows.Forms.MenuItem();
			this.InTaskbar = new System.Windows.Forms.MenuItem();
			this.HelpMenu = new System.Windows.Forms.MenuItem();
			this.Chart = new System.Windows.Forms.MenuItem();
			this.Web = new System.Windows.Forms.MenuItem();
			this.About = new System.Windows.Forms.MenuItem();

			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.FileMenu, this.OptionsMenu,
			                                         this.WindowMenu, this.HelpMenu
			                                        });
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.Notepad, this.Separator1,
			                                         this.WordPredict, this.Logging, this.Separator2,
			                                         this.Exit
			                                        });
			this.FileMenu.Text = "&File";
			this.FileMenu.Popup += new System.EventHandler(this.FileMenu_Popup);
			// 
			// Notepad
			// 
			this.Notepad.Index = 0;
			this.Notepad.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.Notepad.Text = "&Notepad";
			this.Notepad.Click += new System.EventHandler(this.Notepad_Click);
			// 
			// Separator
			// 
			this.Separator1.Index = 1;
			this.Separator1.Text = "-";
			// 
			// WordPredict
			// 
			this.WordPredict.Index = 2;
			this.WordPredict.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
			this.WordPredict.Text = "&Word Prediction...";
			this.WordPredict.Click += new System.EventHandler(this.WordPredict_Click);
			// 
			// Logging
			// 
			this.Logging.Index = 3;
			this.Logging.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			this.Logging.Text = "&Logging...";
			this.Logging.Click += new System.EventHandler(this.Logging_Click);
			// 
			// Separator
			// 
			this.Separator2.Index = 4;
			this.Separator2.Text = "-";
			// 
			// Exit
			// 
			this.Exit.Index = 5;
			this.Exit.Text = "E&xit";
			this.Exit.Click += new System.EventHandler(this.Exit_Click);
			// 
			// OptionsMenu
			// 
			this.OptionsMenu.Index = 1;
			this.OptionsMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.SegmentationMenu, this.COMMenu,
			                                         this.Separator0,   this.NoModes
			                                        });
			this.OptionsMenu.Text = "&Options";
			this.OptionsMenu.Popup += new System.EventHandler(this.OptionsMenu_Popup);
			// 
			// SegmentationMenu
			// 
			this.SegmentationMenu.Index = 0;
			this.SegmentationMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.Time125, this.Time150, this.Time200, this.Time300
			                                        });
			this.SegmentationMenu.Text = "&Segmentation";
			this.SegmentationMenu.Popup += new System.EventHandler(this.SegmentationMenu_Popup);
			// 
			// Time125
			// 
			this.Time125.Checked = true;
			this.Time125.Index = 0;
			this.Time125.RadioCheck = true;
			this.Time125.Text = "1.25x";
			this.Time125.Click += new System.EventHandler(this.Time125_Click);
			// 
			// Time150
			// 
			this.Time150.Index = 1;
			this.Time150.RadioCheck = true;
			this.Time150.Text = "1.50x";
			this.Time150.Click += new System.EventHandler(this.Time150_Click);
			// 
			// Time200
			// 
			this.Time200.Index = 2;
			this.Time200.RadioCheck = true;
			this.Time200.Text = "2.00x";
			this.Time200.Click += new System.EventHandler(this.Time200_Click);
			// 
			// Time300
			// 
			this.Time300.Index = 3;
			this.Time300.Text = "3.00x";
			this.Time300.Click += new System.EventHandler(this.Time300_Click);
			// 
			// COMMenu
			// 
			this.COMMenu.Index = 1;
			this.COMMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.COM1, this.COM2, this.COM3,
			                                         this.COM4, this.COM5
			                                        });
			this.COMMenu.Text = "Serial Port";
			this.COMMenu.Popup += new System.EventHandler(this.COMMenu_Popup);
			// 
			// COM1
			// 
			this.COM1.Index = 0;
			this.COM1.RadioCheck = true;
			this.COM1.Text = "1";
			this.COM1.Click += new System.EventHandler(this.COM1_Click);
			// 
			// COM2
			// 
			this.COM2.Index = 1;
			this.COM2.RadioCheck = true;
			this.COM2.Text = "2";
			this.COM2.Click += new System.EventHandler(this.COM2_Click);
			// 
			// COM3
			// 
			this.COM3.Checked = true;
			this.COM3.Index = 2;
			this.COM3.RadioCheck = true;
			this.COM3.Text = "3";
			this.COM3.Click += new System.EventHandler(this.COM3_Click);
			// 
			// COM4
			// 
			this.COM4.Index = 3;
			this.COM4.RadioCheck = true;
			this.COM4.Text = "4";
			this.COM4.Click += new System.EventHandler(this.COM4_Click);
			// 
			// COM5
			// 
			this.COM5.Index = 4;
			this.COM5.RadioCheck = true;
			this.COM5.Text = "5";
			this.COM5.Click += new System.EventHandler(this.COM5_Click);
			// 
			// Separator
			// 
			this.Separator0.Index = 2;
			this.Separator0.Text = "-";
			// 
			// NoModes
			// 
			this.NoModes.Index = 3;
			this.NoModes.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.NoModes.Text = "Disable &Modes";
			this.NoModes.Click += new System.EventHandler(this.NoModes_Click);
			// 
			// WindowMenu
			// 
			this.WindowMenu.Index = 2;
			this.WindowMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.OnTop, this.InTaskbar
			                                        });
			this.WindowMenu.Text = "&Window";
			// 
			// OnTop
			// 
			this.OnTop.Checked = true;
			this.OnTop.Index = 0;
			this.OnTop.Text = "&Always on Top";
			this.OnTop.Click += new System.EventHandler(this.OnTop_Click);
			// 
			// InTaskbar
			// 
			this.InTaskbar.Checked = true;
			this.InTaskbar.Index = 1;
			this.InTaskbar.Text = "&Show in Taskbar";
			this.InTaskbar.Click += new System.EventHandler(this.InTaskbar_Click);
			// 
			// HelpMenu
			// 
			this.HelpMenu.Index = 3;
			this.HelpMenu.MenuItems.AddRange(
			    new System.Windows.Forms.MenuItem[] {this.Chart, this.Web, this.About
			                                        });
			this.HelpMenu.Text = "&Help";
			// 
			// Chart
			// 
			this.Chart.Index = 0;
			this.Chart.Shortcut = System.Windows.Forms.Shortcut.CtrlH;
			this.Chart.Text = "&Character Chart";
			this.Chart.Click += new System.EventHandler(this.Chart_Click);
			// 
			// Web
			// 
			this.Web.Index = 1;
			this.Web.Text = "&unistroke-input.example";
			this.Web.Click += new System.EventHandler(this.Web_Click);
			// 
			// About
			// 
			this.About.Index = 2;
			this.About.Text = "&About...";
			this.About.Click += new System.EventHandler(this.About_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 156);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Menu = this.MainMenu;
			this.MinimumSize = new System.Drawing.Size(210, 210);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EdgeWrite";
			this.TopMost = true;
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.KeyPress +=
			    new System.Windows.Forms.KeyPressEventHandler(this.MainForm_KeyPress);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
		}

		#endregion

		#region Input and drawing code

		/// <summary>
		/// Setting Width and Height raises Resize again, so _settingSize blocks that re-entry. Both
		/// sides are set to the smaller one, e.g. 300x240 becomes 240x240.
		/// </summary>
		private void MainForm_Resize(object sender, EventArgs e) {
			// Guard against recursive calls to MainForm_Resize.
			if (_settingSize || this.WindowState == FormWindowState.Minimized)
				return;
			_settingSize = true;

			// Ensure that plane is square.
			int width = this.Width;
			int height = this.Height;
			this.Width = Math.Min(width, height);
			this.Height = Math.Min(width, height);
			// The recognizer plane and the centre for drawing results follow the new client area.
			_ew.Plane = ClientRectangle;

			_ew.Painter.CenterResultAt = _ew.Plane.Center;
			Invalidate();

			_settingSize = false;
		}

		private void MainForm_Paint(object sender, PaintEventArgs e) {
			_ew.Painter.Paint(e.Graphics);
		}

		private void MainForm_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == (char)Keys.Escape) {
				Close();
			}
		}

		/// <summary>
		/// Stops the timer on each accepted reading and re-arms it at the end, so holding a corner
		/// keeps postponing segmentation.
		/// </summary>
		private void OnSerialRead(object sender, SerialReader.SerialReadEventArgs e) {
			int tickCount = Environment.TickCount;
			EwRegion reg = (EwRegion)e.Data;
			// Skip if corner is new, but only half detected.

			if ((reg & (EwRegion.Top | EwRegion.Bottom)) == 0)
				return;
			_timer.Change(Timeout.Infinite, Timeout.Infinite);
			if (reg != _ew.LastCorner) {
				if (_lastTime != -1)
					_timeSum += (tickCount - _lastTime);
				_lastTime = tickCount;
				_uniqueTouches++;
				_repeatTouches = 0;
				_ew.AddCorner(reg);
				Invalidate();
			}
			else if (_ew.IsWordEngineStarted) {
				// Repeats count only while the word engine runs. Once a threshold is reached, the
				// count restarts, so holding one corner steps through lock and then cycling.
				_repeatTouches++;
				bool isCycle = false;
				if (_ew.AreWordsLocked) {
					isCycle = _repeatTouches >= CycleTouches;
				}
				else {
					isCycle = _repeatTouches >= LockTouches;
				}
				if (isCycle) {
					_repeatTouches = 0;
					_ew.LockOrCycleWords();
					Invalidate();
				}
			}

			// With the factor at 1.5 and the trace above, the interval is 1.5*700/2 = 525 ms; a
			// single corner gives 350*1.5 = 525 ms; locked words give 250*1.5 = 375 ms.
			int interval;
			if (_ew.IsWordEngineStarted && _ew.AreWordsLocked) {
				interval = (int)(LockedWordsTime*_timeFactor);
			}
			else if (_uniqueTouches <= 1) {
				interval = (int)(OneCornerTime*_timeFactor);
			}
			else {
				// Calculate new interval based on how long previous strokes took.
				interval = (int)(_timeFactor * _timeSum / (_uniqueTouches-1));
			}

			// The clamp covers fast strokes, e.g. 1.25*200/2 = 125 becomes 200.
			if (interval < MinTime)
				interval = MinTime;
			else if (interval > MaxInterval)
				interval = MaxInterval;

			// Character with turn around points may need to wait longer.
			if (_ew.NumCorners == 2) {
				// Every two-corner sequence except these two gets double the clamped wait.
				if (_ew.Sequence != 0x000012 && _ew.Sequence != 0x000084) {
					interval *= 2;
				}
			}
			_timer.Change(interval, Timeout.Infinite);
		}

		private static void OnTimer(object state) {
			MainForm form = state as MainForm;
			// The timer is disarmed before segmenting so that it stays idle until the next
			// reading.
			form._timer.Change(Timeout.Infinite, Timeout.Infinite);
			form.Segment();
		}

		/// <summary>
		/// Recognizes the pending input and clears the timing counters, so the next character's
		/// interval starts from its own first corner.
		/// </summary>
		private void Segment() {
			_ew.Recognize(true);
			Invalidate();
			_timeSum = 0;
			_lastTime = -1;
			_uniqueTouches = 0;
			_repeatTouches = 0;
		}

		#endregion

		#region File menu methods

		private void FileMenu_Popup(object sender, EventArgs e) {
			// The check mark reflects whether the started Notepad is still running, so closing it
			// by hand lets the next click start a new one.
			Notepad.Checked = _noteProc != null && !_noteProc.HasExited;
			WordPredict.Checked = _ew.IsWordEngineStarted;
			Logging.Checked = _ew.Logger.IsOpen;
		}

		private void Notepad_Click(object sender, EventArgs e) {
			// Checking brings back a running instance or starts a new one. Unchecking asks it to
			// close its main window and drops the reference.
			Notepad.Checked = !Notepad.Checked;
			if (Notepad.Checked) {
				if (_noteProc == null || _noteProc.HasExited) {
					_noteProc = Process.Start("notepad.exe");
				}
				else {
					Win32.SetForegroundWindow(_noteProc.MainWindowHandle);
				}
			}
			else {
				if (_noteProc != null) {
					if (!_noteProc.HasExited)
						_noteProc.CloseMainWindow();
					_noteProc = null;
				}
			}
		}

		private void WordPredict_Click(object sender, EventArgs e) {
			if (_ew.IsWordEngineStarted) {
				_ew.StopWordEngine();
				Invalidate();
			}
			else {
				// Each dialog in the chain can abort. Cancelling the vocabulary or trigram dialog,
				// or answering Cancel to the question, starts nothing. Answering No, or cancelling
				// the user-file dialog, still starts the engine, using userFilename as
				// initialized.
				string filename = "News.vfreq";
				if (OpenFileHelper("Open Vocabulary File",
				                   "Vocabulary File (*.vfreq)|*.vfreq", ref filename) == DialogResult.OK) {
					string trigramFilename = "News.id3gram";
					if (OpenFileHelper("Open Trigram File",
					                   "Trigram File (*.id3gram)|*.id3gram", ref trigramFilename) == DialogResult.OK) {
						string userFilename = string.Empty;
						// Move on to user vocabulary if dialog box provided.
						DialogResult res = MessageBox.Show(this,
						                                   "Would you like to provide an optional user vocabulary file (*.ufreq)?",
						                                   "User File",
						                                   MessageBoxButtons.YesNoCancel,
						                                   MessageBoxIcon.Question);
						if (res == DialogResult.Yes) {
							OpenFileHelper("Open User Vocabulary File",
							               "User Vocabulary File (*.ufreq)|*.ufreq", ref userFilename);
						}
						if (res != DialogResult.Cancel) {
							_ew.StartWordEngine(filename, trigramFilename, userFilename, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// The ref filename supplies the dialog's initial name and is overwritten only when the
		/// user confirms with OK.
		/// </summary>
		DialogResult OpenFileHelper(string caption, string filter,
		                            ref string filename) {
			OpenFileDialog openFileDlg = new OpenFileDialog();
			openFileDlg.Title = caption;
			openFileDlg.Filter = filter;
			openFileDlg.FileName = filename;
			DialogResult res = openFileDlg.ShowDialog(this);
			if (res == DialogResult.OK) {
				filename = openFileDlg.FileName;
			}
			openFileDlg.Dispose();
			return res;
		}

		private void Logging_Click(object sender, EventArgs e) {
			if (_ew.Logger.IsOpen) {
				_ew.Logger.Close();
			}
			else {
				SaveFileDialog saveFileDlg = new SaveFileDialog();
				saveFileDlg.Filter = "Log files (*.xml)|*.xml";
				saveFileDlg.Title = "Save Log As";
				if (saveFileDlg.ShowDialog(this) == DialogResult.OK) {
					_ew.Logger.Open(saveFileDlg.FileName);
				}
			}
		}

		private void Exit_Click(object sender, EventArgs e) {
			Close();
		}

		#endregion

		#region Options menu methods

		private void OptionsMenu_Popup(object sender, EventArgs e) {
			NoModes.Checked = _ew.DisableModes;
		}

		private void NoModes_Click(object sender, EventArgs e) {
			_ew.DisableModes = !_ew.DisableModes;
			// Segment runs right after the toggle, so pending corners are recognized and the
			// timing counters cleared at once.
			Segment();
		}

		private void SegmentationMenu_Popup(object sender, EventArgs e) {
			// Exact comparisons hold because _timeFactor is only ever assigned these literals, and
			// each is exactly representable as a double.
			Time125.Checked = _timeFactor == 1.25;
			Time150.Checked = _timeFactor == 1.5;
			Time200.Checked = _timeFactor == 2.0;
			Time300.Checked = _timeFactor == 3.0;
		}

		private void Time125_Click(object sender, EventArgs e) {
			_timeFactor = 1.25;
		}

		private void Time150_Click(object sender, EventArgs e) {
			_timeFactor = 1.50;
		}

		private void Time200_Click(object sender, EventArgs e) {
			_timeFactor = 2.00;
		}

		private void Time300_Click(object sender, EventArgs e) {
			_timeFactor = 3.00;
		}

		private void COMMenu_Popup(object sender, EventArgs e) {
			// Check marks are rebuilt from the reader's Port rather than from the last click, so a
			// port outside 1–5 leaves every item unchecked.
			COM1.Checked = _reader.Port == 1;
			COM2.Checked = _reader.Port == 2;
			COM3.Checked = _reader.Port == 3;
			COM4.Checked = _reader.Port == 4;
			COM5.Checked = _reader.Port == 5;
		}

		private void COM1_Click(object sender, EventArgs e) {
			_reader.Port = 1;
		}

		private void COM2_Click(object sender, EventArgs e) {
			_reader.Port = 2;
		}

		private void COM3_Click(object sender, EventArgs e) {
			_reader.Port = 3;
		}

		private void COM4_Click(object sender, EventArgs e) {
			_reader.Port = 4;
		}

		private void COM5_Click(object sender, EventArgs e) {
			_reader.Port = 5;
		}

		#endregion

		#region Window menu methods

		private void OnTop_Click(object sender, EventArgs e) {
			OnTop.Checked = !OnTop.Checked;
			TopMost = OnTop.Checked;
		}

		private void InTaskbar_Click(object sender, EventArgs e) {
			InTaskbar.Checked = !InTaskbar.Checked;
			ShowInTaskbar = InTaskbar.Checked;
		}

		#endregion

		#region Help menu methods

		private void Web_Click(object sender, EventArgs e) {
			Process.Start("http://www.unistroke-input.example/");
		}

		private void Chart_Click(object sender, EventArgs e) {
			_ew.Painter.ShowCharset(this);
		}

		private void About_Click(object sender, EventArgs e) {
			AboutForm about = new AboutForm();
			about.ShowDialog(this);
		}

		#endregion

		#endregion
	}
}
