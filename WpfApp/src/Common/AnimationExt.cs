using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace WpfApp.Common
{
    public static class AnimationExt
    {
        /// <summary>Whether windows fade in when they are shown.</summary>
        public static bool IsSwitchAnimation = true;

        /// <summary>Fades element in.</summary>
        public static void PageSwitch_Show(UIElement element)
        {
            if (element == null)
                return;
            element.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(200)));
        }
    }
}
