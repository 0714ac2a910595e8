// The drop-down combo: igdrp_<Name>_Props holds [uniqueID, [image, pressed image, class, hover class],
// effects, edit class, panel class, hide drop-downs, editable, read-only, alignment, auto close-up].
var igdrp_comboState = [];
var igdrp_eventNames = ["InitializeCombo", "BeforeDropDown", "AfterDropDown", "BeforeCloseUp", "AfterCloseUp", "EditKeyDown", "EditKeyUp", "ValueChanged", "TextChanged"];

function igdrp_combo(el, props) {
	var me = this;
	this.Element = el;
	this.Id = el.id;
	this.Props = props;
	this.inputBox = document.getElementById(this.Id + "_input");
	this.container = document.getElementById(this.Id + "_container");
	this.button = document.getElementById(this.Id + "_img");
	this.stateNode = { field: document.getElementById(props[0] + "_hidden") };
	var list = eval("igdrp_" + this.Id + "_Events");
	this.Events = {};
	for (var i = 0; i < igdrp_eventNames.length; i++) this.Events[igdrp_eventNames[i]] = list[i];
	this.getAutoCloseUp = function () { return props[9]; };
	this.isEditable = function () { return props[6]; };
	this.setFocusTop = function () { if (me.inputBox) me.inputBox.focus(); };
	this.getDropDownVisible = function () { return me.container.style.display != "none"; };
	this.setDropDownVisible = function (show) {
		if (show == me.getDropDownVisible() || props[7]) return;
		if (ig_fireEvent(me, me.Events[show ? "BeforeDropDown" : "BeforeCloseUp"][0], me)) return;
		var s = me.container.style;
		if (show) {
			var r = el.getBoundingClientRect();
			s.left = (r.left + window.pageXOffset) + "px";
			s.top = (r.bottom + window.pageYOffset) + "px";
		}
		s.display = show ? "" : "none";
		s.visibility = show ? "visible" : "hidden";
		ig_fireEvent(me, me.Events[show ? "AfterDropDown" : "AfterCloseUp"][0], me);
	};
	this.onValueChanged = function () {
		ig_fireEvent(me, me.Events.ValueChanged[0], me);
		if (me.Events.ValueChanged[1] == 1) el.form ? el.form.submit() : document.forms[0].submit();
	};
	this.onKeyDown = function (editor, e) { ig_fireEvent(me, me.Events.EditKeyDown[0], me, e); };
	this.onKeyUp = function (editor, e) { ig_fireEvent(me, me.Events.EditKeyUp[0], me, e); };
	this.onBlur = function () { };
	this.onFocus = function () { };
}

function igdrp_initCombo(name) {
	var o = new igdrp_combo(ig_csom.getElementById(name), eval("igdrp_" + name + "_Props"));
	igdrp_comboState[name] = o;
	ig_fireEvent(o, o.Events.InitializeCombo[0], o, name);
	o.Loaded = true;
	return o;
}

// Closes open drop-downs when the page is clicked outside them.
function igdrp_initialize() {
	if (igdrp_initialize.done) return;
	igdrp_initialize.done = true;
	document.addEventListener("mousedown", function (e) {
		for (var id in igdrp_comboState) {
			var o = igdrp_comboState[id];
			if (!o.Element.contains(e.target) && !o.container.contains(e.target)) o.setDropDownVisible(false);
		}
	});
}

function igdrp_onmousedown(e, id) {
	var o = igdrp_comboState[id];
	if (!o || e.target != o.button) return;
	o.button.src = o.Props[1][1];
	o.setDropDownVisible(!o.getDropDownVisible());
}
function igdrp_onmouseup(e, id) { var o = igdrp_comboState[id]; if (o) o.button.src = o.Props[1][0]; }
function igdrp_onmouseover(e, id) { var o = igdrp_comboState[id]; if (o) o.button.className = o.Props[1][3]; }
function igdrp_onmouseout(e, id) { var o = igdrp_comboState[id]; if (o) o.button.className = o.Props[1][2]; }
function igdrp_ondblclick(e, id) { }
function igdrp_onfocus(e, id) { }
function igdrp_onblur(e, id) { }
function igdrp_editkeydown(e, id) { var o = igdrp_comboState[id]; if (o) o.onKeyDown(null, e); }
function igdrp_editkeyup(e, id) { var o = igdrp_comboState[id]; if (o) o.onKeyUp(null, e); }
function igdrp_onkeydown(e, id) { var o = igdrp_comboState[id]; if (o && e.altKey && e.keyCode == 40) o.setDropDownVisible(true); }
function igdrp_cancelSelection(e, id) { e.preventDefault(); return false; }
