/*
 * Attaches a caller-supplied string predicate to an Entry and stores its result in a read-only
 * bindable IsValid. It also paints the entry red while the text fails. The entry is validated once
 * on attach if its text is non-null, then again on every TextChanged event. Detaching unhooks the
 * handler, so the entry no longer drives this behavior.
 */
using System;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class CustomValidationBehavior : Behavior<Entry>, IValidatorBehavior
    {
        private readonly Func<String, bool> _validationFunc;

        /// <summary>
        /// IsValid starts false. The text an entry holds when the behavior is attached is validated
        /// then, and IsValid is updated on each text change after that.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid",
            typeof(bool), typeof(CustomValidationBehavior), default(bool));

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public CustomValidationBehavior(Func<String, bool> validationFunc)
        {
            _validationFunc = validationFunc;
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            if (entry.Text != null)
            {
                // Only IsValid is set here. The red background is applied only by the text-change
                // handler, so a failing starting text keeps the default color until the user edits
                // it.
                IsValid = _validationFunc.Invoke(entry.Text);
            }
            base.OnAttachedTo(entry);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            // The setter goes through the key because a read-only bindable property can only be
            // written with its key, and it is private so only this behavior changes it.
            private set => SetValue(IsValidPropertyKey, value);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            bool isValid = _validationFunc.Invoke(args.NewTextValue);
            IsValid = isValid;
            ((Entry)sender).BackgroundColor = isValid ? Xamarin.Forms.Color.Default : Xamarin.Forms.Color.Red;
        }
    }
}
