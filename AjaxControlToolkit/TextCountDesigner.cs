/*
 * Supplies the design-time designer for TextCountExtender by deriving from the generic extender
 * designer, with no members of its own.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    using System.Security.Permissions;

    using AjaxControlToolkit.Design;

    class TextCountDesigner : ExtenderControlBaseDesigner<TextCountExtender>
    {
    }
}
