/*
 * Handles the courseware model API. ProcessRequest picks one method by the behavior name in
 * CurrentUserInfo and wraps its result in CwModelRD.Datas. Read methods query CwCloudDAO or
 * QuestionBankDAO and return DataTables, or anonymous objects built from them, adding WHERE
 * fragments whose values pass through EscapeSql. Write methods each open a transaction from
 * TransactionHelper, fill an entity with the fields they mean to set, create or update it
 * depending on whether an id was supplied, and commit. A model's step details carry its id as
 * ModelID, while its Label column holds comma-separated label numbers that are resolved against
 * the label table on read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALMERO.ApplicationService.Base;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.Entity;

namespace DALMERO.ApplicationService.Module.ModuleAPI.CMS.CwModel
{

    /// <summary>
    /// 课件模型服务
    /// </summary>
    public class CwModelAH : BaseActionHandler<CwModelRP, CwModelRD>
    {
        /// <summary>
        /// 功能要点：如何处理请求
        /// 注意事项：复杂的逻辑内部通过调用BLL以及其他的类库来实现，此处只做简要的处理流向分析，避免此函数过于庞大
        /// </summary>
        /// <param name="pRequest">接口通讯对象</param>
        /// <returns></returns>
        protected override CwModelRD ProcessRequest(APIRequest<CwModelRP> pRequest)
        {
            Object data = null;

            // Each case maps one behavior name to the method of the same name. An unmatched name
            // reaches default and returns a response whose Datas is null.
            switch (CurrentUserInfo.Behavior)
            {
                case "GetLabel":
                    data = GetLabel(pRequest);
                    break;
                case "GetCwGameSence":
                    data = GetCwGameSence(pRequest);
                    break;
                case "GetCwType":
                    data = GetCwType(pRequest);
                    break;
                case "GetCwAIType":
                    data = GetCwAIType(pRequest);
                    break;
                case "GetLabelForUpdate":
                    data = GetLabelForUpdate(pRequest);
                    break;
                case "GetCwModelList":
                    data = GetCwModelList(pRequest);
                    break;
                case "GetCwModelDtlOne":
                    data = GetCwModelDtlOne(pRequest);
                    break;
                case "GetCwModelDtlSec":
                    data = GetCwModelDtlSec(pRequest);
                    break;
                case "GetExamList":
                    data = GetExamList(pRequest);
                    break;
                case "SaveModelOne":
                    data = SaveModelOne(pRequest);
                    break;
                case "SaveModelTwo":
                    data = SaveModelTwo(pRequest);
                    break;
                case "SaveModelSecDetail":
                    data = SaveModelSecDetail(pRequest);
                    break;
                case "SortSecDetail":
                    data = SortSecDetail(pRequest);
                    break;
                case "DeleteSecDetail":
                    data = DeleteSecDetail(pRequest);
                    break;
                case "ReleaseCwOrNot":
                    data = ReleaseCwOrNot(pRequest);
                    break;
                case "DeleteCwModel":
                    data = DeleteCwModel(pRequest);
                    break;
                case "SaveLabel":
                    data = SaveLabel(pRequest);
                    break;
                case "DeleteLabel":
                    data = DeleteLabel(pRequest);
                    break;
                default:
                    break;
            }
            return new CwModelRD()
            {
                Datas = data,
            };
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so a value can sit inside a quoted SQL literal built by
            // concatenation. Callers check for null or empty first, since Replace on a null string
            // throws.
            return value.Replace("'", "''");
        }
        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetLabel(APIRequest<CwModelRP> pRequest)
        {

            // Returns only the first table of the DAO result; no request parameter is read.
            return new DAL.Module.CwCloudDAO(CurrentUserInfo).GetLabel().Tables[0];
        }

        /// <summary>
        /// 获取游戏场景
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwGameSence(APIRequest<CwModelRP> pRequest)
        {
            string scenetype = pRequest.Parameters.SceneType;
            // SceneType is passed to the DAO unchanged. GetCwAIType reuses the same query with a
            // fixed argument.
            return new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwGameScene(scenetype).Tables[0];
        }

        /// <summary>
        /// 获取场景模式
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwAIType(APIRequest<CwModelRP> pRequest)
        {
            // Runs the same scene query as GetCwGameSence, with the scene type fixed to mode.
            return new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwGameScene("mode").Tables[0];
        }
        /// <summary>
        /// 云课件类型mooc,二级/三级知识点
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwType(APIRequest<CwModelRP> pRequest)
        {
            return new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwType().Tables[0];
        }
        /// <summary>
        /// 获取标签，用于创建标签的时候判断标签已存在
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetLabelForUpdate(APIRequest<CwModelRP> pRequest)
        {
            // Uses the no-argument overload. SaveLabel calls an overload that takes a label name,
            // to look for an existing label before creating one.
            DataTable dtlist = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetLabelForUpdate().Tables[0];
            return new { Data = dtlist };
        }
        /// <summary>
        /// 获取模型列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwModelList(APIRequest<CwModelRP> pRequest)
        {
            string beginDate = pRequest.Parameters.BeginDate;
            string endDate = pRequest.Parameters.EndDate;
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            // Page 2 with size 20 gives resultFrom 20 and resultTo 40. A page index or size of 0
            // yields zero or negative bounds, which are passed to the DAO as they are.
            int resultFrom = (pageIndex - 1) * pageNum;
            int resultTo = pageIndex * pageNum;

            string condition = pRequest.Parameters.Condition;
            string isMine = pRequest.Parameters.IsMine;
            string labelNo = pRequest.Parameters.LabelNo;
            string releaseType = pRequest.Parameters.ReleaseType;
            string cwtype = pRequest.Parameters.CwType;
            string stringWhere = "";

            // Title search uses LIKE with the text wrapped in percent signs, so it matches
            // anywhere in CwTitle.
            if (!string.IsNullOrEmpty(condition))
            {
                stringWhere += " and c.CwTitle like '%" + EscapeSql(condition) + "%'";
            }
            // For this field and the ones after it, an empty value or -1 means no filter. The
            // label number is matched with LIKE because a model's Label column lists several
            // numbers; the other fields need an exact match.
            if (!string.IsNullOrEmpty(isMine) && isMine != "-1")
            {
                stringWhere += " and c.IsMine='" + EscapeSql(isMine) + "'";
            }
            if (!string.IsNullOrEmpty(labelNo) && labelNo != "-1")
            {
                stringWhere += " and c.LabelNo like '%" + EscapeSql(labelNo) + "%'";
            }
            if (!string.IsNullOrEmpty(releaseType) && releaseType != "-1")
            {
                stringWhere += " and c.IsRes='" + EscapeSql(releaseType) + "'";
            }
            if (!string.IsNullOrEmpty(cwtype) && cwtype != "-1")
            {
                stringWhere += " and c.CwType='" + EscapeSql(cwtype) + "'";
            }

            // Every fragment begins with and, so the fragments extend a WHERE clause inside the
            // DAO. An empty stringWhere applies no extra filter.
            DataSet dts = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwModelList(resultFrom, resultTo, stringWhere);
            DataTable dtlist = dts.Tables[0];   //数据集
            // Table 1 holds the total row count in a single cell. It is returned as a string next
            // to the page rows so the client can compute the number of pages.
            string totalNum = dts.Tables[1].Rows[0][0].ToString();   //总数
            return new { CwModelList = dtlist, TotalNum = totalNum };
        }
        /// <summary>
        /// 获取模型详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwModelDtlOne(APIRequest<CwModelRP> pRequest)
        {
            string modelId = pRequest.Parameters.ModelID;
            // GetCwModelDtlSec reads the same three-table result: the model row, its detail rows
            // and the label lookup table.
            DataSet dts = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwModelDtl(modelId);
            DataTable dtModel = dts.Tables[0];
            DataTable dtModelDetail = dts.Tables[1];
            DataTable dtlbl = dts.Tables[2];
            string imgUrl = "";
            string fileUrl = "";
            string fileName = "";
            string pktype = "";
            string pkmode = "";
            string testcode = "";
            string pksceneurl = "";
            string pkSceneImg = "";
            // The step-one view reads only the first detail row. With no detail rows, the file and
            // PK fields stay empty strings.
            if (dtModelDetail.Rows.Count > 0)
            {
                imgUrl = dtModelDetail.Rows[0]["ImgUrl"].ToString();
                fileUrl = dtModelDetail.Rows[0]["FileUrl"].ToString();
                fileName = dtModelDetail.Rows[0]["FileName"].ToString();
                pktype = dtModelDetail.Rows[0]["PKType"].ToString();
                pkmode = dtModelDetail.Rows[0]["PKMode"].ToString();
                testcode = dtModelDetail.Rows[0]["TestCode"].ToString();
                pksceneurl = dtModelDetail.Rows[0]["PKSceneUrl"].ToString();
                pkSceneImg = dtModelDetail.Rows[0]["PKSceneImg"].ToString();
            }
            object model = new object();
            List<object> lbllist = new List<object>();
            if (dtModel.Rows.Count > 0)
            {
                // Label holds label numbers separated by commas. Each number is looked up in the
                // label table; unmatched numbers are dropped and the stored order is kept. For
                // example, "3,7" with only 7 in the table yields a single entry, for 7.
                string lbl = dtModel.Rows[0]["Label"].ToString();

                if (!string.IsNullOrEmpty(lbl))
                {
                    string[] arrlbl = lbl.Split(new char[] { ',' });
                    foreach (string item in arrlbl)
                    {
                        DataRow[] labelRows = dtlbl.Select(" LabelNo='" + item + "'");
                        if (labelRows.Length > 0)
                        {
                            lbllist.Add(new
                            {
                                LabelNo = item,
                                LabelName = labelRows[0]["LabelName"].ToString()
                            });
                        }
                    }
                }
                // If the model row is missing, model stays a bare object, so Data comes back empty
                // instead of raising an error.
                model = new
                {
                    ModelID = dtModel.Rows[0]["ModelID"].ToString(),
                    CwNo = dtModel.Rows[0]["CwNo"].ToString(),
                    CwTitle = dtModel.Rows[0]["CwTitle"].ToString(),
                    CwType = dtModel.Rows[0]["CwType"].ToString(),
                    Describe = dtModel.Rows[0]["Describe"].ToString(),
                    ImgUrl = imgUrl,
                    FileUrl = fileUrl,
                    FileName = fileName,
                    PKType = pktype,
                    PKMode = pkmode,
                    TestCode = testcode,
                    PKSceneUrl = pksceneurl,
                    PKSceneImg = pkSceneImg,
                    LabelList = lbllist,
                };
            }
            return new
            {
                Data = model,
            };
        }
        /// <summary>
        /// 获取模型详情，第二步和第三部
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetCwModelDtlSec(APIRequest<CwModelRP> pRequest)
        {
            string modelId = pRequest.Parameters.ModelID;
            DataSet dts = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetCwModelDtl(modelId);
            DataTable dtModel = dts.Tables[0];
            DataTable dtModelDetail = dts.Tables[1];
            DataTable dtlbl = dts.Tables[2];
            List<object> detaillist = new List<object>();
            List<object> lbllist = new List<object>();
            object model = new object();
            if (dtModel.Rows.Count > 0)
            {
                string lbl = dtModel.Rows[0]["Label"].ToString();
                if (!string.IsNullOrEmpty(lbl))
                {
                    string[] arrlbl = lbl.Split(new char[] { ',' });
                    foreach (string item in arrlbl)
                    {
                        DataRow[] labelRows = dtlbl.Select(" LabelNo='" + item + "'");
                        if (labelRows.Length > 0)
                        {
                            lbllist.Add(new
                            {
                                LabelNo = item,
                                LabelName = labelRows[0]["LabelName"].ToString()
                            });
                        }
                    }
                }
                // Unlike step one, every detail row becomes an entry, in the order the DAO returns
                // them. sort is copied as text and is not used to reorder the list here.
                foreach (DataRow item in dtModelDetail.Rows)
                {
                    detaillist.Add(new
                    {
                        DetailID = item["DetailID"].ToString(),
                        ModelID = item["ModelID"].ToString(),
                        Title = item["Title"].ToString(),
                        Describe = item["Describe"].ToString(),
                        ImgUrl = item["ImgUrl"].ToString(),
                        FileUrl = item["FileUrl"].ToString(),
                        FileName = item["FileName"].ToString(),
                        ImgName = item["ImgName"].ToString(),
                        sort = item["sort"].ToString(),


                    });
                }

                // Returns the model header with its resolved labels and all its step details. File
                // and image fields live only in the detail entries at this level.
                model = new
                {
                    ModelID = dtModel.Rows[0]["ModelID"].ToString(),
                    CwNo = dtModel.Rows[0]["CwNo"].ToString(),
                    CwTitle = dtModel.Rows[0]["CwTitle"].ToString(),
                    CwType = dtModel.Rows[0]["CwType"].ToString(),
                    Describe = dtModel.Rows[0]["Describe"].ToString(),
                    LabelList = lbllist,
                    DetailConetnt = detaillist,
                };
            }
            return new
            {
                Data = model,
            };
        }
        /// <summary>
        /// 获取题库列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetExamList(APIRequest<CwModelRP> pRequest)
        {
            int pageIndex = pRequest.Parameters.PageIndex;
            int pageNum = pRequest.Parameters.PageNum;
            int resultFrom = (pageIndex - 1) * pageNum;
            int resultTo = pageIndex * pageNum;
            string Condition = pRequest.Parameters.Condition;
            string stringWhere = "";
            string examType = pRequest.Parameters.ExamType;
            string examMode = pRequest.Parameters.ExamMode;
            string editionType = pRequest.Parameters.EditionType;
            string TreeCodeList = pRequest.Parameters.IsMine;

            // Only questions with IsUse = 1 are listed. This condition is always added, so
            // stringWhere is never empty here.
            stringWhere += " and t.IsUse = 1";
            if (!string.IsNullOrEmpty(examType) && examType != "-1")
            {
                stringWhere += " and t.[Type]='" + EscapeSql(examType) + "'";
            }
            if (!string.IsNullOrEmpty(examMode) && examMode != "-1")
            {
                stringWhere += " and t.Mode='" + EscapeSql(examMode) + "'";
            }
            if (!string.IsNullOrEmpty(editionType) && editionType != "-1")
            {
                stringWhere += " and t.EditionType like '%" + EscapeSql(editionType) + "%'";
            }
            if (!string.IsNullOrEmpty(Condition))
            {
                // The same search text may match either the test name or the exam code.
                stringWhere += " and (t.TestName like '%" + EscapeSql(Condition) + "%' or t.ExamCode like '%" + EscapeSql(Condition) + "%' )";
            }


            // QuestionBankDAO takes the WHERE fragment first and the row bounds after it, the
            // reverse of CwCloudDAO.GetCwModelList. The rows are returned under the key
            // CwModelList, the same key the model list uses.
            DataSet dts = new DAL.Module.QuestionBankDAO(CurrentUserInfo).GetExamListForCwSelected(stringWhere, resultFrom, resultTo);
            DataTable dtlist = dts.Tables[0];   //数据集
            string totalNum = dts.Tables[1].Rows[0][0].ToString();   //总数
            return new { CwModelList = dtlist, TotalNum = totalNum };
        }
        /// <summary>
        /// 保存模型第一步
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveModelOne(APIRequest<CwModelRP> pRequest)
        {
            SaveData data = pRequest.Parameters.SaveData;
            string modelid = "";

            string detailid = "";
            // For an existing model, the id of its detail row is looked up before the transaction
            // opens. Step one then edits that row instead of adding a second one; if no row is
            // found, a new detail row is created below.
            if (!string.IsNullOrEmpty(data.ModeID))
            {
                DataTable dtdetail = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetModeDetailForUpdate(data.ModeID).Tables[0];
                if (dtdetail.Rows.Count > 0)
                {
                    detailid = dtdetail.Rows[0]["TID"].ToString();
                }
            }

            // The connection belongs to the transaction. The using block closes it when the method
            // leaves, whether it committed or threw.
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    MS84_CwModelDAO dao = new MS84_CwModelDAO(CurrentUserInfo);
                    MS84_CwModelInfo model = new MS84_CwModelInfo();
                    if (!string.IsNullOrEmpty(data.ModeID))
                    {
                        // Guid.Parse requires ModeID to be in GUID format.
                        model.TID = Guid.Parse(data.ModeID);
                    }
                    else
                    {
                        model.TID = Guid.NewGuid();
                        string time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        // A new model's CwNo comes from the current time: the 17-digit
                        // yyyyMMddHHmmssfff string with its two century digits removed, leaving 15
                        // digits.
                        model.CwNo = time.Substring(2, time.Length - 2);
                        // New models start unreleased, with IsRes 0; ReleaseCwOrNot changes this
                        // later.
                        model.IsRes = 0;
                        // A ppt-type model gets one status string and every other type gets
                        // another. CwType is lower-cased for the check, so PPT matches as well.
                        if (data.CwType.ToLower() == "ppt")
                        {
                            model.CwStatus = "待转换";
                        }
                        else
                        {
                            model.CwStatus = "已完成";
                        }
                    }
                    // The id is kept before the writes, because it serves both as the detail's
                    // ModelID and as the return value.
                    modelid = model.TID.ToString();
                    model.CwTitle = data.CwTitle;
                    model.CwType = data.CwType;
                    model.Describe = data.Describe;
                    model.Label = data.Label;

                    // On edit, the entity carries only TID, title, type, description and label.
                    // CwNo, IsRes and CwStatus stay unset on the entity passed to UpdateNotNull.
                    if (string.IsNullOrEmpty(data.ModeID))
                    {
                        dao.Create(model, _transaction);
                    }
                    else
                    {
                        dao.UpdateNotNull(model, _transaction);
                    }

                    TS84_01_CwModelDetailDAO daoDetail = new TS84_01_CwModelDetailDAO(CurrentUserInfo);
                    TS84_01_CwModelDetailInfo detail = new TS84_01_CwModelDetailInfo();
                    // detailid is non-empty only when the lookup before the transaction found a
                    // detail row for this model.
                    if (!string.IsNullOrEmpty(detailid))
                    {
                        detail.TID = Guid.Parse(detailid);
                    }
                    else
                    {
                        detail.TID = Guid.NewGuid();
                        // A newly created first-step detail starts at sort 0.
                        detail.sort = 0;
                    }

                    detail.ModelID = modelid;
                    detail.ImgUrl = data.FstImgUrl;
                    detail.FileName = data.FileName;
                    detail.FileUrl = data.FileUrl;
                    detail.PKType = data.PKType;
                    detail.PKMode = data.PKMode;
                    detail.TestCode = data.TestCode;
                    if (string.IsNullOrEmpty(detailid))
                    {
                        daoDetail.Create(detail, _transaction);
                    }
                    else
                    {
                        daoDetail.UpdateNotNull(detail, _transaction);
                    }

                    // Commit comes after both the model write and the detail write, so the two are
                    // committed together.
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    // Rollback is attempted only while the connection is still open. The DAO's
                    // OperationExpection is then rethrown as an APIException with the same code
                    // and message. Exceptions of any other type are not caught here.
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    // finally disposes the transaction on every path, both after a commit and
                    // after the catch has rethrown.
                    _transaction.Dispose();
                }
            }
            // Returns the new or existing model id as a string; it can be sent back as ModeID to
            // edit the same model.
            return modelid;
        }
        /// <summary>
        /// 保存模型第二步
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveModelTwo(APIRequest<CwModelRP> pRequest)
        {
            // Step two repeats step one's create-or-update of the model but does not touch any
            // detail row.
            SaveDataSec data = pRequest.Parameters.SaveDataSec;
            string modelid = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    MS84_CwModelDAO dao = new MS84_CwModelDAO(CurrentUserInfo);
                    MS84_CwModelInfo model = new MS84_CwModelInfo();
                    if (!string.IsNullOrEmpty(data.ModeID))
                    {
                        model.TID = Guid.Parse(data.ModeID);

                    }
                    else
                    {
                        model.TID = Guid.NewGuid();
                        string time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        model.CwNo = time.Substring(2, time.Length - 2);
                        model.IsRes = 0;
                        if (data.CwType.ToLower() == "ppt")
                        {
                            model.CwStatus = "待转换";
                        }
                        else
                        {
                            model.CwStatus = "已完成";
                        }
                    }


                    modelid = model.TID.ToString();
                    model.CwTitle = data.CwTitle;
                    model.CwType = data.CwType;
                    model.Describe = data.Describe;
                    model.Label = data.Label;

                    if (string.IsNullOrEmpty(data.ModeID))
                    {
                        dao.Create(model, _transaction);
                    }
                    else
                    {
                        dao.UpdateNotNull(model, _transaction);
                    }




                    // Only the model row has been written when this commit runs.
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return modelid;
        }
        /// <summary>
        /// 保存模型步骤详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveModelSecDetail(APIRequest<CwModelRP> pRequest)
        {
            SaveSecDetail data = pRequest.Parameters.SaveSecDetail;
            string detailid = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    TS84_01_CwModelDetailDAO dao = new TS84_01_CwModelDetailDAO(CurrentUserInfo);
                    // Every payload field is copied, so an update sends all of them to
                    // UpdateNotNull. SortSecDetail, by contrast, sets only sort.
                    TS84_01_CwModelDetailInfo entity = new TS84_01_CwModelDetailInfo();
                    // ModeID becomes the detail's ModelID, which ties the step to its model.
                    entity.ModelID = data.ModeID;
                    entity.Title = data.Title;
                    entity.Describe = data.Describe;
                    entity.ImgUrl = data.ImgUrl;
                    entity.FileUrl = data.FileUrl;
                    entity.FileName = data.FileName;
                    entity.PKType = data.PKType;
                    entity.PKMode = data.PKMode;
                    entity.TestCode = data.TestCode;
                    // ImgName is stored in the entity's RM2 field.
                    entity.RM2 = data.ImgName;
                    entity.sort = data.sort;
                    // A supplied DetailID updates that step; without one, a new step with a fresh
                    // id is created. Either way the step's id is returned.
                    if (!string.IsNullOrEmpty(data.DetailID))
                    {
                        entity.TID = Guid.Parse(data.DetailID);
                        detailid = entity.TID.ToString();
                        dao.UpdateNotNull(entity, _transaction);
                    }
                    else
                    {
                        entity.TID = Guid.NewGuid();
                        detailid = entity.TID.ToString();
                        dao.Create(entity, _transaction);
                    }
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return detailid;
        }
        /// <summary>
        /// 模型步骤详情排序
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SortSecDetail(APIRequest<CwModelRP> pRequest)
        {
            string detailid = pRequest.Parameters.DetailID;
            int sort = pRequest.Parameters.Sort;
            string resultstr = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    TS84_01_CwModelDetailDAO dao = new TS84_01_CwModelDetailDAO(CurrentUserInfo);
                    TS84_01_CwModelDetailInfo entity = new TS84_01_CwModelDetailInfo();
                    // Only TID and sort are set, so each call changes the sort value of one step.
                    // Reordering several steps takes one call per step.
                    entity.TID = Guid.Parse(detailid);
                    entity.sort = sort;
                    dao.UpdateNotNull(entity, _transaction);
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            // Returns an empty string on success; failures surface as exceptions.
            return resultstr;
        }
        /// <summary>
        /// 删除模型列表下的子模型详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteSecDetail(APIRequest<CwModelRP> pRequest)
        {
            string detailid = pRequest.Parameters.DetailID;
            string resultstr = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    TS84_01_CwModelDetailDAO dao = new TS84_01_CwModelDetailDAO(CurrentUserInfo);
                    TS84_01_CwModelDetailInfo entity = new TS84_01_CwModelDetailInfo();
                    // Deletes a single step detail row, identified by its id.
                    entity.TID = Guid.Parse(detailid);
                    dao.Delete(entity, _transaction);
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return resultstr;

        }
        /// <summary>
        /// 模型设置发布，资源或者手机端可见
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object ReleaseCwOrNot(APIRequest<CwModelRP> pRequest)
        {
            string modelid = pRequest.Parameters.ModelID;
            int isRelease = pRequest.Parameters.IsRelease;
            string resultstr = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    // An empty ModelID skips both the update and the commit, and the method still
                    // returns an empty string.
                    if (!string.IsNullOrEmpty(modelid))
                    {
                        MS84_CwModelDAO dao = new MS84_CwModelDAO(CurrentUserInfo);
                        MS84_CwModelInfo entity = new MS84_CwModelInfo();
                        entity.TID = Guid.Parse(modelid);
                        entity.IsRes = isRelease;
                        // Releasing (IsRelease 1) also stamps EditionNo with RS followed by the
                        // same 15-digit timestamp used for CwNo. Any other value, such as 0,
                        // changes only IsRes.
                        if (isRelease == 1)
                        {
                            string time = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                            entity.EditionNo = "RS" + time.Substring(2, time.Length - 2);
                        }

                        dao.UpdateNotNull(entity, _transaction);
                        _transaction.Commit();
                    }

                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return resultstr;
        }
        /// <summary>
        /// 删除模型
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteCwModel(APIRequest<CwModelRP> pRequest)
        {
            string modelid = pRequest.Parameters.ModelID;
            string resultstr = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    MS84_CwModelDAO dao = new MS84_CwModelDAO(CurrentUserInfo);
                    MS84_CwModelInfo entity = new MS84_CwModelInfo();
                    entity.TID = Guid.Parse(modelid);
                    // This method issues a single Delete, for the model entity; no detail delete
                    // is called here.
                    dao.Delete(entity, _transaction);
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return resultstr;
        }
        /// <summary>
        /// 保存标签--创建或者编辑
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveLabel(APIRequest<CwModelRP> pRequest)
        {
            SaveLabel data = pRequest.Parameters.SaveLabel;
            DataTable dt = new DataTable();
            // The duplicate-name check runs only when a label is being created. It runs outside
            // the transaction and uses the trimmed name.
            if (string.IsNullOrEmpty(data.LabelID))
            {
                dt = new DAL.Module.CwCloudDAO(CurrentUserInfo).GetLabelForUpdate(data.LabelName.Trim()).Tables[0];
            }
            string labelNo = "";
            string labelName = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    MS83_CwLabelDAO dao = new MS83_CwLabelDAO(CurrentUserInfo);
                    MS83_CwLabelInfo entity = new MS83_CwLabelInfo();
                    if (!string.IsNullOrEmpty(data.LabelID))
                    {
                        entity.TID = Guid.Parse(data.LabelID);
                        entity.LabelName = data.LabelName.Trim();

                        // Editing renames the label by id; labelNo and labelName stay empty in the
                        // response.
                        dao.UpdateNotNull(entity, _transaction);
                    }
                    else
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // A duplicate name throws APIException 400 directly. The catch handles
                            // only OperationExpection, so this exception leaves through finally;
                            // nothing has been written at this point.
                            throw new DALMERO.ApplicationService.Base.APIException(400, "标签已经存在");
                        }
                        // Creation passes the school code and the trimmed name to CwCloudDAO on
                        // the open transaction. The new number and name are read back from the
                        // first row it returns.
                        DataTable dtnew = new DAL.Module.CwCloudDAO(CurrentUserInfo).CreateCwLabel(data.SchoolCode, data.LabelName.Trim(), _transaction).Tables[0];
                        if (dtnew.Rows.Count > 0)
                        {
                            labelNo = dtnew.Rows[0]["LabelNo"].ToString();
                            labelName = dtnew.Rows[0]["LabelName"].ToString();
                        }


                    }
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            // After a create, returns the new label's number and name; after an edit, both are
            // empty strings.
            return new { LabelNo=labelNo, LabelName=labelName };
        }
        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteLabel(APIRequest<CwModelRP> pRequest)
        {
            string labelid = pRequest.Parameters.LabelID;
            string resultstr = "";
            IDbTransaction _transaction = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (_transaction.Connection)
            {
                try
                {
                    MS83_CwLabelDAO dao = new MS83_CwLabelDAO(CurrentUserInfo);
                    MS83_CwLabelInfo entity = new MS83_CwLabelInfo();
                    // Deletes the label row by id; this method does not update any model rows.
                    entity.TID = Guid.Parse(labelid);
                    dao.Delete(entity, _transaction);
                    _transaction.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection oe)
                {
                    if (_transaction.Connection != null && _transaction.Connection.State == ConnectionState.Open)
                    {
                        _transaction.Rollback();
                        _transaction.Dispose();
                    }

                    throw new APIException(oe.ErrorCode, oe.Message);
                }
                finally
                {
                    _transaction.Dispose();
                }
            }
            return resultstr;
        }
    }

    /// <summary>
    /// 接口的返回实体
    /// </summary>
    public class CwModelRD : IAPIResponseData
    {
        /// <summary>
        /// 获得/设置数据
        /// </summary>
        public object Datas { set; get; }


    }
}
