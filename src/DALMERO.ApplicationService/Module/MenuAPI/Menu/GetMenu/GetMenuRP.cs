/*
 * Request parameters for the menu request; GetMenuAH reads only Code and passes it on to MenuBLL.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.ValueObject;
using System.ComponentModel.DataAnnotations;

namespace DALMERO.ApplicationService.Module.MenuAPI.Menu.GetMenu
{ 
			public class GetMenuRP : BaseAPIRequestParameter
			{
                public string Code { get; set; }
                public string Password { get; set; }
            }

}
