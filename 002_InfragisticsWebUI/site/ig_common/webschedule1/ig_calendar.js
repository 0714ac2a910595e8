// Up-level calendar. igcal_init(htmlID, dates, flags, strings) as CalendarRenderUpLevel writes them:
// dates "selY,selM,selD,visY,visM,minY,minM,minD,maxY,maxM,maxD"; flags "uniqueID,enabled,allowNull,
// readOnly,monthYearTitle,firstDow,nextPrev,changeMonthToDateClicked,postValue,postMonth,...";
// strings: 12 month names, then the 7 client event handler names.
var igcal_all = {};

function igcal_getCalendarById(id) { return igcal_all[id] || null; }

function igcal_init(id, dates, flags, strings) {
	var d = dates.split(","), f = flags.split(","), s = strings.split(",");
	var ev = s.slice(12, 19), c = { id: id, field: document.getElementById(id), onValueChanged: null };
	c.selected = d[0] ? new Date(+d[0], d[1] - 1, +d[2]) : null;
	c.visible = new Date(+d[3], d[4] - 1, 1);
	var first = (c.visible.getDay() - (+f[5]) + 7) % 7;
	var cellDate = function (i) { return new Date(c.visible.getFullYear(), c.visible.getMonth(), i - first + 1); };
	// The hidden field posts <CALENDAR PostData="visYxvisMxselYxselMxselD"/>.
	var save = function () {
		var v = c.visible, t = c.selected;
		c.field.value = encodeURIComponent("<CALENDAR PostData=\"" + v.getFullYear() + "x" + (v.getMonth() + 1) +
			(t ? "x" + t.getFullYear() + "x" + (t.getMonth() + 1) + "x" + t.getDate() : "") + "\"/>");
	};
	var post = function () { c.field.form.submit(); };
	var paint = function () {
		for (var i = 0; i < 42; i++) {
			var td = document.getElementById(id + "_d" + i);
			if (!td) continue;
			td.baseClass = td.baseClass || td.className;
			var cd = cellDate(i), sel = c.selected && cd.getTime() == c.selected.getTime();
			td.className = sel ? td.baseClass.replace(/^\S+/, id + "1") : td.baseClass;
		}
	};
	var showMonth = function (m) {
		if (ig_fireEvent(c, ev[3], c, m)) return;
		c.visible = m; save(); ig_fireEvent(c, ev[2], c, m); post();
	};
	c.setSelectedDate = function (t) { c.selected = t ? new Date(t.getFullYear(), t.getMonth(), t.getDate()) : null; paint(); save(); };
	var select = function (t, e) {
		if (f[1] != "1" || f[3] == "1" || ig_fireEvent(c, ev[5], c, t, e)) return;
		c.setSelectedDate(t);
		ig_fireEvent(c, ev[1], c, t, e);
		ig_fireEvent(c, ev[4], c, t, e);
		if (c.onValueChanged) c.onValueChanged(c, t);
		if (t.getMonth() != c.visible.getMonth() && f[7] == "1") showMonth(new Date(t.getFullYear(), t.getMonth(), 1));
		else if (f[8] == "1") post();
	};
	for (var i = 0; i < 42; i++) {
		var td = document.getElementById(id + "_d" + i);
		if (td) td.onclick = (function (n) { return function (e) { select(cellDate(n), e); }; })(i);
	}
	var on = function (n, name, f2) { var el = document.getElementById(id + "_" + n); if (el) el[name] = f2; };
	on(1, "onclick", function () { showMonth(new Date(c.visible.getFullYear(), c.visible.getMonth() - 1, 1)); });
	on(2, "onclick", function () { showMonth(new Date(c.visible.getFullYear(), c.visible.getMonth() + 1, 1)); });
	on(3, "onchange", function () { showMonth(new Date(c.visible.getFullYear(), this.selectedIndex, 1)); });
	on(4, "onchange", function () { showMonth(new Date(+this.value, c.visible.getMonth(), 1)); });
	on(7, "onclick", function (e) { select(new Date(new Date().toDateString()), e); });
	igcal_all[id] = c;
	save();
	ig_fireEvent(c, ev[0], c);
}
