<%@ Page Language="C#" %>
<script runat="server">
	// The controls for skins and pages that the portal's own pages do not place.
	void Letter_Clicked(object sender, WelriNo.Core.Controls.AlphabetList.LetterClickedEventArgs e)
	{
		letter.Text = e.Item;
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
			images.DataBind();
		else
			selected.Text = string.Join(",", lists.SelectedValues);
	}
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Controls</title></head>
<body>
	<form id="examples" runat="server">
		<welrino:AlphabetList id="alphabet" runat="server" OnLetterClicked="Letter_Clicked" />
		<asp:Label id="letter" runat="server" />
		<welrino:ImageList id="images" runat="server" FolderID="20000000-0000-0000-0000-000000000002" />
		<welrino:ExpandingDropDownListPanel id="lists" runat="server" />
		<asp:Label id="selected" runat="server" />
		<asp:Button id="submitButton" runat="server" Text="Submit" />
	</form>
</body>
</html>
