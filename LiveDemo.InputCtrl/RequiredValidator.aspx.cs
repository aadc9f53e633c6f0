/*
 * Code-behind page whose empty Page_Load adds no server-side processing.
 */
using System;
using System.Web.UI;

namespace LiveDemo.InputCtrl
{
    public class  RequiredValidator : System.Web.UI.Page
    {       
        protected void Page_Load(object sender, EventArgs e)
        {

        }
         
    }
}
