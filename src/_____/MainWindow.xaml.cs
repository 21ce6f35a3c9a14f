/*
 * Main window where the user picks an encoder and ffmpeg minterpolate settings, then drops files
 * to start a conversion. On load it restores the controls from the executable's appSettings and
 * fills three mode combo boxes from text files. On close it writes the controls back, so settings
 * persist across runs. A drop stores the paths in a static field and starts a worker thread that
 * runs main_class.main_sub. That worker reads the controls through the dispatcher and reports back
 * via textbox_add. The static flags and file list are shared by every instance of the window.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp5
{
	public partial class MainWindow : Window
	{

		/// <summary>
		/// Static, so shared by all windows; main_sub clears it while a conversion runs and sets it
		/// again when that conversion finishes.
		/// </summary>
		private static bool _end_flag = true;

		/// <summary>
		/// Set true by main_sub when a conversion starts.
		/// </summary>
		private static bool _stop_flag = false;

		/// <summary>
		/// Paths from the most recent drop; each drop replaces the whole array, and the worker
		/// thread reads it.
		/// </summary>
		private static string[] _strFileName;

		private delegate void del_mes(string mes_del, int select);

		public MainWindow()
		{
			InitializeComponent();
			// Settings are restored on Loaded, after InitializeComponent has created the controls
			// they fill.
			Loaded += Form1_Load;
			// Closed is the only place the controls are saved, so edits made since load persist
			// only when the window closes.
			Closed += formClosing;
		}

		private void formClosing(object sender, EventArgs e)
		{
			save_config_file();
		}

		public bool end_flag
		{
			get
			{
				return _end_flag;
			}
			set
			{
				_end_flag = value;
			}
		}

		public bool stop_flag
		{
			get
			{
				return _stop_flag;
			}
			set
			{
				_stop_flag = value;
			}
		}


		/// <summary>
		/// Every message goes to the console. Selector 1 clears the message box and 2 appends the
		/// text as a line and scrolls to it; any other value reaches only the console. It touches
		/// the TextBox, so other threads must call it through Dispatcher.Invoke, as main_class
		/// does.
		/// </summary>
		public void textbox_add(string mes_val, int mes_sel)
		{
			Console.WriteLine(mes_val);
			if (mes_sel == 1)
			{
				textbox_main_mes.Text = "";
			}

			if (mes_sel == 2)
			{
				textbox_main_mes.AppendText(mes_val + Environment.NewLine);
				textbox_main_mes.ScrollToEnd();
			}
		}

		private void start_thread()
		{
			// Runs on the thread started by Grid_Drop; main_sub blocks until ffmpeg exits, which
			// keeps the UI thread free meanwhile.
			main_class main = new main_class(this);
			main.main_sub();
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			read_config_file();
			// Each mode file supplies one combo item per line. A missing file leaves that combo
			// empty, and a read error is appended to the message box.
			if (File.Exists("mi_mode.txt"))
			{
				try
				{
					string[] strLines = File.ReadAllLines("mi_mode.txt");
					foreach (string buff in strLines)
					{
						Console.WriteLine(buff);
						combo_mimode.Items.Add(buff);
					}
				}
				catch (Exception ex)
				{
					textbox_add(ex.Message, 2);
				}
			}

			if (File.Exists("mc_mode.txt"))
			{
				try
				{
					string[] strLines = File.ReadAllLines("mc_mode.txt");
					foreach (string buff in strLines)
					{
						Console.WriteLine(buff);
						combo_mc_mode.Items.Add(buff);
					}
				}
				catch (Exception ex)
				{
					textbox_add(ex.Message, 2);
				}
			}

			if (File.Exists("me_mode.txt"))
			{
				try
				{
					string[] strLines = File.ReadAllLines("me_mode.txt");
					foreach (string buff in strLines)
					{
						Console.WriteLine(buff);
						combo_me_mode.Items.Add(buff);
					}
				}
				catch (Exception ex)
				{
					textbox_add(ex.Message, 2);
				}
			}
		}


		private void save_config_file()
		{
			if (File.Exists("./FPS補完ソフト_ヌルヌル君.exe.Config"))
			{
				try
				{
					// Only keys already present in the file are updated: indexing Settings with an
					// absent key yields null, so the assignment throws into the catch below.
					Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
					AppSettingsSection appSetting = config.AppSettings;
					int encord = 0;
					appSetting.Settings["エラー取得"].Value = bool_to_text.to_st(check_error.IsChecked.Value);

					appSetting.Settings["mi_mode"].Value = text_mi_mode.Text;
					appSetting.Settings["mc_mode"].Value = text_mc_mode.Text;
					appSetting.Settings["me_mode"].Value = text_me_mode.Text;
					appSetting.Settings["FPS"].Value = text_fps.Text;
					appSetting.Settings["vsbmc"].Value = bool_to_text.to_st(check_vsbmc.IsChecked.Value);
					appSetting.Settings["逆にFPSを減らす"].Value = bool_to_text.to_st(check_fps_down.IsChecked.Value);

					// The encoder radio buttons map to codes 1, 2, 3, 4, 6 and 7, and a later
					// check overrides an earlier one. For example, radio_h265 checked saves "4";
					// with none checked, 0 is stored.
					if (radio_sqv.IsChecked == true)
					{
						encord = 1;
					}

					if (radio_nvenc.IsChecked == true)
					{
						encord = 2;
					}

					if (radio_h264.IsChecked == true)
					{
						encord = 3;
					}

					if (radio_h265.IsChecked == true)
					{
						encord = 4;
					}

					if (radio_h264_amf.IsChecked == true)
					{
						encord = 6;
					}

					if (radio_hevc_amf.IsChecked == true)
					{
						encord = 7;
					}

					appSetting.Settings["エンコーダー"].Value = encord.ToString();

					// Modified writes only changed values; RefreshSection makes later
					// ConfigurationManager.AppSettings reads see them.
					config.Save(ConfigurationSaveMode.Modified);
					ConfigurationManager.RefreshSection("appSettings");
				}
				catch (Exception ex)
				{
					textbox_add("config書き込みでエラー：" + ex.Message, 2);
				}
			}
			else
			{
				textbox_add("exe.Configが無いです。", 2);
			}
		}


		private void read_config_file()
		{
			if (File.Exists("./FPS補完ソフト_ヌルヌル君.exe.Config"))
			{
				try
				{
					NameValueCollection appSetting = ConfigurationManager.AppSettings;
					string[] strbuff = null;

					// A missing key makes GetValues return null, and a non-numeric value fails
					// int.Parse. Either way the catch skips every setting below, leaving those
					// controls at their initial values.
					strbuff = appSetting.GetValues("エンコーダー");
					int encord = int.Parse(strbuff[0].ToString());
					// Code 3 checks radio_h264, for example; 0 or any code not listed checks no
					// radio button.
					if (encord == 1)
					{
						radio_sqv.IsChecked = true;
					}

					if (encord == 2)
					{
						radio_nvenc.IsChecked = true;
					}

					if (encord == 3)
					{
						radio_h264.IsChecked = true;
					}

					if (encord == 4)
					{
						radio_h265.IsChecked = true;
					}

					if (encord == 6)
					{
						radio_h264_amf.IsChecked = true;
					}

					if (encord == 7)
					{
						radio_hevc_amf.IsChecked = true;
					}

					strbuff = appSetting.GetValues("エラー取得");
					// to_bool treats only "1" as true, so any other stored text unchecks the box.
					check_error.IsChecked = bool_to_text.to_bool(strbuff[0].ToString());

					strbuff = appSetting.GetValues("vsbmc");
					check_vsbmc.IsChecked = bool_to_text.to_bool(strbuff[0].ToString());

					strbuff = appSetting.GetValues("逆にFPSを減らす");
					check_fps_down.IsChecked = bool_to_text.to_bool(strbuff[0].ToString());

					strbuff = appSetting.GetValues("FPS");
					text_fps.Text = strbuff[0].ToString();

					strbuff = appSetting.GetValues("mi_mode");
					text_mi_mode.Text = strbuff[0].ToString();

					strbuff = appSetting.GetValues("me_mode");
					text_me_mode.Text = strbuff[0].ToString();

					strbuff = appSetting.GetValues("mc_mode");
					text_mc_mode.Text = strbuff[0].ToString();
				}
				catch (Exception ex)
				{
					textbox_add("config書き込みでエラー：" + ex.Message, 2);
				}
			}
			else
			{
				textbox_add("exe.Configが無いです。", 2);
			}
		}


		private void Grid_PreviewDragOver(object sender, DragEventArgs e)
		{
			// Copy is offered only for file drops; setting Handled stops default drag handling
			// from overriding the chosen effect.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
			{
				e.Effects = DragDropEffects.Copy; //Drag＆Drop元にCopy（ポインター付加）
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}

			e.Handled = true; //イベント終了
		}

		public string[] strFileName
		{
			get
			{
				return _strFileName;
			}
			set
			{
				_strFileName = value;
			}
		}

		private void Grid_Drop(object sender, DragEventArgs e)
		{
			strFileName = (string[])e.Data.GetData(DataFormats.FileDrop, false);
			// Each drop with a non-empty first path starts a new worker thread; nothing here waits
			// for an earlier one.
			if (!string.IsNullOrEmpty(strFileName[0]))
			{
				ThreadStart thr1 = start_thread;
				Thread th1 = new Thread(thr1);
				th1.Start();
			}
		}

		/// <summary>
		/// Reloads the encoder radios for codes 1 to 4 and the three mode text boxes from
		/// appSettings. The keyword is not consulted and the result is always an empty string;
		/// failures go only to the console.
		/// </summary>
		private string config_text_read(string keyword)
		{
			string val = "";
			try
			{
				NameValueCollection appSetting = ConfigurationManager.AppSettings;
				string[] strbuff = null;

				strbuff = appSetting.GetValues("エンコーダー");
				int encord = int.Parse(strbuff[0].ToString());
				if (encord == 1)
				{
					radio_sqv.IsChecked = true;
				}

				if (encord == 2)
				{
					radio_nvenc.IsChecked = true;
				}

				if (encord == 3)
				{
					radio_h264.IsChecked = true;
				}

				if (encord == 4)
				{
					radio_h265.IsChecked = true;
				}

				strbuff = appSetting.GetValues("mi_mode");
				text_mi_mode.Text = strbuff[0].ToString();

				strbuff = appSetting.GetValues("me_mode");
				text_me_mode.Text = strbuff[0].ToString();

				strbuff = appSetting.GetValues("mc_mode");
				text_mc_mode.Text = strbuff[0].ToString();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + ex.StackTrace);
			}

			return val;
		}

		private void Button_ver(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("FPS補完ソフト_ヌルヌル君 ver1.0.0");
		}
		private void textbox_main_mes_TextChanged(object sender, TextChangedEventArgs e)
		{
		}

		/// <summary>
		/// Copies the chosen item into the text box; the text box, not the combo, is what gets
		/// saved and passed to ffmpeg.
		/// </summary>
		private void combo_mimode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string buff = Convert.ToString(combo_mimode.SelectedItem);
			text_mi_mode.Text = buff;
		}

		private void combo_mcmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string buff = Convert.ToString(combo_mc_mode.SelectedItem);
			text_mc_mode.Text = buff;
		}

		private void combo_memode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string buff = Convert.ToString(combo_me_mode.SelectedItem);
			text_me_mode.Text = buff;
		}
	}
}
