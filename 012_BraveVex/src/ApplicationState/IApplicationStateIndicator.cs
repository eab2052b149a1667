/*
 * Two-call contract: implementers begin an indication on Start and end it on Stop.
 */
namespace BraveVex.ApplicationState
{
    public interface IApplicationStateIndicator
    {
        void Start();
        void Stop();
    }
}
