/*
 * Wraps an input view and counts it valid unless one of its attached validator behaviors reports
 * invalid. Behaviors that are not validators are ignored, and no behaviors at all means valid.
 */
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public class BehaviorValidatedInput<T>
        where T : InputView
    {
        public T Element { get; set; }

        public bool IsValid
        {
            get
            {
                foreach (var b in Element.Behaviors)
                {
                    if ((b is IValidatorBehavior) && !((IValidatorBehavior)b).IsValid)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
