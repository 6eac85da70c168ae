/*
 * Keeps chosen dependency-property values of views under string keys: RegisterForSave queues a
 * target, property and key, and Start gives each queued property its kept value from
 * RememberState.Default1(), then saves it there as invariant-culture text on every change.
 * RememberState.Default1().LoadConfig() must run before Start, or nothing is restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Control1
{
    /// <summary>Keeps properties of views in RememberState.Default1() under a key of their own.</summary>
    public class AutoSave
    {
        private static readonly AutoSave instance = new AutoSave();

        private readonly List<Tuple<DependencyObject, DependencyProperty, string>> registered = new List<Tuple<DependencyObject, DependencyProperty, string>>();

        public static AutoSave GetInstance()
        {
            return instance;
        }

        public void RegisterForSave(DependencyObject target, DependencyProperty property, string key)
        {
            registered.Add(Tuple.Create(target, property, key));
        }

        /// <summary>Gives each property registered since the last start its kept value, and keeps it whenever it changes.</summary>
        public void Start()
        {
            foreach (Tuple<DependencyObject, DependencyProperty, string> r in registered)
            {
                string kept = RememberState.Default1().Get(r.Item3);
                if (kept != null)
                    r.Item1.SetValue(r.Item2, TypeDescriptor.GetConverter(r.Item2.PropertyType).ConvertFromInvariantString(kept));
                // Subscribing only after the restore keeps SetValue from writing the value just
                // read straight back to the file.
                DependencyPropertyDescriptor.FromProperty(r.Item2, r.Item1.GetType()).AddValueChanged(r.Item1,
                    (s, e) => RememberState.Default1().Set(r.Item3, Convert.ToString(r.Item1.GetValue(r.Item2), CultureInfo.InvariantCulture)));
            }
            // Clearing means a later Start handles only new registrations and never subscribes a
            // property twice.
            registered.Clear();
        }
    }
}
