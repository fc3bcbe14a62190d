/*
 * Provides the mini-program login service on top of the WeChat person DAO, plus an image
 * compression helper. AccountLogin checks a user name and password within a MicCode and, on
 * success, binds the supplied OpenID. LoginByOpenID finds a person by OpenID and refreshes the
 * nickname and avatar. Both methods return the same anonymous object built by ToUser. Both save
 * their changes through UpdateNotNull, using a record that carries TID plus only the changed
 * fields. CompressImage stands apart and calls itself at lower quality until the output fits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DALMERO.DAL;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 小程序 BLL：账号登录、OpenID 静默登录（MS10_WeChart_Person），上传图片的压缩
    /// </summary>
    public class WxManageBLL
    {
        private readonly MS10_WeChart_PersonDAO dao;

        public WxManageBLL(BasicUserInfo pUserInfo)
        {
            // The DAO is created once per instance with the caller's user info and serves every
            // login call.
            this.dao = new MS10_WeChart_PersonDAO(pUserInfo);
        }

        #region 登录
        /// <summary>
        /// 账号密码登录并绑定 OpenID：CheckCode 2 账号不存在，0 密码错误，1 成功（返回用户对象）
        /// </summary>
        public object AccountLogin(string MicCode, string openid, string username, string password, ref int CheckCode)
        {
            // If several accounts match, only the first is used.
            MS10_WeChart_PersonInfo person = dao.GetByUserName(MicCode, username).FirstOrDefault();
            if (person == null)
            {
                CheckCode = 2;
                return null;
            }
            // The password is checked with ordinal string equality against the stored value.
            if (person.Password != password)
            {
                CheckCode = 0;
                return null;
            }
            CheckCode = 1;
            if (!string.IsNullOrEmpty(openid))
            {
                // The in-memory person is updated as well, so the returned object already shows
                // the new OpenID.
                person.OpenID = openid;
                // The update record carries only TID and OpenID.
                dao.UpdateNotNull(new MS10_WeChart_PersonInfo { TID = person.TID, OpenID = openid }, null);
            }
            return ToUser(person);
        }

        /// <summary>
        /// 按 OpenID 静默登录：更新微信昵称与头像（有值时），返回用户对象；未绑定时为 null
        /// </summary>
        public object LoginByOpenID(string openid, string WeName, string WeImgUrl)
        {
            // A null or empty OpenID returns null without querying.
            MS10_WeChart_PersonInfo person = string.IsNullOrEmpty(openid) ? null : dao.GetByOpenID(openid).FirstOrDefault();
            if (person == null)
            {
                return null;
            }
            // The update record starts with only TID. A field is filled only when a value is
            // supplied, so an empty WeName keeps the stored nickname in the returned object.
            var update = new MS10_WeChart_PersonInfo { TID = person.TID };
            if (!string.IsNullOrEmpty(WeName))
            {
                person.WeName = update.WeName = WeName;
            }
            if (!string.IsNullOrEmpty(WeImgUrl))
            {
                person.WeImgUrl = update.WeImgUrl = WeImgUrl;
            }
            // The update runs even when neither value was supplied.
            dao.UpdateNotNull(update, null);
            return ToUser(person);
        }

        /// <summary>
        /// 小程序端保存的用户对象（与 WxManageAH.SaveWxAccount 返回的相同）
        /// </summary>
        private static object ToUser(MS10_WeChart_PersonInfo person)
        {
            // PersonID is the TID converted to a string. The other fields are copied from the
            // person as they are.
            return new
            {
                OpenID = person.OpenID,
                UserName = person.UserName,
                PersonID = person.TID.ToString(),
                WeName = person.WeName,
                WeImgUrl = person.WeImgUrl,
                MicCode = person.MicCode,
                AccType = person.AccType,
                SchoolID = person.SchoolID,
                PhoneNo = person.PhoneNo
            };
        }
        #endregion

        #region 图片
        /// <summary>
        /// 图片压缩：不大于 size KB 时原样复制到 dFile，否则按质量 quality 重新编码为 JPEG，仍过大时降低质量并缩小后再压
        /// </summary>
        /// <param name="quality">JPEG 质量（1-100）</param>
        /// <param name="size">最大 KB 数</param>
        /// <param name="sfsc">是否第一次调用（第一次不缩小尺寸）</param>
        public bool CompressImage(string sFile, string dFile, int quality, int size, bool sfsc)
        {
            // The size check before encoding happens only on the first call; retries always
            // re-encode. The limit is size × 1024 bytes, computed as long (size 200 gives 204800).
            if (sfsc && new FileInfo(sFile).Length <= size * 1024L)
            {
                File.Copy(sFile, dFile, true);
                return true;
            }
            using (Image source = Image.FromFile(sFile))
            {
                // The first pass keeps the original dimensions. Later passes scale the original
                // image by quality/100: at quality 80, a 1000-pixel-wide image becomes 800 pixels
                // wide.
                double scale = sfsc ? 1 : quality / 100.0;
                // Math.Max keeps each side at least 1 pixel, even at tiny scales.
                using (Bitmap bitmap = new Bitmap(source, Math.Max(1, (int)(source.Width * scale)), Math.Max(1, (int)(source.Height * scale))))
                using (EncoderParameters parameters = new EncoderParameters(1))
                {
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    // Looks up the installed JPEG encoder. First throws if no JPEG encoder is
                    // registered.
                    bitmap.Save(dFile, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
                }
            }
            // Recursion stops once the file fits or the quality is 10 or lower. Starting at 90, at
            // most nine encodes run (90, 80, …, 10). The method returns true even if the last one
            // is still too large.
            if (new FileInfo(dFile).Length > size * 1024L && quality > 10)
            {
                return CompressImage(sFile, dFile, quality - 10, size, false);
            }
            return true;
        }
        #endregion
    }
}
