<%@ WebHandler Language="C#" Class="DALMERO.ApplicationService.Gateway" %>
