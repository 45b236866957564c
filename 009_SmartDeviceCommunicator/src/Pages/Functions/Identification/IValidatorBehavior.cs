/*
 * Exposes whether an attached validation behavior currently considers its value valid.
 */
namespace SmartDeviceCommunicator.Pages.Functions.Identification
{
    public interface IValidatorBehavior
    {
        bool IsValid { get; }
    }
}
