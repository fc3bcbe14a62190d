/*
 * Gives each table DAO generic insert, partial update, soft delete and select, building SQL from
 * the entity type by reflection and running it through BaseDAO's ExecuteNonQuery and
 * ExecuteDataTable. Column and parameter names are the entity's public instance property names.
 * Deletes only set IsDelete to 1, and every query here filters IsDelete=0. The caller's
 * transaction is passed through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DALMERO.Entity;
using DALMERO.Infrastructure.Utility.App;

namespace DALMERO.DAL.Base
{
    /// <summary>
    /// 表 DAO 基类：表名为实体类名去掉 Info，主键 TID，删除为逻辑删除（IsDelete = 1）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    public abstract class BaseTableDAO<T> : BaseDAO where T : BaseEntity, new()
    {
        #region 构造函数
        protected BaseTableDAO(BasicUserInfo pUserInfo) : base(pUserInfo)
        {
        }
        #endregion

        #region 属性
        /// <summary>
        /// 表名
        /// </summary>
        protected static string TableName
        {
            // Drops the last four characters whatever they are: MS02_SchoolInfoInfo gives
            // MS02_SchoolInfo. A type name shorter than four characters makes Substring throw.
            get { return typeof(T).Name.Substring(0, typeof(T).Name.Length - "Info".Length); }
        }

        private static PropertyInfo[] Columns
        {
            get { return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance); }
        }
        #endregion

        #region 增删改
        /// <summary>
        /// 新增（使用独立连接）
        /// </summary>
        public void Create(T pEntity)
        {
            Create(pEntity, null);
        }

        /// <summary>
        /// 新增：补全主键、学校、创建与修改信息
        /// </summary>
        public void Create(T pEntity, IDbTransaction pTran)
        {
            // A TID set by the caller is kept, so the key can be known before the insert runs.
            pEntity.TID = pEntity.TID ?? Guid.NewGuid();
            pEntity.SchoolID = pEntity.SchoolID ?? CurrentUserInfo.SchoolID;
            pEntity.CreateDateTime = pEntity.LastUpdateDateTime = DateTime.Now;
            pEntity.CreatePersonID = pEntity.LastUpdatePersonID = CurrentUserInfo.PersonID;
            // Forced to 0 so the new row is visible to Query, which filters IsDelete=0.
            pEntity.IsDelete = 0;
            // Null properties are left out so database defaults apply; with only TID and Name set
            // the SQL reads insert into T([TID],[Name]) values(@TID,@Name).
            var columns = Columns.Where(p => p.GetValue(pEntity) != null).Select(p => p.Name).ToList();
            string sql = string.Format("insert into {0}({1}) values({2})", TableName,
                string.Join(",", columns.Select(c => "[" + c + "]")), string.Join(",", columns.Select(c => "@" + c)));
            Write(sql, pEntity, columns, pTran);
        }

        /// <summary>
        /// 修改：只写入不为空的属性
        /// </summary>
        public void UpdateNotNull(T pEntity, IDbTransaction pTran)
        {
            pEntity.LastUpdateDateTime = DateTime.Now;
            pEntity.LastUpdatePersonID = CurrentUserInfo.PersonID;
            // Null properties are skipped, so this method never writes NULL; the timestamp set
            // above keeps the SET list non-empty.
            var columns = Columns.Where(p => p.Name != "TID" && p.GetValue(pEntity) != null).Select(p => p.Name).ToList();
            string sql = string.Format("update {0} set {1} where TID=@TID", TableName,
                string.Join(",", columns.Select(c => "[" + c + "]=@" + c)));
            // Added after the SET text is built, so @TID has a value for the where clause but TID
            // itself is never updated.
            columns.Add("TID");
            Write(sql, pEntity, columns, pTran);
        }

        /// <summary>
        /// 删除（逻辑删除）
        /// </summary>
        public void Delete(T pEntity, IDbTransaction pTran)
        {
            DeleteWhere("TID=@TID", new Dictionary<string, object> { { "TID", pEntity.TID } }, pTran);
        }

        /// <summary>
        /// 逻辑删除当前学校中指定列的值在逗号分隔列表中的记录
        /// </summary>
        /// <param name="pColumn">列名</param>
        /// <param name="pValues">逗号分隔的值</param>
        public void DeleteIn(string pColumn, string pValues, IDbTransaction pTran)
        {
            var args = new Dictionary<string, object>();
            // pColumn enters the SQL text as is; args is handed to InList and then carries all the
            // parameters on to DeleteWhere.
            string where = pColumn + " in " + InList(pValues, args);
            args["SchoolID"] = CurrentUserInfo.SchoolID;
            DeleteWhere("SchoolID=@SchoolID and " + where, args, pTran);
        }

        /// <summary>
        /// 逻辑删除符合条件的记录
        /// </summary>
        /// <param name="pWhere">条件，使用 @参数</param>
        /// <param name="pArgs">参数</param>
        protected void DeleteWhere(string pWhere, IDictionary<string, object> pArgs, IDbTransaction pTran)
        {
            // Written into the caller's dictionary, replacing any entries already named Now or
            // Operator.
            pArgs["Now"] = DateTime.Now;
            pArgs["Operator"] = CurrentUserInfo.PersonID;
            // Rows already deleted are skipped, so a second delete keeps the first one's stamps.
            ExecuteNonQuery(string.Format("update {0} set IsDelete=1,LastUpdateDateTime=@Now,LastUpdatePersonID=@Operator where IsDelete=0 and {1}", TableName, pWhere), pArgs, pTran);
        }
        #endregion

        #region 查询
        /// <summary>
        /// 按主键取得一条记录，不存在时返回 null
        /// </summary>
        public T GetByID(object pID)
        {
            return Query("TID=@TID", new { TID = pID }).FirstOrDefault();
        }

        /// <summary>
        /// 按条件（未删除的记录）查询
        /// </summary>
        /// <param name="pWhere">条件，使用 @参数</param>
        /// <param name="pArgs">参数对象</param>
        protected T[] Query(string pWhere, object pArgs)
        {
            // pWhere follows "IsDelete=0 and", so a top-level or in it needs parentheses to keep
            // that filter; trailing text such as order by works.
            DataTable table = ExecuteDataTable(string.Format("select * from {0} where IsDelete=0 and {1}", TableName, pWhere), pArgs);
            return table.Rows.Cast<DataRow>().Select(ToEntity).ToArray();
        }

        private static T ToEntity(DataRow pRow)
        {
            T entity = new T();
            foreach (PropertyInfo prop in Columns)
            {
                // A column that is absent from the result or holds DBNull leaves the property at
                // its default.
                if (!pRow.Table.Columns.Contains(prop.Name) || pRow.IsNull(prop.Name))
                {
                    continue;
                }
                object value = pRow[prop.Name];
                Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                // Nullable types are unwrapped first; Guid is parsed from text because
                // Convert.ChangeType cannot produce a Guid.
                prop.SetValue(entity, type == typeof(Guid) ? Guid.Parse(value.ToString()) : Convert.ChangeType(value, type));
            }
            return entity;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 以实体的指定属性作参数执行
        /// </summary>
        private void Write(string pSql, T pEntity, List<string> pColumns, IDbTransaction pTran)
        {
            IDictionary<string, object> args = pColumns.ToDictionary(c => c, c => typeof(T).GetProperty(c).GetValue(pEntity));
            ExecuteNonQuery(pSql, args, pTran);
        }
        #endregion
    }
}
