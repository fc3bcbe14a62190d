/*
 * Holds the accepted extension lists for uploads, each a run of dot-prefixed extensions.
 * HasExtension matches a file name's extension against such a list, and IsUnder tests whether a
 * path resolves inside a folder.
 */
using System;
using System.IO;

namespace DALMERO.ApplicationService.Base
{
    /// <summary>
    /// 上传文件的规则：各类上传所收的扩展名；由客户端给出的名称拼成的路径须留在其目录之内
    /// </summary>
    public static class UpLoadRules
    {
        #region 扩展名
        /// <summary>
        /// 图片
        /// </summary>
        public const string ImgExts = ".bmp.jpg.jpeg.png.tif.gif.pcx.tga.exif.fpx.svg.psd.cdr.pcd.dxf.ufo.eps.ai.raw.wmf.webp";

        /// <summary>
        /// 音频
        /// </summary>
        public const string AudioExts = ".cda.wav.mp3.wma.ra.midi.ogg.ape.flac.aac";

        /// <summary>
        /// 视频
        /// </summary>
        public const string VideoExts = ".mp4.m4v.mov.avi.wmv.flv.mkv.3gp.mpg.mpeg.webm";

        /// <summary>
        /// 图片、音频与视频
        /// </summary>
        public const string MediaExts = ImgExts + AudioExts + VideoExts;

        /// <summary>
        /// 文件：办公文档、文本、压缩包与图片、音视频
        /// </summary>
        public const string FileExts = ".doc.docx.xls.xlsx.ppt.pptx.pdf.txt.zip.rar" + MediaExts;
        #endregion

        #region 方法
        /// <summary>
        /// 文件名的扩展名（不分大小写）是否为 pExts（以点相连，如 ".jpg.png"）中的一个
        /// </summary>
        public static bool HasExtension(string pFileName, string pExts)
        {
            string ext = Path.GetExtension(pFileName).ToLower();
            // The trailing dot on both sides forces a whole-extension match: ".jp" becomes ".jp.",
            // which is not found in ".jpg.png.", while ".png." is. The Length > 1 test rejects
            // names with no extension, where GetExtension gives an empty string.
            return ext.Length > 1 && (pExts.ToLower() + ".").Contains(ext + ".");
        }

        /// <summary>
        /// 路径（规范化后）是否在目录 pFolder（以 / 结尾）之下
        /// </summary>
        public static bool IsUnder(string pPath, string pFolder)
        {
            string path = Path.GetFullPath(pPath), folder = Path.GetFullPath(pFolder);
            // Both paths are made absolute with ".." segments resolved first, so a name like
            // "../x" is judged by where it lands. Requiring a longer path excludes the folder
            // itself.
            return path.Length > folder.Length && path.StartsWith(folder, StringComparison.Ordinal);
        }
        #endregion
    }
}
