/*
 * Defines the request shape for this module as a class derived from BaseAPIRequestParameter. It
 * has flat scalar fields for paging, ordering, filters and identifiers, plus one property for each
 * nested payload type. Every nested class is a plain set of auto-properties with no logic. Nesting
 * goes two levels deep: SaveCardData holds a list of ActCard, and both ActCard and SaveData hold
 * lists of ActContents. Any property left unassigned keeps the language default, which is null for
 * strings, lists and nested objects and 0 for ints, so a reader must null-check before walking a
 * list or payload.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;

namespace DALMERO.ApplicationService.Module.ModuleAPI.WxProgram.WxManage
{
    /// <summary>
    /// Inherits whatever BaseAPIRequestParameter defines on top of these fields. No field is
    /// validated or cross-checked here.
    /// </summary>
    public class WxManageRP : DALMERO.ApplicationService.Base.BaseAPIRequestParameter
    {
        #region 公共实体
        /// <summary>
        /// PageIndex and PageNum are ints, so an omitted value reads as 0 rather than null, and 0
        /// sent cannot be told apart from not sent.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public string Condition { get; set; }
        public string ActType { get; set; }
        public string MicCode { get; set; }
        public string ActivityID { get; set; }
        public string ActCode { get; set; }
        public string CardID { get; set; }
        /// <summary>
        /// IsRelease is an int and reads as 0 when unset.
        /// </summary>
        public int IsRelease { get; set; }
        public string TempID { get; set; }
        public string PersonID { get; set; }
        public string OpenID { get; set; }
        public string OrderBy { get; set; }
        public string LogID { get; set; }
        public string ShareNo { get; set; }
        public string TID { get; set; }
        public string VType { get; set; }


        /// <summary>
        /// 文章
        /// </summary>
        public SaveData SaveData { get; set; }

        /// <summary>
        /// 参加表单
        /// </summary>
        public InCData InCData { get; set; }

        /// <summary>
        /// Each nested payload property is null until assigned, so a reader must test it before
        /// touching its members.
        /// </summary>
        public WxConsultData WxConsultData { get; set; }
        public BindData BindData { get; set; }
        public LaudData LaudData { get; set; }
        public ShareData ShareData { get; set; }
        public FrontData FrontData { get; set; }
        public AccountData AccountData { get; set; }
        /// <summary>
        /// 卡片
        /// </summary>
        public SaveCardData SaveCardData { get; set; }
        /// <summary>
        /// 助力
        /// </summary>
        public InHelpData InHelpData { get; set; }

        #endregion

    }
    /// <summary>
    /// Dates are kept as strings, so nothing here parses them or checks their range; a BeginDate
    /// later than EndDate is not rejected at this level.
    /// </summary>
    public class SaveData
    {
        public string ActivityID { get; set; }
        public string ActName { get; set; }
        public string ActTitle { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// ImgUrl allows several images per save and is null, not empty, when not set.
        /// </summary>
        public List<string> ImgUrl { get; set; }
        public string AudioUrl { get; set; }
        public string AudioTime { get; set; }
        public string VideoUrl { get; set; }
        public string ActivityUrl { get; set; }
        public string TempActivityID { get; set; }
        public string MicCode { get; set; }
        public string ActType { get; set; }
        public string ActBackImgUrl { get; set; }
        public string BannerImgUrl { get; set; }

        public string ShareImgUrl { get; set; }
        public string ShareTitle { get; set; }
        public string ActIntroduce { get; set; }
        public string ActTipsImgUrl { get; set; }

        /// <summary>
        /// IsTemp is an int that reads 0 when unset; nothing here links it to TempActivityID or
        /// TempQrCode.
        /// </summary>
        public int IsTemp { get; set; }
        public string TempQrCode { get; set; }

        /// <summary>
        /// ListContent uses ActContents, the same type ActCard uses, so content items have one
        /// shape in both saves.
        /// </summary>
        public List<ActContents> ListContent { get; set; }
    }
    /// <summary>
    /// Repeats most SaveData fields but has no Content or ImgUrl; it adds UnLockNum and ListCard
    /// instead.
    /// </summary>
    public class SaveCardData
    {
        public string ActivityID { get; set; }
        public string ActName { get; set; }
        public string ActTitle { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string AudioUrl { get; set; }
        public string AudioTime { get; set; }
        public string VideoUrl { get; set; }
        public string ActivityUrl { get; set; }
        public string TempActivityID { get; set; }
        public string MicCode { get; set; }
        public string ActType { get; set; }
        public string ActBackImgUrl { get; set; }
        public string BannerImgUrl { get; set; }

        public string ShareImgUrl { get; set; }
        public string ShareTitle { get; set; }
        public string ActIntroduce { get; set; }
        /// <summary>
        /// UnLockNum is an int and defaults to 0 when unset.
        /// </summary>
        public int UnLockNum { get; set; }
        public int IsTemp { get; set; }
        public string ActTipsImgUrl { get; set; }
        public string TempQrCode { get; set; }

        /// <summary>
        /// Each ActCard in ListCard carries its own ListContent, giving a two-level list of cards,
        /// then content items per card.
        /// </summary>
        public List<ActCard> ListCard { get; set; }
    }
    public class ActCard
    {
        public string CardsID { get; set; }
        public string FrontImgUrl { get; set; }
        public string Content { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// sort is a per-item int; uniqueness and ordering are not enforced here, so duplicates or
        /// gaps are accepted.
        /// </summary>
        public int sort { get; set; }
        /// <summary>
        /// IsLock is a string, unlike the int IsTemp, so any text value is accepted.
        /// </summary>
        public string IsLock { get; set; }
        public List<ActContents> ListContent { get; set; }
    }
    /// <summary>
    /// The TID here is separate from the request-level TID and from FrontData's TID; the three are
    /// not kept in sync.
    /// </summary>
    public class ActContents
    {
        public string TID { get; set; }
        public string Content { get; set; }
        public string CType { get; set; }
        public int sort { get; set; }
    }
    public class InCData
    {
        public string ActivityID { get; set; }

        public string PersonID { get; set; }
        public string OpenID { get; set; }
        public string WeName { get; set; }
        public string WeImgUrl { get; set; }
        public string MicCode { get; set; }
        public string InTitle { get; set; }
        public string VideoUrl { get; set; }
        public string AudioUrl { get; set; }
        public string AudioTime { get; set; }
        /// <summary>
        /// UpLoadImgUrl allows several uploaded images per entry and is null when not sent.
        /// </summary>
        public List<string> UpLoadImgUrl { get; set; }
        public string UpLoadName { get; set; }
    }
    /// <summary>
    /// PhoneNo, Sex and Birthday are strings, so no format is checked at this level.
    /// </summary>
    public class WxConsultData
    {
        public string ActivityID { get; set; }
        public string OpenID { get; set; }
        public string PersonName { get; set; }
        public string PhoneNo { get; set; }
        public string Sex { get; set; }
        public string Birthday { get; set; }
        public string Remark { get; set; }
        public string ChannelName { get; set; }
        public string RecommendPersonName { get; set; }
    }
    public class BindData
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string OpenID { get; set; }
    }
    /// <summary>
    /// LaudData's LogID is separate from the top-level LogID field; setting one does not set the
    /// other.
    /// </summary>
    public class LaudData
    {
        public string LogID { get; set; }
        public string OpenID { get; set; }
        public string WeName { get; set; }
        public string WeImgUrl { get; set; }
    }
    public class ShareData
    {
        /// <summary>
        /// The activity key here is named ActID, not the ActivityID used by the other payloads.
        /// </summary>
        public string ActID { get; set; }
        public string MicCode { get; set; }
    }
    public class FrontData
    {
        public string TID { get; set; }
        public string BannerImgUrl { get; set; }
        public string BannerTitle { get; set; }
        public string BannerSubtitle { get; set; }
        public string MicCode { get; set; }
        public string FrontImgUrl { get; set; }
        public string Title { get; set; }
        public string VideoUrl { get; set; }
        public string VType { get; set; }
        
        public string WePageID { get; set; }
        /// <summary>
        /// IsLink is an int defaulting to 0, and LinkUrl is a separate string; nothing here ties
        /// one to the other.
        /// </summary>
        public int IsLink { get; set; }
        public string LinkUrl { get; set; }
        public string Remark { get; set; }

    }
    /// <summary>
    /// AccountData and InHelpData share PersonID, OpenID, PhoneNo, WeName and WeImgUrl as strings.
    /// AccountData adds MicCode.
    /// </summary>
    public class AccountData
    {
        public string PersonID { get; set; }
        public string PhoneNo { get; set; }
        public string OpenID { get; set; }
        public string WeName { get; set; }
        public string WeImgUrl { get; set; }
        public string MicCode { get; set; }
        
    }
    /// <summary>
    /// InHelpData is keyed by HelpID and carries no ActivityID or MicCode.
    /// </summary>
    public class InHelpData
    {
        public string HelpID { get; set; }
        public string OpenID { get; set; }
        public string PhoneNo { get; set; }
        public string WeName { get; set; }
        public string WeImgUrl { get; set; }
        public string PersonID { get; set; }
    }

}
