/*
 * Defines a rule whose Check inspects one presentation adapter, given validation messages and an
 * event model, returning nothing.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ProjectEventWatcher
{
	using RENMENO.EvbeZa.Domain.Validation;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;

	public interface IEventWatcherRule
	{
		void Check(IManagedEntityPresentationAdapter adapter, ValidationMessages messages, IEventModel eventModel);
	}
}
