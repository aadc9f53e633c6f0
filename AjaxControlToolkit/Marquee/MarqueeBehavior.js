// Client behaviour of MarqueeExtender: moves the text span rendered by Marquee inside its
// wrapper, and reports status changes and loop ends to the page and the server.
Type.registerNamespace('AjaxControlToolkit');

AjaxControlToolkit.MarqueeBehavior = function(element) {
    AjaxControlToolkit.MarqueeBehavior.initializeBase(this, [element]);

    // Server properties; each keeps its server default, as an unchanged value is not sent.
    this._MarqueePauseCommand = '';
    this._MarqueeStopCommand = '';
    this._MarqueeStartCommand = '';
    this._CallbackID = '';
    this._TextAlign = 0;            // MarqueeAlign: left 0, right 1, center 2
    this._Text = '';
    this._PostBackLoopAtEnd = false;
    this._OnClientLoopAtEnd = '';
    this._PostBackStatusChanged = false;
    this._OnClientStatusChanged = '';
    this._HideStop = false;
    this._PauseHover = false;
    this._Paddind = 0;
    this._ScrollDelay = 100;
    this._ScrollAmount = 5;
    this._DelayStart = 0;
    this._Loop = -1;
    this._Direction = 0;            // MarqueeDirection: left 0, right 1, up 2, down 3
    this._Status = 2;               // MarqueeStatus: Stoped 1, Started 2
    this._ClientStateFieldID = '';

    this._scroll = null;
    this._x = 0;
    this._y = 0;
    this._passes = 0;
    this._paused = false;
    this._hover = false;
    this._timer = null;
    this._delayTimer = null;
    this._handlers = [];
}

AjaxControlToolkit.MarqueeBehavior.prototype = {
    initialize: function() {
        AjaxControlToolkit.MarqueeBehavior.callBaseMethod(this, 'initialize');
        var element = this.get_element();
        this._scroll = $get('__' + element.id + 'FCTKMarqueeSC');
        this._addHandler($get(this._MarqueeStartCommand), 'click', this.start);
        this._addHandler($get(this._MarqueeStopCommand), 'click', this.stop);
        this._addHandler($get(this._MarqueePauseCommand), 'click', this.pause);
        if (this._PauseHover) {
            this._addHandler(element, 'mouseenter', function() { this._hover = true; });
            this._addHandler(element, 'mouseleave', function() { this._hover = false; });
        }
        this._show();
        if (this._Status == 2) {
            this._run(this._DelayStart);
        }
    },

    dispose: function() {
        this._halt();
        for (var i = 0; i < this._handlers.length; i++) {
            $removeHandler(this._handlers[i][0], this._handlers[i][1], this._handlers[i][2]);
        }
        this._handlers = [];
        AjaxControlToolkit.MarqueeBehavior.callBaseMethod(this, 'dispose');
    },

    // Command controls act on the client only: their own click (a submit) is cancelled.
    _addHandler: function(element, eventName, method) {
        if (!element) {
            return;
        }
        var handler = Function.createDelegate(this, function(e) {
            if (eventName == 'click') {
                e.preventDefault();
            }
            method.call(this);
        });
        $addHandler(element, eventName, handler);
        this._handlers.push([element, eventName, handler]);
    },

    start: function() {
        this._paused = false;
        if (this._Status == 2 && this._timer) {
            return;
        }
        if (this._Loop > -1 && this._passes >= this._Loop) {
            this._passes = 0;
        }
        this._setStatus(2, this._PostBackStatusChanged);
        this._show();
        this._run(0);
    },

    // Stopping puts the text back where the server placed it.
    stop: function() {
        this._halt();
        this._moveTo(0, 0);
        this._setStatus(1, this._PostBackStatusChanged);
        this._show();
    },

    // Pauses, or goes on after a pause; the status stays Started.
    pause: function() {
        this._paused = !this._paused;
    },

    _run: function(delay) {
        this._halt();
        this._delayTimer = window.setTimeout(Function.createDelegate(this, function() {
            this._delayTimer = null;
            this._timer = window.setInterval(Function.createDelegate(this, this._tick), this._ScrollDelay);
        }), delay);
    },

    _halt: function() {
        if (this._delayTimer) {
            window.clearTimeout(this._delayTimer);
            this._delayTimer = null;
        }
        if (this._timer) {
            window.clearInterval(this._timer);
            this._timer = null;
        }
    },

    _show: function() {
        var style = this.get_element().style;
        var hidden = this._HideStop && this._Status == 1;
        style.display = hidden ? 'none' : 'block';
        style.visibility = hidden ? 'hidden' : 'visible';
    },

    // One step of ScrollAmount px; a text that has left the box comes back in on the other
    // side, which ends a pass.
    _tick: function() {
        if (this._paused || this._hover || !this._scroll) {
            return;
        }
        var element = this.get_element();
        var boxWidth = element.clientWidth, boxHeight = element.clientHeight;
        var width = this._scroll.offsetWidth, height = this._scroll.offsetHeight;
        var x = this._x, y = this._y, passEnded = false;
        switch (this._Direction) {
            case 0: x -= this._ScrollAmount; if (x + width <= 0) { x = boxWidth; passEnded = true; } break;
            case 1: x += this._ScrollAmount; if (x >= boxWidth) { x = -width; passEnded = true; } break;
            case 2: y -= this._ScrollAmount; if (y + height <= 0) { y = boxHeight; passEnded = true; } break;
            case 3: y += this._ScrollAmount; if (y >= boxHeight) { y = -height; passEnded = true; } break;
        }
        this._moveTo(x, y);
        if (passEnded) {
            this._loopAtEnd();
        }
    },

    _moveTo: function(x, y) {
        this._x = x;
        this._y = y;
        if (this._scroll) {
            this._scroll.style.left = x + 'px';
            this._scroll.style.top = y + 'px';
        }
    },

    // Loop passes are done, -1 never: the last one stops the marquee, with one postback for
    // the status change and the loop end.
    _loopAtEnd: function() {
        this._passes++;
        this._raise(this._OnClientLoopAtEnd, this._passes);
        if (this._Loop > -1 && this._passes >= this._Loop) {
            this._halt();
            this._moveTo(0, 0);
            this._setStatus(1, this._PostBackStatusChanged || this._PostBackLoopAtEnd);
            this._show();
        }
    },

    _setStatus: function(status, postBack) {
        if (this._Status == status) {
            return;
        }
        this._Status = status;
        var name = status == 2 ? 'Started' : 'Stoped';
        var field = $get(this._ClientStateFieldID);
        if (field) {
            field.value = name;
        }
        this._raise(this._OnClientStatusChanged, name);
        if (postBack) {
            __doPostBack(this._CallbackID, name);
        }
    },

    // An OnClient value is a function name, called with (behaviour, argument), or a script.
    _raise: function(script, arg) {
        if (script) {
            var handler = eval(script);
            if (typeof handler == 'function') {
                handler(this, arg);
            }
        }
    },

    get_MarqueePauseCommand: function() { return this._MarqueePauseCommand; },
    set_MarqueePauseCommand: function(value) { this._MarqueePauseCommand = value; },
    get_MarqueeStopCommand: function() { return this._MarqueeStopCommand; },
    set_MarqueeStopCommand: function(value) { this._MarqueeStopCommand = value; },
    get_MarqueeStartCommand: function() { return this._MarqueeStartCommand; },
    set_MarqueeStartCommand: function(value) { this._MarqueeStartCommand = value; },
    get_CallbackID: function() { return this._CallbackID; },
    set_CallbackID: function(value) { this._CallbackID = value; },
    get_TextAlign: function() { return this._TextAlign; },
    set_TextAlign: function(value) { this._TextAlign = value; },
    get_Text: function() { return this._Text; },
    set_Text: function(value) { this._Text = value; },
    get_PostBackLoopAtEnd: function() { return this._PostBackLoopAtEnd; },
    set_PostBackLoopAtEnd: function(value) { this._PostBackLoopAtEnd = value; },
    get_OnClientLoopAtEnd: function() { return this._OnClientLoopAtEnd; },
    set_OnClientLoopAtEnd: function(value) { this._OnClientLoopAtEnd = value; },
    get_PostBackStatusChanged: function() { return this._PostBackStatusChanged; },
    set_PostBackStatusChanged: function(value) { this._PostBackStatusChanged = value; },
    get_OnClientStatusChanged: function() { return this._OnClientStatusChanged; },
    set_OnClientStatusChanged: function(value) { this._OnClientStatusChanged = value; },
    get_HideStop: function() { return this._HideStop; },
    set_HideStop: function(value) { this._HideStop = value; },
    get_PauseHover: function() { return this._PauseHover; },
    set_PauseHover: function(value) { this._PauseHover = value; },
    get_Paddind: function() { return this._Paddind; },
    set_Paddind: function(value) { this._Paddind = value; },
    get_ScrollDelay: function() { return this._ScrollDelay; },
    set_ScrollDelay: function(value) { this._ScrollDelay = value; },
    get_ScrollAmount: function() { return this._ScrollAmount; },
    set_ScrollAmount: function(value) { this._ScrollAmount = value; },
    get_DelayStart: function() { return this._DelayStart; },
    set_DelayStart: function(value) { this._DelayStart = value; },
    get_Loop: function() { return this._Loop; },
    set_Loop: function(value) { this._Loop = value; },
    get_Direction: function() { return this._Direction; },
    set_Direction: function(value) { this._Direction = value; },
    get_Status: function() { return this._Status; },
    set_Status: function(value) { this._Status = value; },
    get_ClientStateFieldID: function() { return this._ClientStateFieldID; },
    set_ClientStateFieldID: function(value) { this._ClientStateFieldID = value; }
}

AjaxControlToolkit.MarqueeBehavior.registerClass('AjaxControlToolkit.MarqueeBehavior', Sys.UI.Behavior);
