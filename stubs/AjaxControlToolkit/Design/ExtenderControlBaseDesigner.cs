// Stands in for the toolkit's own base (served by no registry): the design-time designer of
// the extenders; nothing at run time uses it.
using System.Web.UI.Design;

namespace AjaxControlToolkit.Design
{
    public class ExtenderControlBaseDesigner<T> : ControlDesigner where T : ExtenderControlBase
    {
    }
}
