/*
 * Runs the conversion for a dropped file on a worker thread. main_sub converts the first path in
 * the window's list through command. command optionally probes the video bit rate with ffprobe and
 * reads the encoder and minterpolate settings from the window's controls. It then builds an ffmpeg
 * command line and waits for ffmpeg to exit. Every read or write of a control goes through
 * Dispatcher.Invoke, which blocks until the UI thread has run it, so captured locals are set
 * before the next step uses them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Configuration;

namespace WpfApp5
{
	public class main_class
	{
		private MainWindow _Form1;

		public main_class(MainWindow Window)
		{
			_Form1 = Window;
		}


		/// <summary>
		/// Probes the first audio stream and returns the digits of the last bit_rate line in
		/// ffprobe's output. The result is empty if ffprobe cannot be started or prints no bit_rate
		/// line.
		/// </summary>
		private string ffprog_audio(string path)
		{
			string stOut = "";
			try
			{
				System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = "ffprobe.exe";
				p.StartInfo.UseShellExecute = false;
				p.StartInfo.RedirectStandardOutput = true;
				p.StartInfo.RedirectStandardInput = false;
				p.StartInfo.CreateNoWindow = true;
				p.StartInfo.Arguments = "-i \"" + path + "\" -select_streams a:0 -show_entries stream=bit_rate";
				p.Start();
				// Standard output is read to the end before WaitForExit, so ffprobe cannot stall
				// on a full pipe.
				stOut = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				p.Close();
			}
			catch (Exception ex)
			{
			}
			Console.WriteLine(stOut);
			return (regexp_class.reg_chu_kan(stOut, "bit_rate=([0-9]+)"));
		}


		private string ffprog_video(string path)
		{
			string stOut = "";

			try
			{
				Process p = new Process();
				p.StartInfo.FileName = "ffprobe.exe";
				p.StartInfo.UseShellExecute = false;
				p.StartInfo.RedirectStandardOutput = true;
				p.StartInfo.RedirectStandardInput = false;
				p.StartInfo.CreateNoWindow = true;
				// -show_format prints the container section, whose bit_rate line is matched;
				// output containing bit_rate=4000000 yields "4000000".
				p.StartInfo.Arguments = "-i \"" + path + "\" -select_streams v:0 -show_format";
				p.Start();
				stOut = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				p.Close();
			}
			catch (Exception ex)
			{
			}
			Console.WriteLine(stOut);
			return (regexp_class.reg_chu_kan(stOut, "bit_rate=([0-9]+)"));
		}


		private delegate void del_mes(string mes_del, int select);


		private void command(string path)
		{
			// This reads the saved setting, not the check_error box, so the warning reflects the
			// value written when the window last closed.
			if (config_bool_read("エラー取得", _Form1))
			{
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), "注意：エラーチェックが有効になってます。", 2);
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), "エラー取得するだけで、字幕動画作成はできません。", 2);
			}
			string bit_video = "";
			bool? fps_down = null;

			_Form1.Dispatcher.Invoke(new System.Action(() =>
			{
				fps_down = _Form1.check_fps_down.IsChecked;
			}));
			// The bit rate is probed only when the fps-down box is unchecked. If its state is
			// null, neither probing nor the fps=15 branch below applies.
			if (fps_down == false)
			{
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), path + "のビデオのビットレートを取得します。", 2);
				bit_video = ffprog_video(path);
			}


			string ext = System.IO.Path.GetExtension(path);
			string filename = System.IO.Path.GetFileNameWithoutExtension(path);   //ファイル名（拡張子なし）

			// The output name has no directory, so ffmpeg writes it to the working directory:
			// D:\in\clip.mp4 becomes clip_output.mp4.
			string output_filename = filename + "_output" + ext;

			// h264_qsv remains when radio_sqv or no radio is checked; later checked radios
			// override earlier ones.
			string codec = "h264_qsv";
			_Form1.Dispatcher.Invoke(new System.Action(() =>
			{

				if (_Form1.radio_nvenc.IsChecked == true)
				{
					codec = "h264_nvenc";
				}
				if (_Form1.radio_h264.IsChecked == true)
				{
					codec = "h264";
				}

				if (_Form1.radio_h265.IsChecked == true)
				{
					codec = "libx265";
				}

				if (_Form1.radio_h264_amf.IsChecked == true)
				{
					codec = "h264_amf";
				}

				if (_Form1.radio_hevc_amf.IsChecked == true)
				{
					codec = "hevc_amf";
				}
			}));
			try
			{

				Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = "ffmpeg.exe";
				p.StartInfo.CreateNoWindow = false;

				_Form1.Dispatcher.Invoke(new System.Action(() =>
				{
					// Capturing stderr requires UseShellExecute false; otherwise the shell starts
					// ffmpeg in its own console window.
					if (_Form1.check_error.IsChecked == true)
					{
						p.StartInfo.UseShellExecute = false;
					}
					else
					{
						p.StartInfo.UseShellExecute = true;
					}
				}));

				_Form1.Dispatcher.Invoke(new System.Action(() =>
				{
					if (_Form1.check_error.IsChecked == true)
					{
						p.StartInfo.RedirectStandardError = true;
					}
				}));

				//ビットレート指定
				string q_value = "";

				q_value = " -b:v " + bit_video;
				// An empty probe result, or no probe at all, drops the -b:v option entirely.
				if (string.IsNullOrEmpty(bit_video))
				{
					q_value = "";
				}

				string fps = "";
				string mi_mode = "";
				string me_mode = "";
				string mc_mode = "";
				string vsbmc = "vsbmc=1";

				_Form1.Dispatcher.Invoke(new System.Action(() =>
				{
					mc_mode = _Form1.text_mc_mode.Text;
					mi_mode = _Form1.text_mi_mode.Text;
					me_mode = _Form1.text_me_mode.Text;
					fps = _Form1.text_fps.Text;

					if (_Form1.check_vsbmc.IsChecked == false)
					{
						vsbmc = "vsbmc=0";
					}
				}));

				// With fps 60, modes mci, aobmc and bidir, vsbmc checked, nvenc and bit rate
				// 4000000, the filter and codec part reads -vf
				// minterpolate=fps=60:mi_mode=mci:mc_mode=aobmc:me_mode=bidir:vsbmc=1 -c:v
				// h264_nvenc -b:v 4000000.
				p.StartInfo.Arguments = " -i  \"" + path + "\" -vf minterpolate=fps=" + fps + ":mi_mode=" + mi_mode + ":mc_mode=" + mc_mode + ":me_mode=" + me_mode + ":" + vsbmc + " -c:v " + codec + q_value + " \"" + output_filename + "\"";

				if (fps_down == true)
				{
					// Fps-down replaces the whole command: frames are resampled to 15 per second
					// and audio is copied, while the codec, bit rate and mode settings are
					// ignored.
					p.StartInfo.Arguments = " -i  \"" + path + "\" -filter:v fps=15 -c:a copy  \"" + output_filename + "\"";
				}
				Console.WriteLine(p.StartInfo.Arguments);

				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), "ffmpeg.exe " + p.StartInfo.Arguments, 2);

				p.Start();
				if (p.StartInfo.RedirectStandardError)
				{
					// ffmpeg logs to stderr. Reading it to the end before WaitForExit keeps the
					// pipe from filling, and the log reaches the message box only after ffmpeg
					// exits.
					String strOut = p.StandardError.ReadToEnd();
					_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), strOut, 2);
				}
				p.WaitForExit();
				p.Close();
			}
			catch (Exception ex)
			{
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), ex.Message, 2);
			}

		}


		public void main_sub()
		{
			_Form1.stop_flag = true;
			_Form1.end_flag = false;
			// The loop breaks after the first path, so only one dropped file is converted per
			// drop.
			foreach (string temp in _Form1.strFileName)
			{
				command(temp); // ---ffmpeg の部分
				break;
			}
			_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), "終わりました。", 2);
			_Form1.end_flag = true;
		}

		private bool config_bool_read(string keyword, MainWindow _Form1)
		{
			bool val = false;
			try
			{
				// A missing key makes GetValues return null, which throws here; the error is shown
				// in the message box and false is returned.
				val = bool_to_text.to_bool(ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString());
			}
			catch (Exception ex)
			{
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), ex.Message + ex.StackTrace, 2);
			}

			return val;
		}


		private int config_int_read(string keyword, MainWindow _Form1)
		{
			int val = 0;
			try
			{
				// Returns 0 when the key is missing or not an integer; the error goes only to the
				// console.
				val = int.Parse(ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString());
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.Message + ex.StackTrace);
			}

			return val;
		}

		private string config_text_read(string keyword)
		{
			string val = "";
			try
			{
				// Returns an empty string when the key is missing, reporting the error in the
				// message box.
				val = ConfigurationManager.AppSettings.GetValues(keyword)[0].ToString();
			}
			catch (Exception ex)
			{
				_Form1.Dispatcher.Invoke(new del_mes(_Form1.textbox_add), ex.Message + ex.StackTrace, 2);
			}

			return val;
		}

	}
}
