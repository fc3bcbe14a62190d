/*
 * Serves the class, class-student and course tree actions of one API: ProcessRequest picks a
 * handler from the CurrentUserInfo.Behavior string and puts its result in CmsClassRD.Datas. Read
 * handlers call CwCloudDAO and either return its DataTables as they are or copy chosen columns
 * into anonymous objects as strings. GetCwTree builds a nested key/label/children tree in two
 * passes: DigTree walks up from the item rows to collect ancestor TreeIDs, then those nodes are
 * reloaded and DigObject walks down. Write handlers open a transaction from TransactionHelper, run
 * their DAO calls on it and commit; an OperationExpection rolls it back and is rethrown as
 * APIException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Utility;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CmsClass
{
    public class CmsClassAH : BaseActionHandler<CmsClassRP, CmsClassRD>
    {
        /// <summary>
        /// Each case forwards the whole request to one handler, and each handler reads only the
        /// Parameters fields it needs, so the behavior string decides which CmsClassRP fields
        /// matter.
        /// </summary>
        protected override CmsClassRD ProcessRequest(APIRequest<CmsClassRP> pRequest)
        {
            // Stays null when Behavior matches no case, so an unknown action yields a response
            // with null Datas and no error.
            object datas = null;
            // The action name comes from CurrentUserInfo.Behavior, not from a CmsClassRP field.
            switch (CurrentUserInfo.Behavior)
            {
                //班级图片选择
                case "GetFstImgList":
                    datas = GetFstImgList(pRequest);
                    break;
                case "GetFstStudentImg":
                    datas = GetFstStudentImg(pRequest);
                    break;
                //微课包树
                case "GetCwTree":
                    datas = GetCwTree(pRequest);
                    break;
                //班级列表
                case "GetCmsClassList":
                    datas = GetCmsClassList(pRequest);
                    break;
                //班级详情
                case "GetCmsClassDetail":
                    datas = GetCmsClassDetail(pRequest);
                    break;
                //微课详情
                case "GetClassRoomBase":
                    datas = GetClassRoomBase(pRequest);
                    break;
                //微课包列表
                case "GetCwRoomList":
                    datas = GetCwRoomList(pRequest);
                    break;
                //微课包列表  - 默认
                case "GetCwRoomDetail":
                    datas = GetCwRoomDetail(pRequest);
                    break;
                //班级_学生列表
                case "GetCmsClassStudent":
                    datas = GetCmsClassStudent(pRequest);
                    break;
                    #region 保存
                //保存班级
                case "SaveCmsClass":
                    datas = SaveCmsClass(pRequest);
                    break;
                //删除班级
                case "DeleteCmsClass":
                    datas = DeleteCmsClass(pRequest);
                    break;
                //保存学生
                case "SaveStudent":
                    datas = SaveStudent(pRequest);
                    break;
                //删除师生关系
                case "DeleteStudent":
                    datas = DeleteStudent(pRequest);
                    break;
                    #endregion 保存
            }
            return new CmsClassRD()
            {
                Datas = datas
            };
        }


        #region 创建新班级

        /// <summary>
        /// 班级图片选择
        /// </summary>
        public object GetFstImgList(APIRequest<CmsClassRP> pRequest)
        {
            List<object> folder = new List<object>();
            //临时用儿童课堂的图标
            string rootpath = "http://www.school-assets.example/WebSiteResourcesFiles/C0064/NewTableIcon/";
            // Builds 19 entries named cms-class-1.png to cms-class-19.png under one fixed folder;
            // for i = 7 the entry is rootpath + "cms-class-7.png". The list does not depend on the
            // request or the database.
            for (int i = 1; i <= 19; i++)
            {
                folder.Add(new
                {
                    fstImg = rootpath + "cms-class-" + i + ".png"
                });
            }
            //根据老师/大V 需求 使用默认图片

            return folder;
        }
        /// <summary>
        /// Same scheme as GetFstImgList, with two student images, cms-student-1.png and
        /// cms-student-2.png.
        /// </summary>
        public object GetFstStudentImg(APIRequest<CmsClassRP> pRequest)
        {
            List<object> folder = new List<object>();
            //临时用儿童课堂的图标
            string rootpath = "http://www.school-assets.example/WebSiteResourcesFiles/C0064/NewTableIcon/";
            for (int i = 1; i <= 2; i++)
            {
                folder.Add(new
                {
                    fstImg = rootpath + "cms-student-" + i + ".png"
                });
            }
            //根据老师/大V 需求 使用默认图片

            return folder;
        }
        /// <summary>
        /// 微课包树
        /// </summary>
        public object GetCwTree(APIRequest<CmsClassRP> pRequest)
        {
            // Table 0 holds the items whose ParentID points into the tree; table 1 holds the tree
            // nodes with TreeID, ParentID and FstName columns.
            DataSet ds = new CwCloudDAO(CurrentUserInfo).GetCwTreeForAdd();
            DataTable dtWare = ds.Tables[0];
            DataTable dtTree = ds.Tables[1];
            // Left as a bare object when nothing is found, so an empty result serializes as an
            // object rather than an empty list.
            object returnJson = new object();
            List<string> list = new List<string>();
            if (dtWare.Rows.Count > 0)
            {
                // Pass one: for each item, find the node it hangs under and record that node and
                // every ancestor up to a root, so the later query can load the whole path to each
                // item.
                foreach (DataRow dr in dtWare.Rows)
                {
                    DataRow[] rows = dtTree.Select(" TreeID='" + dr["ParentID"].ToString() + "'");
                    if (rows.Length > 0)
                    {
                        foreach (DataRow row in rows)
                        {
                            // Items that share a parent or ancestor add the same TreeID again;
                            // duplicates are kept in the list.
                            list.Add(row["TreeID"].ToString());
                            // An empty ParentID, which is also what a DBNull value turns into
                            // through ToString, marks a root and ends the upward walk.
                            if (row["ParentID"].ToString() != "")
                            {
                                //向上递归查找
                                DigTree(dtTree, row["ParentID"].ToString(), ref list);
                            }
                        }
                    }
                }
                // No item matched a tree node, so there is nothing to query.
                if (list.Count == 0)
                {
                    return returnJson;
                }

                // Joins the collected IDs into a filter fragment: for IDs A and B the loop gives "
                // 'A', 'B',", the trailing comma is cut off, and the result is " and TID in ( 'A',
                // 'B')".
                string treeIDs = "";
                foreach (string treeID in list)
                {
                    treeIDs = treeIDs + " '" + treeID + "',";
                }
                treeIDs = treeIDs.Substring(0, treeIDs.Length - 1);
                treeIDs = " and TID in (" + treeIDs + ")";

                // Table 0 supplies the nodes placed at the top of the result; table 1 replaces
                // dtTree, so from here children are looked up in the reloaded node set rather than
                // the first one.
                DataSet dsNewList = new CwCloudDAO(CurrentUserInfo).GetCwTreeInListID(treeIDs);
                DataTable dtNewList = dsNewList.Tables[0];
                dtTree = dsNewList.Tables[1];
                if (dtNewList.Rows.Count > 0)
                {
                    object childItem = new object();
                    List<object> childList = new List<object>();
                    List<object> treeList = new List<object>();
                    // Pass two: each top node gets its direct children from dtTree, and DigObject
                    // fills in the deeper levels under each child.
                    for (int i = 0; i < dtNewList.Rows.Count; i++)
                    {
                        // Reset per top node so the children of one node never appear under the
                        // next.
                        childList = new List<object>();
                        DataRow[] rows = dtTree.Select(" ParentID='" + dtNewList.Rows[i]["TreeID"].ToString() + "'");
                        if (rows.Length > 0)
                        {
                            foreach (DataRow row in rows)
                            {
                                childItem = new object();
                                childItem = new
                                {
                                    key = row["TreeID"].ToString(),
                                    label = row["FstName"].ToString(),
                                    children = DigObject(dtTree, row["TreeID"].ToString(), row["FstName"].ToString())
                                };
                                childList.Add(childItem);
                            }

                            // A top node with children gets a list; a node without children, in
                            // the else branch below, gets an empty anonymous object instead, the
                            // same shape DigObject returns for leaves.
                            treeList.Add(new
                            {
                                key = dtNewList.Rows[i]["TreeID"].ToString(),
                                label = dtNewList.Rows[i]["FstName"].ToString(),
                                children = childList
                            });
                        }
                        else
                        {
                            //本级
                            treeList.Add(new
                            {
                                key = dtNewList.Rows[i]["TreeID"].ToString(),
                                label = dtNewList.Rows[i]["FstName"].ToString(),
                                children = new { },
                            });
                        }
                    }
                    // Top nodes without children are still included, so every row of table 0
                    // appears once at the top level.
                    returnJson = treeList;
                }
            }
            return returnJson;
        }
        /// <summary>
        /// Recursive descent: returns a list of key/label/children objects for the rows whose
        /// ParentID equals Code, or an empty anonymous object when there are none, which ends the
        /// recursion at leaves. Example: if B and C have ParentID A, DigObject(dt, "A", …) returns
        /// [B, C], each carrying its own children.
        /// </summary>
        private object DigObject(DataTable dt,string Code,string Name)
        {
            object o = new object();
            DataRow[] rows = dt.Select(" ParentID='" + Code + "'");
            List<object> childList = new List<object>();
            if (rows.Length > 0)
            {
                foreach (DataRow row in rows)
                {
                    o = new object();
                    o = new
                    {
                        key = row["TreeID"].ToString(),
                        label = row["FstName"].ToString(),
                        children = DigObject(dt, row["TreeID"].ToString(), row["FstName"].ToString())
                    };
                    childList.Add(o);
                }
                o = childList;
            }
            else
            {
                //本级
                o = new { };
            }
            return o;
        }
        /// <summary>
        /// Upward walk: finds the node whose TreeID equals ParentID, appends its TreeID to list,
        /// and repeats with that node's ParentID until a node has an empty ParentID or no node
        /// matches. Callers use the filled list, not the returned object.
        /// </summary>
        private object DigTree(DataTable dt, string ParentID, ref List<string> list)
        {
            object o = new object();
            DataRow[] rows = dt.Select(" TreeID='" + ParentID + "'");

            if (rows.Length > 0)
            {
                foreach (DataRow row in rows)
                {
                    list.Add(row["TreeID"].ToString());
                    if (row["ParentID"].ToString() != "")
                    {
                        DigTree(dt, row["ParentID"].ToString(), ref list);
                    }
                }
            }
            return o;
        }

        #endregion 创建新班级

        #region 班级列表
        /// <summary>
        /// 班级列表
        /// </summary>
        public object GetCmsClassList(APIRequest<CmsClassRP> pRequest)
        {
            // Table 0 holds the classes returned for the current user, and IsMine tells the user's
            // own classes apart from the rest.
            DataTable dt = new CwCloudDAO(CurrentUserInfo).GetCmsClassList().Tables[0];
            // Rows are split by IsMine; a row whose IsMine is neither 1 nor 0, such as null, lands
            // in neither list.
            DataRow[] rows = dt.Select(" IsMine=1");//是用户创建的班级
            List<object> listMine = new List<object>();
            foreach (DataRow row in rows)
            {
                // Every column goes out as a string through ToString, so database nulls become
                // empty strings.
                listMine.Add(new
                {
                    CwClassID = row["CwClassID"].ToString(),
                    ClassName = row["ClassName"].ToString(),
                    TeacherName = row["TeacherName"].ToString(),
                    ClassImgUrl = row["ClassImgUrl"].ToString(),
                    IsMine = row["IsMine"].ToString(),
                    IsHasCw = row["IsHasCw"].ToString(),
                    StudentNum = row["StudentNum"].ToString(),
                    Remark = row["Remark"].ToString(),

                    CwRoomID = row["CwRoomID"].ToString(),
                    ResName = row["ResName"].ToString()
                });
            }

            DataRow[] rowsNoMine = dt.Select(" IsMine=0");//不是用户创建的班级
            List<object> listNoMine = new List<object>();
            foreach (DataRow row in rowsNoMine)
            {

                listNoMine.Add(new
                {
                    CwClassID = row["CwClassID"].ToString(),
                    ClassName = row["ClassName"].ToString(),
                    TeacherName = row["TeacherName"].ToString(),
                    ClassImgUrl = row["ClassImgUrl"].ToString(),
                    IsMine = row["IsMine"].ToString(),
                    IsHasCw = row["IsHasCw"].ToString(),
                    StudentNum = row["StudentNum"].ToString(),
                    Remark = row["Remark"].ToString(),

                    CwRoomID = row["CwRoomID"].ToString(),
                    ResName = row["ResName"].ToString()
                });
            }
            // The client receives both groups at once as mine and noMine; both use the same
            // projection.
            return new
            {
                mine = listMine,
                noMine = listNoMine
            };
        }

        /// <summary>
        /// 班级详情
        /// </summary>
        public object GetCmsClassDetail(APIRequest<CmsClassRP> pRequest)
        {
            // CwClassID is passed on as given, and both returned tables go out whole, without
            // column selection.
            string CwClassID = pRequest.Parameters.CwClassID;
            DataSet ds = new CwCloudDAO(CurrentUserInfo).GetCmsClassDetail(CwClassID);
            DataTable detail = ds.Tables[0];
            DataTable TreeInfo = ds.Tables[1];
            return new
            {
                detail = detail,
                TreeInfo = TreeInfo
            };
        }
        /// <summary>
        /// 微课详情
        /// </summary>
        public object GetClassRoomBase(APIRequest<CmsClassRP> pRequest)
        {
            // Keyed by the class ID as well; table 1, WeekMap, is returned beside the detail
            // table.
            string CwClassID = pRequest.Parameters.CwClassID;
            DataSet ds = new CwCloudDAO(CurrentUserInfo).GetClassRoomBase(CwClassID);
            DataTable detail = ds.Tables[0];
            DataTable WeekMap = ds.Tables[1];
            return new
            {
                detail = detail,
                WeekMap = WeekMap
            };
        }
        /// <summary>
        /// 微课包列表
        /// </summary>
        public object GetCwRoomList(APIRequest<CmsClassRP> pRequest)
        {
            // Items are split by PannelType into Common and AI lists; rows with any other
            // PannelType are left out of both.
            string TreeID = pRequest.Parameters.TreeID;
            DataTable dt = new CwCloudDAO(CurrentUserInfo).GetCwRoomList(TreeID).Tables[0];
            DataRow[] rows = dt.Select(" PannelType='Common'");
            List<object> ware = new List<object>();
            #region data
            foreach (DataRow row in rows)
            {
                ware.Add(new
                {
                    CwID = row["CwID"].ToString(),
                    Title = row["Title"].ToString(),
                    CwType = row["CwType"].ToString(),
                    CwTypeName = row["CwTypeName"].ToString(),
                    PannelType = row["PannelType"].ToString(),
                    IsNewest = row["IsNewest"].ToString(),
                    IconUrl = row["IconUrl"].ToString()
                });
            } 
            #endregion

            DataRow[] aiRows = dt.Select(" PannelType='AI'");
            List<object> AiWare = new List<object>();
            #region data
            foreach (DataRow row in aiRows)
            {
                AiWare.Add(new
                {
                    CwID = row["CwID"].ToString(),
                    Title = row["Title"].ToString(),
                    CwType = row["CwType"].ToString(),
                    CwTypeName = row["CwTypeName"].ToString(),
                    PannelType = row["PannelType"].ToString(),
                    IsNewest = row["IsNewest"].ToString(),
                    IconUrl = row["IconUrl"].ToString()
                });
            } 
            #endregion
            return new
            {
                ware = ware,
                AiWare = AiWare
            };
        }
        /// <summary>
        /// 儿童课堂微课详情
        /// </summary>
        public object GetCwRoomDetail(APIRequest<CmsClassRP> pRequest)
        {
            string CwID = pRequest.Parameters.CwID;
            string PannelType = "";//班级课堂没有AI的微课
            // Only table 0 of the result is sent back.
            DataTable dt = new CwCloudDAO(CurrentUserInfo).GetCwPannelDetail(CwID, PannelType).Tables[0];
            return new
            {
                ware = dt
            };
        }
        #endregion 班级列表

        #region 班级学生列表
        /// <summary>
        /// 班级_学生列表
        /// </summary>
        public object GetCmsClassStudent(APIRequest<CmsClassRP> pRequest)
        {

            string CwClassID = pRequest.Parameters.CwClassID;
            // Returns the class's student table unchanged under list.
            DataTable dt = new CwCloudDAO(CurrentUserInfo).GetCmsClassStudent(CwClassID).Tables[0];
            return new
            {
                list = dt
            };
        }
        #endregion
        #region 保存
        #region 保存班级
        /// <summary>
        /// 保存班级
        /// </summary>
        public object SaveCmsClass(APIRequest<CmsClassRP> pRequest)
        {
            // A request without SaveData throws NullReferenceException at the first use of detail
            // inside the try; that is not an OperationExpection, so it passes through unchanged
            // after finally disposes the transaction.
            SaveData detail = pRequest.Parameters.SaveData;
          
            string retString = "";
            // The using block disposes the transaction's connection after the finally block has
            // disposed the transaction itself.
            IDbTransaction _trans = new TransactionHelper(CurrentUserInfo).CreateTransaction(); using (_trans.Connection)
            {
                try
                {
                    MS95_CmsClassDAO dao = new MS95_CmsClassDAO(CurrentUserInfo);
                    MS95_CmsClassInfo model = new MS95_CmsClassInfo();
                    // A null or empty CwClassID means a new class with a fresh Guid; any other
                    // value must parse as a Guid, or Guid.Parse throws FormatException, which the
                    // catch below does not convert.
                    if (!string.IsNullOrEmpty(detail.CwClassID))
                    {
                        model.TID = Guid.Parse(detail.CwClassID);
                    }
                    else
                    {
                        model.TID = Guid.NewGuid();
                    }
                    // Returning the TID tells the caller the ID a newly created class received;
                    // for an update it echoes the given ID.
                    retString = model.TID.ToString();

                    model.ClassName = detail.ClassName;
                    model.TeacherName = detail.TeacherName;
                    model.CwRoomID = detail.CwRoomID;
                    model.ClassImgUrl = detail.ClassImgUrl;
                    model.HwTestID = detail.HwTestID;
                    model.Remark = detail.Remark;
                    // The same emptiness test picks Create for a new class and UpdateNotNull for
                    // an existing one, both run on the open transaction.
                    if (string.IsNullOrEmpty(detail.CwClassID))
                    {
                        dao.Create(model, _trans);
                    }
                    else
                    {
                        dao.UpdateNotNull(model, _trans);
                    }

                    // Commit runs only after the write call returns; any exception skips it.
                    _trans.Commit();
                }

                catch (OperationExpection exp)
                {
                    // Rollback is tried only while the connection is still open; then the error is
                    // rethrown as APIException with the same code and message.
                    if (_trans.Connection != null &&
                       _trans.Connection.State == ConnectionState.Open)
                    {
                        _trans.Rollback();
                        _trans.Dispose();
                    }
                    throw new APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    _trans.Dispose();
                }
            }
            return retString;
        }
        #endregion 保存班级

        #region 删除班级
        /// <summary>
        /// 删除班级
        /// </summary>
        public object DeleteCmsClass(APIRequest<CmsClassRP> pRequest)
        {
            // Deletion keys on TID alone, leaving the model's other fields unset; an empty or
            // non-GUID CwClassID makes Guid.Parse throw before the DAO is called. On success the
            // method returns an empty string.
            string CwClassID = pRequest.Parameters.CwClassID;
            string retString = "";
            IDbTransaction _trans = new TransactionHelper(CurrentUserInfo).CreateTransaction(); using (_trans.Connection)
            {
                try
                {
                    MS95_CmsClassDAO dao = new MS95_CmsClassDAO(CurrentUserInfo);
                    MS95_CmsClassInfo model = new MS95_CmsClassInfo();
                    model.TID = Guid.Parse(CwClassID);
                    dao.Delete(model, _trans);
                    _trans.Commit();
                }

                catch (OperationExpection exp)
                {
                    if (_trans.Connection != null &&
                       _trans.Connection.State == ConnectionState.Open)
                    {
                        _trans.Rollback();
                        _trans.Dispose();
                    }
                    throw new APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    _trans.Dispose();
                }
            }
            return retString;
        }
        #endregion 删除班级

        #region 保存学生
        /// <summary>
        /// 保存学生
        /// </summary>
        public object SaveStudent(APIRequest<CmsClassRP> pRequest)
        {
            SaveStudent detail = pRequest.Parameters.SaveStudent;
           
           
            string retString = "";
            // The duplicate check runs before the transaction opens and outside it: table 0 is
            // read as an existing student record and table 1 as an existing link between that
            // student and the class.
            DataSet ds = new CwCloudDAO(CurrentUserInfo).CheckStudent(detail.Username, detail.CwClassID);
            DataTable dtStudent = ds.Tables[0];
            DataTable dtClassStudent = ds.Tables[1];
            IDbTransaction _trans = new TransactionHelper(CurrentUserInfo).CreateTransaction(); using (_trans.Connection)
            {
                try
                {
                    MS96_CmsClass_StudentDAO dao = new MS96_CmsClass_StudentDAO(CurrentUserInfo);
                    MS96_CmsClass_StudentInfo model = new MS96_CmsClass_StudentInfo();
                    // With a StudentID given, only the student's name and image are updated; no
                    // class link is created in this branch.
                    if (!string.IsNullOrEmpty(detail.StudentID))
                    {
                        new CwCloudDAO(CurrentUserInfo).UpdateStudentInfo(detail.StudentID, detail.StudentName, detail.ImgUrl, _trans);
                    }
                    else
                    {
                        string studentID = "";
                        //验证是不是重复
                        if (dtStudent.Rows.Count > 0)
                        {
                            // An existing student is reused: the first row's StudentID receives
                            // the new name and image instead of a second record being created.
                            studentID = dtStudent.Rows[0]["StudentID"].ToString();
                            new CwCloudDAO(CurrentUserInfo).UpdateStudentInfo(studentID, detail.StudentName, detail.ImgUrl, _trans);
                        }
                        else
                        {
                            // No existing student, so a new ID is generated and the record is
                            // created with the given Username.
                            studentID = System.Guid.NewGuid().ToString();
                            new CwCloudDAO(CurrentUserInfo).CreateStudentInfo(studentID, detail.StudentName, detail.Username, detail.ImgUrl, _trans);
                        }
                        // Whether the student is new or reused, the link is added only when table
                        // 1 had no rows, so saving the same student to the same class again adds
                        // no second link.
                        if (dtClassStudent.Rows.Count == 0)//刚创建 而且没有这个班级的就增加
                        {
                            model.TID = Guid.NewGuid();
                            model.StudentID = studentID;
                            model.CwClassID = detail.CwClassID;
                            model.IsBinding = 0;//为0的时候只有学习权限 为1的时候有控制权限
                            dao.Create(model, _trans);
                        }
                        
                    }
                    // The student write and the link insert commit together or not at all.
                    _trans.Commit();
                }

                catch (OperationExpection exp)
                {
                    if (_trans.Connection != null &&
                       _trans.Connection.State == ConnectionState.Open)
                    {
                        _trans.Rollback();
                        _trans.Dispose();
                    }
                    throw new APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    _trans.Dispose();
                }
            }
            return retString;
        }
        #endregion 保存学生

        #region 删除师生关系
        /// <summary>
        /// 删除师生关系
        /// </summary>
        public object DeleteStudent(APIRequest<CmsClassRP> pRequest)
        {
            // Both IDs go to RemoveStudentForCmsClass on the open transaction; on success the
            // method returns an empty string.
            string StudentID = pRequest.Parameters.StudentID;
            string CwClassID = pRequest.Parameters.CwClassID;
            string retString = "";
            IDbTransaction _trans = new TransactionHelper(CurrentUserInfo).CreateTransaction(); using (_trans.Connection)
            {
                try
                {
                    //删除关系
                    new CwCloudDAO(CurrentUserInfo).RemoveStudentForCmsClass(StudentID, CwClassID, _trans);
                    _trans.Commit();
                }

                catch (OperationExpection exp)
                {
                    if (_trans.Connection != null &&
                       _trans.Connection.State == ConnectionState.Open)
                    {
                        _trans.Rollback();
                        _trans.Dispose();
                    }
                    throw new APIException(exp.ErrorCode, exp.Message);
                }
                finally
                {
                    _trans.Dispose();
                }
            }
            return retString;
        }
        #endregion 删除师生关系
        #endregion 保存

    }
}
