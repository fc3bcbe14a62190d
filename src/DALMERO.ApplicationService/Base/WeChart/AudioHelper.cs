/*
 * Converts an AMR voice file to MP3 by running ffmpeg without the shell, overwriting any existing
 * target (-y). A non-zero exit code becomes an exception that carries ffmpeg's error output.
 */
using System;
using System.Diagnostics;

namespace DALMERO.ApplicationService.Base.WeChart
{
    /// <summary>
    /// 语音格式转换（交由 ffmpeg）
    /// </summary>
    public static class AudioHelper
    {
        /// <summary>
        /// 把 AMR 语音转为 MP3；转换失败时抛出异常
        /// </summary>
        public static void ConvertToMP3(string sourceAmrPath, string targetMp3Path)
        {
            ProcessStartInfo start = new ProcessStartInfo("ffmpeg")
            {
                Arguments = "-y -loglevel error -i \"" + sourceAmrPath + "\" \"" + targetMp3Path + "\"",
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process ffmpeg = Process.Start(start))
            {
                // Standard error is read to the end before waiting, because waiting first could
                // stall if ffmpeg fills the redirected pipe.
                string error = ffmpeg.StandardError.ReadToEnd();
                ffmpeg.WaitForExit();
                if (ffmpeg.ExitCode != 0)
                {
                    throw new InvalidOperationException("语音转换失败：" + error);
                }
            }
        }
    }
}
