<%@ WebHandler Language="C#" Class="DALMERO.ApplicationService.WxManageHandler" %>
