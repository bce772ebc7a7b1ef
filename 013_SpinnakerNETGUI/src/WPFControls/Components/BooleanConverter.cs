using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace SpinnakerNET.GUI.WPFControls.Components
{
    /// <summary>
    /// Converts from a boolean
    /// to another type.
    /// </summary>
    /// <typeparam name="T">The type to convert to.</typeparam>
    class BooleanConverter<T> : IValueConverter
    {
        /// <summary>
        /// The two values are fixed at construction; subclasses choose the mapping by the order
        /// they pass them in.
        /// </summary>
        public BooleanConverter(T trueValue, T falseValue)
        {
            // Initialize properties.
            True = trueValue;
            False = falseValue;
        }

        /// <summary>
        /// The value to return from 
        /// the converter if the input
        /// is true.
        /// </summary>
        public T True { get; set; }

        /// <summary>
        /// The value to return from
        /// the converter if the input
        /// is false.
        /// </summary>
        public T False { get; set; }

        /// <summary>
        /// Any input that is not a boxed true, including null or a non-bool, yields False.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If the object is a bool and is true,
            // return 'True' value, else return 'False'.
            return (value is Boolean && (Boolean)value) ? True : False;
        }

        /// <summary>
        /// The reverse direction returns true only for a value of type T equal to True; anything
        /// else, including False, gives false.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Return if the object is the type and is equal to 'True' value.
            return (value is T && EqualityComparer<T>.Default.Equals((T)value, True));
        }
    }

    /// <summary>
    /// Converts from a boolean
    /// to a <see cref="Visibility"/> value.
    /// </summary>
    internal sealed class BoolToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BoolToVisibilityConverter() :
            base(Visibility.Visible, Visibility.Collapsed)
        { }
    }

    /// <summary>
    /// Converts from a boolean
    /// to a Visibility value reversed.
    /// </summary>
    internal sealed class ReversedBoolToVisibilityConverter : BooleanConverter<Visibility>
    {
        /// <summary>
        /// Arguments are swapped relative to BoolToVisibilityConverter, so true collapses the
        /// element and false shows it.
        /// </summary>
        public ReversedBoolToVisibilityConverter() :
            base(Visibility.Collapsed, Visibility.Visible)
        { }
    }

}
