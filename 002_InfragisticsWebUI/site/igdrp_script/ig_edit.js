// Date editor of the date chooser. ig_DateFormatInfo takes the array the server writes from
// the culture: day names, short day names, month names, short month names, then the patterns.
function ig_DateFormatInfo(a) {
	this.DayNames = a[0]; this.AbbreviatedDayNames = a[1];
	this.MonthNames = a[2]; this.AbbreviatedMonthNames = a[3];
	this.LongDatePattern = a[5]; this.ShortDatePattern = a[9];
}

function igmask_date(input, dfi, date, longFormat) {
	var me = this;
	var pattern = longFormat ? dfi.LongDatePattern : dfi.ShortDatePattern;
	this.input = input; this.date = date; this.min = null; this.max = null; this.nullText = "";
	this.handlers = {};
	this.addEventHandler = function (name, f) { me.handlers[name.toLowerCase()] = f; };
	this.fire = function (name, e) { var f = me.handlers[name.toLowerCase()]; if (f) f.call(me.parent, me, e); };
	this.setMaxValue = function (d) { me.max = d; };
	this.getMaxValue = function () { return me.max; };
	this.setMinValue = function (d) { me.min = d; };
	this.getMinValue = function () { return me.min; };
	this.setNullText = function (t) { me.nullText = t; me.show(); };
	this.getNullText = function () { return me.nullText; };
	this.getDate = function () { return me.date; };
	this.getText = function () { return me.input.value; };
	this.setDate = function (d) {
		if (d && (me.min && d < me.min || me.max && d > me.max)) d = null;
		var old = me.date;
		me.date = d ? new Date(d.getFullYear(), d.getMonth(), d.getDate()) : null;
		me.show();
		if (String(old) != String(me.date)) me.fire("valueChanged");
	};
	this.format = function (d) {
		return pattern.replace(/dddd|ddd|dd|d|MMMM|MMM|MM|M|yyyy|yy|'[^']*'/g, function (t) {
			switch (t) {
				case "dddd": return dfi.DayNames[d.getDay()];
				case "ddd": return dfi.AbbreviatedDayNames[d.getDay()];
				case "dd": return ("0" + d.getDate()).slice(-2);
				case "d": return "" + d.getDate();
				case "MMMM": return dfi.MonthNames[d.getMonth()];
				case "MMM": return dfi.AbbreviatedMonthNames[d.getMonth()];
				case "MM": return ("0" + (d.getMonth() + 1)).slice(-2);
				case "M": return "" + (d.getMonth() + 1);
				case "yyyy": return "" + d.getFullYear();
				case "yy": return ("" + d.getFullYear()).slice(-2);
			}
			return t.slice(1, -1);
		});
	};
	// Reads the numbers of the text in the order of the short pattern's day, month and year.
	this.parse = function (text) {
		var n = text.match(/\d+/g), order = pattern.replace(/[^dMy]/g, "").replace(/(.)\1+/g, "$1");
		if (!n || n.length < 3 || order.length < 3) return null;
		var v = {};
		for (var i = 0; i < 3; i++) v[order.charAt(i)] = +n[i];
		if (v.y < 100) v.y += 2000;
		var d = new Date(v.y, v.M - 1, v.d);
		return d.getMonth() == v.M - 1 ? d : null;
	};
	this.show = function () { me.input.value = me.date ? me.format(me.date) : me.nullText; };
	input.onkeydown = function (e) { me.fire("keyDown", e); };
	input.onkeyup = function (e) { me.fire("keyUp", e); };
	input.onfocus = function (e) { me.fire("focus", e); };
	input.onblur = function (e) { me.setDate(me.parse(me.input.value)); me.fire("blur", e); };
	this.show();
}
