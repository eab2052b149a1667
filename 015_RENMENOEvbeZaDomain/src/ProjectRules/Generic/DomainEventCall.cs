using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Generic
{
	/// <summary>
	/// Describes an event in the domain that can be applied
	/// </summary>
	public class DomainEventCall : AbstractRule
	{
		/// <summary>
		/// Event that shall be fired
		/// </summary>
		protected GlobalDomainEvents FiredEvent { get; set; }
		
		/// <summary>
		/// Constructs the event
		/// </summary>
		/// <param name="firedEvent">Type of the event</param>
		public DomainEventCall(GlobalDomainEvents firedEvent)
		{
			this.FiredEvent = firedEvent;
		}
		
		/// <summary>
		/// Applies the changes specified by this rule
		/// Internal method
		/// </summary>
		/// <param name="onProject">Target of the change</param>
		/// <param name="eventQueue">List the change events shall be stored on</param>
		protected override void ApplyInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
		{
			// The queue holds each event at most once. Applying the same rule twice, or applying
			// several rules with the same event, does not queue the event again.
			if (eventQueue.Contains(FiredEvent) == false)
			{
				eventQueue.Add(FiredEvent);
			}
		}

		/// <summary>
		/// Resets the changes specified by this rule.
		/// Internal method
		/// </summary>
		/// <param name="onProject">Target of the change</param>
		/// <param name="eventQueue">List the change events are stored on</param>
		protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
		{
			// A single removal is enough, because Apply never queues duplicates. Resetting also
			// drops an event that another rule may have queued.
			if (eventQueue.Contains(FiredEvent) == true)
			{
				eventQueue.Remove(FiredEvent);
			}
		}
	}
}
