/* Stand-in for the maker's CT script framework (CT.*, SideNav.*), written from this app's calls only; it is not the maker's code. Served at /ct/ct.js. */
(function (w, d) {
    'use strict';

    var CT = w.CT || {};

    // ------------------------------------------------------------------ helpers
    function byId(id) { return id ? d.getElementById(String(id)) : null; }
    function isObj(v) { return v !== null && typeof v === 'object'; }
    function nz(a, b) { return (a === null || a === undefined) ? b : a; }
    // Values of an options object in declaration order. Callers send the same values under
    // different property names, so every reader goes by position.
    function vals(o) {
        if (o === null || o === undefined) { return []; }
        if (Array.isArray(o)) { return o; }
        if (typeof o === 'object') { return Object.keys(o).map(function (k) { return o[k]; }); }
        return [o];
    }
    function firstString(v, depth) {
        if (typeof v === 'string') { return v; }
        if (!isObj(v) || (depth || 0) > 3) { return null; }
        var a = vals(v);
        for (var i = 0; i < a.length; i++) {
            var s = firstString(a[i], (depth || 0) + 1);
            if (s) { return s; }
        }
        return null;
    }
    function allStrings(v) {
        if (typeof v === 'string') { return v ? [v] : []; }
        var out = [];
        vals(v).forEach(function (x) { if (typeof x === 'string' && x) { out.push(x); } });
        return out;
    }
    function fire(el, type) {
        try { el.dispatchEvent(new Event(type, { bubbles: true })); } catch (e) { /* old browser */ }
    }
    function parseJson(s) { try { return JSON.parse(s); } catch (e) { return null; } }
    function toInt(v, def) { var n = parseInt(v, 10); return isNaN(n) ? def : n; }
    function toIntList(v) {
        return vals(v).map(function (x) { return toInt(x, -1); }).filter(function (x) { return x >= 0; });
    }
    function pad(n) { return (n < 10 ? '0' : '') + n; }

    // ------------------------------------------------------------------ popups
    // CT.CePp(opts): opts values are (element id, mode, {css classes}) under any property names.
    var zTop = 2000000100;
    var openPops = [];
    var backdrop = null;

    function ensureBackdrop() {
        if (!backdrop) {
            backdrop = d.createElement('div');
            backdrop.className = 'CtPpBd';
            backdrop.addEventListener('click', function () {
                var top = openPops[openPops.length - 1];
                if (top && top.__ctOutsideClose) { closePopup(top); }
            });
            d.body.appendChild(backdrop);
        }
        return backdrop;
    }
    function refreshBackdrop() {
        openPops = openPops.filter(function (p) { return p.isConnected && p.classList.contains('CtPpOpen'); });
        var bd = ensureBackdrop();
        if (!openPops.length) { bd.style.display = 'none'; return; }
        var top = openPops[openPops.length - 1];
        bd.style.display = 'block';
        bd.style.zIndex = String((toInt(top.style.zIndex, zTop) || zTop) - 1);
    }
    function openPopup(el, css, outsideClose) {
        if (!el) { return; }
        if (el.__ctOrig === undefined) {
            el.__ctOrig = { cls: el.className, z: el.style.zIndex };
        }
        if (css) {
            String(css).split(/\s+/).forEach(function (c) { if (c) { el.classList.add(c); } });
        }
        el.__ctOutsideClose = !!outsideClose;
        el.classList.remove('DyNe');
        el.classList.add('CtPpOpen');
        zTop += 2;
        el.style.zIndex = String(zTop);
        // A popup opened inside an open one: its parent is its stacking layer, so the parent goes above the backdrop.
        openPops.forEach(function (p) { if (p !== el && p.contains(el)) { p.style.zIndex = String(zTop); } });
        var i = openPops.indexOf(el);
        if (i >= 0) { openPops.splice(i, 1); }
        openPops.push(el);
        refreshBackdrop();
    }
    function closePopup(el) {
        if (!el) { return; }
        el.classList.remove('CtPpOpen');
        if (el.__ctOrig !== undefined) {
            if (/\bDyNe\b/.test(el.__ctOrig.cls)) { el.classList.add('DyNe'); }
            el.style.zIndex = el.__ctOrig.z || '';
        } else {
            el.classList.add('DyNe');
        }
        var i = openPops.indexOf(el);
        if (i >= 0) { openPops.splice(i, 1); }
        if (typeof el.__ctOnClose === 'function') {
            var f = el.__ctOnClose; el.__ctOnClose = null;
            try { f(); } catch (e) { /* ignore */ }
        }
        refreshBackdrop();
    }
    function whenPresent(id, cb, tries) {
        var el = byId(id);
        if (el) { cb(el); return; }
        if ((tries || 0) > 40) { return; }
        setTimeout(function () { whenPresent(id, cb, (tries || 0) + 1); }, 25);
    }

    CT.CePp = function (opts) {
        var v = vals(opts);
        var id = typeof opts === 'string' ? opts : (typeof v[0] === 'string' ? v[0] : firstString(v[0]) || firstString(opts));
        var mode = v[1];
        var css = null;
        for (var i = 1; i < v.length && !css; i++) {
            if (isObj(v[i])) { css = firstString(v[i]); } else if (i >= 2 && typeof v[i] === 'string') { css = v[i]; }
        }
        var outside = mode === true || mode === 1 || mode === '1';
        whenPresent(id, function (el) { openPopup(el, css, outside); });
    };
    // CT.CePpById({id}) closes the popup (every caller uses it after the popup did its job).
    CT.CePpById = function (opts) {
        var id = typeof opts === 'string' ? opts : firstString(opts);
        closePopup(byId(id));
    };
    CT.IsPopupOpen = function (id) { var el = byId(id); return !!(el && el.classList.contains('CtPpOpen')); };

    // ------------------------------------------------------------------ tabs
    // Markup: {Id}Cr > {Id}Lk > link divs; {Id}Ct > {Id}Ct0..n panels.
    var tabs = {};
    function has(o, k) { return isObj(o) && (Object.prototype.hasOwnProperty.call(o, k) || Object.prototype.hasOwnProperty.call(o, k.charAt(0).toLowerCase() + k.slice(1))); }
    function get(o, k) { return nz(o[k], o[k.charAt(0).toLowerCase() + k.slice(1)]); }

    function applyTab(t, fromObserver) {
        var lk = byId(t.id + 'Lk');
        var ct = byId(t.id + 'Ct');
        if (!lk && !ct) { return; }
        // The observer only re-applies to the same tab strip; a new page's strip waits for its
        // own CT.TbCt call (until then the style sheet shows panel 0).
        if (fromObserver && t.el !== (lk || ct)) { return; }
        t.el = lk || ct;
        var n = 0;
        if (lk) {
            lk.classList.add('CtTbNav');
            if (t.width) { lk.style.setProperty('--ct-tb-w', t.width + '%'); }
            var links = lk.children;
            n = links.length;
            for (var i = 0; i < links.length; i++) {
                var a = links[i];
                a.classList.toggle('CtTbAe', i === t.active);
                a.classList.toggle('CtTbDs', t.disable.indexOf(i) >= 0);
                var hide = t.hide.indexOf(i) >= 0 ? 'none' : '';
                if (a.style.display !== hide) { a.style.display = hide; }
                if (t.height && a.style.minHeight !== t.height + 'px') { a.style.minHeight = t.height + 'px'; }
            }
        }
        if (ct) {
            ct.classList.add('CtTbOn');
            for (var j = 0; j < Math.max(n, 12); j++) {
                var p = byId(t.id + 'Ct' + j);
                if (!p) { if (j >= n) { break; } continue; }
                var disp = j === t.active ? '' : 'none';
                if (p.style.display !== disp) { p.style.display = disp; }
            }
        }
    }
    CT.TbCt = function (o) {
        o = o || {};
        var id = has(o, 'Id') ? get(o, 'Id') : firstString(o);
        if (!id) { return; }
        var t = tabs[id] || (tabs[id] = { id: id, active: 0, hide: [], disable: [], width: 0, height: 0 });
        var explicitLists = has(o, 'Hide') || has(o, 'Disable');
        if (has(o, 'Hide')) { t.hide = toIntList(get(o, 'Hide')); }
        if (has(o, 'Disable')) { t.disable = toIntList(get(o, 'Disable')); }
        if (has(o, 'NavWidthPercent')) { t.width = toInt(get(o, 'NavWidthPercent'), 0); }
        if (has(o, 'NavLinkHeightPx')) { t.height = toInt(get(o, 'NavLinkHeightPx'), 0); }
        if (has(o, 'NavAlign')) { t.align = get(o, 'NavAlign'); }
        if (has(o, 'Active')) {
            t.active = toInt(get(o, 'Active'), 0);
            // A later switch to a hidden or disabled tab opens it up.
            if (!explicitLists) {
                t.hide = t.hide.filter(function (x) { return x !== t.active; });
                t.disable = t.disable.filter(function (x) { return x !== t.active; });
            }
        }
        applyTab(t);
        setTimeout(function () { applyTab(t); }, 0);
    };
    d.addEventListener('click', function (e) {
        var el = e.target;
        while (el && el !== d.body && el.parentElement) {
            var par = el.parentElement;
            if (par.id && /Lk$/.test(par.id)) {
                var id = par.id.slice(0, -2);
                if (!byId(id + 'Ct')) { return; }
                var t = tabs[id] || (tabs[id] = { id: id, active: 0, hide: [], disable: [], width: 0, height: 0 });
                var idx = Array.prototype.indexOf.call(par.children, el);
                if (idx < 0 || t.disable.indexOf(idx) >= 0) { return; }
                t.active = idx;
                applyTab(t);
                return;
            }
            el = par;
        }
    });
    var reapplyQueued = false;
    function reapplyAll() {
        reapplyQueued = false;
        Object.keys(tabs).forEach(function (k) { applyTab(tabs[k], true); });
        refreshBackdrop();
    }
    function startObserver() {
        if (!w.MutationObserver || !d.body) { return; }
        new MutationObserver(function () {
            if (!reapplyQueued) { reapplyQueued = true; (w.requestAnimationFrame || setTimeout)(reapplyAll); }
        }).observe(d.body, { childList: true, subtree: true });
    }

    // ------------------------------------------------------------------ tooltips
    // Elements carry ot='{"Tt":"text",...}'; the stand-in shows Tt as the native title.
    CT.ItTlTp = function () {
        var els = d.querySelectorAll('[ot]');
        for (var i = 0; i < els.length; i++) {
            var o = parseJson(els[i].getAttribute('ot'));
            var tt = o && (o.Tt || o.tt);
            if (tt && els[i].getAttribute('title') !== tt) { els[i].setAttribute('title', tt); }
        }
    };

    // ------------------------------------------------------------------ calendar
    var MONTHS = ['January', 'February', 'March', 'April', 'May', 'June', 'July', 'August', 'September', 'October', 'November', 'December'];
    var calIds = {};          // input id -> {next, prev}, from CT.CeCr
    var cal = { el: null, input: null, view: null, opts: null };

    function parseDate(s) {
        if (s === null || s === undefined) { return null; }
        s = String(s).trim();
        if (!s) { return null; }
        var m = /^(\d{4})-(\d{1,2})-(\d{1,2})/.exec(s);
        if (m) { return new Date(+m[1], +m[2] - 1, +m[3]); }
        m = /^(\d{1,2})[-\s\/.]([A-Za-z]{3})[A-Za-z]*[-\s\/.,]*(\d{4})/.exec(s);
        if (m) {
            var mi = MONTHS.map(function (x) { return x.slice(0, 3).toLowerCase(); }).indexOf(m[2].toLowerCase());
            if (mi >= 0) { return new Date(+m[3], mi, +m[1]); }
        }
        m = /^(\d{1,2})[\/.](\d{1,2})[\/.](\d{4})/.exec(s);
        if (m) { return new Date(+m[3], +m[1] - 1, +m[2]); }
        var t = Date.parse(s);
        return isNaN(t) ? null : new Date(t);
    }
    function fmtDate(dt) { return dt.getFullYear() + '-' + pad(dt.getMonth() + 1) + '-' + pad(dt.getDate()); }
    CT.ParseDate = parseDate;
    CT.FormatDate = function (v) { var dt = v instanceof Date ? v : parseDate(v); return dt ? fmtDate(dt) : ''; };

    // Inputs whose C# change handler parses the text strictly (DynamicForm / DynamicBulkForm date
    // cells: ids from_X, to_X or the bare property name inside .AttributeBasedCalendar). An empty
    // change event would throw there, so those are cleared in the page only.
    CT.IsStrictDateInput = function (el) {
        return !!(el && el.closest && el.closest('.AttributeBasedCalendar') && !/^ID/.test(el.id || ''));
    };

    function calOptsFor(input) {
        if (!input || input.tagName !== 'INPUT') { return null; }
        if (input.id && calIds[input.id]) { return calIds[input.id]; }
        var box = input.closest ? input.closest('.AttributeBasedCalendar[ot]') : null;
        if (!box) { return null; }
        var o = parseJson(box.getAttribute('ot')) || {};
        var ri = o.rangeInput || {};
        if (input.id && (ri.startDateInput === input.id || ri.endDateInput === input.id)) {
            return { next: o.CsNextIcon, prev: o.CsPrevIcon };
        }
        return null;
    }
    function calClose() {
        if (cal.el && cal.el.parentNode) { cal.el.parentNode.removeChild(cal.el); }
        cal.el = null; cal.input = null;
    }
    function calPlace() {
        if (!cal.el || !cal.input) { return; }
        if (!cal.input.isConnected) { calClose(); return; }
        var r = cal.input.getBoundingClientRect();
        var cw = cal.el.offsetWidth || 260, ch = cal.el.offsetHeight || 280;
        var left = Math.max(4, Math.min(r.left, w.innerWidth - cw - 4));
        var top = r.bottom + 4;
        if (top + ch > w.innerHeight && r.top - ch - 4 > 0) { top = r.top - ch - 4; }
        cal.el.style.left = left + 'px';
        cal.el.style.top = top + 'px';
    }
    function calRender() {
        var v = cal.view, o = cal.opts || {};
        var y = v.getFullYear(), mo = v.getMonth();
        var sel = parseDate(cal.input.value);
        var today = new Date();
        var h = [];
        h.push('<div class="CtCalHd"><button type="button" class="CtCalNv" data-nav="-1" title="Previous month"><i class="' + (o.prev || '') + '"></i><span>&#8249;</span></button>');
        h.push('<select class="CtCalMo">');
        MONTHS.forEach(function (m, i) { h.push('<option value="' + i + '"' + (i === mo ? ' selected' : '') + '>' + m.slice(0, 3) + '</option>'); });
        h.push('</select><input class="CtCalYr" type="number" value="' + y + '" min="1900" max="2999">');
        h.push('<button type="button" class="CtCalNv" data-nav="1" title="Next month"><i class="' + (o.next || '') + '"></i><span>&#8250;</span></button></div>');
        h.push('<div class="CtCalGd">');
        ['Su', 'Mo', 'Tu', 'We', 'Th', 'Fr', 'Sa'].forEach(function (n) { h.push('<span class="CtCalDn">' + n + '</span>'); });
        var first = new Date(y, mo, 1).getDay();
        var days = new Date(y, mo + 1, 0).getDate();
        for (var i = 0; i < first; i++) { h.push('<span></span>'); }
        for (var dd = 1; dd <= days; dd++) {
            var c = 'CtCalDy';
            if (sel && sel.getFullYear() === y && sel.getMonth() === mo && sel.getDate() === dd) { c += ' CtCalSl'; }
            if (today.getFullYear() === y && today.getMonth() === mo && today.getDate() === dd) { c += ' CtCalTd'; }
            h.push('<button type="button" class="' + c + '" data-day="' + dd + '">' + dd + '</button>');
        }
        h.push('</div><div class="CtCalFt"><button type="button" data-act="today">Today</button>');
        if (!CT.IsStrictDateInput(cal.input)) { h.push('<button type="button" data-act="clear">Clear</button>'); }
        h.push('<button type="button" data-act="close">Close</button></div>');
        cal.el.innerHTML = h.join('');
        calPlace();
    }
    function calSet(value) {
        var inp = cal.input;
        calClose();
        if (!inp) { return; }
        inp.value = value;
        fire(inp, 'input');
        fire(inp, 'change');
    }
    function calOpen(input, opts) {
        if (!input || input.disabled) { return; }
        if (cal.el && cal.input === input) { return; }
        calClose();
        cal.input = input;
        cal.opts = opts || calOptsFor(input) || {};
        cal.view = parseDate(input.value) || new Date();
        cal.view = new Date(cal.view.getFullYear(), cal.view.getMonth(), 1);
        var el = d.createElement('div');
        el.className = 'CtCal';
        el.addEventListener('mousedown', function (e) {
            var tag = e.target.tagName;
            if (tag !== 'SELECT' && tag !== 'INPUT' && tag !== 'OPTION') { e.preventDefault(); }
        });
        el.addEventListener('click', function (e) {
            var b = e.target.closest('button');
            if (!b) { return; }
            if (b.getAttribute('data-nav')) {
                cal.view = new Date(cal.view.getFullYear(), cal.view.getMonth() + toInt(b.getAttribute('data-nav'), 0), 1);
                calRender();
            } else if (b.getAttribute('data-day')) {
                calSet(fmtDate(new Date(cal.view.getFullYear(), cal.view.getMonth(), toInt(b.getAttribute('data-day'), 1))));
            } else if (b.getAttribute('data-act') === 'today') {
                calSet(fmtDate(new Date()));
            } else if (b.getAttribute('data-act') === 'clear') {
                calSet('');
            } else {
                calClose();
            }
        });
        el.addEventListener('change', function (e) {
            if (e.target.classList.contains('CtCalMo')) {
                cal.view = new Date(cal.view.getFullYear(), toInt(e.target.value, 0), 1); calRender();
            } else if (e.target.classList.contains('CtCalYr')) {
                var yy = toInt(e.target.value, cal.view.getFullYear());
                if (yy >= 1900 && yy <= 2999) { cal.view = new Date(yy, cal.view.getMonth(), 1); calRender(); }
            }
        });
        d.body.appendChild(el);
        cal.el = el;
        calRender();
    }
    function calTrigger(e) {
        var t = e.target;
        if (!t || t.tagName !== 'INPUT') { return; }
        var o = calOptsFor(t);
        if (o) { calOpen(t, o); }
    }
    d.addEventListener('focusin', calTrigger);
    d.addEventListener('click', calTrigger);
    d.addEventListener('mousedown', function (e) {
        if (cal.el && !cal.el.contains(e.target) && e.target !== cal.input) { calClose(); }
    });
    d.addEventListener('keydown', function (e) {
        if (e.key === 'Escape') {
            if (cal.el) { calClose(); return; }
            var top = openPops[openPops.length - 1];
            if (top) {
                var cancel = top.querySelector('#ConfirmationPopUpCancelBtn');
                if (cancel) { cancel.click(); } else { closePopup(top); }
            }
        } else if (e.key === 'Tab' && cal.el) {
            calClose();
        }
    });
    w.addEventListener('scroll', function () { if (cal.el) { calPlace(); } }, true);
    w.addEventListener('resize', function () { if (cal.el) { calPlace(); } });

    // CT.ItCr(): picks up every calendar declared in markup (.AttributeBasedCalendar ot=
    // '{"rangeInput":{"startDateInput":id,"endDateInput":id},"CsNextIcon":..,"CsPrevIcon":..}').
    // The pickers open on focus/click; if the focused input is one of them it opens now.
    CT.ItCr = function () {
        var boxes = d.querySelectorAll('.AttributeBasedCalendar[ot]');
        for (var i = 0; i < boxes.length; i++) {
            var o = parseJson(boxes[i].getAttribute('ot')) || {};
            var ri = o.rangeInput || {};
            [ri.startDateInput, ri.endDateInput].forEach(function (id) {
                if (id && !calIds[id]) { calIds[id] = { next: o.CsNextIcon, prev: o.CsPrevIcon }; }
            });
        }
        var a = d.activeElement;
        if (a && a.tagName === 'INPUT' && calOptsFor(a)) { calOpen(a); }
    };
    // CT.CeCr(opts): values are (target id or {ids...}, next icon, prev icon, sizes..., css,
    // container). Every string under the first value is an input id.
    CT.CeCr = function (opts) {
        var v = vals(opts);
        var ids = allStrings(v[0]);
        if (!ids.length && isObj(v[0])) {
            vals(v[0]).forEach(function (x) { ids = ids.concat(allStrings(x)); });
        }
        var o = { next: typeof v[1] === 'string' ? v[1] : '', prev: typeof v[2] === 'string' ? v[2] : '' };
        ids.forEach(function (id) { calIds[id] = o; });
    };

    // ------------------------------------------------------------------ Excel paste (bulk form)
    // CT.InitExcelPaste(tbodyId, dotNetRef): a paste of tab/newline separated text inside the
    // table body fills the row inputs from the focused cell on, adding rows through the .NET
    // AddRowFromJS method when needed, and fires input/change so Blazor's bindings see the values.
    var pasteTargets = {};
    CT.InitExcelPaste = function (tbodyId, dotNetRef) {
        if (tbodyId) { pasteTargets[tbodyId] = dotNetRef || null; }
    };
    function rowsOf(tbody) {
        return Array.prototype.filter.call(tbody.children, function (x) { return x.tagName === 'TR'; });
    }
    function cellControl(td) {
        var list = td.querySelectorAll('input, select, textarea');
        for (var i = 0; i < list.length; i++) {
            var c = list[i];
            if (c.type === 'hidden' || c.type === 'button' || c.type === 'submit') { continue; }
            return c;
        }
        return null;
    }
    function rowControls(tr) {
        var out = [];
        Array.prototype.forEach.call(tr.children, function (td) {
            if (td.tagName !== 'TD') { return; }
            var c = cellControl(td);
            if (c) { out.push(c); }
        });
        return out;
    }
    function setControl(c, raw) {
        var v = raw === null || raw === undefined ? '' : String(raw).trim();
        if (c.tagName === 'SELECT') {
            var opt = null;
            for (var i = 0; i < c.options.length && !opt; i++) {
                var o = c.options[i];
                if (o.value === v || o.text.trim().toLowerCase() === v.toLowerCase()) { opt = o; }
            }
            if (!opt) { return; }
            c.value = opt.value;
            fire(c, 'change');
            return;
        }
        if (c.type === 'checkbox' || c.type === 'radio') {
            c.checked = /^(true|1|yes|y|x)$/i.test(v);
            fire(c, 'change');
            return;
        }
        if (c.disabled) { return; }
        if (calOptsFor(c) || /InputCalendar/.test(c.className)) {
            var dt = parseDate(v);
            if (!dt) { return; }
            c.value = fmtDate(dt);
            fire(c, 'change');
            return;
        }
        if (c.readOnly) { return; }
        c.value = v;
        fire(c, 'input');
        fire(c, 'change');
    }
    function waitFor(pred, ms) {
        return new Promise(function (resolve) {
            var start = Date.now();
            (function poll() {
                if (pred()) { resolve(true); return; }
                if (Date.now() - start > ms) { resolve(false); return; }
                setTimeout(poll, 40);
            })();
        });
    }
    function doPaste(tbodyId, target, text) {
        var ref = pasteTargets[tbodyId];
        var lines = text.replace(/\r/g, '').split('\n');
        while (lines.length && lines[lines.length - 1] === '') { lines.pop(); }
        var data = lines.map(function (l) { return l.split('\t'); });
        var tbody = byId(tbodyId);
        if (!tbody || !data.length) { return Promise.resolve(); }
        var tr = target.closest('tr');
        var startRow = Math.max(0, rowsOf(tbody).indexOf(tr));
        var startCol = Math.max(0, tr ? rowControls(tr).indexOf(target) : 0);
        var r = 0;
        function next() {
            if (r >= data.length) { return Promise.resolve(); }
            var tb = byId(tbodyId);
            if (!tb) { return Promise.resolve(); }
            var rows = rowsOf(tb);
            var idx = startRow + r;
            if (idx >= rows.length) {
                if (!ref || typeof ref.invokeMethodAsync !== 'function') { return Promise.resolve(); }
                var before = rows.length;
                return ref.invokeMethodAsync('AddRowFromJS')
                    .then(function () { return waitFor(function () { var t2 = byId(tbodyId); return t2 && rowsOf(t2).length > before; }, 3000); })
                    .then(function (ok) { return ok ? next() : undefined; })
                    .catch(function (e) { if (w.console) { console.warn('CT.InitExcelPaste: AddRowFromJS failed', e); } });
            }
            var ctl = rowControls(rows[idx]);
            data[r].forEach(function (cell, c) {
                var control = ctl[startCol + c];
                if (control) { setControl(control, cell); }
            });
            r++;
            return next();
        }
        return next();
    }
    d.addEventListener('paste', function (e) {
        var t = e.target;
        if (!t || !t.closest) { return; }
        var ids = Object.keys(pasteTargets);
        for (var i = 0; i < ids.length; i++) {
            var tb = byId(ids[i]);
            if (!tb || !tb.contains(t)) { continue; }
            var cd = e.clipboardData || w.clipboardData;
            var text = cd ? cd.getData('text') : '';
            if (!/[\t\n]/.test(String(text || '').replace(/\r?\n$/, ''))) { return; } // one cell: normal paste
            e.preventDefault();
            doPaste(ids[i], t, text);
            return;
        }
    });

    // ------------------------------------------------------------------ SideNav
    // Markup: section.NvSdSn > .NvSd > (.NvSdLoSn logo with .NvSdMin/.NvSdHide buttons)
    // + .NvSdDnLtRt > .NvSdLkSn > .NvSdLkCr > .NvSdLk[LkName] ; .NvSdOpenDv re-opens a hidden nav.
    var SideNav = w.SideNav || {};
    var navOpts = { collapsed: false, closeOnNav: false, width: '240px' };
    var navBound = false;
    var root = d.documentElement;
    function isNarrow() { return w.innerWidth < 1024; }

    SideNav.init = function (opts) {
        // Three option shapes share one order: (start collapsed, one-at-a-time, close on
        // navigation, delay ms, duration ms, width).
        var v = vals(opts);
        var bools = v.filter(function (x) { return typeof x === 'boolean'; });
        var width = v.filter(function (x) { return typeof x === 'string' && /^\d/.test(x); }).pop();
        navOpts.collapsed = bools[0] === true;
        navOpts.closeOnNav = bools[2] === true;
        if (width) { navOpts.width = width; root.style.setProperty('--NvW', width); }
        if (navOpts.collapsed && !isNarrow()) { root.classList.add('CtNvPartial'); }
        if (!navBound) {
            navBound = true;
            d.addEventListener('click', function (e) {
                var t = e.target;
                if (!t || !t.closest) { return; }
                if (t.closest('.NvSdHide')) { SideNav.hide(); return; }
                if (t.closest('.NvSdOpenDv')) { SideNav.show(); return; }
                var link = t.closest('.NvSdLk a[href]');
                if (link && isNarrow() && (navOpts.closeOnNav || root.classList.contains('CtNvOpen'))) {
                    root.classList.remove('CtNvOpen');
                }
            });
        }
        w.__sideNavReady = true;
    };
    SideNav.togglePartial = function () {
        if (isNarrow()) { root.classList.toggle('CtNvOpen'); root.classList.remove('CtNvHidden'); }
        else { root.classList.toggle('CtNvPartial'); root.classList.remove('CtNvHidden'); }
    };
    SideNav.hide = function () { root.classList.remove('CtNvOpen'); if (!isNarrow()) { root.classList.add('CtNvHidden'); } };
    SideNav.show = function () { root.classList.remove('CtNvHidden'); if (isNarrow()) { root.classList.add('CtNvOpen'); } };
    // highlight("group") or highlight({link:"group"}): marks the .NvSdLk whose LkName matches.
    SideNav.highlight = function (arg) {
        var link = typeof arg === 'string' ? arg : firstString(arg);
        var all = d.querySelectorAll('.NvSdLk');
        var key = String(link || '').toLowerCase();
        var hit = false;
        for (var i = 0; i < all.length; i++) {
            var name = String(all[i].getAttribute('lkname') || '').toLowerCase();
            var on = !!key && name === key;
            all[i].classList.toggle('NvSdLkAe', on);
            hit = hit || on;
        }
        if (!hit && key) {
            for (var j = 0; j < all.length; j++) {
                var a = all[j].querySelector('a[href]');
                if (a && a.getAttribute('href').toLowerCase().indexOf('/' + key + '/') >= 0) {
                    all[j].classList.add('NvSdLkAe');
                    break;
                }
            }
        }
    };

    // ------------------------------------------------------------------ global close buttons
    d.addEventListener('click', function (e) {
        var b = e.target && e.target.closest ? e.target.closest('.CloseBtn') : null;
        if (!b) { return; }
        var pop = b.closest('.CtPpOpen');
        if (pop) { closePopup(pop); }
    });

    CT.OpenPopup = function (id, css) { whenPresent(id, function (el) { openPopup(el, css, false); }); };
    CT.ClosePopup = function (id) { closePopup(byId(id)); };
    CT.OnPopupClose = function (id, fn) { var el = byId(id); if (el) { el.__ctOnClose = fn; } };

    w.CT = CT;
    w.SideNav = SideNav;
    if (d.readyState === 'loading') { d.addEventListener('DOMContentLoaded', startObserver); } else { startObserver(); }
})(window, document);
