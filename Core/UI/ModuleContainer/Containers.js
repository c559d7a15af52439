// Client script of the module containers: the delete verb's confirmation, and dragging a module's
// container onto a zone, which posts "_Drag:<container id>:<index>" back to that zone.
function ConfirmDelete() {
	return confirm("Are you sure you want to delete this module?");
}

(function () {
	var dragged = null;

	function closest(element, test) {
		while (element && element.getAttribute && !test(element)) element = element.parentNode;
		return element && element.getAttribute ? element : null;
	}
	function isPart(element) { return element.id && element.id.indexOf("WebPart_") == 0; }
	function isZone(element) { return element.getAttribute("data-zone"); }

	document.addEventListener("DOMContentLoaded", function () {
		var parts = document.querySelectorAll("[data-zone] [id^='WebPart_']");
		for (var i = 0; i < parts.length; i++) parts[i].draggable = true;
	});
	document.addEventListener("dragstart", function (e) { dragged = closest(e.target, isPart); });
	document.addEventListener("dragover", function (e) {
		if (dragged && closest(e.target, isZone)) e.preventDefault();
	});
	document.addEventListener("drop", function (e) {
		var zone = closest(e.target, isZone);
		if (!dragged || !zone) return;
		e.preventDefault();
		var parts = zone.querySelectorAll("[id^='WebPart_']"), index = 0;
		for (var i = 0; i < parts.length; i++) {
			var box = parts[i].getBoundingClientRect();
			if (e.clientY > box.top + box.height / 2) index = i + 1;
		}
		__doPostBack(zone.getAttribute("data-zone"), "_Drag:" + dragged.id + ":" + index);
	});
})();
