// Stand-in for the Sirenix.OdinInspector attributes (Odin Inspector): editor-only markers, no runtime effect.
using System;

namespace Sirenix.OdinInspector
{
    public enum TitleAlignments
    {
        Left,
        Centered,
        Right,
        Split
    }

    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22,
        Large = 31,
        Gigantic = 62
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleGroupAttribute : Attribute
    {
        public string GroupName;
        public string Subtitle;
        public TitleAlignments Alignment;
        public bool HorizontalLine;
        public bool BoldTitle;
        public bool Indent;
        public float Order;

        public TitleGroupAttribute(string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left,
            bool horizontalLine = true, bool boldTitle = true, bool indent = false, float order = 0)
        {
            GroupName = title;
            Subtitle = subtitle;
            Alignment = alignment;
            HorizontalLine = horizontalLine;
            BoldTitle = boldTitle;
            Indent = indent;
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public string Title;

        /// <summary>
        /// This stub takes only the title, unlike Odin's TitleAttribute, whose constructor also
        /// takes a subtitle, an alignment, a horizontal line flag and a bold flag.
        /// </summary>
        public TitleAttribute(string title)
        {
            Title = title;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SuffixLabelAttribute : Attribute
    {
        public string Label;
        public bool Overlay;

        public SuffixLabelAttribute(string label, bool overlay = false)
        {
            Label = label;
            Overlay = overlay;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes Size;

        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
            Name = name;
        }

        public ButtonAttribute(ButtonSizes size)
        {
            Size = size;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;

        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }

        public ShowIfAttribute(string condition, object optionalValue)
        {
            Condition = condition;
            Value = optionalValue;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition;

        /// <summary>
        /// This stub has only the condition form, unlike Odin's HideIf, which also has an overload
        /// comparing with a value, as ShowIf does above.
        /// </summary>
        public HideIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string MethodName;

        public OnValueChangedAttribute(string methodName)
        {
            MethodName = methodName;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ValueDropdownAttribute : Attribute
    {
        public string MemberName;

        public ValueDropdownAttribute(string memberName)
        {
            MemberName = memberName;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public string GroupName;

        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public string GroupId;
        public float Width;

        public HorizontalGroupAttribute(string group, float width = 0)
        {
            GroupId = group;
            Width = width;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MinValueAttribute : Attribute
    {
        public double MinValue;

        public MinValueAttribute(double minValue)
        {
            MinValue = minValue;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MaxValueAttribute : Attribute
    {
        public double MaxValue;

        public MaxValueAttribute(double maxValue)
        {
            MaxValue = maxValue;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AssetListAttribute : Attribute
    {
        public bool AutoPopulate;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InlineButtonAttribute : Attribute
    {
        public string MemberMethod;
        public string Label;

        public InlineButtonAttribute(string memberMethod, string label = null)
        {
            MemberMethod = memberMethod;
            Label = label;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public string ListElementLabelName;
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class InlinePropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class EnumPagingAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisplayAsStringAttribute : Attribute
    {
    }
}
