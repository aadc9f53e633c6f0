using System;

namespace LiveDemo.InputCtrl
{
    /// <summary>
    /// Summary description for WorkingGroup
    /// </summary>
    public class  WorkingGroup : System.Web.UI.Page
    {
         /// <summary>
         /// Empty handler; all content for this page comes from its markup.
         /// </summary>
         protected void Page_Load(object sender, EventArgs e)
        {

        }

       
    }
}
