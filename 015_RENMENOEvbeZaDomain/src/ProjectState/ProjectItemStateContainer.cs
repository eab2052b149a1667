/*
 * Holds one project item's state: a ProjectItemState level, a message with format values,
 * structured messages and a settable SubinstallationState. Instances come only from the static
 * factories, one family per level, which supply an empty values array and a fresh
 * StructuredMessages where the caller passes none. PriorizeWith picks the higher-ordered of two
 * containers, and WithMessages copies a container with replaced structured messages. Everything
 * except SubinstallationState is fixed after construction.
 */
using System;
using RENMENO.EvbeZa.Common.Messages;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ProjectState
{
    internal class ProjectItemStateContainer : IProjectItemStateContainer
    {
        /// <summary>
        /// Shared zero-length array; sharing it is harmless because it has no elements to change.
        /// </summary>
        private static readonly object[] empty = new object[0];

        public ProjectItemState State { get; private set; }
        /// <summary>
        /// The only property with a public setter; it starts as Init, and WithMessages is the one
        /// factory that carries it over from another container.
        /// </summary>
        public SDSubinstallationState SubinstallationState { get; set; }
        public string Message { get; private set; }
        public IStructuredMessages Messages { get; private set; }
        public object[] Values { get; private set; }


        /// <summary>
        /// Rejects null values with ArgumentNullException; message and messages are stored as
        /// given.
        /// </summary>
        private ProjectItemStateContainer(ProjectItemState state, string message, object[] values, IStructuredMessages messages)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            State = state;
            Message = message;
            Messages = messages;
            Values = values;
            SubinstallationState = SDSubinstallationState.Init;
        }
        private ProjectItemStateContainer(ProjectItemState state)
            : this(state, string.Empty, empty, new StructuredMessages())
        {
        }


        public IProjectItemStateContainer PriorizeWith(IProjectItemStateContainer other)
        {
            // Compares the underlying enum values, and on a tie this container wins. For example,
            // if Warning is declared after Ok, Ok().PriorizeWith(Warning()) returns the Warning
            // container.
            return State >= other.State ? this : other;
        }

        public static IProjectItemStateContainer WithMessages(IProjectItemStateContainer state, IStructuredMessages messages)
        {
            // SubinstallationState is set in the initializer because the constructor always resets
            // it to Init.
            return new ProjectItemStateContainer(state.State, state.Message, state.Values, messages) { SubinstallationState = state.SubinstallationState };
        }


        public static IProjectItemStateContainer Ok()
        {
            return new ProjectItemStateContainer(ProjectItemState.Ok);
        }
        public static IProjectItemStateContainer Ok(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.Ok, message, empty, new StructuredMessages());
        }
        /// <summary>
        /// values is passed through unchecked, so null here throws from the constructor; the same
        /// holds for the other factories that take values without substituting empty.
        /// </summary>
        public static IProjectItemStateContainer Ok(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.Ok, message, values, new StructuredMessages());
        }
        public static IProjectItemStateContainer Ok(string message, object[] values, IStructuredMessages messages)
        {
            // This overload replaces a null messages argument, whereas the three-argument Warning
            // and Error overloads store null messages as given.
            return new ProjectItemStateContainer(ProjectItemState.Ok, message, values, messages ?? new StructuredMessages());
        }
        public static IProjectItemStateContainer PartlyOk(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.PartlyOk, message, empty, new StructuredMessages());
        }
        public static IProjectItemStateContainer PartlyOk(string message, object[] values, IStructuredMessages messages)
        {
            // Null values and null messages both fall back to defaults, so this overload does not
            // throw on null input.
            return new ProjectItemStateContainer(ProjectItemState.PartlyOk, message, values ?? empty, messages ?? new StructuredMessages());
        }
        public static IProjectItemStateContainer Warning()
        {
            return new ProjectItemStateContainer(ProjectItemState.Warning);
        }
        public static IProjectItemStateContainer Warning(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.Warning, message, empty, new StructuredMessages());
        }
        public static IProjectItemStateContainer Warning(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.Warning, message, values, new StructuredMessages());
        }
        public static IProjectItemStateContainer Warning(string message, object[] values, IStructuredMessages messages)
        {
            return new ProjectItemStateContainer(ProjectItemState.Warning, message, values, messages);
        }
        public static IProjectItemStateContainer Error()
        {
            return new ProjectItemStateContainer(ProjectItemState.Error);
        }
        public static IProjectItemStateContainer Error(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.Error, message, values, new StructuredMessages());
        }
        public static IProjectItemStateContainer Error(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.Error, message, empty, new StructuredMessages());
        }
        public static IProjectItemStateContainer Error(string message, object[] values, IStructuredMessages messages)
        {
            // Only a null values array is replaced; messages is kept even when null.
            return new ProjectItemStateContainer(ProjectItemState.Error, message, values ?? empty, messages);
        }
        public static IProjectItemStateContainer Hint(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.Hint, message, empty, new StructuredMessages());
        }
        public static IProjectItemStateContainer Hint(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.Hint, message, values, new StructuredMessages());
        }

        public static IProjectItemStateContainer InProgress()
        {
            return new ProjectItemStateContainer(ProjectItemState.InProgress);
        }
        public static IProjectItemStateContainer InProgress(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.InProgress, message, empty, new StructuredMessages());
        }
        public static IProjectItemStateContainer InProgress(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.InProgress, message, values, new StructuredMessages());
        }
        public static IProjectItemStateContainer Finished()
        {
            return new ProjectItemStateContainer(ProjectItemState.Finished);
        }

        /// <summary>
        /// Returns a new container on each call, so SubinstallationState stays per holder.
        /// </summary>
        public static IProjectItemStateContainer Undefined()
        {
            return new ProjectItemStateContainer(ProjectItemState.Undefined);
        }

        /// <summary>
        /// SystemError is a level of its own, so PriorizeWith ranks it against Error by its
        /// position in the enum.
        /// </summary>
        public static IProjectItemStateContainer SystemError(string message, object[] values)
        {
            return new ProjectItemStateContainer(ProjectItemState.SystemError, message, values, new StructuredMessages());
        }

        public static IProjectItemStateContainer SystemError(string message)
        {
            return new ProjectItemStateContainer(ProjectItemState.SystemError, message, empty, new StructuredMessages());
        }
    }
}
