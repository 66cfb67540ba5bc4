<%@ Page Language="C#" MasterPageFile="~/page/Internet.master" Inherits="_Cart_CheckPage" Title="Enquiry" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="lblMessageError" runat="server" Visible="false" Text="Please sign in to send your enquiry." />
    <asp:Label ID="lblMessageEmpty" runat="server" Visible="false" Text="Your cart is empty." />
    <asp:Label ID="lblBusy" runat="server" Visible="false" Text="Sending your enquiry..." />
    <asp:Label ID="lblResult" runat="server" Visible="false" />
</asp:Content>
