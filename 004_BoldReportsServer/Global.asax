<%@ Application Inherits="BoldReports.Server.Services.WebApiApplication" Language="C#" %>
