// Client behaviour of TextCountExtender: counts the characters of a TextBox, refuses input past
// its MaxLength (sent by the server in the client state) and, when allowed, switches between
// insert and overwrite typing with the Insert key.
Type.registerNamespace('AjaxControlToolkit');

AjaxControlToolkit.TextCountBehavior = function(element) {
    AjaxControlToolkit.TextCountBehavior.initializeBase(this, [element]);

    // Server properties; each keeps its server default, as an unchanged value is not sent.
    this._countControlID = '';
    this._displayFormat = 'Count: {0} Remaining chars: {1} Maximum length: {2}';
    this._alertText = 'Maximum length is {2}!';
    this._showAlert = false;
    this._allowOverWriteMode = true;
    this._modeOverWrite = false;
    this._indicatorKeyboardControlID = '';
    this._insertText = 'Insert';
    this._overwriteText = 'Overwrite';
    this._displayKeyboardMode = 'Keyboard Mode: {3}';
    this._clipboardText = "Your browser security settings don't permit the automatic execution of paste operations. Please use the keyboard shortcut Ctrl+V instead.";
    this._ClientStateFieldID = '';

    this._maxLength = 0;
    this._value = '';
    this._handlers = null;
}

AjaxControlToolkit.TextCountBehavior.prototype = {
    initialize: function() {
        AjaxControlToolkit.TextCountBehavior.callBaseMethod(this, 'initialize');
        var element = this.get_element();
        var field = $get(this._ClientStateFieldID);
        this._maxLength = field ? parseInt(field.value, 10) || 0 : 0;
        this._value = element.value;
        this._handlers = {
            input: Function.createDelegate(this, this._onInput),
            keydown: Function.createDelegate(this, this._onKeyDown),
            keypress: Function.createDelegate(this, this._onKeyPress),
            paste: Function.createDelegate(this, this._onPaste)
        };
        $addHandlers(element, this._handlers);
        this._update();
    },

    dispose: function() {
        for (var name in this._handlers) {
            $removeHandler(this.get_element(), name, this._handlers[name]);
        }
        this._handlers = null;
        AjaxControlToolkit.TextCountBehavior.callBaseMethod(this, 'dispose');
    },

    // Carriage returns are not counted, as on the server.
    get_count: function() {
        return this.get_element().value.replace(/\r/g, '').length;
    },

    // {0} count, {1} characters left, {2} maximum, {3} the keyboard mode.
    _format: function(text) {
        var count = this.get_count();
        return String.format(text, count, this._maxLength - count, this._maxLength,
            this._modeOverWrite ? this._overwriteText : this._insertText);
    },

    _update: function() {
        var count = $get(this._countControlID);
        if (count) {
            count.innerHTML = this._format(this._displayFormat);
        }
        var indicator = $get(this._indicatorKeyboardControlID);
        if (indicator) {
            indicator.innerHTML = this._format(this._displayKeyboardMode);
        }
    },

    // A change that goes past the maximum is undone; the caret stays where the change began.
    _onInput: function() {
        var element = this.get_element();
        if (this._maxLength > 0 && this.get_count() > this._maxLength) {
            var caret = element.selectionStart - (element.value.length - this._value.length);
            element.value = this._value;
            element.setSelectionRange(caret, caret);
            if (this._showAlert) {
                alert(this._format(this._alertText));
            }
        }
        this._value = element.value;
        this._update();
    },

    _onKeyDown: function(e) {
        if (e.keyCode == 45 && this._allowOverWriteMode) {
            this._modeOverWrite = !this._modeOverWrite;
            this._update();
        }
    },

    // In overwrite mode a typed character replaces the one at the caret (not a line end).
    _onKeyPress: function(e) {
        var element = this.get_element();
        var start = element.selectionStart;
        if (this._overwriting() && e.charCode && e.charCode != 13 && !e.ctrlKey && start == element.selectionEnd
            && start < element.value.length && element.value.charAt(start) != '\n') {
            element.setSelectionRange(start, start + 1);
        }
    },

    // In overwrite mode the pasted text replaces as many characters from the caret; a browser
    // that keeps the clipboard text from the page gets ClipboardText shown instead.
    _onPaste: function(e) {
        if (!this._overwriting()) {
            return;
        }
        e.preventDefault();
        var clipboard = e.rawEvent.clipboardData || window.clipboardData;
        var text = clipboard ? clipboard.getData('text') : null;
        if (text == null) {
            alert(this._clipboardText);
            return;
        }
        var element = this.get_element();
        var start = element.selectionStart;
        var end = Math.max(element.selectionEnd, Math.min(start + text.length, element.value.length));
        element.value = element.value.substr(0, start) + text + element.value.substr(end);
        element.setSelectionRange(start + text.length, start + text.length);
        this._onInput();
    },

    _overwriting: function() {
        return this._allowOverWriteMode && this._modeOverWrite;
    },

    get_countControlID: function() { return this._countControlID; },
    set_countControlID: function(value) { this._countControlID = value; },
    get_displayFormat: function() { return this._displayFormat; },
    set_displayFormat: function(value) { this._displayFormat = value; },
    get_alertText: function() { return this._alertText; },
    set_alertText: function(value) { this._alertText = value; },
    get_showAlert: function() { return this._showAlert; },
    set_showAlert: function(value) { this._showAlert = value; },
    get_allowOverWriteMode: function() { return this._allowOverWriteMode; },
    set_allowOverWriteMode: function(value) { this._allowOverWriteMode = value; },
    get_modeOverWrite: function() { return this._modeOverWrite; },
    set_modeOverWrite: function(value) { this._modeOverWrite = value; },
    get_indicatorKeyboardControlID: function() { return this._indicatorKeyboardControlID; },
    set_indicatorKeyboardControlID: function(value) { this._indicatorKeyboardControlID = value; },
    get_insertText: function() { return this._insertText; },
    set_insertText: function(value) { this._insertText = value; },
    get_overwriteText: function() { return this._overwriteText; },
    set_overwriteText: function(value) { this._overwriteText = value; },
    get_displayKeyboardMode: function() { return this._displayKeyboardMode; },
    set_displayKeyboardMode: function(value) { this._displayKeyboardMode = value; },
    get_clipboardText: function() { return this._clipboardText; },
    set_clipboardText: function(value) { this._clipboardText = value; },
    get_ClientStateFieldID: function() { return this._ClientStateFieldID; },
    set_ClientStateFieldID: function(value) { this._ClientStateFieldID = value; }
}

AjaxControlToolkit.TextCountBehavior.registerClass('AjaxControlToolkit.TextCountBehavior', Sys.UI.Behavior);
