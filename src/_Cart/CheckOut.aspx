<%@ Page Language="C#" MasterPageFile="~/page/Internet.master" Inherits="Cart_CheckOut" Title="Cart" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
<asp:UpdatePanel ID="udpSearch" runat="server">
<ContentTemplate>
<asp:MultiView ID="mltReults" runat="server">
    <asp:View ID="ItemView" runat="server">
        <asp:LinkButton ID="Products" runat="server" Text="Products" CssClass="selectedtab" CommandArgument="ProductsView" OnClick="SwitchItemPanel" />
        <asp:LinkButton ID="Services" runat="server" Text="Services" CssClass="unselectedtab" CommandArgument="ServicesView" OnClick="SwitchItemPanel" />
        <asp:MultiView ID="mltSearch" runat="server" ActiveViewIndex="0">
            <asp:View ID="ProductsView" runat="server">
                <asp:DataList ID="rptProducts" runat="server" OnItemCommand="btnItemCart_Click" OnItemDataBound="rptProducts_ItemDataBound">
                    <ItemTemplate>
                        <asp:ImageButton ID="imgbtnPhoto" runat="server" CommandName="photoClick" CommandArgument='<%# Eval("ItemId") %>' AlternateText="Photo" />
                        <asp:Literal ID="litItemId" runat="server" Text='<%# Eval("ItemId") %>' />
                        <%# Eval("Name") %>
                        <asp:Literal ID="LitPrice" runat="server" />
                        <asp:TextBox ID="txtQuantity" runat="server" />
                        <asp:Button ID="btnQty" runat="server" Text="Update" CommandName="qtyCart" CommandArgument='<%# Eval("ItemId") %>' />
                        <asp:Button ID="btnDelete" runat="server" Text="Remove" CommandName="deleteCart" CommandArgument='<%# Eval("ItemId") %>' />
                    </ItemTemplate>
                </asp:DataList>
                <asp:LinkButton ID="lbPrev" runat="server" Text="Prev" OnClick="lbPrev_Click" />
                <asp:Label ID="lblPage" runat="server" />
                <asp:LinkButton ID="lbNext" runat="server" Text="Next" OnClick="lbNext_Click" />
            </asp:View>
            <asp:View ID="ServicesView" runat="server">
                <asp:DataList ID="rptServices" runat="server" OnItemCommand="btnAddCartServices_Click" OnItemDataBound="rptServices_ItemDataBound">
                    <ItemTemplate>
                        <asp:ImageButton ID="imgbtnPhoto" runat="server" CommandName="photoClick" CommandArgument='<%# Eval("ServiceId") %>' AlternateText="Photo" />
                        <asp:Literal ID="litServiceId" runat="server" Text='<%# Eval("ServiceId") %>' />
                        <asp:Literal ID="litName" runat="server" />
                        <asp:Literal ID="LitPrice" runat="server" />
                        <asp:TextBox ID="txtQuantity" runat="server" />
                        <asp:Button ID="btnQty" runat="server" Text="Update" CommandName="qtyCart" CommandArgument='<%# Eval("ServiceId") %>' />
                        <asp:Button ID="btnDelete" runat="server" Text="Remove" CommandName="deleteCart" CommandArgument='<%# Eval("ServiceId") %>' />
                    </ItemTemplate>
                </asp:DataList>
                <asp:LinkButton ID="lbPrev2" runat="server" Text="Prev" OnClick="lbServPrev_Click" />
                <asp:Label ID="lblPage2" runat="server" />
                <asp:LinkButton ID="lbNext2" runat="server" Text="Next" OnClick="lbServNext_Click" />
            </asp:View>
        </asp:MultiView>
        <asp:LinkButton ID="CheckOut" runat="server" Text="Check out" OnClick="btnCheckOutCart_Click" />
    </asp:View>
</asp:MultiView>
</ContentTemplate>
</asp:UpdatePanel>
</asp:Content>
