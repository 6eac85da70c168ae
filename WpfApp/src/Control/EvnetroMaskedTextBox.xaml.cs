/*
 * Declares two option enumerations with no logic; their integer values follow declaration order,
 * starting at zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace WpfApp.Control
{
    public enum  TextBoxMask
    {
        Phone10Digit,
        SSN,
        ZipCode,
        BankCard16,
        IdCard,
        Date,
        DateRegex,

    }

    public enum TextBoxInputMode
    {
        /// <summary>
        /// None is the zero value, so it is the default.
        /// </summary>
        None,
        DecimalInput,
        DigitInput,
        AlphanumericInput,

    }
}
