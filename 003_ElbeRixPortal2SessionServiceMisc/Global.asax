<%@ Application Inherits="ElbeRix.Portal2.Session.Service.Misc.Global" Language="C#" %>
