// tcal: the date picker of Calendar fields. new tcal({'controlname': NAME}) puts a calendar icon beside
// the input with the id NAME; the icon opens a month, and a click on a day writes it as mm/dd/yyyy.
var tcalMonths = ['January', 'February', 'March', 'April', 'May', 'June', 'July', 'August', 'September', 'October', 'November', 'December'];
var tcalOpen = null;

function tcalPad(n) { return (n < 10 ? '0' : '') + n; }

function tcal(config) {
    var self = this;
    this.input = document.getElementById(config.controlname);
    this.icon = document.createElement('img');
    this.icon.src = 'images/cal.gif';
    this.icon.alt = 'Calendar';
    this.icon.title = 'Open calendar';
    this.icon.className = 'tcalIcon';
    this.icon.onclick = function () { self.toggle(); };
    this.input.parentNode.insertBefore(this.icon, this.input.nextSibling);
}

tcal.prototype.toggle = function () {
    if (tcalOpen == this) { this.close(); return; }
    if (tcalOpen) tcalOpen.close();
    var parts = /^(\d{2})\/(\d{2})\/(\d{4})$/.exec(this.input.value);
    var shown = parts ? new Date(parts[3], parts[1] - 1, parts[2]) : new Date();
    this.box = document.createElement('div');
    this.box.className = 'tcal';
    this.icon.parentNode.insertBefore(this.box, this.icon.nextSibling);
    this.icon.src = 'images/no_cal.gif';
    tcalOpen = this;
    this.show(shown.getFullYear(), shown.getMonth());
};

tcal.prototype.close = function () {
    this.box.parentNode.removeChild(this.box);
    this.icon.src = 'images/cal.gif';
    tcalOpen = null;
};

tcal.prototype.show = function (year, month) {
    var self = this, i, day;
    var nav = function (shift, image, title) {
        return '<th><img src="images/' + image + '" alt="' + title + '" title="' + title + '" data-shift="' + shift + '" /></th>';
    };
    var html = '<table><tr>' + nav(-12, 'prev_year.gif', 'Previous year') + nav(-1, 'prev_mon.gif', 'Previous month')
        + '<th colspan="3">' + tcalMonths[month] + ' ' + year + '</th>'
        + nav(1, 'next_mon.gif', 'Next month') + nav(12, 'next_year.gif', 'Next year') + '</tr><tr>';
    var weekdays = ['Su', 'Mo', 'Tu', 'We', 'Th', 'Fr', 'Sa'];
    for (i = 0; i < 7; i++) html += '<th>' + weekdays[i] + '</th>';
    html += '</tr><tr>';
    var first = new Date(year, month, 1).getDay(), days = new Date(year, month + 1, 0).getDate();
    for (i = 0; i < first; i++) html += '<td></td>';
    for (day = 1; day <= days; day++) {
        html += '<td class="tcalDay" data-day="' + day + '">' + day + '</td>';
        if ((first + day) % 7 == 0 && day < days) html += '</tr><tr>';
    }
    this.box.innerHTML = html + '</tr></table>';
    this.box.onclick = function (e) {
        var target = (e || window.event).target || window.event.srcElement;
        if (target.getAttribute('data-shift')) {
            var date = new Date(year, month + parseInt(target.getAttribute('data-shift'), 10), 1);
            self.show(date.getFullYear(), date.getMonth());
        }
        else if (target.getAttribute('data-day')) {
            self.input.value = tcalPad(month + 1) + '/' + tcalPad(parseInt(target.getAttribute('data-day'), 10)) + '/' + year;
            self.close();
        }
    };
};
