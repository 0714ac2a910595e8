// Helpers the generated calendar and drop-down script call.
var ig_csom = { getElementById: function (id) { return document.getElementById(id); } };

// Client state: kept on the node and written as XML into the node's hidden field, if it has one.
var ig_ClientState = {
	setPropertyValue: function (node, name, value) {
		if (!node) return;
		node.values = node.values || {};
		node.values[name] = value;
		if (!node.field) return;
		var x = "<State";
		for (var n in node.values) x += " " + n + "=\"" + encodeURIComponent(node.values[n]) + "\"";
		node.field.value = x + "/>";
	}
};

// Calls the page's handler named handlerName with the remaining arguments; true cancels.
function ig_fireEvent(obj, handlerName) {
	var f = handlerName ? window[handlerName] : null;
	if (typeof f != "function") return false;
	return f.apply(obj, Array.prototype.slice.call(arguments, 2)) === true;
}
