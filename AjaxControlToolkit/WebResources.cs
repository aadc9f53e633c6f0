using System.Web.UI;

// The client behaviours and stylesheet the extenders' attributes name, served from this assembly.
[assembly: WebResource("AjaxControlToolkit.Marquee.MarqueeBehavior.js", "text/javascript")]
[assembly: WebResource("AjaxControlToolkit.BalloonToolTip.BalloonToolTipBehavior.js", "text/javascript")]
[assembly: WebResource("AjaxControlToolkit.BalloonToolTip.BalloonToolTip.css", "text/css")]
[assembly: WebResource("AjaxControlToolkit.TextCount.TextCountBehavior.js", "text/javascript")]
