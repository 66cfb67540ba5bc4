<%@ Page Language="C#" MasterPageFile="~/page/Internet.master" Inherits="_Services_Service" Title="Service" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <h1><asp:Literal ID="litName" runat="server" /></h1>
    <asp:Literal ID="LitPrice" runat="server" />
    <asp:TextBox ID="txtQuantity" runat="server" Text="1" />
    <asp:Button ID="btnAddCart" runat="server" Text="Add to cart" OnClick="btnAddCart_Click" />
</asp:Content>
