// Stand-in: replaces ThoughtWorks.QRCode (not served). Only the members UpLoadsHandler calls, handing on to QRCoder (NuGet, MIT).
using System;
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    /// <summary>
    /// QR code encoder: the text is encoded in byte mode (UTF-8) into a black-on-white bitmap with a quiet zone.
    /// </summary>
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { M }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>Symbol version 1-40; 0 = the smallest that fits.</summary>
        public int QRCodeVersion { get; set; }

        public Bitmap Encode(string content)
        {
            var level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, true, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            {
                return new QRCoder.QRCode(data).GetGraphic(QRCodeScale);
            }
        }
    }
}
