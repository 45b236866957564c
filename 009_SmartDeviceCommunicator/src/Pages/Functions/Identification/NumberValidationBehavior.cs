/*
 * Checks an Entry's text on every change by parsing it as an invariant-culture number, publishes
 * the result as a read-only bindable IsValid, and paints failing entries red.
 */
using System.Globalization;
using Xamarin.Forms;

// ReSharper disable RedundantUsingDirective
using Xamarin.Forms.Xaml;
// ReSharper restore RedundantUsingDirective

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class NumberValidationBehavior : Behavior<Entry>, IValidatorBehavior
    {
        /// <summary>
        /// Read-only, so only this behavior can set IsValid through the key while bindings can
        /// still read it; it starts false until the first text change.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly(nameof(IsValid), typeof(bool), typeof(NumberValidationBehavior), false);

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            double result;
            // After ToInvariant, NumberStyles.Number allows a sign, decimal point and group
            // separators but no exponent, so text such as 1e3 is rejected.
            bool isValid = double.TryParse(args.NewTextValue.ToInvariant(), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
            IsValid = isValid;
            ((Entry)sender).BackgroundColor = isValid ? Color.Default : Color.Red;
        }
    }
}
