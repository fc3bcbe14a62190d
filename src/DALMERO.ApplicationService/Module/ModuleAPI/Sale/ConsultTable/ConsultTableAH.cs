/*
 * Serves the consultation-table API: ProcessRequest routes each call by the current user's
 * Behavior string to one query method and wraps whatever it returns in ConsultTableRD.Datas. Most
 * query methods share a pattern: they turn PageIndex and PageNum into a row range, build an
 * optional search fragment from Condition, and pass both to a ConsultBLL (or NoticeBLL) query. The
 * returned DataSet is read as rows in its first table and a single value in the first cell of its
 * second table, which is sent back as PageCount. A Behavior that matches no case still produces a
 * response, with Datas left null.
 */
using System;
using DALMERO.ApplicationService.Base;
using DALMERO.BLL.Module;

namespace DALMERO.ApplicationService.Module.ModuleAPI.Sale.ConsultTable
{
    public class ConsultTableAH : BaseActionHandler<ConsultTableRP, ConsultTableRD>
    {
        /// <summary>
        /// Behavior comes from CurrentUserInfo, not from the request parameters, so the same
        /// endpoint answers several different queries; an unmatched value raises no error and
        /// returns Datas as null.
        /// </summary>
        protected override ConsultTableRD ProcessRequest(APIRequest<ConsultTableRP> pRequest)
        {
            object _datas = null;
            switch (CurrentUserInfo.Behavior)
            {
                case "GetRemindFollowing":
                    _datas = GetRemindFollowing(pRequest);
                    break;
                case "GetRemindDaily":
                    _datas = GetRemindDaily(pRequest);
                    break;
                case "GetRemindOrderAmount":
                    _datas = GetRemindOrderAmount(pRequest);
                    break;
                case "GetRemindBackFollow":
                    _datas = GetRemindBackFollow(pRequest);
                    break;
                case "GetRemindNum":
                    _datas = GetRemindNum(pRequest);
                    break;

                case "GetSchoolAchieve":
                    _datas = GetSchoolAchieve(pRequest);
                    break;
                case "GetAuditionClassList":
                    _datas = GetAuditionClassList(pRequest);
                    break;

                case "GetSystemNotice":
                    _datas = GetSystemNotice(pRequest);
                    break;
            }
            return new ConsultTableRD { Datas = _datas };
        }

        public object GetRemindFollowing(APIRequest<ConsultTableRP> pRequest) {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            // The range runs from _begin to _end, so PageIndex 3 with PageNum 10 gives _begin 20
            // and _end 30; PageIndex 0 would give a negative _begin.
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;

            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Condition))
            {
                // Doubling each single quote keeps the term inside the quoted LIKE literal, so
                // O'Neil becomes O''Neil.
                string _safeCondition = _Condition.Replace("'", "''");
                // The fragment starts with " and ", so the BLL query must already have a WHERE
                // clause, and the alias "a" has to match that query; the sibling methods use "t"
                // instead. The term matches any part of the student name or the parent phone.
                _strWhere += " and (a.StudentName like '%" + _safeCondition + "%' or a.ParentTel like '%"+ _safeCondition + "%')";
            }

            // Reading Tables[1].Rows[0][0] throws if the BLL returns no second table or an empty
            // one.
            var ds = new ConsultBLL(CurrentUserInfo).GetRemindFollowing(_strWhere, _begin, _end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Same paging and search as GetRemindFollowing, but the fragment uses alias "t" for the
        /// GetRemindDaily query.
        /// </summary>
        public object GetRemindDaily(APIRequest<ConsultTableRP> pRequest) {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;

            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Condition))
            {
                string _safeCondition = _Condition.Replace("'", "''");
                _strWhere += " and (t.StudentName like '%" + _safeCondition + "%' or t.ParentTel like '%" + _safeCondition + "%')";
            }
            var ds = new ConsultBLL(CurrentUserInfo).GetRemindDaily(_strWhere, _begin, _end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Same paging and name-or-phone search as GetRemindDaily, sent to the order-amount
        /// reminder query.
        /// </summary>
        public object GetRemindOrderAmount(APIRequest<ConsultTableRP> pRequest) {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;

            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Condition))
            {
                string _safeCondition = _Condition.Replace("'", "''");
                _strWhere += " and (t.StudentName like '%" + _safeCondition + "%' or t.ParentTel like '%"+ _safeCondition + "%')";
            }
            var ds = new ConsultBLL(CurrentUserInfo).GetRemindOrderAmount(_strWhere, _begin, _end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Same paging and search shape as GetRemindDaily, sent to the back-follow reminder query.
        /// </summary>
        public object GetRemindBackFollow(APIRequest<ConsultTableRP> pRequest)
        {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;
            var _Condition = pRequest.Parameters.Condition;

            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Condition))
            {
                string _safeCondition = _Condition.Replace("'", "''");
                _strWhere += " and (t.StudentName like '%" + _safeCondition + "%' or t.ParentTel like '%" + _safeCondition + "%')";
            }
            var ds = new ConsultBLL(CurrentUserInfo).GetRemindBackFollow(_strWhere, _begin, _end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Takes no request parameters and returns only the first table, with no paging or
        /// PageCount wrapper.
        /// </summary>
        public object GetRemindNum(APIRequest<ConsultTableRP> pRequest) {
            var ds = new ConsultBLL(CurrentUserInfo).GetRemindNum();
            return ds.Tables[0];
        }

        /// <summary>
        /// BeginDate and EndDate go to the BLL unchanged, and only the first table is returned,
        /// with no paging.
        /// </summary>
        public object GetSchoolAchieve(APIRequest<ConsultTableRP> pRequest) {
            var _BeginDate = pRequest.Parameters.BeginDate;
            var _EndDate = pRequest.Parameters.EndDate;
            var ds = new ConsultBLL(CurrentUserInfo).GetSchoolAchieve(_BeginDate,_EndDate);
            return ds.Tables[0];
        }
        /// <summary>
        /// Pages and filters the audition class list the same way as the reminder lists, with the
        /// "t" alias.
        /// </summary>
        public object GetAuditionClassList(APIRequest<ConsultTableRP> pRequest) {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;

            var _Condition = pRequest.Parameters.Condition;
            string _strWhere = "";
            if (!string.IsNullOrEmpty(_Condition))
            {
                string _safeCondition = _Condition.Replace("'", "''");
                _strWhere += " and (t.StudentName like '%" + _safeCondition + "%' or t.ParentTel like '%"+ _safeCondition + "%')";
            }

            var ds = new ConsultBLL(CurrentUserInfo).GetAuditionClassList(_strWhere,_begin,_end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// Uses NoticeBLL rather than ConsultBLL and applies no search condition, only the page
        /// range.
        /// </summary>
        public object GetSystemNotice(APIRequest<ConsultTableRP> pRequest)
        {
            var _pageIndex = pRequest.Parameters.PageIndex;
            var _pageNum = pRequest.Parameters.PageNum;
            int _begin = (_pageIndex - 1) * _pageNum;
            int _end = _pageIndex * _pageNum;

            var ds = new NoticeBLL(CurrentUserInfo).GetSystemNotice(_begin, _end);
            return new
            {
                Datas = ds.Tables[0],
                PageCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }
    }
    /// <summary>
    /// A single untyped Datas property carries every behavior's result, whether it is a DataTable
    /// or an anonymous object.
    /// </summary>
    public class ConsultTableRD : IAPIResponseData
    {
        public object Datas { get; set; }
    }
}
