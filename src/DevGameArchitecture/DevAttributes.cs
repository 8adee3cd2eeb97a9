using System;
using UnityEngine;

namespace DevGameArchitecture
{
    /// <summary>
    /// Inspector header drawn above a component. Decoration only; it changes no behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DevClassHeaderAttribute : Attribute
    {
        public readonly string title;
        public readonly bool showIcon;
        public readonly string icon;
        public readonly bool collapsed;
        public readonly string description;

        public DevClassHeaderAttribute(string title, bool showIcon, string icon, bool collapsed = false, string description = "")
        {
            this.title = title;
            this.showIcon = showIcon;
            this.icon = icon;
            this.collapsed = collapsed;
            this.description = description;
        }
    }

    /// <summary>
    /// Inspector toolbar tab that starts at the marked field. Decoration only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class DevEditorToolbarAttribute : PropertyAttribute
    {
        public readonly string title;

        public DevEditorToolbarAttribute(string title)
        {
            this.title = title;
        }
    }
}
