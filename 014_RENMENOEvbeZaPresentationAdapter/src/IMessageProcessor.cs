/*
 * Declares how a GlobalDomainEvents event and its arguments are registered as evaluation messages.
 */
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	public interface IMessageProcessor
	{
		void RegisterEvaluationMessages(GlobalDomainEvents eventType, object args);
	}
}
