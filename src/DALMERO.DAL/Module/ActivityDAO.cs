/*
 * Reads activity pages and people's progress in a level game, and writes nothing. The three page
 * queries share one column list over non-deleted MS30_ActivityTemplate rows and differ only in the
 * condition appended to it. The game queries read level records and collected images for one
 * person. Each method passes an anonymous parameter object to ExecuteDataTable and returns its
 * DataTable.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 活动 DAO：活动页（模板与本人的活动）、闯关游戏
    /// </summary>
    public class ActivityDAO : BaseDAO
    {
        public ActivityDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 活动页
        /// <summary>
        /// 活动页的列
        /// </summary>
        private const string ActivitySelect = @"select TID,Title,Category,PageLink,MainContent,CoverImgUrl,QRCodeUrl,ZipUrl,ZipContent
                ,TempType,ActivityDate,ActiveAddress,Remark,CreateDateTime from MS30_ActivityTemplate where IsDelete=0 ";

        /// <summary>
        /// 模板列表：当前学校的与各校共用的（SchoolID 为空）模板
        /// </summary>
        public DataTable GetTempInfo()
        {
            // ActivitySelect ends with a space after IsDelete=0, so the appended "and ..." joins
            // cleanly; isnull(SchoolID,'')='' treats a null and an empty SchoolID alike as shared.
            return ExecuteDataTable(ActivitySelect + @"and TempType='template' and (SchoolID=@SchoolID or isnull(SchoolID,'')='')
                order by CreateDateTime desc", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 当前用户在当前学校建立的活动（不含模板）
        /// </summary>
        public DataTable GetMyActivity()
        {
            // isnull(TempType,'') keeps rows whose TempType is null; without it the comparison
            // with null would be unknown and those activities would drop out.
            return ExecuteDataTable(ActivitySelect + @"and isnull(TempType,'')<>'template' and SchoolID=@SchoolID and CreatePersonID=@PersonID
                order by CreateDateTime desc", new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 按ID取得活动页
        /// </summary>
        public DataTable GetActivityByID(string pTID)
        {
            // Matches on TID alone among non-deleted rows, with no school or person condition, so
            // an empty table means no such live page exists.
            return ExecuteDataTable(ActivitySelect + "and TID=@TID", new { TID = pTID });
        }
        #endregion

        #region 闯关游戏
        /// <summary>
        /// 人员在该类活动的闯关记录，最远的一关在前
        /// </summary>
        public DataTable GetWA_Level(string pPersonID, int pAType)
        {
            // Sorting by Level and then ClassNo, both descending, puts the furthest stage in the
            // first row; callers can read row 0 as the current progress.
            return ExecuteDataTable(@"select Level,ClassNo from MS35_ActivityWinter_nian
                where PersonID=@PersonID and AType=@AType and IsDelete=0 order by Level desc,ClassNo desc",
                new { PersonID = pPersonID, AType = pAType });
        }

        /// <summary>
        /// 人员获得的图片及数量
        /// </summary>
        public DataTable GetWA_Level_Img(string pPersonID)
        {
            // Rows for the same image are summed, so ICount values of 2 and 3 for one ImgID return
            // one row with 5; min(CreateDateTime) orders images by when each was first obtained.
            return ExecuteDataTable(@"select ImgID,sum(ICount) as ICount from TS35_ActivityWinter_nian_img
                where PersonID=@PersonID and IsDelete=0 group by ImgID order by min(CreateDateTime)", new { PersonID = pPersonID });
        }

        /// <summary>
        /// 人员此前通过该关的记录
        /// </summary>
        public DataTable GetWA_LevelForCheck(string pPersonID, int pAType, int pLevel, int pClassNo)
        {
            // Only the presence of rows matters: any returned TID means the person already passed
            // this level and class number for this activity type, and an empty table means not
            // yet.
            return ExecuteDataTable(@"select TID from MS35_ActivityWinter_nian
                where PersonID=@PersonID and AType=@AType and Level=@Level and ClassNo=@ClassNo and IsDelete=0",
                new { PersonID = pPersonID, AType = pAType, Level = pLevel, ClassNo = pClassNo });
        }
        #endregion
    }
}
