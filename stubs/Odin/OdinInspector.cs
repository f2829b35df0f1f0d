// Stand-in for Odin Inspector (Sirenix): editor-only attributes, no behaviour at run time.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped in this stub, unlike Odin, whose attribute keeps the condition
        /// and value for its inspector to read.
        /// </summary>
        public ShowIfAttribute(string condition, bool animate = true) { }
        public ShowIfAttribute(string condition, object optionalValue, bool animate = true) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true) { }
        public HideIfAttribute(string condition, object optionalValue, bool animate = true) { }
    }

    [AttributeUsage(AttributeTargets.All)] public class AssetListAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class PreviewFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class DrawWithUnityAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }
    [AttributeUsage(AttributeTargets.All)] public class LabelWidthAttribute : Attribute { public LabelWidthAttribute(float width) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) { }
    }
    [AttributeUsage(AttributeTargets.Method)] public class ButtonAttribute : Attribute { public ButtonAttribute() { } }
}
