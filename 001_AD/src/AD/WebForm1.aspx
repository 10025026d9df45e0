<%@ Page language="c#" Inherits="Auth.WebForm1" AutoEventWireup="false" %>
<html><body><form runat="server">
<asp:Label id="Label1" runat="server">Account:</asp:Label> <asp:Label id="UserID" runat="server" /><br>
<asp:Label id="Label2" runat="server">AD path:</asp:Label> <asp:Label id="ADPath" runat="server" /><br>
<asp:Label id="Label3" runat="server">UPN:</asp:Label> <asp:Label id="UPN" runat="server" /><br>
<asp:Label id="Label4" runat="server">ADAM GUID length:</asp:Label> <asp:Label id="ADAMGuid" runat="server" /><br>
<asp:Label id="Label5" runat="server">ADAM data:</asp:Label> <asp:Label id="ADAMData" runat="server" /><br>
<asp:Label id="Status" runat="server" />
</form></body></html>
