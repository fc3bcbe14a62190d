/*
 * Returns menu data for the caller, choosing the menu kind from the user's Behavior: "Parent" asks
 * MenuBLL for type 0 and "Children" for type 1, both with the request's Code.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.Const;
using DALMERO.BLL.Common;
using DALMERO.BLL.Module;

namespace DALMERO.ApplicationService.Module.MenuAPI.Menu.GetMenu
{
    public class GetMenuAH : BaseActionHandler<GetMenuRP, GetMenuRD>
    {

        protected override GetMenuRD ProcessRequest(APIRequest<GetMenuRP> pRequest)
        {


				 
				object Datas = null;
				switch(CurrentUserInfo.Behavior)
				{
				    case "Parent":
				
				        Datas = GetMenu(pRequest,0);
				        break;
				
				   case "Children":
				       Datas = GetMenu(pRequest ,1);
				          break;
				}
            return new GetMenuRD()
            {
                Datas = Datas
            };

        }
        public object GetMenu(APIRequest<GetMenuRP> pRequest, int type)
        {

            var code = pRequest.Parameters.Code;
            return new MenuBLL(CurrentUserInfo).GetMenu(type, code);
        }
    }
}
