<%@ Page Language="C#" Inherits="DatasheetManage.Create_Project" %>
