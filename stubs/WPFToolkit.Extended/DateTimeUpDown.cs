// Stand-in for the DateTimeUpDown of the old Extended WPF Toolkit (assembly WPFToolkit.Extended),
// which no package registry serves. It holds only what the program uses: Value, Format with
// ShortTime, and ValueChanged; the time is edited as text in a TextBox.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    public enum DateTimeFormat
    {
        FullDateTime,
        ShortTime
    }

    public class DateTimeUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimeUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            "Format", typeof(DateTimeFormat), typeof(DateTimeUpDown),
            new FrameworkPropertyMetadata(DateTimeFormat.FullDateTime, OnFormatChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTimeFormat Format
        {
            get { return (DateTimeFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private string FormatString
        {
            get { return Format == DateTimeFormat.ShortTime ? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern : "G"; }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (DateTimeUpDown)d;
            upDown.ShowValue();
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTimeUpDown)d).ShowValue();
        }

        private void ShowValue()
        {
            Text = Value.HasValue ? Value.Value.ToString(FormatString) : string.Empty;
        }

        /// <summary>
        /// Text that reads as a time (or date and time in the full format) becomes the Value, on
        /// the current day for ShortTime; other text is put back when the box loses the focus.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            DateTime entered;
            if (DateTime.TryParseExact(Text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out entered)
                || DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out entered))
            {
                DateTime day = Value.HasValue ? Value.Value.Date : DateTime.Today;
                Value = Format == DateTimeFormat.ShortTime ? day + entered.TimeOfDay : entered;
            }
            else
            {
                ShowValue();
            }
        }
    }
}
