<%@ Page Title="Validator Services" Language="C#" MasterPageFile="~/InputCtrlMaster.Master" AutoEventWireup="true" Inherits="LiveDemo.InputCtrl.ValidatorServices" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Validator Services</h1>
    <asp:Panel ID="Services_HeaderPanel" runat="server">
        <asp:ImageButton ID="Services_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Services
    </asp:Panel>
    <asp:Panel ID="Services_ContentPanel" runat="server">
    </asp:Panel>
    <asp:Panel ID="Samples_HeaderPanel" runat="server">
        <asp:ImageButton ID="Samples_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Samples
    </asp:Panel>
    <asp:Panel ID="Samples_ContentPanel" runat="server">
    </asp:Panel>
    <asp:Panel ID="description_HeaderPanel" runat="server">
        <asp:ImageButton ID="Description_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Description
    </asp:Panel>
    <asp:Panel ID="description_ContentPanel" runat="server">
    </asp:Panel>
    <asp:Panel ID="properties_HeaderPanel" runat="server">
        <asp:ImageButton ID="Properties_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Properties
    </asp:Panel>
    <asp:Panel ID="properties_ContentPanel" runat="server">
    </asp:Panel>
    <asp:Panel ID="Method_HeaderPanel" runat="server">
        <asp:ImageButton ID="Method_ToggleImage" runat="server" ImageUrl="~/Images/Toggle.png" AlternateText="Show/Hide" />
        Methods
    </asp:Panel>
    <asp:Panel ID="Method_ContentPanel" runat="server">
    </asp:Panel>
</asp:Content>
