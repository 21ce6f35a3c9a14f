/*
 * xUnit checks for two helpers: bool_to_text turning flags into text and back, and reg_chu_kan
 * capturing a bit_rate from probe-style text.
 */
using Xunit;

namespace WpfApp5.Tests
{
	public class rule_tests
	{
		// 設定は "1" / "0" で保存され、読み戻される。それ以外（空など）は false。
		[Fact]
		public void bool_to_text_saves_and_reads_back()
		{
			Assert.Equal("1", bool_to_text.to_st(true));
			Assert.Equal("0", bool_to_text.to_st(false));
			Assert.True(bool_to_text.to_bool("1"));
			Assert.False(bool_to_text.to_bool("0"));
			Assert.False(bool_to_text.to_bool(""));
		}

		// ffmpeg.cs が ffprobe -show_format の出力からビットレートを取る形。
		[Fact]
		public void reg_chu_kan_takes_last_bit_rate()
		{
			string probe = "[STREAM]\nbit_rate=128000\n[/STREAM]\n[FORMAT]\nfilename=a.mp4\nduration=10.0\nbit_rate=2500000\n[/FORMAT]\n";
			// Both lines match, and the later FORMAT value 2500000 is expected over the stream's
			// 128000.
			Assert.Equal("2500000", regexp_class.reg_chu_kan(probe, "bit_rate=([0-9]+)"));
			// N/A fails the digit group, so no match gives an empty string.
			Assert.Equal("", regexp_class.reg_chu_kan("[FORMAT]\nbit_rate=N/A\n[/FORMAT]\n", "bit_rate=([0-9]+)"));
		}
	}
}
