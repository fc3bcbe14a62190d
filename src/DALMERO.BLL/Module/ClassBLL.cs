/*
 * Forwards course type, class type and class list lookups to one ClassDAO built from the caller's
 * user info, returning each DataSet unchanged.
 */
using System.Data;
using DALMERO.DAL.Module;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.BLL.Module
{
    /// <summary>
    /// 班级 BLL（当前学校）
    /// </summary>
    public class ClassBLL
    {
        private readonly ClassDAO dao;

        public ClassBLL(BasicUserInfo pUserInfo)
        {
            this.dao = new ClassDAO(pUserInfo);
        }

        /// <summary>
        /// 课程类型
        /// </summary>
        public DataSet GetCourseType()
        {
            return dao.GetCourseType();
        }

        /// <summary>
        /// 班级类型
        /// </summary>
        public DataSet GetClassType()
        {
            return dao.GetClassType();
        }

        /// <summary>
        /// 一个班级的基本信息
        /// </summary>
        public DataSet GetClassBaseInfo(string pClassID)
        {
            return dao.GetClassBaseInfo(pClassID);
        }

        /// <summary>
        /// 班级列表（分页）
        /// </summary>
        public DataSet GetClassListForChoose(int pBegin, int pEnd, string pWhere)
        {
            // pBegin, pEnd and pWhere pass through untouched, so callers must compute the row
            // range and build the condition text themselves; no page number conversion happens
            // here.
            return dao.GetClassListForChoose(pBegin, pEnd, pWhere);
        }

        /// <summary>
        /// 学生班级列表（分页）
        /// </summary>
        public DataSet GetStudentClassList(int pBegin, int pEnd, string pWhere)
        {
            // Same pass-through as GetClassListForChoose: the range bounds and the condition go to
            // the DAO as given.
            return dao.GetStudentClassList(pBegin, pEnd, pWhere);
        }
    }
}
