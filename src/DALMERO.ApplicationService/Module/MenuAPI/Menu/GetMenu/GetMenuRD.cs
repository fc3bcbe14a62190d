/*
 * Response payload for the menu request, holding whatever MenuBLL returned as an untyped object.
 * MenuList is a plain holder of a person's login, role and token fields.
 */
using DALMERO.ApplicationService.Base;
using DALMERO.ApplicationService.ValueObject;

namespace DALMERO.ApplicationService.Module.MenuAPI.Menu.GetMenu
{
    public class GetMenuRD : IAPIResponseData { public object Datas { get; set; } }

    public class MenuList
    {
        public string SchoolID { get; set; }
        public string PersonID { get; set; }
        public string AccountID { get; set; }
        public string PhotoUrl { get; set; }
        public string PersonName { get; set; }
        public string RoleName { get; set; }
        public string RoleID { get; set; }
        public string token { get; set; }
    }
}
