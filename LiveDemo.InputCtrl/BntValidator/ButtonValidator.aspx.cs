/*
 * Code-behind page whose empty Page_Load adds no server logic; it only exposes three control
 * fields.
 */
using System;
using System.Web.UI.WebControls;
namespace LiveDemo.InputCtrl.BntValidator
{
    /// <summary>
    /// Summary description for ButtonValidator
    /// </summary>
    public class  ButtonValidator : System.Web.UI.Page
    {
        /// <summary>
        /// Set by ASP.NET from markup controls with matching IDs.
        /// </summary>
        protected Panel properties_HeaderPanel;
        protected ImageButton Properties_ToggleImage;
        protected Panel properties_ContentPanel;

         protected void Page_Load(object sender, EventArgs e)
        {

        } 
       
       
    }
}
