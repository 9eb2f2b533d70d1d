/* CalteMex browser functions called from the C# components (IJSRuntime) and from inline handlers in their markup.
   Served as _content/CalteMex/js/app.js; load it after /ct/ct.js. Plain ES2019, every function global on window. */
(function (w, d) {
    'use strict';

    // ------------------------------------------------------------------ helpers
    function byId(id) { return id ? d.getElementById(String(id)) : null; }
    function isObj(v) { return v !== null && typeof v === 'object'; }
    function nz(a, b) { return (a === null || a === undefined) ? b : a; }
    function str(v) { return (v === null || v === undefined) ? '' : String(v); }
    function vals(o) {
        if (o === null || o === undefined) { return []; }
        if (Array.isArray(o)) { return o; }
        if (typeof o === 'object') { return Object.keys(o).map(function (k) { return o[k]; }); }
        return [o];
    }
    function fire(el, type) {
        try { el.dispatchEvent(new Event(type, { bubbles: true })); } catch (e) { /* ignore */ }
    }
    function openPopup(id) {
        if (w.CT && typeof w.CT.OpenPopup === 'function') { w.CT.OpenPopup(id); return; }
        if (w.CT && typeof w.CT.CePp === 'function') { w.CT.CePp({ id: id }); return; }
        var el = byId(id);
        if (el) { el.classList.remove('DyNe'); el.style.display = 'block'; }
    }
    function closePopup(id) {
        if (w.CT && typeof w.CT.CePpById === 'function') { w.CT.CePpById({ id: id }); return; }
        var el = byId(id);
        if (el) { el.classList.add('DyNe'); el.style.display = ''; }
    }
    function toast(msg, isError) {
        var t = d.createElement('div');
        t.className = 'AppToast' + (isError ? ' AppToastErr' : '');
        t.textContent = msg;
        d.body.appendChild(t);
        setTimeout(function () { if (t.parentNode) { t.parentNode.removeChild(t); } }, 4000);
    }
    function saveBlob(blob, name) {
        var url = URL.createObjectURL(blob);
        var a = d.createElement('a');
        a.href = url;
        a.download = name || 'download';
        a.style.display = 'none';
        d.body.appendChild(a);
        a.click();
        setTimeout(function () { URL.revokeObjectURL(url); if (a.parentNode) { a.parentNode.removeChild(a); } }, 1000);
    }
    function fileNameFromUrl(url) {
        try { var p = new URL(url, w.location.href).pathname.split('/'); return decodeURIComponent(p[p.length - 1] || 'download'); }
        catch (e) { return 'download'; }
    }

    // ------------------------------------------------------------------ loader and messages
    w.ShowLoader = function () { var l = byId('loader'); if (l) { l.style.display = 'block'; } };
    w.HideLoader = function () { var l = byId('loader'); if (l) { l.style.display = 'none'; } };

    var DEFAULT_SUCCESS = 'Congratulations! Your action was completed successfully.';
    // PopUpSuccess() or PopUpSuccess(message)
    w.PopUpSuccess = function (msg) {
        w.HideLoader();
        var box = byId('successModal');
        if (!box) { toast(str(msg) || 'Successfully Submitted', false); return; }
        var c2 = byId('SuccessContent2');
        if (c2) { c2.textContent = (typeof msg === 'string' && msg) ? msg : DEFAULT_SUCCESS; }
        openPopup('successModal');
    };
    w.SuccessMessage = function (msg) { w.PopUpSuccess(str(msg)); };
    // PopUpError(), PopUpError(message) or PopUpError(title, message, kind)
    w.PopUpError = function (a, b) {
        w.HideLoader();
        var title = '', msg = '';
        if (arguments.length >= 2) { title = str(a); msg = str(b); } else { msg = str(a); }
        if (!msg) {
            if (byId('failedModal')) { openPopup('failedModal'); } else { toast('Unfortunately an error occurred!', true); }
            return;
        }
        w.ErrorMessage(msg, title);
    };
    w.ErrorMessage = function (msg, title) {
        w.HideLoader();
        var box = byId('failedGenericModal');
        var c = byId('GenericErrorContent');
        if (!box || !c) { toast(str(msg), true); return; }
        c.textContent = '';
        if (title) { var h = d.createElement('strong'); h.textContent = title; c.appendChild(h); c.appendChild(d.createElement('br')); }
        c.appendChild(d.createTextNode(str(msg)));
        openPopup('failedGenericModal');
    };

    // ShowConfirmationPopUp(title, text) -> Promise<bool>; OK resolves true, Cancel/close false.
    var pendingConfirm = null;
    w.ShowConfirmationPopUp = function (title, text) {
        var box = byId('ConfirmationPopUp');
        if (!box) { return Promise.resolve(w.confirm(str(title) + '\n' + str(text))); }
        if (pendingConfirm) { pendingConfirm(false); }
        w.HideLoader();
        var t = byId('ConfirmationPopUpTitle'), m = byId('ConfirmationPopUpMessage');
        if (t) { t.textContent = str(title); }
        if (m) { m.textContent = str(text); }
        return new Promise(function (resolve) {
            var done = false;
            function finish(v) {
                if (done) { return; }
                done = true;
                pendingConfirm = null;
                closePopup('ConfirmationPopUp');
                resolve(v);
            }
            pendingConfirm = finish;
            var ok = byId('ConfirmationPopUpOkBtn'), cancel = byId('ConfirmationPopUpCancelBtn');
            if (ok) { ok.onclick = function () { finish(true); }; }
            if (cancel) { cancel.onclick = function () { finish(false); }; }
            openPopup('ConfirmationPopUp');
            if (w.CT && typeof w.CT.OnPopupClose === 'function') {
                setTimeout(function () { w.CT.OnPopupClose('ConfirmationPopUp', function () { finish(false); }); }, 0);
            }
        });
    };

    // ------------------------------------------------------------------ user dropdown
    // smartDropdownPosition(triggerSelector, menuSelector): opens the menu under (or above) the
    // trigger and keeps it inside the window.
    w.smartDropdownPosition = function (triggerSel, menuSel) {
        var triggers;
        try { triggers = d.querySelectorAll(triggerSel || '.DpDn'); } catch (e) { return; }
        Array.prototype.forEach.call(triggers, function (tr) {
            var menu = null;
            try { menu = tr.querySelector(menuSel || '.DpDnHrSw'); } catch (e) { menu = null; }
            if (!menu) { return; }
            var open = !tr.classList.contains('CtOpen');
            tr.classList.toggle('CtOpen', open);
            if (!open) { return; }
            menu.style.left = ''; menu.style.right = ''; menu.style.top = ''; menu.style.bottom = '';
            var r = tr.getBoundingClientRect();
            var mh = menu.offsetHeight, mw = menu.offsetWidth;
            if (r.bottom + mh > w.innerHeight && r.top - mh > 0) { menu.style.top = 'auto'; menu.style.bottom = '100%'; }
            else { menu.style.top = '100%'; menu.style.bottom = 'auto'; }
            if (r.right - mw < 0) { menu.style.left = '0'; menu.style.right = 'auto'; }
            else { menu.style.right = '0'; menu.style.left = 'auto'; }
            var close = function (e) {
                if (!tr.contains(e.target)) { tr.classList.remove('CtOpen'); d.removeEventListener('click', close, true); }
            };
            setTimeout(function () { d.addEventListener('click', close, true); }, 0);
        });
    };

    // ------------------------------------------------------------------ downloads and details
    // Details(url): shows a starred record's page in the layout's DetailPopUp.
    w.Details = function (url) {
        url = str(url);
        if (!url) { w.ErrorMessage('No link is stored for this entry.'); return; }
        var pop = byId('DetailPopUp');
        var host = pop ? pop.querySelector('#DetailShowDv') : null;
        if (!pop || !host) { w.open(url, '_blank', 'noopener'); return; }
        host.textContent = '';
        var a = d.createElement('a');
        a.href = url; a.target = '_blank'; a.rel = 'noopener'; a.className = 'AppDetailLink';
        a.textContent = 'Open in a new tab';
        var f = d.createElement('iframe');
        f.src = url; f.className = 'AppDetailFrame'; f.title = 'Detail';
        host.appendChild(a);
        host.appendChild(f);
        openPopup('DetailPopUp');
    };
    // downloadFileFromUrl(url): fetches the file (so the download keeps its name) and falls back
    // to opening the URL when the server does not allow the fetch.
    w.downloadFileFromUrl = function (url) {
        url = str(url);
        if (!url) { return Promise.resolve(); }
        var name = fileNameFromUrl(url);
        var open = function () {
            var a = d.createElement('a');
            a.href = url; a.target = '_blank'; a.rel = 'noopener'; a.download = name;
            d.body.appendChild(a); a.click(); d.body.removeChild(a);
        };
        if (!w.fetch) { open(); return Promise.resolve(); }
        return fetch(url, { credentials: 'omit' })
            .then(function (r) { if (!r.ok) { throw new Error('HTTP ' + r.status); } return r.blob(); })
            .then(function (b) { saveBlob(b, name); })
            .catch(function () { open(); });
    };
    w.DownloadCsvFile = function (url) { return w.downloadFileFromUrl(url); };
    // downloadFile(name, mimeType, bytes): bytes arrive as a Uint8Array (or base64 text).
    w.downloadFile = function (name, mimeType, bytes) {
        var data = bytes;
        if (typeof bytes === 'string') {
            try {
                var bin = atob(bytes), arr = new Uint8Array(bin.length);
                for (var i = 0; i < bin.length; i++) { arr[i] = bin.charCodeAt(i); }
                data = arr;
            } catch (e) { data = bytes; }
        } else if (Array.isArray(bytes)) {
            data = new Uint8Array(bytes);
        } else if (bytes === null || bytes === undefined) {
            data = '';
        }
        saveBlob(new Blob([data], { type: str(mimeType) || 'application/octet-stream' }), str(name) || 'download');
    };
    function csvCell(s) {
        s = str(s).replace(/\s+/g, ' ').trim();
        return /[",\n;]/.test(s) ? '"' + s.replace(/"/g, '""') + '"' : s;
    }
    // DownloadCsv(fileName, tableId): the rows shown in an HTML table as a .csv file; the
    // toolbar column (data-label "OuterHeading") is left out.
    w.DownloadCsv = function (fileName, tableId) {
        var table = byId(tableId);
        if (!table) { w.ErrorMessage('Error on Downloading Csv File!'); return; }
        var skip = {};
        var lines = [];
        var headRow = table.tHead && table.tHead.rows.length ? table.tHead.rows[table.tHead.rows.length - 1] : null;
        if (headRow) {
            var hs = [];
            Array.prototype.forEach.call(headRow.cells, function (th, i) {
                if (th.getAttribute('data-label') === 'OuterHeading') { skip[i] = true; return; }
                var t = th.querySelector('.headerTitle');
                hs.push(csvCell(t ? t.textContent : th.textContent));
            });
            lines.push(hs.join(','));
        }
        Array.prototype.forEach.call(table.tBodies, function (tb) {
            Array.prototype.forEach.call(tb.rows, function (tr) {
                if (tr.style.display === 'none') { return; }
                var cs = [];
                Array.prototype.forEach.call(tr.cells, function (td, i) { if (!skip[i]) { cs.push(csvCell(td.innerText || td.textContent)); } });
                lines.push(cs.join(','));
            });
        });
        var name = str(fileName) || 'Data';
        if (!/\.csv$/i.test(name)) { name += '.csv'; }
        saveBlob(new Blob(['\ufeff' + lines.join('\r\n')], { type: 'text/csv;charset=utf-8' }), name);
    };
    // printDiv(id): prints only that element, with the page's style sheets, from a hidden frame.
    w.printDiv = function (id) {
        var el = byId(id);
        if (!el) { w.print(); return; }
        var f = d.createElement('iframe');
        f.style.cssText = 'position:fixed;right:0;bottom:0;width:0;height:0;border:0;';
        d.body.appendChild(f);
        var styles = Array.prototype.map.call(d.querySelectorAll('link[rel="stylesheet"], style'), function (s) { return s.outerHTML; }).join('');
        var doc = f.contentWindow.document;
        doc.open();
        doc.write('<!DOCTYPE html><html><head><base href="' + d.baseURI + '">' + styles + '</head><body>' + el.outerHTML + '</body></html>');
        doc.close();
        var go = function () {
            try { f.contentWindow.focus(); f.contentWindow.print(); } catch (e) { w.print(); }
            setTimeout(function () { if (f.parentNode) { f.parentNode.removeChild(f); } }, 1500);
        };
        if (doc.readyState === 'complete') { setTimeout(go, 250); } else { f.onload = function () { setTimeout(go, 100); }; }
    };

    // ------------------------------------------------------------------ index tables
    w.getSelectedRows = function () {
        var out = [];
        Array.prototype.forEach.call(d.querySelectorAll('input.CTIndexCheckbox:checked'), function (c) {
            var id = c.getAttribute('data-id') || c.value;
            if (id && out.indexOf(id) < 0) { out.push(id); }
        });
        return out;
    };
    w.getStarUnstarSelectedRows = function () {
        var out = {};
        Array.prototype.forEach.call(d.querySelectorAll('input.CTIndexCheckbox:checked'), function (c) {
            var id = c.getAttribute('data-id') || c.value;
            if (id) { out[id] = c.getAttribute('name') || ''; }
        });
        return out;
    };
    w.StAllCheckBox = function (masterId, tableId) {
        var m = byId(masterId);
        var scope = byId(tableId) || d;
        var on = !!(m && m.checked);
        Array.prototype.forEach.call(scope.querySelectorAll('input[type="checkbox"].CTIndexCheckbox'), function (c) {
            if (c.checked !== on) { c.checked = on; fire(c, 'change'); }
        });
    };
    // ShowIndexMoreBtns(): flips the extra bulk buttons (.ShowMoreBtnDv / .ShowMoreBtnOrDv)
    // and the More/Hide arrows.
    var moreShown = false;
    w.ShowIndexMoreBtns = function () {
        var more = byId('ShowMoreBtn');
        var showing = more ? more.style.display === 'none' : moreShown;
        var show = !showing;
        moreShown = show;
        if (more) { more.style.display = show ? 'none' : ''; }
        Array.prototype.forEach.call(d.querySelectorAll('.ShowMoreBtnOrDv, .ShowMoreBtnDv'), function (el) {
            el.style.display = show ? '' : 'none';
        });
        var hide = byId('HideMoreBtn');
        if (hide) { hide.style.display = show ? '' : 'none'; }
    };
    // FormReset(formId): clears the search inputs of that form and tells Blazor.
    w.FormReset = function (formId) {
        var f = byId(formId);
        if (!f) { return; }
        Array.prototype.forEach.call(f.querySelectorAll('input, select, textarea'), function (c) {
            var t = (c.type || '').toLowerCase();
            if (t === 'hidden' || t === 'button' || t === 'submit') { return; }
            if (t === 'checkbox' || t === 'radio') { if (c.checked) { c.checked = false; fire(c, 'change'); } return; }
            if (c.value !== '') {
                if (c.tagName === 'SELECT') { c.selectedIndex = 0; } else { c.value = ''; }
                fire(c, 'input'); fire(c, 'change');
            }
        });
        Array.prototype.forEach.call(f.querySelectorAll('tbody tr'), function (tr) { tr.style.display = ''; });
    };
    // Empty(inputId): the trash icon next to a date box.
    w.Empty = function (id) {
        var el = byId(id);
        if (!el) { return; }
        el.value = '';
        var strict = w.CT && typeof w.CT.IsStrictDateInput === 'function' && w.CT.IsStrictDateInput(el);
        if (!strict) { fire(el, 'input'); fire(el, 'change'); }
    };
    w.GetInputValueById = function (id) { var el = byId(id); return el && el.value !== undefined ? String(el.value) : ''; };
    w.focusElement = function (id) {
        var go = function () { var el = byId(id); if (el && typeof el.focus === 'function') { el.focus(); if (el.select && /^(text|search)$/.test(el.type)) { try { el.select(); } catch (e) { /* ignore */ } } return true; } return false; };
        if (!go()) { setTimeout(go, 60); }
    };
    w.ShowInputCharCount = function (el) {
        if (!el) { return; }
        var key = el.id || el.name;
        var n = str(el.value).length;
        var max = el.getAttribute && el.getAttribute('maxlength');
        Array.prototype.forEach.call(d.querySelectorAll('.charcount'), function (s) {
            if (s.getAttribute('data-for') === key) { s.textContent = max ? n + '/' + max : String(n); }
        });
    };
    w.ShowExcelUploadPopUpDv = function () { openPopup('ExcelUploadPopUpDv'); };
    w.ActiveTab = function (tabId, index) { if (w.CT && w.CT.TbCt) { w.CT.TbCt({ Id: tabId, Active: index }); } };

    // InitTable(): called after each list render. Restores the row order a client sort changed
    // (Blazor updates rows in place) and clears client filters; sort/filter clicks are delegated.
    w.InitTable = function () {
        Array.prototype.forEach.call(d.querySelectorAll('table'), function (t) {
            Array.prototype.forEach.call(t.tBodies, function (tb) {
                if (tb.__appOrig) {
                    tb.__appOrig.forEach(function (tr) { if (tr.parentNode === tb) { tb.appendChild(tr); } });
                    tb.__appOrig = null;
                }
                if (t.__appFiltered) { Array.prototype.forEach.call(tb.rows, function (tr) { tr.style.display = ''; }); }
            });
            t.__appFiltered = false;
        });
        if (w.CT && w.CT.ItTlTp) { w.CT.ItTlTp(); }
    };
    function cellIndex(th) { return Array.prototype.indexOf.call(th.parentNode.cells, th); }
    d.addEventListener('click', function (e) {
        var b = e.target && e.target.closest ? e.target.closest('.sortButton, .filterButton') : null;
        if (!b) { return; }
        var th = b.closest('th'), table = b.closest('table');
        if (!th || !table || !table.tBodies.length) { return; }
        var col = cellIndex(th);
        var tb = table.tBodies[0];
        if (b.classList.contains('sortButton')) {
            var rows = Array.prototype.slice.call(tb.rows);
            if (!tb.__appOrig) { tb.__appOrig = rows.slice(); }
            var dir = th.__appSort === 1 ? -1 : 1;
            th.__appSort = dir;
            rows.sort(function (x, y) {
                var a = x.cells[col] ? x.cells[col].textContent.trim() : '', c = y.cells[col] ? y.cells[col].textContent.trim() : '';
                var na = parseFloat(a), nc = parseFloat(c);
                if (!isNaN(na) && !isNaN(nc) && String(na) === a.replace(/,/g, '') && String(nc) === c.replace(/,/g, '')) { return (na - nc) * dir; }
                return a.localeCompare(c, undefined, { numeric: true, sensitivity: 'base' }) * dir;
            });
            rows.forEach(function (tr) { tb.appendChild(tr); });
        } else {
            var inp = th.querySelector('input');
            var q = inp ? inp.value.trim().toLowerCase() : '';
            table.__appFiltered = true;
            Array.prototype.forEach.call(tb.rows, function (tr) {
                var cell = tr.cells[col];
                var ok = !q || (cell && cell.textContent.toLowerCase().indexOf(q) >= 0);
                tr.style.display = ok ? '' : 'none';
            });
        }
    });

    // InitFormToggle(): the mobile switch (input.PlFmTeIt) flips a .PlFmWh page between its
    // form pane (.PlFmCt1) and its list pane (.PlFmCt2).
    function applyFormToggle(cb) {
        var on = !!(cb && cb.checked);
        Array.prototype.forEach.call(d.querySelectorAll('.PlFmWh'), function (wr) { wr.classList.toggle('AppFmAlt', on); });
    }
    w.InitFormToggle = function () { applyFormToggle(d.querySelector('input.PlFmTeIt')); };
    d.addEventListener('change', function (e) {
        if (e.target && e.target.classList && e.target.classList.contains('PlFmTeIt')) { applyFormToggle(e.target); }
    });

    // OtherFieldsData(key[, refreshId]): the "+" beside a dropdown opens that entity's create page
    // in a new tab; when the user comes back, the element refreshId (if any) is clicked.
    var ENTITY = { TranTypeReason: 'storestocktrantypereason', StoreNameTo: 'store' };
    w.OtherFieldsData = function (key, refreshId) {
        key = str(key);
        if (!key) { return; }
        var entity = ENTITY[key] || key.replace(/To$/, '').replace(/Name$/, '').toLowerCase();
        var compEl = byId('CompId');
        var comp = compEl && compEl.value ? compEl.value : '';
        if (!comp) {
            var m = /^\/[^\/]+\/[^\/]+\/([^\/?#]+)/.exec(w.location.pathname);
            comp = m ? m[1] : '';
        }
        var module = '';
        try { module = w.sessionStorage.getItem('ActiveModule') || ''; } catch (e) { module = ''; }
        var url = '/create/' + encodeURIComponent(entity) + '/' + encodeURIComponent(comp) + (module ? '?module=' + encodeURIComponent(module) : '');
        w.open(url, '_blank');
        if (refreshId) {
            var back = function () {
                w.removeEventListener('focus', back);
                var r = byId(refreshId);
                if (r && typeof r.click === 'function') { r.click(); }
            };
            w.addEventListener('focus', back);
        }
    };
    // ShowHideReceiveDiv(show): the receive weight/quantity boxes of the bill line form.
    w.ShowHideReceiveDiv = function (show) {
        var on = show === true || show === 'true' || show === 'True';
        var els = [];
        Array.prototype.forEach.call(d.querySelectorAll('#ReceiveDiv, .ReceiveDiv, [data-receive]'), function (x) { els.push(x); });
        ['ReceivedWeight', 'ReceivedQty'].forEach(function (id) {
            var i = byId(id);
            var box = i && i.closest ? (i.closest('.FxWhFl50') || i.parentElement) : null;
            if (box) { els.push(box); }
        });
        els.forEach(function (x) { x.style.display = on ? '' : 'none'; });
    };

    // ------------------------------------------------------------------ autocomplete
    // registerAutocompleteDotNet(inputId, dotNetRef); initAutoComplete(options, text, key).
    // The option objects differ per page but keep one order; read by type in order:
    //   strings: [inputId, .NET search method, apiName, apiUrl, extra name, hidden field]
    //   first number: minimum length; first object/array: dependency inputs.
    // Search: ref.invokeMethodAsync(method, apiName, apiUrl + "?term=<text>&<param>=<value>").
    // Pick: ref.invokeMethodAsync(On<X>Selected, {id,text,id2,text2,text3,propertyName1/2,...}).
    var acRefs = {};
    var acLastRef = null;
    var ac = { box: null, input: null, items: [], active: -1, cfg: null, ref: null, timer: null, seq: 0 };
    var acPicked = {};

    w.registerAutocompleteDotNet = function (inputId, ref) {
        if (!ref) { return; }
        if (inputId) { acRefs[inputId] = ref; }
        acLastRef = ref;
    };
    function acParse(opts) {
        var v = vals(opts), strs = [], num = null, deps = null;
        v.forEach(function (x) {
            if (typeof x === 'string') { strs.push(x); }
            else if (typeof x === 'number' && num === null) { num = x; }
            else if (isObj(x) && deps === null) { deps = x; }
        });
        return {
            inputId: strs[0] || '', method: strs[1] || '', apiName: strs[2] || '', apiUrl: strs[3] || '',
            extra: strs[4] || '', hidden: strs[5] || '', minLength: num === null ? 1 : Math.max(0, num), deps: deps
        };
    }
    function acUrl(cfg, text) {
        var url = cfg.apiUrl;
        var q = ['term=' + encodeURIComponent(text)];
        var add = function (name, id) {
            var el = byId(id) || d.querySelector('[name="' + String(id).replace(/"/g, '') + '"]');
            if (el && el.value !== undefined && el.value !== '') { q.push(encodeURIComponent(name) + '=' + encodeURIComponent(el.value)); }
        };
        if (Array.isArray(cfg.deps)) { cfg.deps.forEach(function (id) { if (typeof id === 'string') { add(id, id); } }); }
        else if (isObj(cfg.deps)) { Object.keys(cfg.deps).forEach(function (k) { if (typeof cfg.deps[k] === 'string') { add(k, cfg.deps[k]); } }); }
        return url + (url.indexOf('?') >= 0 ? '&' : '?') + q.join('&');
    }
    function acSelectNames(cfg) {
        var m = cfg.method, suffix = '';
        var sm = /(_[A-Za-z0-9]+)$/.exec(m);
        if (sm) { suffix = sm[1]; m = m.slice(0, -suffix.length); }
        m = m.replace(/UI$/, '');
        var names = [];
        if (m === 'GenericAutoComplete') { names.push('OnAutoCompleteSelected'); }
        else { names.push('On' + m.replace(/^Search/, '').replace(/Name$/, '') + 'Selected' + suffix); }
        if (/^On\w+Selected/.test(cfg.extra) && names.indexOf(cfg.extra) < 0) { names.push(cfg.extra); }
        if (names.indexOf('OnAutoCompleteSelected') < 0) { names.push('OnAutoCompleteSelected'); }
        return names;
    }
    function rowText(r) { return str(nz(r.value, nz(r.snItTt, nz(r.text, nz(r.label, r.snLtCnTt))))); }
    function rowLabel(r) { return str(nz(r.label, nz(r.snLtCnTt, rowText(r)))); }
    function rowDto(r, cfg) {
        var ot = isObj(r.ot) ? r.ot : {};
        var id = str(nz(r.id, nz(r.snItId, r.value)));
        var text = rowText(r);
        return {
            id: id, text: text,
            id2: str(nz(r.id2, nz(ot.countryId, ot.county))),
            text2: str(nz(r.value2, nz(ot.countryName, ot.community))),
            text3: str(nz(r.value3, nz(ot.pinNo, ot.cityName))),
            propertyName1: cfg.inputId, propertyValue1: text,
            propertyName2: cfg.hidden || '', propertyValue2: id
        };
    }
    function acClose() {
        if (ac.box && ac.box.parentNode) { ac.box.parentNode.removeChild(ac.box); }
        ac.box = null; ac.items = []; ac.active = -1;
    }
    function acPlace() {
        if (!ac.box || !ac.input) { return; }
        if (!ac.input.isConnected) { acClose(); return; }
        var r = ac.input.getBoundingClientRect();
        var h = ac.box.offsetHeight;
        ac.box.style.left = r.left + 'px';
        ac.box.style.width = Math.max(r.width, 180) + 'px';
        ac.box.style.top = (r.bottom + h > w.innerHeight && r.top - h > 0 ? r.top - h - 2 : r.bottom + 2) + 'px';
    }
    function acRender() {
        if (!ac.box) {
            ac.box = d.createElement('div');
            ac.box.className = 'AppAcDd';
            ac.box.addEventListener('mousedown', function (e) {
                e.preventDefault();
                var it = e.target.closest('[data-i]');
                if (it) { acPick(parseInt(it.getAttribute('data-i'), 10)); }
            });
            d.body.appendChild(ac.box);
        }
        ac.box.textContent = '';
        if (!ac.items.length) {
            var none = d.createElement('div'); none.className = 'AppAcNo'; none.textContent = 'No match found';
            ac.box.appendChild(none);
        }
        ac.items.forEach(function (r, i) {
            var it = d.createElement('div');
            it.className = 'AppAcIt' + (i === ac.active ? ' AppAcAe' : '');
            it.setAttribute('data-i', String(i));
            it.textContent = rowLabel(r);
            ac.box.appendChild(it);
        });
        acPlace();
        var act = ac.box.querySelector('.AppAcAe');
        if (act && act.scrollIntoView) { act.scrollIntoView({ block: 'nearest' }); }
    }
    function acInvokeSelect(ref, names, dto, i) {
        if (i >= names.length) { return Promise.reject(new Error('no selection callback found')); }
        // The first name is derived from the search method (SearchItemNameUI -> OnItemSelected);
        // if the component has no such method the next candidate is tried.
        return ref.invokeMethodAsync(names[i], dto).catch(function (e) {
            if (i + 1 < names.length) { return acInvokeSelect(ref, names, dto, i + 1); }
            throw e;
        });
    }
    function acPick(i) {
        var r = ac.items[i], cfg = ac.cfg, ref = ac.ref, input = ac.input;
        acClose();
        if (!r || !cfg || !ref) { return; }
        var dto = rowDto(r, cfg);
        acPicked[cfg.inputId] = dto;
        if (input) { input.value = dto.text; input.blur(); input.focus(); }
        var hid = cfg.hidden ? byId(cfg.hidden) : null;
        if (hid) { hid.value = dto.id; }
        w.ShowLoader();
        acInvokeSelect(ref, acSelectNames(cfg), dto, 0)
            .catch(function (e) { if (w.console) { console.error('autocomplete selection failed', e); } })
            .then(function () { w.HideLoader(); });
    }
    function acSearch(cfg, ref, input, text) {
        var my = ++ac.seq;
        if (!cfg.method || typeof ref.invokeMethodAsync !== 'function') { return; }
        ref.invokeMethodAsync(cfg.method, cfg.apiName, acUrl(cfg, text)).then(function (rows) {
            if (my !== ac.seq || ac.input !== input || d.activeElement !== input) { return; }
            ac.items = Array.isArray(rows) ? rows.filter(isObj) : [];
            ac.active = ac.items.length === 1 ? 0 : -1;
            acRender();
        }).catch(function (e) { if (w.console) { console.warn('autocomplete search failed', e); } });
    }
    w.initAutoComplete = function (options, currentText, key) {
        var cfg = acParse(options);
        var input = byId(cfg.inputId);
        if (!input) { return; }
        var ref = acRefs[cfg.inputId] || acLastRef;
        if (!ref) { return; }
        if (ac.input !== input) { acClose(); }
        ac.input = input; ac.cfg = cfg; ac.ref = ref;
        key = str(key);
        if (key === 'ArrowDown' || key === 'ArrowUp') {
            if (ac.box && ac.items.length) {
                ac.active = (ac.active + (key === 'ArrowDown' ? 1 : -1) + ac.items.length) % ac.items.length;
                acRender();
            }
            return;
        }
        if (key === 'Enter' || key === 'Tab') {
            if (ac.box && ac.items.length) {
                var idx = ac.active >= 0 ? ac.active : (ac.items.length === 1 ? 0 : -1);
                if (idx >= 0) { acPick(idx); return; }
            }
            acClose();
            return;
        }
        if (key === 'Escape') { acClose(); return; }
        if (/^(Shift|Control|Alt|Meta|CapsLock|ArrowLeft|ArrowRight|Home|End|PageUp|PageDown|Insert|ContextMenu)$/.test(key)) { return; }
        var text = str(nz(currentText, input.value));
        clearTimeout(ac.timer);
        if (text.trim().length < cfg.minLength || !text.trim()) { ac.seq++; acClose(); return; }
        ac.timer = setTimeout(function () { acSearch(cfg, ref, input, text.trim()); }, 250);
    };
    d.addEventListener('mousedown', function (e) {
        if (ac.box && !ac.box.contains(e.target) && e.target !== ac.input) { acClose(); }
    });
    d.addEventListener('focusout', function (e) {
        if (ac.box && e.target === ac.input) { setTimeout(function () { if (d.activeElement !== ac.input) { acClose(); } }, 150); }
    });
    w.addEventListener('scroll', function () { if (ac.box) { acPlace(); } }, true);
    w.addEventListener('resize', function () { if (ac.box) { acPlace(); } });

    // ------------------------------------------------------------------ address widgets
    // Country/State/City/PinNo boxes of the customer and POS forms. State-wise mode: State is
    // typed first and fills Country; country-wise mode: Country first, then State. City and
    // PinNo open once a state is known.
    var addr = { countryWise: false, country: '', state: '', city: '', noState: false };
    function setEnabled(id, on) {
        var el = byId(id);
        if (!el) { return; }
        el.disabled = !on;
        el.classList.toggle('RdOyTtBx', !on);
    }
    // Only forms that show a required mark (POS form: #SeNeSr, #CyNeSr, #PnNoSr) are touched.
    function setRequired(inputId, markId, on) {
        var el = byId(inputId), mk = byId(markId);
        if (!mk) { return; }
        mk.style.display = on ? '' : 'none';
        if (el) { el.required = on; }
    }
    function applyAddress() {
        var cw = addr.countryWise;
        setEnabled('CountryName', cw);
        setEnabled('StateName', !cw || !!addr.country);
        var cityOn = !!addr.state || (addr.noState && !!addr.country);
        setEnabled('CityName', cityOn);
        setEnabled('PinNo', cityOn);
        setRequired('StateName', 'SeNeSr', !addr.noState);
    }
    function isTrue(v) { return v === true || /^true$/i.test(str(v)); }
    function addressCheck(method, id) {
        var ref = acRefs.CountryName || acRefs.StateName || acLastRef;
        if (!ref || !id || typeof ref.invokeMethodAsync !== 'function') { return Promise.resolve(null); }
        return ref.invokeMethodAsync(method, id).catch(function () { return null; });
    }
    // The GCity check answers Response{status,message,errors}; a status of No/False/0 is taken
    // as "this country has no states" (state becomes optional, city opens from the country).
    function saysNo(resp) { return !!(resp && /^(no|false|0|nostate)$/i.test(str(nz(resp.status, resp.Status)))); }

    w.UpdateAddressField = function (countryId, stateId, cityId, countryWise) {
        addr.countryWise = isTrue(countryWise);
        addr.country = str(countryId); addr.state = str(stateId); addr.city = str(cityId);
        addr.noState = false;
        applyAddress();
    };
    w.AddressAutoCompleteSearchBy = function (countryWise) {
        addr.countryWise = isTrue(countryWise);
        applyAddress();
    };
    w.CheckAutoCompleteCountryStateCity = function () {
        var p = acPicked.CountryName;
        addr.country = p ? p.id : addr.country;
        addr.state = ''; addr.city = ''; addr.noState = false;
        applyAddress();
        return addressCheck('CheckCountryStateCity', addr.country).then(function (resp) {
            addr.noState = saysNo(resp);
            applyAddress();
        });
    };
    w.CheckAutoCompleteStateCity = function () {
        var p = acPicked.StateName;
        if (p) { addr.state = p.id; if (p.id2) { addr.country = p.id2; } }
        addr.city = ''; addr.noState = false;
        applyAddress();
        return addressCheck('CheckStateCity', addr.state).then(function (resp) {
            var noCity = saysNo(resp);
            setRequired('CityName', 'CyNeSr', !noCity);
            setRequired('PinNo', 'PnNoSr', !noCity);
        });
    };
    w.CheckAutoCompleteCity = function () {
        var p = acPicked.CityName;
        if (p) { addr.city = p.id; }
        applyAddress();
    };
    w.CountryAutoCompleteClear = function () {
        addr.country = ''; addr.state = ''; addr.city = ''; addr.noState = false;
        applyAddress();
    };
    w.StateAutoCompleteClear = function () {
        addr.state = ''; addr.city = '';
        if (!addr.countryWise) { addr.country = ''; }
        applyAddress();
    };

    // ------------------------------------------------------------------ report charts
    // initReportCharts(dates[], userData {user: counts[]} , totals[]): bar or line charts on
    // canvas#userChart and canvas#totalChart; the selects #chartTypeToggle / #totalChartType
    // switch the style.
    var PALETTE = ['#0f8b8d', '#e07a5f', '#3d5a80', '#f2cc8f', '#81b29a', '#9c6644', '#6d597a', '#e56b6f', '#355070', '#b56576'];
    var charts = {};
    function seriesFrom(userData) {
        if (Array.isArray(userData)) {
            return userData.filter(isObj).map(function (s, i) {
                var v = vals(s);
                var name = str(nz(s.name, nz(s.userName, typeof v[0] === 'string' ? v[0] : 'Series ' + (i + 1))));
                var data = nz(s.data, v.filter(Array.isArray)[0]) || [];
                return { name: name, data: data };
            });
        }
        if (isObj(userData)) { return Object.keys(userData).map(function (k) { return { name: k, data: vals(userData[k]) }; }); }
        return [];
    }
    function drawChart(id, labels, series, type) {
        var cv = byId(id);
        if (!cv || !cv.getContext) { return; }
        var box = cv.parentElement || cv;
        var W = Math.max(box.clientWidth || 0, 300), H = Math.max(box.clientHeight || 0, 220);
        var dpr = w.devicePixelRatio || 1;
        cv.width = W * dpr; cv.height = H * dpr; cv.style.width = W + 'px'; cv.style.height = H + 'px';
        var g = cv.getContext('2d');
        g.setTransform(dpr, 0, 0, dpr, 0, 0);
        g.clearRect(0, 0, W, H);
        g.font = '12px system-ui, sans-serif';
        var max = 0;
        series.forEach(function (s) { s.data.forEach(function (v) { var n = +v || 0; if (n > max) { max = n; } }); });
        var step = Math.pow(10, Math.floor(Math.log10(Math.max(max, 1))));
        var top = Math.ceil(Math.max(max, 1) / step) * step;
        var legendH = series.length > 1 || (series[0] && series[0].name) ? 22 : 4;
        var L = 44, R = 12, T = 10 + legendH, B = labels.length > 8 ? 64 : 34;
        var pw = W - L - R, ph = H - T - B;
        g.strokeStyle = '#d5dde0'; g.fillStyle = '#5b6770'; g.textAlign = 'right'; g.textBaseline = 'middle';
        for (var k = 0; k <= 5; k++) {
            var yv = top * k / 5, y = T + ph - ph * k / 5;
            g.beginPath(); g.moveTo(L, y); g.lineTo(L + pw, y); g.stroke();
            g.fillText(String(Math.round(yv * 100) / 100), L - 6, y);
        }
        var n = Math.max(labels.length, 1), slot = pw / n;
        g.textAlign = 'center'; g.textBaseline = 'top';
        labels.forEach(function (lb, i) {
            var x = L + slot * i + slot / 2;
            if (labels.length > 8) {
                g.save(); g.translate(x, T + ph + 6); g.rotate(-Math.PI / 4); g.textAlign = 'right'; g.fillText(str(lb), 0, 0); g.restore();
            } else { g.fillText(str(lb), x, T + ph + 6); }
        });
        series.forEach(function (s, si) {
            var col = PALETTE[si % PALETTE.length];
            g.fillStyle = col; g.strokeStyle = col; g.lineWidth = 2;
            if (type === 'line') {
                g.beginPath();
                s.data.forEach(function (v, i) {
                    var x = L + slot * i + slot / 2, y = T + ph - ph * (+v || 0) / top;
                    if (i === 0) { g.moveTo(x, y); } else { g.lineTo(x, y); }
                });
                g.stroke();
                s.data.forEach(function (v, i) {
                    g.beginPath(); g.arc(L + slot * i + slot / 2, T + ph - ph * (+v || 0) / top, 3, 0, Math.PI * 2); g.fill();
                });
            } else {
                var bw = Math.max(2, (slot * 0.8) / Math.max(series.length, 1));
                s.data.forEach(function (v, i) {
                    var hgt = ph * (+v || 0) / top;
                    g.fillRect(L + slot * i + slot * 0.1 + bw * si, T + ph - hgt, bw - 1, hgt);
                });
            }
        });
        var lx = L;
        g.textAlign = 'left'; g.textBaseline = 'middle';
        series.forEach(function (s, si) {
            if (!s.name) { return; }
            g.fillStyle = PALETTE[si % PALETTE.length]; g.fillRect(lx, 6, 12, 12);
            g.fillStyle = '#1d2730'; g.fillText(s.name, lx + 16, 12);
            lx += 16 + g.measureText(s.name).width + 14;
        });
    }
    function chartType(selId) { var s = byId(selId); return s && s.value === 'line' ? 'line' : 'bar'; }
    function redrawCharts() {
        if (!charts.labels) { return; }
        drawChart('userChart', charts.labels, charts.users, chartType('chartTypeToggle'));
        drawChart('totalChart', charts.labels, [{ name: 'Total', data: charts.totals }], chartType('totalChartType'));
    }
    w.initReportCharts = function (dates, userData, totals) {
        charts.labels = vals(dates).map(function (x) { return str(x).replace(/T00:00:00.*$/, ''); });
        charts.users = seriesFrom(userData);
        charts.totals = vals(totals).map(function (x) { return +x || 0; });
        redrawCharts();
        var cv0 = byId('userChart');
        charts.lastW = cv0 && cv0.parentElement ? cv0.parentElement.clientWidth : 0;
        if (!charts.bound) {
            charts.bound = true;
            d.addEventListener('change', function (e) {
                if (e.target && (e.target.id === 'chartTypeToggle' || e.target.id === 'totalChartType')) { redrawCharts(); }
            });
            w.addEventListener('resize', redrawCharts);
            // The chart tab may have been hidden while drawing; redraw when its width changes.
            d.addEventListener('click', function () {
                setTimeout(function () {
                    var cv = byId('userChart');
                    var wdt = cv && cv.parentElement ? cv.parentElement.clientWidth : 0;
                    if (wdt && wdt !== charts.lastW) { charts.lastW = wdt; redrawCharts(); }
                }, 0);
            });
        }
    };
})(window, document);
