/*
 * A button that carries a selected state, plus a static record of which keys have taken which
 * group. A click selects the button when ClickToSelect is true, and any change of IsSelected is
 * reported through IsSelectedChanged. The statics share one dictionary keyed by rules built with
 * CreateRule: SelectTask and RemoveFromSelectedGroup change it, IsBeyondMaximum and IsInvalidComb
 * query it, and each locks the dictionary itself for the whole step. OpenOrSelect reads a bit mask
 * from a message and sets IsSelected on the buttons whose keys are bit numbers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// 含有选中状态的按钮控件，继承自 Button
    /// </summary>
    public class SelectableButton : System.Windows.Controls.Button
    {
        static SelectableButton()
        {
            // Points the default style lookup at this type, so the button takes its own theme
            // template instead of Button's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableButton), new FrameworkPropertyMetadata(typeof(SelectableButton)));
        }

        public SelectableButton()
        {
            
        }

        /// <summary>
        /// With the default true, a click selects the button; false leaves IsSelected to be set
        /// from code or bindings.
        /// </summary>
        public static readonly DependencyProperty ClickToSelectProperty = ControlExtend.RegisterProperty<bool>(DefaultValueProperty: true);
      
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty<bool>(DefaultValueProperty: false);

        public static readonly DependencyProperty SelectedForegroundProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: Brushes.White);

        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: Brushes.Transparent);

        public static readonly DependencyProperty SelectedBorderProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: null);

        public static readonly DependencyProperty SelectedTextProperty = ControlExtend.RegisterProperty<string>(DefaultValueProperty: null);

        public static readonly DependencyProperty DisableForegroundProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: null);

        public static readonly DependencyProperty DisableBackgroundProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: null);

        public static readonly DependencyProperty DisableBorderProperty = ControlExtend.RegisterProperty<Brush>(DefaultValueProperty: null);

        public static readonly DependencyProperty DisableTextProperty = ControlExtend.RegisterProperty<string>(DefaultValueProperty: null);

        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty<string>(DefaultValueProperty: null);

        public static readonly DependencyProperty CornerRadiusProperty = ControlExtend.RegisterProperty<CornerRadius>(ownerType: typeof(SelectableButton), DefaultValueProperty: new CornerRadius(2));

        public static readonly DependencyProperty IsEnableChangeOpacityProperty = ControlExtend.RegisterProperty<bool>(DefaultValueProperty: true);

        public event RoutedPropertyChangedEventHandler<bool> IsSelectedChanged;

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public bool ClickToSelect
        {
            get { return (bool)GetValue(ClickToSelectProperty); }
            set { SetValue(ClickToSelectProperty, value); }
        }

        public bool IsEnableChangeOpacity
        {
            get { return (bool)GetValue(IsEnableChangeOpacityProperty); }
            set { SetValue(IsEnableChangeOpacityProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }


        public Brush DisableBackground
        {
            get { return (Brush)GetValue(DisableBackgroundProperty); }
            set { SetValue(DisableBackgroundProperty, value); }
        }


        public Brush DisableBorder
        {
            get { return (Brush)GetValue(DisableBorderProperty); }
            set { SetValue(DisableBorderProperty, value); }
        }


        public string DisableText
        {
            get { return (string)GetValue(DisableTextProperty); }
            set { SetValue(DisableTextProperty, value); }
        }


        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }


        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }


        public Brush SelectedBorder
        {
            get { return (Brush)GetValue(SelectedBorderProperty); }
            set { SetValue(SelectedBorderProperty, value); }
        }


        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            set { SetValue(SelectedTextProperty, value); }
        }


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 属性改变事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only IsSelected raises the event, with old and new values cast to bool, and after
            // the base class has handled the change.
            if (e.Property == IsSelectedProperty && e.NewValue != e.OldValue)
                IsSelectedChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue));
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        protected override void OnClick()
        {
            // SetCurrentValue changes the value without replacing a binding or style setter on
            // IsSelected. A click only ever selects, never deselects, and Click handlers run after
            // the selection, so they already see IsSelected true.
            if (ClickToSelect)
                SetCurrentValue(IsSelectedProperty, true);

            base.OnClick();
        }

        // output pages: the channel strips' group buttons
        /// <summary>The group model the button belongs to (GroupTask.GetGroupProperty).</summary>
        public string Model { get; set; }

        /// <summary>The most devices (keys) one group takes.</summary>
        public static int GroupMaximum = 8;

        /// <summary>The keys that took each group, by rule (channel type "." button name).</summary>
        private static readonly Dictionary<string, List<string>> selectedGroups = new Dictionary<string, List<string>>();

        public static string CreateRule(string chanType, string name)
        {
            // For example, CreateRule("in", "3") gives "in.3", the key form every other static
            // method expects.
            return chanType + "." + name;
        }

        public static bool IsBeyondMaximum(string rule)
        {
            // A rule nobody has taken is never full; with GroupMaximum at 8, the ninth distinct
            // key finds Count 8 and is reported as beyond the maximum.
            lock (selectedGroups)
                return selectedGroups.ContainsKey(rule) && selectedGroups[rule].Count >= GroupMaximum;
        }

        /// <summary>Whether the rule's button is already taken under another channel type (inputs and outputs share no group).</summary>
        public static bool IsInvalidComb(string rule)
        {
            // The name is what follows the first dot, so "in.3" gives "3"; with no dot IndexOf
            // returns -1 and the whole rule becomes the name.
            string name = rule.Substring(rule.IndexOf('.') + 1);
            // Another channel type's rule with the same name counts only while it still holds a
            // key: if "out.3" holds one key, "in.3" is invalid, but an emptied "out.3" list no
            // longer blocks it.
            lock (selectedGroups)
                foreach (KeyValuePair<string, List<string>> group in selectedGroups)
                    if (group.Key != rule && group.Key.EndsWith("." + name) && group.Value.Count > 0)
                        return true;
            return false;
        }

        /// <summary>key takes the group rule.</summary>
        public static void SelectTask(string rule, string key)
        {
            lock (selectedGroups)
            {
                // A rule's list is created on first use and is kept even after all its keys leave,
                // which is why the checks above test Count rather than presence.
                if (!selectedGroups.ContainsKey(rule))
                    selectedGroups.Add(rule, new List<string>());
                // A key that selects the same group twice is stored once, so the counts in
                // IsBeyondMaximum are distinct keys.
                if (!selectedGroups[rule].Contains(key))
                    selectedGroups[rule].Add(key);
            }
        }

        /// <summary>key leaves the groups of chanType (only the group rule, when it is given).</summary>
        public static void RemoveFromSelectedGroup(string chanType, string key, string rule)
        {
            // With a null rule the key leaves every group of chanType; the trailing dot in the
            // prefix keeps "in" from matching rules such as "input.3". Removing a key a list does
            // not hold changes nothing.
            lock (selectedGroups)
                foreach (KeyValuePair<string, List<string>> group in selectedGroups)
                    if (rule == null ? group.Key.StartsWith(chanType + ".") : group.Key == rule)
                        group.Value.Remove(key);
        }

        /// <summary>Selects the group buttons (keyed by bit number) whose bit is set in the message's value.</summary>
        public static void OpenOrSelect(string mess, Dictionary<string, SelectableButton> buttons)
        {
            string key;
            uint value;
            // When the message cannot be parsed, no button changes.
            if (!DevOperate.BitOperation.ParseMess(mess, out key, out value))
                return;
            foreach (KeyValuePair<string, SelectableButton> button in buttons)
            {
                int bit;
                // Buttons whose key is not an integer are skipped. The shift binds tighter than
                // the mask, so value 5 (binary 101) selects bits 0 and 2 and deselects bit 1. This
                // assigns IsSelected directly, unlike a click, and raises IsSelectedChanged for
                // each button whose state changes.
                if (int.TryParse(button.Key, out bit))
                    button.Value.IsSelected = (value >> bit & 1) == 1;
            }
        }

        // AEC and AGC panels
        /// <summary>What the button stands for among its panel's buttons (the AEC panel's: a channel's hex digit).</summary>
        public string Title { get; set; }

        /// <summary>What its click writes (the AGC panel's channel buttons: a kind, then the channel's index).</summary>
        public List<string> SetParam { get; } = new List<string>();
    }
}
