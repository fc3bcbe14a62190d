/*
 * Handles online-order API calls, dispatched by the current user's Behavior: product lookup by
 * series, paged order and follow-up lists, single-order detail, and the writes that save,
 * supplement or delete an order or add a follow-up. Reads call OrderOnLineDAO and either return
 * its DataTables directly or reshape them into nested anonymous objects. Each write opens a
 * transaction through TransactionHelper and passes it to every DAO call. It commits at the end,
 * and on OperationExpection it rolls back and rethrows as APIException. SaveOrder and
 * SupplementOrder first resolve a school ID from MicCode and, when one is found, overwrite
 * CurrentUserInfo.SchoolID, so every later DAO call in that request works against that school.
 * SupplementOrder then attaches or creates a student by phone number and grants course rights for
 * the series the order covers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;
using DALMERO.DAL;
using DALMERO.DAL.Base;
using DALMERO.DAL.Module;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.OnlineOrder
{
    public class OnlineOrderAH : BaseActionHandler<OnlineOrderRP, OnlineOrderRD>
    {
        /// <summary>
        /// Routing follows CurrentUserInfo.Behavior; an unmatched value returns an OnlineOrderRD
        /// whose Datas is null.
        /// </summary>
        protected override OnlineOrderRD ProcessRequest(APIRequest<OnlineOrderRP> pRequest)
        {
            object _datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetProductOL":
                    _datas = GetProductOL(pRequest);
                    break;
                case "GetStudentOrderList":
                    _datas = GetStudentOrderList(pRequest);
                    break;
                case "GetOrderByID":
                    _datas = GetOrderByID(pRequest);
                    break;
                case "CheckStudentSeries":
                    _datas = CheckStudentSeries(pRequest);
                    break;
                case "GetOrderOLList":
                    _datas = GetOrderOLList(pRequest);
                    break;
                case "GetOrderOLToFollow":
                    _datas = GetOrderOLToFollow(pRequest);
                    break;
                case "GetFollowList":
                    _datas = GetFollowList(pRequest);
                    break;
                case "SaveOrder":
                    _datas = SaveOrder(pRequest);
                    break;
                case "DeleteOrder":
                    _datas = DeleteOrder(pRequest);
                    break;
                case "SupplementOrder":
                    _datas = SupplementOrder(pRequest);
                    break;
                case "SaveFollow":
                    _datas = SaveFollow(pRequest);
                    break;
            }
            return new OnlineOrderRD { Datas = _datas };
        }

        /// <summary>
        /// Treats every row returned for one SeriesID as a duration option of a single series. The
        /// series-level fields are taken from the first row only.
        /// </summary>
        public object GetProductOL(APIRequest<OnlineOrderRP> pRequest)
        {
            string _seriesID = pRequest.Parameters.SeriesID;
            // A null SeriesID becomes an empty string, so the filter becomes SeriesID='' rather
            // than being left out.
            string _strWhere = " and SeriesID='" + (_seriesID ?? "").Replace("'", "''") + "'";
            var result = new OrderOnLineDAO(CurrentUserInfo).GetProductOL(_strWhere);
            var dt = result.Tables[0];
            // When no rows match, this bare object is what gets returned, not null.
            object series = new object();
            if (dt.Rows.Count > 0)
            {
                var _ListDuration = new List<object>();
                object durationObj = new object();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each product row becomes one duration option; ProductDurationStr is the
                    // integer duration with a fixed unit suffix appended.
                    durationObj = new
                    {
                        ProductID = dr["ProductID"].ToString(),
                        ProductPrice = Convert.ToDecimal(dr["ProductPrice"]),
                        ProductDuration = Convert.ToInt32(dr["ProductDuration"]),
                        ProductDurationStr = Convert.ToInt32(dr["ProductDuration"])+"个月"
                    };
                    _ListDuration.Add(durationObj);
                }
                // The series name is taken from the first row's ProductName column.
                series = new
                {
                    SeriesID = dt.Rows[0]["SeriesID"].ToString(),
                    SeriesName = dt.Rows[0]["ProductName"].ToString(),
                    SeriesPic = dt.Rows[0]["ProductPicUrl"].ToString(),
                    DurationList = _ListDuration
                };
            }
            
            return series;
        }

        /// <summary>
        /// Expects three tables: order headers, a single count cell, and detail rows for all listed
        /// orders. The details are attached to their order by matching OrderID to the header's TID.
        /// </summary>
        public object GetStudentOrderList(APIRequest<OnlineOrderRP> pRequest)
        {
            string _StudentID = pRequest.Parameters.StudentID;
            string _BeginDate = pRequest.Parameters.BeginDate;
            string _EndDate = pRequest.Parameters.EndDate;
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var ds = new OrderOnLineDAO(CurrentUserInfo).GetStudentOrderList(_StudentID,_BeginDate,_EndDate,_begin,_end);
            var dt = ds.Tables[0];
            var dtNum = ds.Tables[1];
            var dtdtl = ds.Tables[2];
            object orderObj = new object();
            object objdtl = new object();
            var listObj = new List<object>();
            var listObjdtl = new List<object>();
            foreach (DataRow item in dt.Rows)
            {
                // A fresh list for each order is what keeps one order's details from showing up
                // under the next order.
                listObjdtl = new List<object>();
                // DataTable.Select filters the detail rows in memory, running once per order row.
                foreach (DataRow dtlitem in dtdtl.Select(" OrderID='"+item["TID"].ToString()+"'"))
                {
                    objdtl = new
                    {
                        ProductName = dtlitem["ProductName"].ToString(),
                        ProductPic = dtlitem["ProductPicUrl"].ToString(),
                        BuyNum = Convert.ToInt32(dtlitem["BuyNum"]),
                        BuyPrice = Convert.ToDouble(dtlitem["BuyPrice"]),
                        ItemAmount = Convert.ToDouble(dtlitem["BuyNum"]) * Convert.ToDouble(dtlitem["BuyPrice"]),
                        Duration = dtlitem["ProductDuration"].ToString()+"个月"
                    };
                    listObjdtl.Add(objdtl);
                }
                // IsPay, OrderDate and PayDate are passed as their string forms, while OrderAmount
                // is converted to double.
                orderObj = new
                {
                    TID = item["TID"].ToString(),
                    OrderNo = item["OrderNo"].ToString(),
                    OrderDate = item["OrderDate"].ToString(),
                    IsPay = item["IsPay"].ToString(),
                    OrderAmount = Convert.ToDouble(item["OrderAmount"]),
                    PayDate = item["PayDate"].ToString(),
                    DtlDatas = listObjdtl
                };
                listObj.Add(orderObj);
            }
            return new
            {
                Datas = listObj,
                PageCount = dtNum.Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Returns the header table under Mater and the detail table under Detail, without
        /// reshaping them.
        /// </summary>
        public object GetOrderByID(APIRequest<OnlineOrderRP> pRequest)
        {
            string _OrderID = pRequest.Parameters.OrderID;
            var ds = new OrderOnLineDAO(CurrentUserInfo).GetOrderByID(_OrderID);
            var dt = ds.Tables[0];
            var dtdtl = ds.Tables[1];
            return new
            {
                Mater = dt,
                Detail = dtdtl
            };
        }

        /// <summary>
        /// The result is only the row count, so 0 means the student has no match for the series.
        /// </summary>
        public object CheckStudentSeries(APIRequest<OnlineOrderRP> pRequest)
        {
            string _StudentID = pRequest.Parameters.StudentID;
            string _SeriesID = pRequest.Parameters.SeriesID;
            var ds = new OrderOnLineDAO(CurrentUserInfo).CheckStudentSeries(_StudentID, _SeriesID);
            return ds.Tables[0].Rows.Count;
        }

        /// <summary>
        /// Condition is passed through raw; filtering is left to GetOrderOLList in the DAO, which
        /// also returns a third table sent back as Series.
        /// </summary>
        public object GetOrderOLList(APIRequest<OnlineOrderRP> pRequest)
        {
            string _BeginDate = pRequest.Parameters.BeginDate;
            string _EndDate = pRequest.Parameters.EndDate;
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;
            var ds = new OrderOnLineDAO(CurrentUserInfo).GetOrderOLList(_Condition,_BeginDate, _EndDate, _begin, _end);
            var dt = ds.Tables[0];
            var dtNum = ds.Tables[1];
            var dtSeries = ds.Tables[2];
            return new
            {
                Datas = dt,
                PageCount = dtNum.Rows[0][0].ToString(),
                Series = dtSeries
            };
        }

        /// <summary>
        /// Each optional filter adds one " and ..." clause, and an empty value or "-1" skips that
        /// filter. For example, IsFollow "1", IsPay "0" and Condition "ab" give " and
        /// t.FollowStatus='1' and t.IsPay=0 and (t.OpenName like '%ab%' or ...)".
        /// </summary>
        public object GetOrderOLToFollow(APIRequest<OnlineOrderRP> pRequest)
        {
            string _BeginDate = pRequest.Parameters.BeginDate;
            string _EndDate = pRequest.Parameters.EndDate;
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;
            var _Follow = pRequest.Parameters.IsFollow;
            var _Order = pRequest.Parameters.OrderID;
            var _Pay = pRequest.Parameters.IsPay;
            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Follow) && _Follow!="-1")
            {
                _strWhere += " and t.FollowStatus='" + _Follow.Replace("'", "''") + "'";
            }
            int _payValue;
            // IsPay is inserted as a parsed integer with no quotes, so a non-numeric value drops
            // the pay filter instead of failing.
            if (!string.IsNullOrEmpty(_Pay) && _Pay != "-1" && int.TryParse(_Pay, out _payValue))
            {
                _strWhere += " and t.IsPay=" + _payValue;
            }
            if (!string.IsNullOrEmpty(_Order) && _Order != "-1")
            {
                _strWhere += " and t.OrderID='" + _Order.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(_Condition))
            {
                string _safeCondition = _Condition.Replace("'", "''");
                // The search term is matched against the buyer name, the phone number and the
                // Products column.
                _strWhere += " and (t.OpenName like '%" + _safeCondition + "%' or t.PhoneNo like '%"+ _safeCondition + "%' or t.Products like '%" + _safeCondition + "%')";
            }
            var ds = new OrderOnLineDAO(CurrentUserInfo).GetOrderOLToFollow(_strWhere, _BeginDate, _EndDate, _begin, _end);
            var dt = ds.Tables[0];
            var dtNum = ds.Tables[1];
            return new
            {
                Datas = dt,
                PageCount = dtNum.Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Lists the follow-up records of one order, paged the same way as the other lists.
        /// </summary>
        public object GetFollowList(APIRequest<OnlineOrderRP> pRequest)
        {
            string _OrderID = pRequest.Parameters.OrderID;
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var ds = new OrderOnLineDAO(CurrentUserInfo).GetFollowList(_OrderID, _begin, _end);
            var dt = ds.Tables[0];
            var dtNum = ds.Tables[1];
            return new
            {
                Datas = dt,
                PageCount = dtNum.Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Creates a new order when SaveData.TID is empty, or reloads the existing order when it is
        /// set. It then rebuilds all detail rows from listOrderDtl and returns the order TID as a
        /// string.
        /// </summary>
        public object SaveOrder(APIRequest<OnlineOrderRP> pRequest)
        {
            var saveData = pRequest.Parameters.SaveData;
            string order_id = "";
            // The school lookup runs outside the transaction and before it is opened.
            string _schoolid = GetSchoolID(saveData.MicCode);
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            // The using block disposes the transaction's connection when the method leaves,
            // whether or not an exception was thrown.
            using (trans.Connection)
            {
                try
                {
                    var master = new MS61_OrderOnlineDAO(CurrentUserInfo);
                    var detail = new TS61_01_OrderDetailDAO(CurrentUserInfo);

                    var order = new MS61_OrderOnlineInfo();
                    var orderdtls = new List<TS61_01_OrderDetailInfo>();
                    var orderdtl = new TS61_01_OrderDetailInfo();

                    if (!string.IsNullOrEmpty(_schoolid))
                    {
                        // Changing SchoolID on the shared CurrentUserInfo affects every DAO built
                        // from it afterwards in this request.
                        CurrentUserInfo.SchoolID = _schoolid;
                    }

                    decimal _amount = 0;

                    // For an existing order only OrderAmount changes on the header; the buyer
                    // fields in SaveData are applied only when a new order is created.
                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        order = master.GetByID(Guid.Parse(saveData.TID));
                    }
                    else
                    {
                        order.TID = Guid.NewGuid();
                        order.OrderNo = OrderNoHelper.NextBillNumber();
                        order.OrderDate = DateTime.Now;
                        order.IsPay = 0;
                        order.StudentID = saveData.StudentID;
                        order.OpenID = saveData.OpenID;
                        order.PhoneNo = saveData.PhoneNo;
                        order.OpenName = saveData.OpenName;
                        order.MicCode = saveData.MicCode;
                        order.IsRebate = 0;
                        order.Address = saveData.Address;
                    }
                    order_id = order.TID.ToString();
                    // An empty filter loads the whole product catalog, so prices come from the
                    // catalog rather than from the client's BuyPrice or CostPrice.
                    var ds = new OrderOnLineDAO(CurrentUserInfo).GetProductOL("");
                    var dt = ds.Tables[0];
                    foreach (var item in saveData.listOrderDtl)
                    {
                        // A ProductID not found in the catalog is skipped without error and adds
                        // nothing to the amount.
                        var dr = dt.Select("ProductID='"+item.ProductID+"'");
                        if (dr.Length > 0)
                        {
                            orderdtl = new TS61_01_OrderDetailInfo();
                            orderdtl.TID = Guid.NewGuid();
                            orderdtl.OrderID = order.TID.ToString();
                            orderdtl.ProductID = item.ProductID;
                            orderdtl.ProductName = dr[0]["ProductName"].ToString();
                            orderdtl.BuyNum = item.BuyNum;
                            orderdtl.BuyPrice = Convert.ToDecimal(dr[0]["ProductPrice"]);
                            orderdtl.CostPrice = Convert.ToDecimal(dr[0]["CostPrice"]);

                            // The total is summed from catalog prices: two items at 100 and one at
                            // 50 give 250.
                            _amount = _amount + (decimal)orderdtl.BuyNum.Value * orderdtl.BuyPrice.Value;
                            orderdtls.Add(orderdtl);
                        }
                    }
                    order.OrderAmount = _amount;

                    // Deleting the existing details first means a save replaces the detail lines
                    // rather than adding to them; for a new order this delete finds nothing to
                    // remove.
                    detail.DeleteByOrderID(order.TID.ToString(),trans);
                    // The same TID test that chose between loading and creating the order now
                    // chooses between update and insert.
                    if (!string.IsNullOrEmpty(saveData.TID))
                    {
                        master.UpdateNotNull(order,trans);
                    }
                    else
                    {
                        master.Create(order,trans);
                    }

                    foreach (var item in orderdtls)
                    {
                        detail.Create(item,trans);
                    }
                    // The header and all detail rows are committed together.
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    // Rollback is tried only while the connection is still open.
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return order_id;
        }

        /// <summary>
        /// Completes an existing order for a phone number. It links the order to an existing
        /// student account or creates one, then adds course rights for each series the order
        /// covers. If TID or PhoneNo is empty, nothing is written and an empty string is returned,
        /// although SchoolID may already have been changed.
        /// </summary>
        public object SupplementOrder(APIRequest<OnlineOrderRP> pRequest)
        {
            var saveData = pRequest.Parameters.SaveData;
            string order_id = "";
            string _schoolid = GetSchoolID(saveData.MicCode);
            if (!string.IsNullOrEmpty(_schoolid))
            {
                CurrentUserInfo.SchoolID = _schoolid;
            }

            if (!string.IsNullOrEmpty(saveData.TID)&&!string.IsNullOrEmpty(saveData.PhoneNo))
            {
                var _order_dao = new OrderOnLineDAO(CurrentUserInfo);
                // These three lookups run before the transaction: the student matching the phone,
                // the series and durations of the order's products, and the student's current
                // series rights.
                var ds = _order_dao.CheckStudentUsername(saveData.PhoneNo);
                var dt = ds.Tables[0];
                var ds_series = _order_dao.GetSeriesByOrderID(saveData.TID);
                var dt_series = ds_series.Tables[0];
                var ds_mystu = _order_dao.GetStudentSeries(saveData.PhoneNo);
                var dt_mystu = ds_mystu.Tables[0];
                IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
                using (trans.Connection)
                {
                    try
                    {
                        var master = new MS61_OrderOnlineDAO(CurrentUserInfo);

                        var order = new MS61_OrderOnlineInfo();
                        #region 类
                        if (!string.IsNullOrEmpty(saveData.TID))
                        {
                            order = master.GetByID(Guid.Parse(saveData.TID));
                            // A student found by phone is reused; otherwise a new student row is
                            // inserted within the same transaction.
                            if (dt.Rows.Count > 0)
                            {
                                order.StudentID = dt.Rows[0]["StudentID"].ToString();
                            }
                            else
                            {
                                // The new account uses the phone number as its username and the
                                // first eight hex characters of a new GUID as its password.
                                string _newstu_id = Guid.NewGuid().ToString();
                                string _birthday = "2010-01-01";
                                if (!string.IsNullOrEmpty(saveData.Birthday))
                                { _birthday = saveData.Birthday; }
                                StringBuilder sb = new StringBuilder();
                                sb.AppendFormat(@"
                                    insert into WX.dbo.Fenvobex_Student(
                                        StudentID,ClientId,Username,Password,StudentName,Sex,Birthday 
	                                    ,Student_Addr1,Gardian_Name,Gardian_Tel,StudentStatus,IsActivation,ActivateEndDate)
	                                values( @StudentID,@ClientId,@Username,@Password,@StudentName,@Sex,@Birthday 
	                                    ,@Student_Addr1,@Gardian_Name,@Gardian_Tel,'A',1,'2050-01-01')
                                ");
                                System.Data.SqlClient.SqlParameter[] args = {
                                                                        new System.Data.SqlClient.SqlParameter("@StudentID",_newstu_id),
                                                                        new System.Data.SqlClient.SqlParameter("@ClientId",CurrentUserInfo.SchoolID),
                                                                        new System.Data.SqlClient.SqlParameter("@Username",saveData.PhoneNo),
                                                                        new System.Data.SqlClient.SqlParameter("@Password",Guid.NewGuid().ToString("N").Substring(0, 8)),
                                                                        new System.Data.SqlClient.SqlParameter("@StudentName",saveData.OpenName),
                                                                        new System.Data.SqlClient.SqlParameter("@Sex",saveData.Sex),
                                                                        new System.Data.SqlClient.SqlParameter("@Birthday",_birthday),
                                                                        new System.Data.SqlClient.SqlParameter("@Student_Addr1",saveData.Address),
                                                                        new System.Data.SqlClient.SqlParameter("@Gardian_Name","家长"),
                                                                        new System.Data.SqlClient.SqlParameter("@Gardian_Tel",saveData.PhoneNo),
                                                                    };
                                // Running the insert on the same transaction means a later failure
                                // rolls back the new student together with the order update.
                                new OrderOnLineDAO(this.CurrentUserInfo).ExtSql(sb.ToString(), args,trans);
                                order.StudentID = _newstu_id;
                            }
                            order.PhoneNo = saveData.PhoneNo;
                            order.OpenName = saveData.OpenName;
                            order.Address = saveData.Address;
                            // The order header gets the resolved StudentID and the buyer details
                            // before any rights are created.
                            master.UpdateNotNull(order, trans);
                        #endregion
                        #region 课程权限
                            var studentRight = new MS53_StudentCourseRightInfo();
                            var _right_dao = new MS53_StudentCourseRightDAO(CurrentUserInfo);
                            string _seriesID = "";
                            int _duration = 1;
                            int _dura = 0;
                            //根据订单课程配置权限
                            var _Series_dic = new Dictionary<string,int>();
                            // A product row may list several series separated by commas, and each
                            // series adds up the durations of every row that names it. A row "A,B"
                            // with 3 and a row "B" with 6 give A=3 and B=9.
                            foreach (DataRow dr in dt_series.Rows)
                            {
                                string[] _series = dr["SeriesID"].ToString().Split(',');
                                _duration = Convert.ToInt32(dr["ProductDuration"].ToString());
                                foreach (var ser_item in _series)
                                {
                                    _seriesID = ser_item;
                                    if (_Series_dic.ContainsKey(_seriesID))
                                    {
                                        _dura = 0;
                                        _dura = _duration + _Series_dic[_seriesID];
                                        // Removing the key and adding it again replaces its total
                                        // with the sum just computed.
                                        _Series_dic.Remove(_seriesID);
                                        _Series_dic.Add(_seriesID,_dura);
                                    }
                                    else
                                    {
                                        _Series_dic.Add(_seriesID, _duration);
                                    }
                                }
                            }
                            foreach (var item in _Series_dic)
                            {
                                _seriesID = item.Key;
                                _duration = item.Value;

                                // Looks up whether the student already holds a right for this
                                // series.
                                DataRow[] _drseries = dt_mystu.Select(" SeriesID='" + _seriesID + "'");
                                DateTime _endDate;
                                //默认为当天时间
                                DateTime _startDate = DateTime.Now;
                                // Formatting and parsing the date again drops the time of day, so
                                // the new period starts at midnight today.
                                _startDate = Convert.ToDateTime(_startDate.ToString("yyyy-MM-dd"));
                                _endDate = _startDate.AddMonths(_duration);
                                // An unexpired right is extended from its current EndDate; an
                                // expired right or no right starts from today. A right ending in
                                // ten days plus 3 months ends 3 months after that date.
                                if (_drseries.Length > 0)
                                {
                                    //存在该课程并且到期时间大于等于今天
                                    if(Convert.ToDateTime(_drseries[0]["EndDate"].ToString()) >= Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")))
                                    {
                                        _startDate = Convert.ToDateTime(_drseries[0]["EndDate"].ToString());
                                        _endDate = _startDate.AddMonths(_duration);
                                    }
                                }

                                //为学生添加课程权限
                                studentRight = new MS53_StudentCourseRightInfo();
                                studentRight.TID = Guid.NewGuid();
                                studentRight.StudentID = order.StudentID;
                                studentRight.SeriesID = _seriesID;
                                studentRight.EndDate = _endDate;
                                // ModuleID stores the order TID, which ties each right to the
                                // order that granted it.
                                studentRight.ModuleID = order.TID.ToString();
                                studentRight.Remark = "来源在线订单";
                                _right_dao.Create(studentRight, trans);
                            }
                        }
                        #endregion
                        // The order ID is set only after the rights have been written, just before
                        // commit.
                        order_id = order.TID.ToString();
                        trans.Commit();
                    }
                    catch (OperationExpection ex)
                    {
                        if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                        {
                            trans.Rollback();
                            trans.Dispose();
                        }
                        throw new APIException(ex.ErrorCode, ex.Message);
                    }
                    finally
                    {
                        trans.Dispose();
                    }
                }
            }
            return order_id;
        }

        /// <summary>
        /// Deletes the order header and its details in one transaction. An empty OrderID commits an
        /// empty transaction and returns an empty string.
        /// </summary>
        public object DeleteOrder(APIRequest<OnlineOrderRP> pRequest)
        {
            string _orderid = pRequest.Parameters.OrderID;
            string order_id = "";
            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    var master = new MS61_OrderOnlineDAO(CurrentUserInfo);
                    var detail = new TS61_01_OrderDetailDAO(CurrentUserInfo);

                    var order = new MS61_OrderOnlineInfo();
                    var orderdtls = new TS61_01_OrderDetailInfo();
                    if (!string.IsNullOrEmpty(_orderid))
                    {
                        // The order is loaded first so the returned ID comes from the stored row;
                        // the header is deleted before its details.
                        order = master.GetByID(Guid.Parse(_orderid));
                        order_id = order.TID.ToString();
                        master.Delete(order, trans);
                        detail.DeleteByOrderID(_orderid, trans);
                    }
                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return order_id;
        }

        /// <summary>
        /// Inserts one follow-up record with a new TID for the given order and returns that TID.
        /// </summary>
        public object SaveFollow(APIRequest<OnlineOrderRP> pRequest)
        {
            var _follow = pRequest.Parameters.OrderFollow;
            string follow_id = "";

            IDbTransaction trans = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (trans.Connection)
            {
                try
                {
                    var follow = new TS61_02_OrderFollowInfo();
                    var follow_dao = new TS61_02_OrderFollowDAO(CurrentUserInfo);

                    follow.TID = Guid.NewGuid();
                    follow.OrderID = _follow.OrderID;
                    follow.Content = _follow.Content;
                    follow_id = follow.TID.ToString();
                    follow_dao.Create(follow,trans);

                    trans.Commit();
                }
                catch (OperationExpection ex)
                {
                    if (trans.Connection != null && trans.Connection.State == ConnectionState.Open)
                    {
                        trans.Rollback();
                        trans.Dispose();
                    }
                    throw new APIException(ex.ErrorCode, ex.Message);
                }
                finally
                {
                    trans.Dispose();
                }
            }
            return follow_id;
        }

        /// <summary>
        /// Returns the first cell of the first row for the given MicCode, or an empty string when
        /// nothing matches. Callers use the empty value to mean the user's SchoolID should stay as
        /// it is.
        /// </summary>
        public string GetSchoolID(string MicCode)
        {
            string _schoolid = "";
            var ds = new MicSchoolDAO(CurrentUserInfo).GetSchoolIDByMicCode(MicCode);
            var dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                _schoolid = dt.Rows[0][0].ToString();
            }
            return _schoolid;
        }
    }

    /// <summary>
    /// Untyped Datas holds each behavior's result, from DataTables and anonymous objects to a row
    /// count or an ID string.
    /// </summary>
    public class OnlineOrderRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }

    /// <summary>
    /// One parameter class serves every behavior; each method reads only the fields it needs.
    /// </summary>
    public class OnlineOrderRP : BaseAPIRequestParameter
    {
        public string OrderID { get; set; }
        public string StudentID { get; set; }
        public string SeriesID { get; set; }
        public string PersonID { get; set; }


        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string Condition { get; set; }
        public string IsFollow { get; set; }
        public string IsPay { get; set; }
        /// <summary>
        /// PageIndex is 1-based: the list methods compute the range (PageIndex - 1) * PageNum to
        /// PageIndex * PageNum.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageNum { get; set; }
        public SaveData SaveData { get; set; }
        public OrderFollow OrderFollow { get; set; }

     
    }
    /// <summary>
    /// Payload for SaveOrder and SupplementOrder. TID decides between a new and an existing order,
    /// and MicCode selects the school.
    /// </summary>
    public class SaveData
    {
        public string TID { get; set; }
        public string StudentID { get; set; }
        public string OpenID { get; set; }
        public string OrderNo { get; set; }
        public string OrderDate { get; set; }
        public string Transaction { get; set; }
        public decimal OrderAmount { get; set; }
        public int IsPay { get; set; }
        public string PayDate { get; set; }
        public string PhoneNo { get; set; }
        public string OpenName { get; set; }
        public string MicCode { get; set; }
        public string Address { get; set; }
        public string Birthday { get; set; }
        public string Sex { get; set; }
        public List<OrderDtl> listOrderDtl { get; set; }
    }
    /// <summary>
    /// SaveOrder reads ProductID and BuyNum from each line; names and prices are taken from the
    /// product catalog.
    /// </summary>
    public class OrderDtl
    {
        public string OrderID { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public int BuyNum { get; set; }
        public decimal BuyPrice { get; set; }
        public decimal CostPrice { get; set; }
    }

    /// <summary>
    /// Payload for SaveFollow, which copies OrderID and Content into a new follow-up record.
    /// </summary>
    public class OrderFollow
    {
        public string OrderID { get; set; }
        public string Content { get; set; }
    }
}
