/*
 * Maintains the current school's edition tree, where nodes are linked by ECode and ParentCode.
 * AddEdition derives the next code inside its own insert. ModifyEdition updates a node's name and
 * image by code. DeleteEdition gathers a node and all its descendants in memory, then deletes them
 * by code list. Every method runs in the caller's transaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMERO.DAL.Base;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL
{
    /// <summary>
    /// 教材版本树 DAO（当前学校）
    /// </summary>
    public class MS73_ExamPaper_EditionDAO : BaseTableDAO<MS73_ExamPaper_EditionInfo>
    {
        public MS73_ExamPaper_EditionDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        /// <summary>
        /// 新增版本节点：编码为学校内下一个 4 位序号（在事务内由插入语句本身取得，同时新增的节点不会同号）
        /// </summary>
        public void AddEdition(string pEName, string pParentCode, int pLevel, string pImgUrl, IDbTransaction pTran)
        {
            // The code is the school's largest numeric ECode plus 1, left-padded to four digits
            // below 10000. A maximum of 0012 gives 0013, no rows give 0001, and 10000 or more
            // stays unpadded. The max has no IsDelete filter, so codes of deleted nodes count too.
            // The cast requires every ECode in the school to be numeric.
            ExecuteNonQuery(@"insert into MS73_ExamPaper_Edition(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,ECode,EName,ParentCode,lvl,ImgUrl)
                select newid(),@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,case when n<10000 then right('000'+cast(n as varchar(10)),4) else cast(n as varchar(10)) end,@EName,@ParentCode,@lvl,@ImgUrl
                from (select isnull(max(cast(ECode as int)),0)+1 as n from MS73_ExamPaper_Edition where SchoolID=@SchoolID) t",
                new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, EName = pEName, ParentCode = pParentCode, lvl = pLevel, ImgUrl = pImgUrl }, pTran);
        }

        /// <summary>
        /// 修改版本节点的名称与图片
        /// </summary>
        public void ModifyEdition(string pEName, string pECode, string pImgUrl, IDbTransaction pTran)
        {
            // Only non-deleted nodes of the current school with this code are changed.
            ExecuteNonQuery(@"update MS73_ExamPaper_Edition set EName=@EName,ImgUrl=@ImgUrl,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where SchoolID=@SchoolID and IsDelete=0 and ECode=@ECode",
                new { EName = pEName, ImgUrl = pImgUrl, CurrentUserInfo.PersonID, CurrentUserInfo.SchoolID, ECode = pECode }, pTran);
        }

        /// <summary>
        /// 删除版本节点及其全部下级
        /// </summary>
        public void DeleteEdition(string pECode, IDbTransaction pTran)
        {
            var nodes = Query("SchoolID=@SchoolID", new { CurrentUserInfo.SchoolID });
            var codes = new List<string> { pECode };
            // codes.Count is re-read on each pass, so appended children are expanded in turn.
            // Deleting 0001, with child 0002 and grandchild 0005, collects [0001, 0002, 0005].
            for (int i = 0; i < codes.Count; i++)
            {
                codes.AddRange(nodes.Where(n => string.Equals(n.ParentCode, codes[i], System.StringComparison.OrdinalIgnoreCase)).Select(n => n.ECode));
            }
            // Every collected code is passed in one comma-joined string.
            DeleteIn("ECode", string.Join(",", codes), pTran);
        }
    }
}
