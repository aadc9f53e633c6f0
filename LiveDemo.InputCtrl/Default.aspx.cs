using System;
using System.Web.UI.HtmlControls;
namespace LiveDemo.InputCtrl
{
    /// <summary>
    /// Summary description for Default
    /// </summary>
    public class  Default : System.Web.UI.Page
    {
        
        /// <summary>
        /// Nothing runs on load; the page's behaviour lives in its markup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
       
    }
}
