/*
 * Runs a set of rules each time the watched project adapter reports an auto-committed entity. Each
 * rule gets the entity adapter, its validation messages and the shared event model, and rules run
 * in the order they were added. WatchProject moves the subscription to another project, or stops
 * watching when given null.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.Domain.Validation;

namespace RENMENO.EvbeZa.PresentationAdapter.ProjectEventWatcher
{
    public class ProjectEventWatcher : System.IDisposable
    {
        IEventModel eventModel;

        ProjectPresentationAdapter project;

        List<IEventWatcherRule> rules = new List<IEventWatcherRule>();


        public ProjectEventWatcher(IEventModel eventModel)
        {
            this.eventModel = eventModel;
        }

        /// <summary>
        /// Unsubscribes from the previous project first, so one watcher never handles commits from
        /// two projects at once.
        /// </summary>
        public void WatchProject(ProjectPresentationAdapter project)
        {
            if (this.project != null)
            {
                this.project.EntityAutoCommitted -= OnProjectEntityCommitted;
            }
            this.project = project;
            if (this.project != null)
            {
                project.EntityAutoCommitted += OnProjectEntityCommitted;
            }
        }

        public void AddRule(IEventWatcherRule rule)
        {
            rules.Add(rule);
        }

        private void OnProjectEntityCommitted(IManagedEntityPresentationAdapter adapter, ValidationMessages messages)
        {
            rules.Iter(x => x.Check(adapter, messages, eventModel));
        }

        /// <summary>
        /// Only detaches from the project; the rules and the event model are kept.
        /// </summary>
        public void Dispose()
        {
            if (project != null)
            {
                project.EntityAutoCommitted -= OnProjectEntityCommitted;
                project = null;
            }
        }

    }
}
