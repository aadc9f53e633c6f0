// Stands in for the toolkit's own base (served by no registry): ExtenderControlBase over
// System.Web.UI.ExtenderControl, with just what the AjaxControlToolkit project's extenders call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Keeps the extender's properties in view state and hands them to one client behaviour:
    /// the [ClientScriptResource] component type, created on the target control with every
    /// [ExtenderControlProperty] that differs from its [DefaultValue].
    /// </summary>
    public abstract class ExtenderControlBase : ExtenderControl
    {
        private string _clientState;

        /// <summary>
        /// Client id of the behaviour ($find); the extender's ClientID when unset.
        /// </summary>
        public string BehaviorID
        {
            get { return GetPropertyValue("BehaviorID", ClientID); }
            set { SetPropertyValue("BehaviorID", value); }
        }

        /// <summary>
        /// Text shared with the client behaviour through a hidden field; a value the client wrote
        /// is read back on postback, before the parent controls load.
        /// </summary>
        public string ClientState
        {
            get { return _clientState; }
            set { _clientState = value; }
        }

        public bool EnableClientState
        {
            get { return GetPropertyValue("EnableClientState", false); }
            set { SetPropertyValue("EnableClientState", value); }
        }

        protected string ClientStateFieldID
        {
            get { return ClientID + "_ClientState"; }
        }

        protected V GetPropertyValue<V>(string propertyName, V nullValue)
        {
            object value = ViewState[propertyName];
            return value == null ? nullValue : (V)value;
        }

        protected void SetPropertyValue<V>(string propertyName, V value)
        {
            ViewState[propertyName] = value;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (EnableClientState)
            {
                string posted = Page.Request.Form[ClientStateFieldID];
                if (posted != null)
                {
                    ClientState = posted;
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.IsDefined(typeof(RequiredPropertyAttribute), true)
                    && string.IsNullOrEmpty(Convert.ToString(property.GetValue(this, null))))
                {
                    throw new ArgumentException("The " + property.Name + " property of " + ID + " must be set.");
                }
            }
            foreach (ClientCssResourceAttribute css in GetType().GetCustomAttributes(typeof(ClientCssResourceAttribute), true))
            {
                // One link per stylesheet, however many extenders on the page use it.
                if (Page.Items[css.ResourcePath] == null)
                {
                    if (Page.Header == null)
                    {
                        throw new InvalidOperationException(ID + " links a stylesheet and needs <head runat=\"server\">.");
                    }
                    HtmlLink link = new HtmlLink();
                    link.Href = Page.ClientScript.GetWebResourceUrl(GetType(), css.ResourcePath);
                    link.Attributes.Add("rel", "stylesheet");
                    link.Attributes.Add("type", "text/css");
                    Page.Header.Controls.Add(link);
                    Page.Items[css.ResourcePath] = link;
                }
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// The hidden field follows the script descriptors, whose property reads may set ClientState.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (EnableClientState)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientStateFieldID);
                writer.AddAttribute(HtmlTextWriterAttribute.Name, ClientStateFieldID);
                writer.AddAttribute(HtmlTextWriterAttribute.Value, ClientState ?? "");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            // An extender may name several scripts, all for the same component type.
            ClientScriptResourceAttribute script = (ClientScriptResourceAttribute)GetType().GetCustomAttributes(typeof(ClientScriptResourceAttribute), true)[0];
            ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor(script.ComponentType, targetControl.ClientID);
            descriptor.ID = BehaviorID;
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (!property.IsDefined(typeof(ExtenderControlPropertyAttribute), true))
                {
                    continue;
                }
                object value = property.GetValue(this, null);
                DefaultValueAttribute defaultValue = (DefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(DefaultValueAttribute));
                if (defaultValue != null && object.Equals(value, defaultValue.Value))
                {
                    continue;
                }
                if (value is string && ((string)value).Length > 0 && property.IsDefined(typeof(IDReferencePropertyAttribute), true))
                {
                    value = FindReferencedControl((string)value, property.Name).ClientID;
                }
                ClientPropertyNameAttribute clientName = (ClientPropertyNameAttribute)Attribute.GetCustomAttribute(property, typeof(ClientPropertyNameAttribute));
                descriptor.AddProperty(clientName != null ? clientName.PropertyName : property.Name, value);
            }
            if (EnableClientState)
            {
                descriptor.AddProperty("ClientStateFieldID", ClientStateFieldID);
            }
            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            List<ScriptReference> references = new List<ScriptReference>();
            AddScriptReferences(GetType(), references, new List<Type>());
            return references;
        }

        /// <summary>
        /// Required scripts first, so a script finds what it builds on already loaded.
        /// </summary>
        private static void AddScriptReferences(Type type, List<ScriptReference> references, List<Type> seen)
        {
            if (seen.Contains(type))
            {
                return;
            }
            seen.Add(type);
            foreach (RequiredScriptAttribute required in type.GetCustomAttributes(typeof(RequiredScriptAttribute), true))
            {
                AddScriptReferences(required.ScriptType, references, seen);
            }
            foreach (ClientScriptResourceAttribute script in type.GetCustomAttributes(typeof(ClientScriptResourceAttribute), true))
            {
                if (!references.Exists(r => r.Name == script.ResourcePath))
                {
                    references.Add(new ScriptReference(script.ResourcePath, type.Assembly.FullName));
                }
            }
        }

        /// <summary>
        /// Looks in the naming containers from this one up to the page.
        /// </summary>
        private Control FindReferencedControl(string id, string propertyName)
        {
            for (Control container = NamingContainer; container != null; container = container.NamingContainer)
            {
                Control found = container.FindControl(id);
                if (found != null)
                {
                    return found;
                }
            }
            throw new ArgumentException("The control '" + id + "' named by " + propertyName + " of " + ID + " was not found.");
        }
    }
}
