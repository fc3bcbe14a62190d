<%@ WebHandler Language="C#" Class="DALMERO.ApplicationService.UpLoadsHandler" %>
