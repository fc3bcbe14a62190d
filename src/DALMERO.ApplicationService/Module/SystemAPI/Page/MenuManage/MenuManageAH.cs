/*
 * Serves menu, department and home-page requests, choosing one method by the exact
 * CurrentUserInfo.Behavior string and wrapping its return value in MenuManageRD.Datas. Read
 * methods call MenuBLL, MenuDAO or EmployeeManageDAO. They either pass DataTables through
 * unchanged or reshape a flat table into a two-level tree of the private classes or anonymous
 * objects, matching children to parents with DataTable.Select on ParentID. Write methods open one
 * transaction from TransactionHelper, run every insert, update or delete on it, and on
 * OperationExpection roll back and rethrow as APIException with the same code and message.
 */
namespace DALMERO.ApplicationService.Module.SystemAPI.Page.MenuManage
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using DALMERO.ApplicationService.Base;
    using DALMERO.DAL;
    using DALMERO.DAL.Base;

    #region API处理类

    /// <summary>
    /// 系统菜单维护管理 处理类
    /// </summary>
    public class MenuManageAH : BaseActionHandler<MenuManageRP, MenuManageRD>
    {
        #region 处理请求数据
        /// <summary>
        /// 处理请求数据
        /// </summary>
        /// <param name="pRequest">请求对象</param>
        /// <returns>响应对象</returns>
        protected override MenuManageRD ProcessRequest(APIRequest<MenuManageRP> pRequest)
        {
            // Stays null when Behavior matches no case, so the response carries a null Datas
            // rather than an error.
            object result = null;

            // Matching is exact and case-sensitive, so "getmenufortree" would fall through to a
            // null result.
            switch (CurrentUserInfo.Behavior)
            {
                //获取左树形菜单
                case "GetMenuForTree":
                    // Builds the full menu tree with every column; GetMenuForSysTree below builds
                    // the same tree reduced to id and text.
                    result = GetMenuForTree(pRequest);
                    break;

                //页面获取菜单详情
                case "GetMenuDetail":
                    result = GetMenuDetail(pRequest);
                    break;

                //菜单父节点
                case "GetMenuParentNode":
                    result = GetMenuParentNode(pRequest);
                    break;

                //获取部门左侧树
                case "GetOrgForTree":
                    result = GetOrgForTree(pRequest);
                    break;

                //获取部门父节点
                case "GetOrgParentNode":
                    result = GetOrgParentNode(pRequest);
                    break;

                //页面获取部门详情
                case "GetOrgDetail":
                    result = GetOrgDetail(pRequest);
                    break;

                //获取新菜单权限管理 左树菜单
                case "GetMenuForSysTree":
                    result = GetMenuForSysTree(pRequest);
                    break;

                //获取新菜单权限管理 已授权菜单
                case "GetOrgMenu":
                    // Returns the raw SMS06 relation rows that SaveOrgMenu writes, for marking
                    // which menus a department already has.
                    result = GetOrgMenu(pRequest);
                    break;

                //获取可选页面菜单
                case "GetMenuPageList":
                    result = GetMenuPageList(pRequest);
                    break;

                //获取我的可选页面菜单
                case "GetMineMenuList":
                    result = GetMineMenuList(pRequest);
                    break;

                //获取小程序端我的菜单
                case "GetMenuMediaList":
                    // Paged, school-filtered list; it needs PageIndex and PageNum in the request.
                    result = GetMenuMediaList(pRequest);
                    break;
                //获取资源和新闻
                case "GetResAndNews":
                    result = GetResAndNews(pRequest);
                    break;
                //获取资源账户信息
                case "GetAccountResInfo":
                    result = GetAccountResInfo(pRequest);
                    break;
                //获取首页小应用
                case "GetMainPageOther":
                    result = GetMainPageOther(pRequest);
                    break;

                //保存菜单资源
                case "SaveMenu":
                    // Like the other Save and Delete cases, this commits or rolls back its own
                    // transaction before returning.
                    result = SaveMenu(pRequest);
                    break;

                //删除菜单资源
                case "DeleteMenu":
                    result = DeleteMenu(pRequest);
                    break;

                //保存部门
                case "SaveOrg":
                    result = SaveOrg(pRequest);
                    break;

                //保存部门菜单权限
                case "SaveOrgMenu":
                    result = SaveOrgMenu(pRequest);
                    break;

                //保存个人菜单
                case "SavePersonalMenu":
                    result = SavePersonalMenu(pRequest);
                    break;
                //初始化学校
                case "InitSystem":
                    // InitSystem reads nothing from the request beyond what MenuDAO.InitSchool
                    // uses internally.
                    result = InitSystem(pRequest);
                    break;
            }
            return new MenuManageRD
            {
                Datas = result
            };
        }

        /// <summary>
        /// 获取左树形菜单
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMenuForTree(APIRequest<MenuManageRP> pRequest)
        {
            //获取系统菜单数
            var menu = new BLL.Module.MenuBLL(CurrentUserInfo);
            // One flat table holding all levels; the tree is assembled in memory from it rather
            // than by further queries.
            var menuTable = menu.GetMenuForTree();
            //二级 封装对象
            MenuInfo minfo = new MenuInfo();
            //三级 封装对象
            List<MenuInfo> list = new List<MenuInfo>();
            //三级 封装对象
            ChildMenuInfo cinfo = new ChildMenuInfo();
            //列表数据
            List<ChildMenuInfo> clist = new List<ChildMenuInfo>();
            // An empty table yields an empty list, not null, so the client always receives an
            // array.
            if (menuTable.Rows.Count > 0)
            {
                //二级菜单循环
                foreach (var row in menuTable.Select(" Level=1"))
                {
                    // Fresh instances are needed per row; reusing the objects declared above would
                    // make every list entry point to the same MenuInfo and children list.
                    minfo = new MenuInfo();
                    clist = new List<ChildMenuInfo>();
                    // Each column is copied through ToString, so DBNull values arrive as empty
                    // strings.
                    minfo.TID = row["TID"].ToString();
                    minfo.MenuName = row["MenuName"].ToString();
                    minfo.MenuUrl = row["MenuUrl"].ToString();
                    minfo.ImgUrl = row["ImgUrl"].ToString();
                    minfo.Level = row["Level"].ToString();
                    minfo.ParentID = row["ParentID"].ToString();
                    minfo.Remark = row["Remark"].ToString();
                    minfo.SpeClass = row["SpeClass"].ToString();
                    minfo.sort = row["sort"].ToString();
                    //二级菜单列表
                    //三级菜单
                    foreach (var childRow in menuTable.Select(" ParentID='" + row["TID"].ToString() + "'"))
                    {
                        // Children are rows whose ParentID string equals this row's TID. Only one
                        // level is collected: if row "A" has Level 1, rows with ParentID 'A'
                        // become its children, but their own children are not attached anywhere.
                        cinfo = new ChildMenuInfo();
                        cinfo.TID = childRow["TID"].ToString();
                        cinfo.MenuName = childRow["MenuName"].ToString();
                        cinfo.MenuUrl = childRow["MenuUrl"].ToString();
                        cinfo.ImgUrl = childRow["ImgUrl"].ToString();
                        cinfo.Level = childRow["Level"].ToString();
                        cinfo.ParentID = childRow["ParentID"].ToString();
                        cinfo.Remark = childRow["Remark"].ToString();
                        cinfo.SpeClass = childRow["SpeClass"].ToString();
                        cinfo.sort = childRow["sort"].ToString();
                        clist.Add(cinfo);
                    }
                    //二级菜单添加三级列表
                    minfo.children = clist;
                    // Level 1 rows are added in the order Select returns them; no sorting by the
                    // sort column happens here.
                    list.Add(minfo);
                }
            }
            // Rows with Level other than 1 appear only when nested under a Level 1 parent.
            return list;
        }

        /// <summary>
        /// 获取菜单详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMenuDetail(APIRequest<MenuManageRP> pRequest)
        {
            var menuid = pRequest.Parameters.MenuID;
            var menu = new BLL.Module.MenuBLL(CurrentUserInfo);
            // Only the first table of the returned DataSet is sent; any further tables are
            // dropped.
            return menu.GetMenuDetail(menuid).Tables[0];
        }

        /// <summary>
        /// 菜单父节点
        /// </summary>
        /// <returns></returns>
        public object GetMenuParentNode(APIRequest<MenuManageRP> pRequest)
        {
            var menu = new BLL.Module.MenuBLL(CurrentUserInfo);
            // Returns the first table unchanged, for choosing a parent when editing a menu.
            return menu.GetMenuParentNode().Tables[0];
        }

        /// <summary>
        /// 获取部门左树
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetOrgForTree(APIRequest<MenuManageRP> pRequest)
        {
            var org = new DAL.Module.EmployeeManageDAO(CurrentUserInfo);
            // Tables[0] supplies the top-level departments and Tables[1] the rows searched for
            // their children.
            var orgTable = org.GetOrgForSysTree();
            //集合
            List<NodeList> list = new List<NodeList>();
            //父节点
            NodeList nlist = new NodeList();
            //子节点
            List<node> clist = new List<node>();
            //子节点
            node childNode = new node();
            //获取所有集合
            var dept = orgTable.Tables[0];
            //添加子节点
            var deptChildren = orgTable.Tables[1];
            // An empty department table gives an empty list; children with no matching parent in
            // Tables[0] never appear.
            if (dept.Rows.Count > 0)
            {
                foreach (DataRow row in dept.Rows)
                {
                    nlist = new NodeList();
                    clist = new List<node>();
                    nlist.id = row["OrgID"].ToString();
                    nlist.text = row["OrgName"].ToString();
                    // A child belongs to a department when its ParentID equals that department's
                    // OrgID, compared as strings by DataTable.Select.
                    foreach (var childRow in deptChildren.Select(" ParentID='" + row["OrgID"].ToString() + "'"))
                    {
                        childNode = new node();
                        childNode.id = childRow["OrgID"].ToString();
                        childNode.text = childRow["OrgName"].ToString();
                        clist.Add(childNode);
                    }
                    // Departments without children still get an empty nodes list, not null.
                    nlist.nodes = clist;
                    list.Add(nlist);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取新菜单管理左侧树
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMenuForSysTree(APIRequest<MenuManageRP> pRequest)
        {
            //获取系统菜单数
            var menu = new BLL.Module.MenuBLL(CurrentUserInfo);
            // Same source and Level 1 / ParentID grouping as GetMenuForTree, but emitted in the
            // id/text/nodes shape used by the department tree.
            var menuTable = menu.GetMenuForTree();
            //集合
            List<NodeList> list = new List<NodeList>();
            //父节点
            NodeList nlist = new NodeList();
            //子节点
            List<node> clist = new List<node>();
            //子节点
            node childNode = new node();
            if (menuTable.Rows.Count > 0)
            {
                //二级菜单循环
                foreach (var row in menuTable.Select(" Level=1"))
                {
                    nlist = new NodeList();
                    clist = new List<node>();
                    nlist.id = row["TID"].ToString();
                    nlist.text = row["MenuName"].ToString();
                    //二级菜单列表
                    //三级菜单
                    foreach (var childRow in menuTable.Select(" ParentID='" + row["TID"].ToString() + "'"))
                    {
                        childNode = new node();
                        childNode.id = childRow["TID"].ToString();
                        childNode.text = childRow["MenuName"].ToString();
                        clist.Add(childNode);
                    }
                    //二级菜单添加三级列表
                    nlist.nodes = clist;
                    list.Add(nlist);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取部门父节点
        /// </summary>
        /// <returns></returns>
        public object GetOrgParentNode(APIRequest<MenuManageRP> pRequest)
        {
            var org = new DAL.Module.EmployeeManageDAO(CurrentUserInfo);
            // Reuses the department query of GetOrgForTree and returns only its first table, so
            // the parent choices are exactly the tree's top-level nodes.
            return org.GetOrgForSysTree().Tables[0];
        }

        /// <summary>
        /// 获取部门详情
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetOrgDetail(APIRequest<MenuManageRP> pRequest)
        {
            var orgid = pRequest.Parameters.OrgID;
            var menu = new BLL.Module.MenuBLL(CurrentUserInfo);
            // Only the first table of the DataSet for this OrgID is returned.
            return menu.GetOrgDetail(orgid).Tables[0];
        }

        /// <summary>
        /// 获取部门菜单列表
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetOrgMenu(APIRequest<MenuManageRP> pRequest)
        {
            var orgid = pRequest.Parameters.OrgID;
            var org = new BLL.Module.MenuBLL(CurrentUserInfo);
            // The rows read here are those SaveOrgMenu deletes and re-inserts for the same OrgID.
            return org.GetOrgMenu(orgid).Tables[0];
        }

        /// <summary>
        /// 获取可选页面包含菜单
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMenuPageList(APIRequest<MenuManageRP> pRequest)
        {
            var menu = new DAL.Module.MenuDAO(CurrentUserInfo);
            var ds = menu.GetMenuPageList();
            // Tables[0] holds the groups and Tables[1] the selectable entries, linked by the
            // entry's ParentID matching the group's MenuID.
            var listTable = ds.Tables[0];
            var listChildTable = ds.Tables[1];
            List<object> menuPages = new List<object>();
            List<object> child = new List<object>();
            foreach (DataRow row in listTable.Rows)
            {
                var childRows = listChildTable.Select(" ParentID='" + row["MenuID"].ToString() + "'");
                // Reset per group, so each group gets its own list even though the variable is
                // shared.
                child = new List<object>();
                if (childRows.Length > 0)
                {
                    foreach (var childRow in childRows)
                    {
                        // The child's MenuID is exposed under the key TID. IsCheck and IsRight are
                        // passed through as strings.
                        child.Add(new
                        {
                            TID = childRow["MenuID"].ToString(),
                            MenuName = childRow["MenuName"].ToString(),
                            IsCheck = childRow["IsCheck"].ToString(),
                            IsRight = childRow["IsRight"].ToString(),
                        });
                    }
                }
                // A group is added even when no child matches, with an empty childClass list.
                menuPages.Add(new
                {
                    FatherClass = row["MenuName"].ToString(),
                    MenuIcon = row["SpeClass"].ToString(),
                    childClass = child
                });
            }
            return menuPages;
        }

        /// <summary>
        /// 获取我的可选页面包含菜单
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMineMenuList(APIRequest<MenuManageRP> pRequest)
        {
            var menu = new DAL.Module.MenuDAO(CurrentUserInfo);
            var ds = menu.GetMineMenuList();
            // Both tables are returned unchanged; the client pairs them itself.
            return new
            {
                listTable = ds.Tables[0],
                childTable = ds.Tables[1]
            };
        }

        /// <summary>
        /// 获取小程序端菜单
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMenuMediaList(APIRequest<MenuManageRP> pRequest)
        {
            int PageIndex = pRequest.Parameters.PageIndex;
            int PageNum = pRequest.Parameters.PageNum;
            int RecordBegin = 0;
            int RecordEnd = 0;
            //计算开始行和结束行 
            RecordBegin = (PageIndex - 1) * PageNum;
            RecordEnd = PageIndex * PageNum;
            string subStr = "";

            // The comparison ignores case. CurrentUserInfo.SchoolID must not be null, because
            // ToLower is called on it. For the one school id written here, subStr stays empty and
            // no school restriction is added.
            if (CurrentUserInfo.SchoolID.ToLower() != "A7C2E178-FB18-40C8-9E16-E118A6A796BF".ToLower())
            {
                // This fragment restricts t.SchoolID to the current school, to schools sharing its
                // SuperiorOrganization, and to its own superior. It refers to @SchoolID, so the
                // query it is appended to must supply that parameter.
                subStr = string.Format(@"
                     and t.SchoolID in (
					    select SchoolID from (
						    select ClientId as SchoolID,UserName as SchoolCode from IAS.dbo.Fenvobex_Client
						    where ClientId=@SchoolID
						    union
						    select ClientId as SchoolID,UserName as SchoolCode from IAS.dbo.Fenvobex_Client
						    where SuperiorOrganization in 
							    (select SuperiorOrganization from IAS.dbo.Fenvobex_Client
								    where ClientId=@SchoolID)
							    or ClientId in 
							    (select SuperiorOrganization from IAS.dbo.Fenvobex_Client
								    where ClientId=@SchoolID)
			           ) as t)
                ");
            }

            var menu = new DAL.Module.MenuDAO(CurrentUserInfo);
            // This overload takes the row range and the extra condition; the parameterless
            // GetMineMenuList above is a different query.
            var ds = menu.GetMineMenuList(RecordBegin, RecordEnd, subStr);
            return new
            {
                listTable = ds.Tables[0],
                TotalCount = ds.Tables[1].Rows[0][0].ToString()
            };
        }

        /// <summary>
        /// 获取资源和新闻
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetResAndNews(APIRequest<MenuManageRP> pRequest)
        {
            var PersonID = pRequest.Parameters.PersonID;
            var menuDAO = new DAL.Module.MenuDAO(CurrentUserInfo);
            // The five tables are read by position, so the order of result sets in GetResAndNews
            // must stay as listed below.
            var ds = menuDAO.GetResAndNews(PersonID);
            //图片
            var pictures = ds.Tables[0];
            //学校名称
            var schoolName = ds.Tables[1];
            //课程列表
            var cList = ds.Tables[2];
            //新闻列表
            var nList = ds.Tables[3];
            //主页小应用
            var mList = ds.Tables[4];
            // All five tables are returned raw, under the names the client reads.
            return new
            {
                pictures = pictures,
                schoolName = schoolName,
                cList = cList,
                nList = nList,
                mList = mList
            };
        }

        /// <summary>
        /// 获取账户资源信息列表
        /// </summary>
        /// <returns></returns>
        public object GetAccountResInfo(APIRequest<MenuManageRP> pRequest)
        {
            var PersonID = pRequest.Parameters.PersonID;
            var menuDAO = new DAL.Module.MenuDAO(CurrentUserInfo);
            var ds = menuDAO.GetAccountResInfo(PersonID);
            var personTable = ds.Tables[0];
            var orgNameTable = ds.Tables[1];
            var areaTable = ds.Tables[2];
            string orgNames = "";
            string buNames = "";
            // Stays a bare object when no person row exists, so the client then receives an empty
            // object rather than null or an error.
            object accountInfo = new object();
            List<string> bumenNames = new List<string>();
            if (personTable.Rows.Count > 0)
            {
                // OrgName values are joined with commas, keeping duplicates. For rows (A, X), (B,
                // X), (C, Y), OrgName becomes "A,B,C".
                for (int i = 0; i < orgNameTable.Rows.Count; i++)
                {
                    if (i != 0)
                    {
                        orgNames = orgNames + ",";
                    }
                    orgNames = orgNames + orgNameTable.Rows[i]["OrgName"].ToString();
                    // BumenName values are deduplicated, keeping first-seen order, so the same
                    // rows give "X,Y".
                    if (!bumenNames.Contains(orgNameTable.Rows[i]["BumenName"].ToString()))
                    {
                        bumenNames.Add(orgNameTable.Rows[i]["BumenName"].ToString());
                    }
                }
                // The comma goes before every element except the first, so there is no leading or
                // trailing comma.
                for (int j = 0; j < bumenNames.Count; j++)
                {
                    if (j != 0)
                    {
                        buNames = buNames + ",";
                    }
                    buNames = buNames + bumenNames[j];
                }
                // Only the first person row is used, and the whole area table is embedded as
                // collageArea.
                accountInfo = new
                {
                    TID = personTable.Rows[0]["PersonID"].ToString(),
                    Username = personTable.Rows[0]["Username"].ToString(),
                    RealName = personTable.Rows[0]["RealName"].ToString(),
                    SexValue = personTable.Rows[0]["Sex"].ToString(),
                    Phone = personTable.Rows[0]["PhoneNo"].ToString(),
                    IsActivation = personTable.Rows[0]["IsActivation"].ToString(),
                    DeadlineTimestamp = personTable.Rows[0]["ActivateEndDate"].ToString(),
                    HeadImg = personTable.Rows[0]["ImgUrl"].ToString(),
                    IsRenew = personTable.Rows[0]["IsRenew"].ToString(),
                    OrgName = orgNames,
                    BumenName = buNames,
                    collageArea = areaTable
                };
            }
            return accountInfo;
        }

        /// <summary>
        /// 获取主页小应用
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object GetMainPageOther(APIRequest<MenuManageRP> pRequest)
        {
            var PageType = pRequest.Parameters.PageType;
            var strWhere = "";
            // This id is compared exactly and case-sensitively, unlike the case-insensitive check
            // in GetMenuMediaList.
            if (CurrentUserInfo.SchoolID == "b63db738-8b78-4531-9b69-70ee26422975")
            {
                // For that school, 'H5活动' and '招聘模板' are always excluded, and '校务表单' is excluded
                // only when PageType is exactly "main".
                if (!string.IsNullOrEmpty(PageType) && PageType == "main")
                {
                    strWhere = " and PageName not in ('H5活动','招聘模板','校务表单')";
                }
                else
                {
                    strWhere = " and PageName not in ('H5活动','招聘模板')";
                }
            }
            else
            {
                // For every other school, only '校务表单' is excluded and only on the "main" page;
                // otherwise strWhere stays empty.
                if (!string.IsNullOrEmpty(PageType) && PageType == "main")
                {
                    strWhere = " and PageName not in ('校务表单')";
                }
            }
            var menuDAO = new DAL.Module.MenuDAO(CurrentUserInfo);

            // strWhere starts with " and", so GetMainPageOther appends it after an existing
            // condition.
            var ds = menuDAO.GetMainPageOther(strWhere);
            var Table = ds.Tables[0];
            var urlTable = ds.Tables[1];
            return new
            {
                Table = Table,
                urlTable = urlTable
            };
        }

        /// <summary>
        /// 保存菜单资源
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveMenu(APIRequest<MenuManageRP> pRequest)
        {
            // Each item with a TID is edited and each item without one is created. All items share
            // one transaction, so they are committed together.
            List<SaveData> menuInfo = pRequest.Parameters.SaveData;
            //请求参数
            string result = "";
            // The transaction exists before the using block; the using disposes its connection
            // after the finally has disposed the transaction.
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    Entity.SMS01_SystemMenuInfo menuEntity = new Entity.SMS01_SystemMenuInfo();
                    Entity.SMS01_SystemMenuInfo model = new Entity.SMS01_SystemMenuInfo();
                    SMS01_SystemMenuDAO menuDAO = new SMS01_SystemMenuDAO(CurrentUserInfo);
                    foreach (var item in menuInfo)
                    {

                        menuEntity = new Entity.SMS01_SystemMenuInfo();
                        model = new Entity.SMS01_SystemMenuInfo();
                        //编辑
                        if (!string.IsNullOrEmpty(item.TID))
                        {
                            // A TID that is not a valid Guid makes Guid.Parse throw
                            // FormatException. That is not an OperationExpection, so the catch
                            // below does not handle it.
                            menuEntity = menuDAO.GetByID(Guid.Parse(item.TID));
                        }
                        else
                        {
                            // New menus get their key here, before Create, so the id is known on
                            // the server side.
                            menuEntity.TID = Guid.NewGuid();
                        }
                        menuEntity.MenuName = item.MenuName;
                        menuEntity.MenuUrl = item.MenuUrl;
                        // An empty ParentID leaves the stored parent unchanged on edit, and the
                        // entity's default on create.
                        if (!string.IsNullOrEmpty(item.ParentID))
                        {
                            menuEntity.ParentID = item.ParentID;
                        }
                        menuEntity.Remark = item.Remark;
                        menuEntity.sort = item.sort;
                        menuEntity.SpeClass = item.SpeClass;
                        menuEntity.Level = item.Level;
                        menuEntity.ImgUrl = item.ImgUrl;
                        //编辑
                        if (!string.IsNullOrEmpty(item.TID))
                        {
                            // The choice is made again on item.TID, so it matches the load-or-new
                            // branch above.
                            menuDAO.UpdateNotNull(menuEntity, tran);
                        }
                        //新增
                        else
                        {
                            menuDAO.Create(menuEntity, tran);
                        }
                    }
                    //提交事物
                    tran.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    // Rollback runs only while the connection is open; the same error code and
                    // message then go to the caller as an APIException.
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    // Runs on every path, including after a successful commit.
                    tran.Dispose();
                }
            }
            // A successful save returns an empty string as Datas.
            return result;
        }

        /// <summary>
        /// 删除菜单资源
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object DeleteMenu(APIRequest<MenuManageRP> pRequest)
        {
            string menuid = pRequest.Parameters.MenuID;

            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    Entity.SMS01_SystemMenuInfo model = new Entity.SMS01_SystemMenuInfo();
                    SMS01_SystemMenuDAO menuDAO = new SMS01_SystemMenuDAO(CurrentUserInfo);
                    // An empty MenuID deletes nothing, yet the empty transaction is still
                    // committed and success is returned.
                    if (!string.IsNullOrEmpty(menuid))
                    {
                        // The row is loaded first because Delete takes the entity, not the id.
                        model = menuDAO.GetByID(Guid.Parse(menuid));
                        menuDAO.Delete(model, tran);
                    }
                    //提交事物
                    tran.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Callers get an EmptyResponseData whether or not anything was deleted.
            return new EmptyResponseData();
        }

        /// <summary>
        /// 保存部门
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveOrg(APIRequest<MenuManageRP> pRequest)
        {
            List<SaveOrg> orgs = pRequest.Parameters.SaveOrg;
            string result = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    Entity.SMS05_OrganizationInfo orgEntity = new Entity.SMS05_OrganizationInfo();
                    SMS05_OrganizationDAO orgDAO = new SMS05_OrganizationDAO(CurrentUserInfo);
                    // As in SaveMenu, a TID means edit and its absence means create, all inside
                    // one transaction.
                    foreach (var item in orgs)
                    {
                        orgEntity = new Entity.SMS05_OrganizationInfo();
                        //编辑
                        if (!string.IsNullOrEmpty(item.TID))
                        {
                            orgEntity = orgDAO.GetByID(Guid.Parse(item.TID));
                        }
                        else
                        {
                            orgEntity.TID = Guid.NewGuid();
                        }
                        orgEntity.OrgName = item.OrgName;
                        orgEntity.sort = item.Sort;
                        // A ParentID that is empty or "-1" means top level. For example, ParentID
                        // "-1" gives the fixed parent id below and Level "2", while any other
                        // value gives that parent and Level "3".
                        if (!string.IsNullOrEmpty(item.ParentID)&&item.ParentID!="-1")
                        {
                            orgEntity.ParentID = item.ParentID;
                            orgEntity.Level = "3";
                        }
                        else
                        {
                            // Top-level departments all hang under this one fixed parent id.
                            orgEntity.ParentID = "0EE30540-6857-4458-A274-AB557E9A38EE";
                            orgEntity.Level = "2";
                        }
                        //编辑
                        if (!string.IsNullOrEmpty(item.TID))
                        {
                            // Edits go through UpdateNotNull on the entity loaded above.
                            orgDAO.UpdateNotNull(orgEntity, tran);
                        }
                        //新增
                        else
                        {
                            orgDAO.Create(orgEntity, tran);
                        }
                    }
                    //提交事物
                    tran.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// 保存部门菜单权限
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveOrgMenu(APIRequest<MenuManageRP> pRequest)
        {
            SaveRela OrgInfo = pRequest.Parameters.SaveRela;
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    Entity.SMS06_Org_MenuInfo orgMenu = new Entity.SMS06_Org_MenuInfo();
                    SMS06_Org_MenuDAO orgMenuDAO = new SMS06_Org_MenuDAO(CurrentUserInfo);
                    //先删除菜单
                    orgMenuDAO.DeleteByOrgID(OrgInfo.OrgID.ToString(), tran);
                    // With an empty OrgID, the delete above still runs but nothing is inserted.
                    if (!string.IsNullOrEmpty(OrgInfo.OrgID))
                    {
                        // ListMenuID must be non-null here. A menu id listed twice creates two
                        // rows, each with its own new TID.
                        foreach (var item in OrgInfo.ListMenuID)
                        {
                            orgMenu = new Entity.SMS06_Org_MenuInfo();
                            orgMenu.TID = Guid.NewGuid();
                            orgMenu.OrgID = OrgInfo.OrgID;
                            orgMenu.MenuID = item;
                            orgMenuDAO.Create(orgMenu, tran);
                        }
                    }
                    //提交事物
                    tran.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Returns EmptyResponseData on success; failures leave the earlier delete rolled back.
            return new EmptyResponseData();
        }

        /// <summary>
        /// 保存部门人员
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SaveOrgPerson(APIRequest<MenuManageRP> pRequest)
        {
            // Reads nothing and writes nothing; it always returns an empty response.
            return new EmptyResponseData();
        }

        /// <summary>
        /// 保存个人菜单权限
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object SavePersonalMenu(APIRequest<MenuManageRP> pRequest)
        {
            var PersonID = pRequest.Parameters.PersonID;
            var MenuID = pRequest.Parameters.MenuID;
            string result = "";
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    var menu = new DAL.Module.MenuDAO(CurrentUserInfo);
                    // The DAO call receives the transaction, so its writes are committed or rolled
                    // back together with it.
                    menu.SavePersonalMenu(PersonID, MenuID, tran);
                    //提交事物
                    tran.Commit();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Returns an empty string on success, like SaveMenu and SaveOrg.
            return result;
        }

        #region 初始化学校
        /// <summary>
        /// 初始化学校
        /// </summary>
        /// <param name="pRequest"></param>
        /// <returns></returns>
        public object InitSystem(APIRequest<MenuManageRP> pRequest)
        {
            var SchoolCode = pRequest.Parameters.SchoolCode;
            var tran = new TransactionHelper(CurrentUserInfo).CreateTransaction();
            using (tran.Connection)
            {
                try
                {
                    var menu = new DAL.Module.MenuDAO(CurrentUserInfo);
                    // InitSchool is called with no arguments and without the transaction created
                    // above.
                    menu.InitSchool();
                }
                catch (DALMERO.BLL.Common.OperationExpection opExp)
                {
                    if (tran.Connection != null && tran.Connection.State == ConnectionState.Open)
                    {
                        tran.Rollback();
                        tran.Dispose();
                    }
                    throw new APIException(opExp.ErrorCode, opExp.Message);
                }
                finally
                {
                    tran.Dispose();
                }
            }
            // Success returns EmptyResponseData.
            return new EmptyResponseData();
        }
        #endregion

        #endregion

        #region 内部特殊类
        /// <summary>
        /// 二级菜单列表
        /// </summary>
        private class MenuInfo
        {
            /// <summary>
            /// All MenuInfo values are strings because the rows are copied through ToString.
            /// </summary>
            public string TID
            {
                get;
                set;
            }
            public string MenuName
            {
                get;
                set;
            }
            public string MenuUrl
            {
                get;
                set;
            }
            public string ImgUrl
            {
                get;
                set;
            }
            public string Level
            {
                get;
                set;
            }
            public string ParentID
            {
                get;
                set;
            }
            public string Remark
            {
                get;
                set;
            }
            public string SpeClass
            {
                get;
                set;
            }
            public string sort
            {
                get;
                set;
            }
            /// <summary>
            /// Holds the rows whose ParentID equals this TID; it is always set, possibly to an
            /// empty list.
            /// </summary>
            public List<ChildMenuInfo> children
            {
                get;
                set;
            }
        }
        /// <summary>
        /// 三级菜单列表
        /// </summary>
        private class ChildMenuInfo
        {
            public string TID
            {
                get;
                set;
            }
            public string MenuName
            {
                get;
                set;
            }
            public string MenuUrl
            {
                get;
                set;
            }
            public string ImgUrl
            {
                get;
                set;
            }
            public string Level
            {
                get;
                set;
            }
            public string ParentID
            {
                get;
                set;
            }
            public string Remark
            {
                get;
                set;
            }
            public string SpeClass
            {
                get;
                set;
            }
            public string sort
            {
                get;
                set;
            }
        }
        /// <summary>
        /// 左树形菜单列表
        /// </summary>
        private class NodeList
        {
            /// <summary>
            /// The id/text/nodes shape is shared by GetOrgForTree and GetMenuForSysTree.
            /// </summary>
            public string id { get; set; }
            public string text { get; set; }
            /// <summary>
            /// Always set by both builders, possibly to an empty list.
            /// </summary>
            public List<node> nodes { get; set; }
        }

        /// <summary>
        /// A leaf with no nodes property, so trees built from these are exactly two levels deep.
        /// </summary>
        private class node
        {
            public string id { get; set; }
            public string text { get; set; }
        }
        #endregion

    }

    #endregion
}
