/*
 * Code-behind page with an empty Page_Load that declares five groups of header panel, toggle image
 * button and content panel for the Services, Samples, description, properties and Method sections.
 */
using System;
using System.Web.UI.WebControls;
namespace LiveDemo.InputCtrl {
    /// <summary>
    /// Summary description for ValidatorServices
    /// </summary>
    public class ValidatorServices : System.Web.UI.Page {
        /// <summary>
        /// ASP.NET assigns these fields from markup controls whose IDs match the field names;
        /// renaming either side breaks that link.
        /// </summary>
        protected Panel Services_HeaderPanel;
        protected ImageButton Services_ToggleImage;
        protected Panel Services_ContentPanel;
        protected Panel Samples_HeaderPanel;
        protected ImageButton Samples_ToggleImage;
        protected Panel Samples_ContentPanel;
        protected Panel description_HeaderPanel;
        protected ImageButton Description_ToggleImage;
        protected Panel description_ContentPanel;
        protected Panel properties_HeaderPanel;
        protected ImageButton Properties_ToggleImage;
        protected Panel properties_ContentPanel;
        protected Panel Method_HeaderPanel;
        protected ImageButton Method_ToggleImage;
        protected Panel Method_ContentPanel;

         protected void Page_Load(object sender, EventArgs e)
        {

        }      
       
    }
}
