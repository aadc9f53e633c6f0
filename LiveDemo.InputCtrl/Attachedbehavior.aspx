<%@ Page Title="Attached Behavior" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.Attachedbehavior" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Attached Behavior</h1>
</asp:Content>
