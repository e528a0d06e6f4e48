<%@ Application Inherits="ElbeRix.Portal.Web.MvcApplication" Language="C#" %>
