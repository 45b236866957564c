/*
 * Page exposing a typed result; covariant T lets IPageWithResult<Derived> be used as
 * IPageWithResult<Base>.
 */
namespace SmartDeviceCommunicator.Runner
{
    public interface IPageWithResult<out T>
    {
        T PageResult { get; }
    }
}
