/*
 * Event watcher rule that is checked against presentation adapters together with a validation
 * message list and the event model.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Domain.Validation;

namespace RENMENO.EvbeZa.PresentationAdapter.ProjectEventWatcher
{
    internal class GroundingRule : IEventWatcherRule
    {
        #region Methods
        public void Check(IManagedEntityPresentationAdapter adapter, ValidationMessages messages, IEventModel eventModel)
        {
            // The rule reacts only to MPP tracker adapters; every other adapter type passes
            // through Check untouched.
            if (adapter is MPPTrackerPresentationAdapter)
            {
                var mpptAdapter = (MPPTrackerPresentationAdapter) adapter;
            }
        }
        #endregion
    }
}
