/*
 * Declares five int-backed enums of balloon options: color, preferred position above or below and
 * left or right, icon, whether hover or click starts it, and how its text is shown. Every member
 * list starts at zero.
 */
namespace AjaxControlToolkit
{
/***************************************************************************
    * 
    * About enum
    * 
    ***************************************************************************/
    public enum BalloonColor : int { Yellow = 0, Blue = 1, Green = 2, Red = 3 }
    public enum BalloonPreferencePos : int{ AboveLeft = 0, AboveRight = 1, BelowLeft = 2, BelowRight = 3 }
    public enum BalloonIcon : int { None = 0, Information = 1, Alert = 2, Error = 3 }
    public enum BalloonStartStyle : int { OnHover = 0, OnClick = 1 }
    public enum BalloonTextStyle : int{ Normal = 0, ScrollBar = 1, MarqueeUp = 2, MarqueeDown = 3, MarqueeLeft = 4, MarqueeRight = 5 }
}
