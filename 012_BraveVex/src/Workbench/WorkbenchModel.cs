/*
 * Base view model for a node of the workbench tree, holding its child list and an optional parent.
 * A selection change is handled by the node and then passed to each ancestor in turn, up to the
 * root. On construction it hooks the model's auto-commit event (when the model is a managed entity
 * adapter) and the translator's language change, then sets the title. Subclasses override
 * SetTitle, HandleSelectionChange and OnModelCommitted. Dispose releases both hooks and disposes
 * the children.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;

namespace BraveVex.Workbench
{
    /// <summary>
    /// A workbench node: its children, its parent, selection changes handed up the tree, a translated
    /// title and the model's auto commits.
    /// </summary>
    public class WorkbenchModel<T> : BaseViewModel<T>, IWorkbenchModel where T : class
    {
        private readonly INotifyingList<IWorkbenchModel> children = new NotifyingArrayList<IWorkbenchModel>();

        public WorkbenchModel(T model) : this(model, null)
        {
        }

        /// <summary>
        /// SetTitle is virtual and called here, so an override runs before the derived
        /// constructor's body has set its own fields.
        /// </summary>
        public WorkbenchModel(T model, IWorkbenchModel parent) : base(model)
        {
            Parent = parent;
            var managed = Model as IManagedEntityPresentationAdapter;
            if (managed != null)
                managed.EntityAutoCommitted += OnEntityAutoCommitted;
            Translator.LanguageChanged += OnLanguageChanged;
            SetTitle();
        }

        public INotifyingList<IWorkbenchModel> Children
        {
            get { return children; }
        }

        public IWorkbenchModel Parent { get; private set; }

        /// <summary>
        /// The item handles the selection first, then hands it up to its parent.
        /// </summary>
        public virtual void PropagateSelectionChange(IWorkbenchModel selectedItem)
        {
            // This runs on every level. For example, a selection passed to a grandchild is handled
            // by the grandchild, its parent and then the root.
            HandleSelectionChange(selectedItem);
            if (Parent != null)
                Parent.PropagateSelectionChange(selectedItem);
        }

        public virtual void HandleSelectionChange(IWorkbenchModel selectedItem)
        {
        }

        /// <summary>
        /// Removes and disposes the child that shows the given model.
        /// </summary>
        protected void RemoveChildByModel(object model)
        {
            // Every child must expose a public property named Model, read by reflection. Values
            // compare with object.Equals, and only the first match is removed.
            var child = Children.FirstOrDefault(x => Equals(x.GetType().GetProperty("Model").GetValue(x, null), model));
            if (child == null)
                return;
            Children.Remove(child);
            var disposable = child as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        protected virtual void SetTitle()
        {
        }

        protected virtual void OnModelCommitted(ValidationMessages messages)
        {
        }

        private void OnEntityAutoCommitted(IManagedEntityPresentationAdapter entity, ValidationMessages messages)
        {
            OnModelCommitted(messages);
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            SetTitle();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                Translator.LanguageChanged -= OnLanguageChanged;
                var managed = Model as IManagedEntityPresentationAdapter;
                if (managed != null)
                    managed.EntityAutoCommitted -= OnEntityAutoCommitted;
                // ToList copies the children first, so a Dispose that changes the list does not
                // break the loop. The children stay in the list.
                foreach (var disposable in Children.OfType<IDisposable>().ToList())
                    disposable.Dispose();
            }
            base.Dispose(isDisposing);
        }
    }
}
