/*
 * Master page code-behind that, on each non-postback request, writes the server's current date
 * into a label; its other fields only expose markup controls.
 */
using System;
using System.Web.UI.WebControls;
namespace LiveDemo.InputCtrl {
    public class InputCtrlMaster : System.Web.UI.MasterPage {
        protected ContentPlaceHolder head;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Image ImgSL;
        protected Label LblDtServer;
        protected Repeater SamplesLinks;
        protected SiteMapDataSource InputCtrlSitemap;
        protected HyperLink HyperLink1;
        protected HyperLink HyperLink3;
        protected HyperLink HyperLink4;
        protected HyperLink HyperLink5;
        protected ContentPlaceHolder ContentPlaceHolder1;

         protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // ToLongDateString uses the server's current culture, so the format follows server
                // settings, not the visitor's.
                LblDtServer.Text = DateTime.Now.ToLongDateString();
            }
        }
       
    }
}
