// Stands in for the toolkit's own base (served by no registry): the attributes and script
// holders that the AjaxControlToolkit project's extenders carry, read by ExtenderControlBase.
using System;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Names the client component type and the embedded script resource that defines it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourcePath)
        {
            ComponentType = componentType;
            ResourcePath = resourcePath;
        }

        public string ComponentType { get; private set; }
        public string ResourcePath { get; private set; }
    }

    /// <summary>
    /// The scripts of ScriptType (its own ClientScriptResource and RequiredScript) load first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequiredScriptAttribute : Attribute
    {
        public RequiredScriptAttribute(Type scriptType)
        {
            ScriptType = scriptType;
        }

        public Type ScriptType { get; private set; }
    }

    /// <summary>
    /// Embedded stylesheet linked in the page head.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientCssResourceAttribute : Attribute
    {
        public ClientCssResourceAttribute(string resourcePath)
        {
            ResourcePath = resourcePath;
        }

        public string ResourcePath { get; private set; }
    }

    /// <summary>
    /// The property is sent to the client behaviour when it differs from its DefaultValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Name of the client property (set_Name) when it differs from the server one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ClientPropertyNameAttribute : Attribute
    {
        public ClientPropertyNameAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Left null or empty, the property stops the page before render.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Script holder the behaviours require; they use the browser's own timers, so it adds no script.
    /// </summary>
    public class TimerScript
    {
    }

    /// <summary>
    /// Script holder the balloon requires; MicrosoftAjax already gives what it calls, so it adds
    /// no script.
    /// </summary>
    public class CommonToolkitScripts
    {
    }
}
