<%@ Application Codebehind="Global.asax.cs" Inherits="Torrador.Healthcare.Spark.Web.MvcApplication" Language="C#" %>
