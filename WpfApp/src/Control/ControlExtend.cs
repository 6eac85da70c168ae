using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

namespace WpfApp.Control
{
    /// <summary>Registers the controls' dependency properties; turns the texts the dialogs show.</summary>
    public static class ControlExtend
    {
        /// <summary>
        /// Registers name on ownerType; without a default, a value type starts at its zero value and
        /// a reference type at null.
        /// </summary>
        public static DependencyProperty RegisterProperty(string name, Type propertyType, Type ownerType, object defaultValue = null, PropertyChangedCallback propertyChanged = null)
        {
            if (defaultValue == null && propertyType.IsValueType)
                defaultValue = Activator.CreateInstance(propertyType);
            return DependencyProperty.Register(name, propertyType, ownerType, new FrameworkPropertyMetadata(defaultValue, propertyChanged));
        }

        /// <summary>
        /// Registers the property that the calling field names ("XProperty" registers "X"), on the
        /// calling class unless ownerType is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyProperty RegisterProperty<T>(T DefaultValueProperty = default(T), Type ownerType = null, [CallerMemberName] string name = null)
        {
            if (ownerType == null)
                ownerType = new StackFrame(1).GetMethod().DeclaringType;
            if (name.EndsWith("Property"))
                name = name.Substring(0, name.Length - "Property".Length);
            return RegisterProperty(name, typeof(T), ownerType, DefaultValueProperty);
        }

        /// <summary>The dialogs' text of key (group 1.14 of the language table, as FrmWinBase.GetText).</summary>
        public static string ToLang(this string key)
        {
            return new WpfApp.Operation.MultiLang().getByKeyV2("1.14", key);
        }

        /// <summary>The number text is ("3" gives 3).</summary>
        public static byte ToByte(this string text)
        {
            return byte.Parse(text);
        }

        // reverb panel
        /// <summary>p becomes tag where tag is a T (a control's Tag holding its parameter); otherwise p stays.</summary>
        public static void GetValue<T>(object tag, ref T p)
        {
            if (tag is T value)
                p = value;
        }
    }
}
