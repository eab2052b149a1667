/*
 * A project event watcher that adds one GroundingRule on top of the base watcher.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ProjectEventWatcher {
    public class SunnyProjectEventWatcher : ProjectEventWatcher {
        public SunnyProjectEventWatcher(IEventModel eventModel) : base(eventModel) {
            AddRule(new GroundingRule());
        }
    }
}
