<%@ Control Language="C#" Inherits="WelriNo.Core.UI.ModuleContainer.Container" %>
<script runat="server">
	public override ContainerArea MenuArea { get { return menuArea; } }
	public override ContainerArea TitleArea { get { return titleArea; } }
	public override ContainerArea BodyArea { get { return bodyArea; } }
	public override MinimizableArea MinimizableArea { get { return minimizableArea; } }
</script>
<div class="container">
	<div class="container-title">
		<welrino:MenuContainerArea id="menuArea" runat="server" />
		<welrino:TitleContainerArea id="titleArea" runat="server" />
	</div>
	<welrino:MinimizableArea id="minimizableArea" runat="server">
		<welrino:BodyContainerArea id="bodyArea" runat="server" />
	</welrino:MinimizableArea>
</div>
