<%@ Page Title="Attached Error Message" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.AttachedErrorMessage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Attached Error Message</h1>
</asp:Content>
