// Client behaviour of BalloonToolTipExtender: shows a balloon with a head and a text beside the
// target control when the target (or the trigger control) is hovered or clicked. The marquee
// text styles scroll the text with AjaxControlToolkit.MarqueeBehavior.
Type.registerNamespace('AjaxControlToolkit');

AjaxControlToolkit.BalloonToolTipBehavior = function(element) {
    AjaxControlToolkit.BalloonToolTipBehavior.initializeBase(this, [element]);

    // Server properties; each keeps its server default, as an unchanged value is not sent.
    this._BalloonText = '';
    this._BalloonHead = '';
    this._ShowStyle = 0;            // BalloonTextStyle: Normal, ScrollBar, MarqueeUp, MarqueeDown, MarqueeLeft, MarqueeRight
    this._PreferencePosition = 3;   // BalloonPreferencePos: AboveLeft, AboveRight, BelowLeft, BelowRight
    this._Width = 180;
    this._ScroolHeight = 50;
    this._CssText = '';
    this._CssHead = '';
    this._ScrollDelay = 100;
    this._ScrollAmount = 5;
    this._ScrollAlign = 0;
    this._ScrolPauseHover = false;
    this._TargetOffsetLeft = 5;
    this._TargetOffsetTop = 5;
    this._StartStyle = 0;           // BalloonStartStyle: OnHover, OnClick
    this._HideAfter = 0;
    this._DelayStart = 500;
    this._TriggerControlID = '';
    this._ButtonClose = false;
    this._ButtonPause = false;
    this._PauseHover = false;
    this._ButtonDirection = false;
    this._BalloonIcon = 0;          // BalloonIcon: None, Information, Alert, Error
    this._BalloonColor = 1;         // BalloonColor: Yellow, Blue, Green, Red

    this._trigger = null;
    this._balloon = null;
    this._marquee = null;
    this._showTimer = null;
    this._hideTimer = null;
    this._hovered = false;
    this._hideOnLeave = false;
    this._handlers = [];
}

AjaxControlToolkit.BalloonToolTipBehavior.prototype = {
    initialize: function() {
        AjaxControlToolkit.BalloonToolTipBehavior.callBaseMethod(this, 'initialize');
        this._trigger = this._TriggerControlID ? $get(this._TriggerControlID) : this.get_element();
        if (this._StartStyle == 0) {
            this._addHandler(this._trigger, 'mouseenter', this._requestShow);
            this._addHandler(this._trigger, 'mouseleave', this._leaveTarget);
        }
        else {
            this._addHandler(this._trigger, 'click', function() {
                if (this._balloon) {
                    this.hide(true);
                }
                else {
                    this._requestShow();
                }
            });
        }
    },

    dispose: function() {
        this.hide(true);
        for (var i = 0; i < this._handlers.length; i++) {
            $removeHandler(this._handlers[i][0], this._handlers[i][1], this._handlers[i][2]);
        }
        this._handlers = [];
        AjaxControlToolkit.BalloonToolTipBehavior.callBaseMethod(this, 'dispose');
    },

    _addHandler: function(element, eventName, method) {
        var handler = Function.createDelegate(this, method);
        $addHandler(element, eventName, handler);
        this._handlers.push([element, eventName, handler]);
    },

    _clearTimers: function() {
        window.clearTimeout(this._showTimer);
        window.clearTimeout(this._hideTimer);
        this._showTimer = this._hideTimer = null;
    },

    // Back on the target while the balloon shows, HideAfter counts again.
    _requestShow: function() {
        window.clearTimeout(this._hideTimer);
        this._hideOnLeave = false;
        if (this._balloon) {
            if (this._HideAfter > 0) {
                this._hideLater(this._HideAfter);
            }
        }
        else if (!this._showTimer) {
            this._showTimer = window.setTimeout(Function.createDelegate(this, this.show), this._DelayStart);
        }
    },

    _hideLater: function(delay) {
        this._hideTimer = window.setTimeout(Function.createDelegate(this, function() { this.hide(false); }), delay);
    },

    // Without HideAfter, leaving the target hides the balloon; with PauseHover a short grace
    // lets the mouse reach the balloon, which then stays open while hovered.
    _leaveTarget: function() {
        window.clearTimeout(this._showTimer);
        this._showTimer = null;
        if (this._HideAfter <= 0) {
            this._hideLater(this._PauseHover ? 300 : 0);
        }
    },

    show: function() {
        this._clearTimers();
        if (this._balloon) {
            return;
        }
        var colors = ['yellow', 'blue', 'green', 'red'];
        var icons = ['none', 'information', 'alert', 'error'];
        var balloon = this._balloon = document.createElement('div');
        balloon.id = this.get_id() + '_balloon';
        balloon.className = 'ajax__balloon ajax__balloon_' + colors[this._BalloonColor];
        balloon.style.position = 'absolute';
        balloon.style.width = this._Width + 'px';

        var head = document.createElement('div');
        head.className = 'ajax__balloon_head ' + this._CssHead;
        var icon = document.createElement('span');
        icon.className = 'ajax__balloon_icon ajax__balloon_icon_' + icons[this._BalloonIcon];
        head.appendChild(icon);
        var title = document.createElement('span');
        title.innerHTML = this._BalloonHead;
        head.appendChild(title);
        balloon.appendChild(head);

        var text = document.createElement('div');
        text.className = 'ajax__balloon_text ' + this._CssText;
        balloon.appendChild(text);
        if (this._ShowStyle < 2) {
            text.innerHTML = this._BalloonText;
            if (this._ShowStyle == 1) {
                text.style.height = this._ScroolHeight + 'px';
                text.style.overflow = 'auto';
            }
        }

        if (this._ButtonClose) {
            this._addButton(head, 'close', '\u00d7', function() { this.hide(true); });
        }
        if (this._ButtonPause && this._ShowStyle >= 2) {
            this._addButton(head, 'pause', '||', function() { this._marquee.pause(); });
        }
        if (this._ButtonDirection && this._ShowStyle >= 2) {
            // left 0 <-> right 1, up 2 <-> down 3
            this._addButton(head, 'direction', '\u21c4', function() { this._marquee.set_Direction(this._marquee.get_Direction() ^ 1); });
        }

        this._addHandler(balloon, 'mouseenter', function() { this._hovered = true; });
        this._addHandler(balloon, 'mouseleave', function() {
            this._hovered = false;
            if (this._hideOnLeave) {
                this.hide(false);
            }
        });
        document.body.appendChild(balloon);
        if (this._ShowStyle >= 2) {
            this._createMarquee(text);
        }
        this._place();
        if (this._HideAfter > 0) {
            this._hideLater(this._HideAfter);
        }
    },

    // Unless forced (close button, second click), a PauseHover balloon under the mouse waits
    // for the mouse to leave it.
    hide: function(force) {
        this._clearTimers();
        if (!this._balloon) {
            return;
        }
        if (!force && this._PauseHover && this._hovered) {
            this._hideOnLeave = true;
            return;
        }
        if (this._marquee) {
            this._marquee.dispose();
            this._marquee = null;
        }
        for (var i = this._handlers.length - 1; i >= 0; i--) {
            var element = this._handlers[i][0];
            if (element != this._trigger) {
                $removeHandler(element, this._handlers[i][1], this._handlers[i][2]);
                this._handlers.splice(i, 1);
            }
        }
        this._balloon.parentNode.removeChild(this._balloon);
        this._balloon = null;
        this._hovered = this._hideOnLeave = false;
    },

    _addButton: function(head, name, text, method) {
        var button = document.createElement('a');
        button.href = '#';
        button.className = 'ajax__balloon_button ajax__balloon_' + name;
        button.innerHTML = text;
        head.insertBefore(button, head.firstChild);
        this._addHandler(button, 'click', function(e) {
            e.preventDefault();
            method.call(this);
        });
    },

    // The text box is laid out as Marquee renders it, and scrolled by a MarqueeBehavior.
    _createMarquee: function(text) {
        var id = this._balloon.id + '_marquee';
        var vertical = this._ShowStyle <= 3;
        var wrapper = document.createElement('div');
        wrapper.id = id;
        wrapper.style.position = 'relative';
        wrapper.style.overflow = 'hidden';
        wrapper.style.height = this._ScroolHeight + 'px';
        var scroll = document.createElement('div');
        scroll.id = '__' + id + 'FCTKMarqueeSC';
        scroll.style.position = 'absolute';
        scroll.style.left = scroll.style.top = '0px';
        scroll.style.whiteSpace = vertical ? 'normal' : 'nowrap';
        scroll.style.textAlign = ['left', 'right', 'center'][this._ScrollAlign];
        if (vertical) {
            scroll.style.width = '100%';
        }
        var span = document.createElement('span');
        span.id = '__' + id + 'FCTKMarqueeTX';
        span.innerHTML = this._BalloonText;
        scroll.appendChild(span);
        wrapper.appendChild(scroll);
        text.appendChild(wrapper);
        // MarqueeUp 2, MarqueeDown 3, MarqueeLeft 4, MarqueeRight 5 -> up 2, down 3, left 0, right 1
        this._marquee = $create(AjaxControlToolkit.MarqueeBehavior, {
            Direction: [2, 3, 0, 1][this._ShowStyle - 2],
            ScrollDelay: this._ScrollDelay,
            ScrollAmount: this._ScrollAmount,
            TextAlign: this._ScrollAlign,
            PauseHover: this._ScrolPauseHover,
            Text: this._BalloonText
        }, null, null, wrapper);
    },

    // Above/below and left/right of the target, TargetOffsetTop/Left px away from it; a side
    // with no room on the page gives way to the other.
    _place: function() {
        var target = this.get_element();
        var location = Sys.UI.DomElement.getLocation(target);
        var width = this._balloon.offsetWidth, height = this._balloon.offsetHeight;
        var above = this._PreferencePosition < 2, left = this._PreferencePosition % 2 == 0;
        var y = above ? location.y - height - this._TargetOffsetTop : location.y + target.offsetHeight + this._TargetOffsetTop;
        var x = left ? location.x + target.offsetWidth - width - this._TargetOffsetLeft : location.x + this._TargetOffsetLeft;
        if (above && y < 0) {
            above = false;
            y = location.y + target.offsetHeight + this._TargetOffsetTop;
        }
        if (left && x < 0) {
            left = false;
            x = location.x + this._TargetOffsetLeft;
        }
        this._balloon.className += ' ajax__balloon_' + (above ? 'above' : 'below') + (left ? 'left' : 'right');
        Sys.UI.DomElement.setLocation(this._balloon, x, y);
    },

    get_BalloonText: function() { return this._BalloonText; },
    set_BalloonText: function(value) { this._BalloonText = value; },
    get_BalloonHead: function() { return this._BalloonHead; },
    set_BalloonHead: function(value) { this._BalloonHead = value; },
    get_ShowStyle: function() { return this._ShowStyle; },
    set_ShowStyle: function(value) { this._ShowStyle = value; },
    get_PreferencePosition: function() { return this._PreferencePosition; },
    set_PreferencePosition: function(value) { this._PreferencePosition = value; },
    get_Width: function() { return this._Width; },
    set_Width: function(value) { this._Width = value; },
    get_ScroolHeight: function() { return this._ScroolHeight; },
    set_ScroolHeight: function(value) { this._ScroolHeight = value; },
    get_CssText: function() { return this._CssText; },
    set_CssText: function(value) { this._CssText = value; },
    get_CssHead: function() { return this._CssHead; },
    set_CssHead: function(value) { this._CssHead = value; },
    get_ScrollDelay: function() { return this._ScrollDelay; },
    set_ScrollDelay: function(value) { this._ScrollDelay = value; },
    get_ScrollAmount: function() { return this._ScrollAmount; },
    set_ScrollAmount: function(value) { this._ScrollAmount = value; },
    get_ScrollAlign: function() { return this._ScrollAlign; },
    set_ScrollAlign: function(value) { this._ScrollAlign = value; },
    get_ScrolPauseHover: function() { return this._ScrolPauseHover; },
    set_ScrolPauseHover: function(value) { this._ScrolPauseHover = value; },
    get_TargetOffsetLeft: function() { return this._TargetOffsetLeft; },
    set_TargetOffsetLeft: function(value) { this._TargetOffsetLeft = value; },
    get_TargetOffsetTop: function() { return this._TargetOffsetTop; },
    set_TargetOffsetTop: function(value) { this._TargetOffsetTop = value; },
    get_StartStyle: function() { return this._StartStyle; },
    set_StartStyle: function(value) { this._StartStyle = value; },
    get_HideAfter: function() { return this._HideAfter; },
    set_HideAfter: function(value) { this._HideAfter = value; },
    get_DelayStart: function() { return this._DelayStart; },
    set_DelayStart: function(value) { this._DelayStart = value; },
    get_TriggerControlID: function() { return this._TriggerControlID; },
    set_TriggerControlID: function(value) { this._TriggerControlID = value; },
    get_ButtonClose: function() { return this._ButtonClose; },
    set_ButtonClose: function(value) { this._ButtonClose = value; },
    get_ButtonPause: function() { return this._ButtonPause; },
    set_ButtonPause: function(value) { this._ButtonPause = value; },
    get_PauseHover: function() { return this._PauseHover; },
    set_PauseHover: function(value) { this._PauseHover = value; },
    get_ButtonDirection: function() { return this._ButtonDirection; },
    set_ButtonDirection: function(value) { this._ButtonDirection = value; },
    get_BalloonIcon: function() { return this._BalloonIcon; },
    set_BalloonIcon: function(value) { this._BalloonIcon = value; },
    get_BalloonColor: function() { return this._BalloonColor; },
    set_BalloonColor: function(value) { this._BalloonColor = value; }
}

AjaxControlToolkit.BalloonToolTipBehavior.registerClass('AjaxControlToolkit.BalloonToolTipBehavior', Sys.UI.Behavior);
