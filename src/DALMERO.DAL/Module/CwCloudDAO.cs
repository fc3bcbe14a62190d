/*
 * Reads and writes courseware-cloud data: step-tree nodes, courseware packages and their items,
 * models with their ordered steps, labels, CMS classes and their students. Most queries are
 * limited to CurrentUserInfo.SchoolID. Shared SQL constants are joined into larger batches, so
 * several methods return one DataSet table per select statement, in statement order. Filter
 * fragments passed as pWhere or pFilter are appended straight after a base WHERE clause, so they
 * must begin with "and" and use the aliases the constants define. Every write method takes the
 * caller's IDbTransaction, and removals set IsDelete=1 instead of deleting rows.
 */
using System.Data;
using DALMERO.DAL.Base;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Module
{
    /// <summary>
    /// 课件云 DAO（当前学校）：阶梯树、课件包及其课件、课件模型与标签、CMS 班级与学生
    /// </summary>
    public class CwCloudDAO : BaseDAO
    {
        public CwCloudDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }

        #region 常量
        /// <summary>
        /// 阶梯树节点
        /// </summary>
        private const string TreeNodeSql = "select TID as TreeID,isnull(ParentID,'') as ParentID,FstName from MS85_CwStepTree where IsDelete=0 and SchoolID=@SchoolID";

        /// <summary>
        /// 课件包（别名 d）：类型名称与图标，模型重新发布后 IsNewest 为 0
        /// </summary>
        private const string RoomSql = @"select d.TID as CwID,d.Title,d.IsLock,d.sort,d.CwType,t.CodeName as CwTypeName,d.PannelType,
                case when m.EditionNo is not null and isnull(d.CwModelEdNo,'')<>m.EditionNo then 0 else 1 end as IsNewest,t.ImgUrl as IconUrl
            from MS86_DecClassroom d
            left join MS82_CwCode t on t.CodeType='cwtype' and t.Code=d.CwType
            left join MS84_CwModel m on m.TID=d.CwModelID and m.IsDelete=0
            where d.IsDelete=0 and d.SchoolID=@SchoolID";

        /// <summary>
        /// 班级 @CwClassID 绑定的课件包节点
        /// </summary>
        private const string ClassRoomIDSql = "(select CwRoomID from MS95_CmsClass where TID=@CwClassID)";

        /// <summary>
        /// 模型 @ModelID 的步骤（按顺序），附游戏场景地址与图片
        /// </summary>
        private const string ModelDetailSql = @"select d.TID as DetailID,d.ModelID,m.CwTitle,m.CwType,d.Title,d.Describe,d.ImgUrl,d.FileUrl,d.FileName,
                d.RM2 as ImgName,d.sort,d.PKType,d.PKMode,d.TestCode,s.Url as PKSceneUrl,s.ImgUrl as PKSceneImg,d.RM1,d.RM2,d.RM3,d.RM4
            from TS84_01_CwModelDetail d join MS84_CwModel m on m.TID=d.ModelID
            left join MS82_CwCode s on s.CodeType='pktype' and s.Code=d.PKType
            where d.IsDelete=0 and d.ModelID=@ModelID order by d.sort,d.CreateDateTime";

        /// <summary>
        /// 当前学校的标签
        /// </summary>
        private const string LabelSql = "select TID,LabelNo,LabelName,SchoolCode from MS83_CwLabel where IsDelete=0 and SchoolID=@SchoolID";
        #endregion

        #region 字典
        /// <summary>
        /// 课件类型
        /// </summary>
        public DataSet GetCwType()
        {
            // Returns every cwtype code row ordered by sort, with no school filter. The column
            // names match the CwTypeName and IconUrl columns that RoomSql gives courseware
            // packages.
            return ExecuteDataSet("select Code as CwType,CodeName as CwTypeName,ImgUrl as IconUrl from MS82_CwCode where CodeType='cwtype' order by sort");
        }

        /// <summary>
        /// 某类游戏场景（mode 为场景模式）
        /// </summary>
        public DataSet GetCwGameScene(string pSceneType)
        {
            // pSceneType picks the CodeType in MS82_CwCode, so an unknown type yields an empty
            // table rather than an error.
            return ExecuteDataSet("select Code,CodeName,Url as SceneUrl,ImgUrl as SceneImg from MS82_CwCode where CodeType=@CodeType order by sort",
                new { CodeType = pSceneType });
        }

        /// <summary>
        /// 游戏场景
        /// </summary>
        public DataSet GetCwPkType()
        {
            // These pktype rows are the same codes that ModelDetailSql joins on PKType to fill
            // PKSceneUrl and PKSceneImg.
            return GetCwGameScene("pktype");
        }

        /// <summary>
        /// 场景模式
        /// </summary>
        public DataSet GetCwPkMode()
        {
            // Shares GetCwGameScene, so the columns (Code, CodeName, SceneUrl, SceneImg) match
            // those returned by GetCwPkType.
            return GetCwGameScene("mode");
        }
        #endregion

        #region 阶梯树与课件包
        /// <summary>
        /// 符合条件的阶梯树节点
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头）</param>
        public DataSet GetStepTreeList(string pWhere)
        {
            // pWhere is placed between the school filter and the ORDER BY, so it must begin with
            // "and" and name MS85_CwStepTree columns without an alias. An empty string returns
            // every live node of the school. ParentID is coalesced to '', so root nodes carry ''
            // instead of null.
            return ExecuteDataSet(@"select TID as TreeID,isnull(ParentID,'') as ParentID,FstName,SecName,Describe,ImgUrl,Remark,sort,IsLock,IsCreateRoom
                from MS85_CwStepTree where IsDelete=0 and SchoolID=@SchoolID" + pWhere + " order by sort,CreateDateTime", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 建班级时的课件包树：Tables[0] 有课件包的节点（ParentID），Tables[1] 全部节点
        /// </summary>
        public DataSet GetCwTreeForAdd()
        {
            // TreeNodeSql starts with "select", so this text splits into two statements, and the
            // trailing "order by sort" applies only to the node query. Tables[0] lists each tree
            // node that holds at least one live package. Because of distinct, a node with three
            // packages appears once. Tables[1] lists every node of the school.
            return ExecuteDataSet(@"select distinct d.TreeID as ParentID from MS86_DecClassroom d
                join MS85_CwStepTree n on n.TID=d.TreeID and n.IsDelete=0
                where d.IsDelete=0 and d.SchoolID=@SchoolID " + TreeNodeSql + " order by sort", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 限定节点内的树：Tables[0] 顶级节点，Tables[1] 全部节点
        /// </summary>
        /// <param name="pFilter">条件片段 and TID in (...)</param>
        public DataSet GetCwTreeInListID(string pFilter)
        {
            // pFilter is appended to both statements. The first statement also requires an empty
            // ParentID, which gives the top-level nodes inside the filter; the second gives every
            // filtered node. With an empty pFilter the result is all roots and all nodes of the
            // school.
            return ExecuteDataSet(TreeNodeSql + " and isnull(ParentID,'')=''" + pFilter + " order by sort " + TreeNodeSql + pFilter + " order by sort",
                new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 符合条件的课件包
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头，课件包别名 d）</param>
        public DataSet GetClassroomPannel(string pWhere)
        {
            // RoomSql sets IsNewest to 0 only when the linked model exists, is not deleted, and
            // has an EditionNo that differs from the package's CwModelEdNo (a null CwModelEdNo
            // counts as ''). For example, model edition 3 and package edition 2 give 0, while a
            // package with no model gives 1. pWhere may use the aliases d, t and m.
            return ExecuteDataSet(RoomSql + pWhere + " order by d.sort,d.CreateDateTime", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 节点下的课件包
        /// </summary>
        public DataSet GetCwRoomList(string pTreeID)
        {
            // Uses the same columns and order as GetClassroomPannel, limited to one tree node. An
            // unknown TreeID returns an empty table.
            return ExecuteDataSet(RoomSql + " and d.TreeID=@TreeID order by d.sort,d.CreateDateTime", new { CurrentUserInfo.SchoolID, TreeID = pTreeID });
        }

        /// <summary>
        /// 课件包中的课件
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头，课件包别名 d）</param>
        public DataSet GetCwPannelDetail(string pCwID, string pWhere)
        {
            // The join to MS86_DecClassroom drops items whose package is deleted, even when the
            // items themselves are live. pWhere may filter on c (item) or d (package). The package
            // ID alone limits the rows; there is no school condition.
            return ExecuteDataSet(@"select c.TID,c.RoomID,c.ModelID,c.Title,c.Describe,c.ImgUrl,c.FileUrl,c.FileName,c.PKType,c.PKMode,c.TestCode,c.sort,c.RM1,c.RM2,c.RM3,c.RM4
                from TS86_01_ClassroomCwDetail c join MS86_DecClassroom d on d.TID=c.RoomID and d.IsDelete=0
                where c.IsDelete=0 and c.RoomID=@CwID" + pWhere + " order by c.sort", new { CwID = pCwID });
        }

        /// <summary>
        /// AI 课件包及其课件（编辑用）
        /// </summary>
        public DataSet GetCwAIDtlForUpdate(string pCwID)
        {
            // The left join keeps the package row when it has no items, with the item columns
            // null. A package with several items returns one row per item, each repeating the
            // package columns.
            return ExecuteDataSet(@"select d.TID as CwID,d.TreeID,d.Title,d.PannelType,d.CwType,d.Remark,c.ImgUrl,c.PKType,c.PKMode,c.TestCode,c.RM1,c.RM2,c.RM3,c.RM4
                from MS86_DecClassroom d left join TS86_01_ClassroomCwDetail c on c.RoomID=d.TID and c.IsDelete=0
                where d.IsDelete=0 and d.TID=@CwID", new { CwID = pCwID });
        }

        /// <summary>
        /// 删除课件包中的全部课件
        /// </summary>
        public void DeleteOldCw(string pRoomID, IDbTransaction pTran)
        {
            // Marks every live item of the package as deleted and stamps the current user; rows
            // already deleted keep their earlier stamp. If this runs in the same transaction as
            // the inserts of replacement items, a rollback restores the old items.
            ExecuteNonQuery(@"update TS86_01_ClassroomCwDetail set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where IsDelete=0 and RoomID=@RoomID", new { CurrentUserInfo.PersonID, RoomID = pRoomID }, pTran);
        }
        #endregion

        #region 课件模型与标签
        /// <summary>
        /// 模型及其步骤（预览）
        /// </summary>
        public DataSet GetModelForShow(string pModelID)
        {
            // Steps come back ordered by sort and then CreateDateTime, so steps with equal sort
            // keep their creation order. The join adds the model's CwTitle and CwType to each step
            // row.
            return ExecuteDataSet(ModelDetailSql, new { ModelID = pModelID });
        }

        /// <summary>
        /// 复制到课件包的模型步骤
        /// </summary>
        public DataSet GetCwModelForSync(string pCwModelID)
        {
            // Returns exactly what GetModelForShow returns. The step columns (PKType, PKMode,
            // TestCode, RM1 to RM4) have the same names as the package-item columns read in
            // GetCwPannelDetail.
            return GetModelForShow(pCwModelID);
        }

        /// <summary>
        /// 模型的步骤ID（按顺序，第一行为第一步）
        /// </summary>
        public DataSet GetModeDetailForUpdate(string pModelID)
        {
            // Returns only step IDs, in the same order as ModelDetailSql, so row 0 is the first
            // step. A model with no live steps yields an empty table.
            return ExecuteDataSet("select TID from TS84_01_CwModelDetail where IsDelete=0 and ModelID=@ModelID order by sort,CreateDateTime", new { ModelID = pModelID });
        }

        /// <summary>
        /// 模型列表：Tables[0] 为第 (from, to] 条，Tables[1] 为总数
        /// </summary>
        /// <param name="pWhere">条件片段（以 and 开头，别名 c：CwTitle、CwType、IsRes、LabelNo、IsMine）</param>
        public DataSet GetCwModelList(int pResultFrom, int pResultTo, string pWhere)
        {
            // The derived table c has one row per live model of the school. IsMine is '1' when the
            // current user created the model. ImgUrl is the largest ImgUrl among the model's live
            // steps with sort 0. pWhere follows "where 1=1", so it must begin with "and" and use
            // alias c.
            string models = @"(select m.TID as ModelID,m.CwNo,m.CwTitle,m.CwType,m.CwStatus,m.IsRes,m.EditionNo,m.Label,m.Label as LabelNo,
                    case when m.CreatePersonID=@PersonID then '1' else '0' end as IsMine,
                    (select max(d.ImgUrl) from TS84_01_CwModelDetail d where d.ModelID=m.TID and d.IsDelete=0 and d.sort=0) as ImgUrl,m.CreateDateTime
                from MS84_CwModel m where m.IsDelete=0 and m.SchoolID=@SchoolID) c where 1=1" + pWhere;
            // models appears twice, once for the page and once for the count, so pWhere filters
            // both in the same way. Rows are numbered newest first, and the test __rn>@From and
            // __rn<=@To takes a half-open window: From 0 and To 10 give rows 1 to 10, and From 10
            // and To 20 give rows 11 to 20. Tables[1] counts every matching model.
            return ExecuteDataSet(@"select * from (select row_number() over (order by c.CreateDateTime desc) as __rn,c.* from " + models + @") p
                where __rn>@From and __rn<=@To order by __rn
                select count(*) from " + models,
                new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, From = pResultFrom, To = pResultTo });
        }

        /// <summary>
        /// 模型详情：[0] 模型，[1] 步骤（按顺序），[2] 标签
        /// </summary>
        public DataSet GetCwModelDtl(string pModelID)
        {
            // Three statements run in one batch: the model header, its ordered steps from
            // ModelDetailSql, and the school's labels from LabelSql, which are unordered here. The
            // added space keeps the steps' ORDER BY apart from the next select. An unknown ModelID
            // leaves Tables[0] and Tables[1] empty but still returns the labels.
            return ExecuteDataSet("select TID as ModelID,CwNo,CwTitle,CwType,Describe,Label from MS84_CwModel where IsDelete=0 and TID=@ModelID "
                + ModelDetailSql + " " + LabelSql, new { ModelID = pModelID, CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 当前学校的标签
        /// </summary>
        public DataSet GetLabel()
        {
            // CreateCwLabel zero-pads numbers to six digits, so string order by LabelNo matches
            // numeric order up to LB999999.
            return ExecuteDataSet(LabelSql + " order by LabelNo", new { CurrentUserInfo.SchoolID });
        }

        /// <summary>
        /// 全部标签（判断标签是否已存在）
        /// </summary>
        public DataSet GetLabelForUpdate()
        {
            // Returns the same rows as GetLabel, so a name check compares against every live label
            // of the school.
            return GetLabel();
        }

        /// <summary>
        /// 名称为 pLabelName 的标签
        /// </summary>
        public DataSet GetLabelForUpdate(string pLabelName)
        {
            // An empty table means no live label of this school has exactly that name, under the
            // column's collation.
            return ExecuteDataSet(LabelSql + " and LabelName=@LabelName", new { CurrentUserInfo.SchoolID, LabelName = pLabelName });
        }

        /// <summary>
        /// 新建标签（编号 LB + 6 位序号，互不包含），返回其编号与名称
        /// </summary>
        public DataSet CreateCwLabel(string pSchoolCode, string pLabelName, IDbTransaction pTran)
        {
            // One batch inserts the label and reads it back by the new GUID. The number is "LB"
            // followed by the six-digit count of all label rows of the school, deleted ones
            // included, plus one: 11 existing rows give LB000012. Because count(*) always yields
            // one row, the first label of a school gets LB000001.
            return ExecuteDataSet(@"insert into MS83_CwLabel(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,LabelNo,LabelName,SchoolCode)
                select @TID,@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,'LB'+right('00000'+cast(count(*)+1 as nvarchar(10)),6),@LabelName,@SchoolCode
                from MS83_CwLabel where SchoolID=@SchoolID
                select LabelNo,LabelName from MS83_CwLabel where TID=@TID",
                new { TID = System.Guid.NewGuid(), CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, LabelName = pLabelName, SchoolCode = pSchoolCode }, pTran);
        }
        #endregion

        #region CMS 班级
        /// <summary>
        /// 当前学校的 CMS 班级（IsMine：当前用户创建为 1）
        /// </summary>
        public DataSet GetCmsClassList()
        {
            // StudentNum counts only live class-student links. IsHasCw is 1 when CwRoomID is set.
            // ResName is the FstName of the step-tree node that CwRoomID points to, so a class is
            // bound to a tree node rather than to a package row. Newest classes come first.
            return ExecuteDataSet(@"select c.TID as CwClassID,c.ClassName,c.TeacherName,c.ClassImgUrl,
                    case when c.CreatePersonID=@PersonID then 1 else 0 end as IsMine,
                    case when isnull(c.CwRoomID,'')='' then 0 else 1 end as IsHasCw,
                    (select count(*) from MS96_CmsClass_Student r where r.CwClassID=c.TID and r.IsDelete=0) as StudentNum,
                    c.Remark,c.CwRoomID,n.FstName as ResName
                from MS95_CmsClass c left join MS85_CwStepTree n on n.TID=c.CwRoomID
                where c.IsDelete=0 and c.SchoolID=@SchoolID order by c.CreateDateTime desc", new { CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID });
        }

        /// <summary>
        /// 班级详情：[0] 班级，[1] 绑定的课件包节点
        /// </summary>
        public DataSet GetCmsClassDetail(string pCwClassID)
        {
            // ClassRoomIDSql is a scalar subquery, so the second statement returns the node bound
            // to the class. Tables[1] is empty when the class has no bound node or does not exist.
            return ExecuteDataSet(@"select TID as CwClassID,ClassName,TeacherName,CwRoomID,ClassImgUrl,HwTestID,Remark from MS95_CmsClass where IsDelete=0 and TID=@CwClassID
                select TID as TreeID,isnull(ParentID,'') as ParentID,FstName,SecName,Describe,ImgUrl from MS85_CwStepTree
                where IsDelete=0 and TID=" + ClassRoomIDSql, new { CwClassID = pCwClassID });
        }

        /// <summary>
        /// 班级的课件包：[0] 节点下的课件包，[1] 节点的下级节点（周次）
        /// </summary>
        public DataSet GetClassRoomBase(string pCwClassID)
        {
            // Both uses of ClassRoomIDSql resolve to the class's bound node. Tables[0] holds the
            // packages placed directly on that node, with RoomSql columns including IsNewest.
            // Tables[1] holds the node's direct child nodes. Both tables are empty when no node is
            // bound.
            return ExecuteDataSet(RoomSql + " and d.TreeID=" + ClassRoomIDSql + @" order by d.sort
                select TID as TreeID,FstName,SecName,ImgUrl,sort,IsLock from MS85_CwStepTree where IsDelete=0 and ParentID=" + ClassRoomIDSql + " order by sort",
                new { CurrentUserInfo.SchoolID, CwClassID = pCwClassID });
        }

        /// <summary>
        /// 班级的学生
        /// </summary>
        public DataSet GetCmsClassStudent(string pCwClassID)
        {
            // The inner join drops links whose student is deleted. ReleID is the ID of the link
            // row, not the student. Students are listed in the order they were added to the class.
            return ExecuteDataSet(@"select r.TID as ReleID,s.TID as StudentID,s.StudentName,s.Username,s.ImgUrl,r.IsBinding
                from MS96_CmsClass_Student r join MS97_CmsStudent s on s.TID=r.StudentID and s.IsDelete=0
                where r.IsDelete=0 and r.CwClassID=@CwClassID order by r.CreateDateTime", new { CwClassID = pCwClassID });
        }

        /// <summary>
        /// 按用户名查学生：[0] 学生，[1] 该学生在班级 pCwClassID 中的记录
        /// </summary>
        public DataSet CheckStudent(string pUsername, string pCwClassID)
        {
            // A non-empty Tables[0] means a live student with this exact username exists in the
            // school. A non-empty Tables[1] means that student is already linked to the class.
            // Together they separate a new account, an existing account to add, and a duplicate.
            return ExecuteDataSet(@"select TID as StudentID from MS97_CmsStudent where IsDelete=0 and SchoolID=@SchoolID and Username=@Username
                select r.TID from MS96_CmsClass_Student r join MS97_CmsStudent s on s.TID=r.StudentID
                where r.IsDelete=0 and s.IsDelete=0 and s.SchoolID=@SchoolID and s.Username=@Username and r.CwClassID=@CwClassID",
                new { CurrentUserInfo.SchoolID, Username = pUsername, CwClassID = pCwClassID });
        }

        /// <summary>
        /// 修改学生姓名与头像
        /// </summary>
        public void UpdateStudentInfo(string pStudentID, string pStudentName, string pImgUrl, IDbTransaction pTran)
        {
            // Overwrites both the name and the image, so a caller that wants to keep the image
            // must pass its current value.
            ExecuteNonQuery(@"update MS97_CmsStudent set StudentName=@StudentName,ImgUrl=@ImgUrl,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where TID=@StudentID", new { StudentName = pStudentName, ImgUrl = pImgUrl, CurrentUserInfo.PersonID, StudentID = pStudentID }, pTran);
        }

        /// <summary>
        /// 新建学生账号
        /// </summary>
        public void CreateStudentInfo(string pStudentID, string pStudentName, string pUsername, string pImgUrl, IDbTransaction pTran)
        {
            // The caller supplies StudentID, so it can link the new student to a class within the
            // same transaction. School and creator come from the current user. This method does
            // not check whether the username is taken; CheckStudent answers that beforehand.
            ExecuteNonQuery(@"insert into MS97_CmsStudent(TID,SchoolID,CreateDateTime,CreatePersonID,LastUpdateDateTime,LastUpdatePersonID,IsDelete,StudentName,Username,ImgUrl)
                values(@StudentID,@SchoolID,getdate(),@PersonID,getdate(),@PersonID,0,@StudentName,@Username,@ImgUrl)",
                new { StudentID = pStudentID, CurrentUserInfo.SchoolID, CurrentUserInfo.PersonID, StudentName = pStudentName, Username = pUsername, ImgUrl = pImgUrl }, pTran);
        }

        /// <summary>
        /// 把学生移出班级
        /// </summary>
        public void RemoveStudentForCmsClass(string pStudentID, string pCwClassID, IDbTransaction pTran)
        {
            // Marks only the link rows as deleted; the student account in MS97_CmsStudent remains.
            // If the student is not in the class, no row changes and no error is raised.
            ExecuteNonQuery(@"update MS96_CmsClass_Student set IsDelete=1,LastUpdateDateTime=getdate(),LastUpdatePersonID=@PersonID
                where IsDelete=0 and StudentID=@StudentID and CwClassID=@CwClassID",
                new { CurrentUserInfo.PersonID, StudentID = pStudentID, CwClassID = pCwClassID }, pTran);
        }
        #endregion
    }
}
