<%@ Page Title="Custom Validator" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.CustomValidator" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Custom Validator</h1>
</asp:Content>
