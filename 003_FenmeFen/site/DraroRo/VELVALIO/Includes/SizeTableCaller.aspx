<%@ Page Language="c#" EnableViewState="false" %>
<%-- Stands in for the page (not in the repository) that hands SizeTable.aspx its grid and reads the sizes back. --%>
<script runat="server">
void Page_Load(object sender, EventArgs e)
{
	System.Data.DataTable sizes = (System.Data.DataTable)Context.Items["NewColumnSizeTable"];
	if (sizes != null || PreviousPage != null)
	{
		dgSizes.DataSource = sizes;
		dgSizes.DataBind();
		return;
	}
	System.Data.DataTable dt = new System.Data.DataTable();
	dt.Columns.Add("Computer");
	dt.Columns.Add("Status");
	dt.Rows.Add(new object[] {"PC1", "Done"});
	dt.Rows.Add(new object[] {"PC2", "Pending"});
	DataGrid dg = new DataGrid();
	dg.DataSource = dt;
	dg.DataBind();
	foreach (DataGridItem item in dg.Items)
		item.Cells[0].Width = Unit.Pixel(120);
	Context.Items["SizeGrid"] = dg;
	Context.Items["SizeTable"] = dt;
	Server.Transfer("SizeTable.aspx");
}
</script>
<html><body><form runat="server"><asp:DataGrid id="dgSizes" runat="server" /></form></body></html>
