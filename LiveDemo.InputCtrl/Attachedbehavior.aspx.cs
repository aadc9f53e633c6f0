/*
 * Code-behind page class whose empty Page_Load adds no server-side logic.
 */
using System;

namespace LiveDemo.InputCtrl
{
    public class Attachedbehavior : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
