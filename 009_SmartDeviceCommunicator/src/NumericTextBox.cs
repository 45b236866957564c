/*
 * An Entry that asks for the numeric keyboard; it does not filter or validate the typed text.
 */
using Xamarin.Forms;

namespace SmartDeviceCommunicator
{
    public class NumericTextBox : Entry
    {
        public NumericTextBox()
            : base()
        {
            Keyboard = Keyboard.Numeric;
        }
    }
}
