// Popup menu of a module's verbs: showmenu(event, html) shows the html in the #popitmenu element
// beside the pointer, delayhidemenu() hides it unless the pointer comes back in time.
var popitmenuTimer = null;

function popitmenuElement() {
	var menu = document.getElementById("popitmenu");
	if (!menu) {
		menu = document.createElement("div");
		menu.id = "popitmenu";
		menu.style.position = "absolute";
		menu.style.visibility = "hidden";
		menu.onmouseover = function () { clearTimeout(popitmenuTimer); };
		menu.onmouseout = delayhidemenu;
		document.body.appendChild(menu);
	}
	return menu;
}

function showmenu(e, html) {
	clearTimeout(popitmenuTimer);
	var menu = popitmenuElement();
	menu.innerHTML = html;
	menu.style.left = e.pageX + "px";
	menu.style.top = (e.pageY + 8) + "px";
	menu.style.visibility = "visible";
	return false;
}

function delayhidemenu() {
	popitmenuTimer = setTimeout(function () { popitmenuElement().style.visibility = "hidden"; }, 500);
}
