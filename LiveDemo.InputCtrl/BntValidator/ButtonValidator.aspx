<%@ Page Title="Button Validator" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.BntValidator.ButtonValidator" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Button Validator</h1>
    <asp:Panel ID="properties_HeaderPanel" runat="server">
        <asp:ImageButton ID="Properties_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Properties
    </asp:Panel>
    <asp:Panel ID="properties_ContentPanel" runat="server">
    </asp:Panel>
</asp:Content>
