<%@ Page Title="Compare Validator" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.CompareValidator" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Compare Validator</h1>
</asp:Content>
