<%@ WebHandler Language="C#" Class="DALMERO.ApplicationService.ETCL.ETCLEntryHandler" %>
