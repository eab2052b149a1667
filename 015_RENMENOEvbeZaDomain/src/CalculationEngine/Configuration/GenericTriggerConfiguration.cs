namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
	using System;
	using System.Collections;
	using System.Linq.Expressions;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using ProjectEntities = RENMENO.EvbeZa.Domain.ProjectEntities;

	/// <summary>
	/// Fluent step after choosing a target object: either narrows the trigger with a condition or
	/// registers the property watch that ends the chain.
	/// </summary>
	internal class GenericTriggerConfiguration<T> : AbstractTriggerConfiguration
	{
		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="GenericTriggerConfiguration&lt;T&gt;" /> class.
		/// </summary>
		/// <param name="trigger">IPropertyChangeTrigger</param>
		public GenericTriggerConfiguration(IPropertyChangeTrigger trigger) : base(trigger)
		{

		}

		#endregion Constructors 

		#region Methods (8) 

		#region Public Methods (8) 

		/// <summary>
		/// Condition upon the changes that a project is a surrounding part of
		/// </summary>
		/// <param name="project">ProjectEntities.Project</param>
		/// <returns>Conditional Entity Trigger to change</returns>
		public ConditionalEntityTriggerConfiguration<T> ThatIsPartOf(ProjectEntities.Project project)
		{
			// Each ThatIsPartOf overload picks the conditional configuration for its container
			// type, so the overload is chosen by the static type of the argument.
			return new ConditionalProjectTriggerConfiguration<T>(this.Trigger, project);
		}

		/// <summary>
		/// Condition upon the changes that a subproject is a surrounding part of
		/// </summary>
		/// <param name="subproject">ProjectEntities.Subproject</param>
		/// <returns>Conditional Entity Trigger to change</returns>
		public ConditionalEntityTriggerConfiguration<T> ThatIsPartOf(ProjectEntities.Subproject subproject)
		{
			return new ConditionalSubprojectTriggerConfiguration<T>(this.Trigger, subproject);
		}

		/// <summary>
		/// Condition upon the changes that a generator is a surrounding part of
		/// </summary>
		/// <param name="generator">ProjectEntities.Generator</param>
		/// <returns>Conditional Entity Trigger to change</returns>
		public ConditionalEntityTriggerConfiguration<T> ThatIsPartOf(ProjectEntities.Generator generator)
		{
			return new ConditionalGeneratorTriggerConfiguration<T>(this.Trigger, generator);
		}

		/// <summary>
		/// Condition upon the changes that a subinstallation is a surrounding part of
		/// </summary>
		/// <param name="subinstallation">ProjectEntities.Subinstallation</param>
		/// <returns>Conditional Entity Trigger to change</returns>
		public ConditionalEntityTriggerConfiguration<T> ThatIsPartOf(ProjectEntities.Subinstallation subinstallation)
		{
			return new ConditionalSubinstallationTriggerConfiguration<T>(this.Trigger, subinstallation);
		}

		/// <summary>
		/// Condition upon the changes that the target is a member of a list that contains the target
		/// </summary>
		/// <param name="containingList">IEnumerable</param>
		/// <returns>ConditonalTriggerConfiguration to change</returns>
		public ConditionalTriggerConfiguration<T> ThatIsMemberOf(IEnumerable containingList)
		{
			// Narrows the trigger to targets found in the given list; the list is handed on as is,
			// so later changes to it may affect matching.
			return new ConditionalTriggerConfiguration<T>(this.Trigger, containingList);
		}

		/// <summary>
		/// Condition upon the changes that the current target equals the referenced target
		/// </summary>
		/// <param name="reference">Generic func object</param>
		/// <returns>ConditonalTriggerConfiguration to change</returns>
		public ConditionalTriggerConfiguration<T> ThatIsEqualTo(Func<object> reference)
		{
			// The reference is a delegate, so the compared object is the one it returns when
			// evaluated, not a fixed value.
			return new ConditionalTriggerConfiguration<T>(this.Trigger, reference);
		}

		/// <summary>
		/// Registers observation on the current target object
		/// </summary>
		/// <param name="selectedProperty">Genenric property</param>
		public void ChangesItsProperty(Expression<Func<T, object>> selectedProperty)
		{
			// Registers with an always-true predicate, so every change of the selected property
			// fires the trigger. The property expression returns object, so value-type properties
			// reach it boxed.
			SetTrigger(() => this.Trigger.RegisterTypeTriggerOnProperty(selectedProperty, x => true));
		}

		/// <summary>
		/// Registers observation on all properties of the current target object
		/// </summary>
		public void ChangesAnyProperty()
		{
			// Watches every property of T with no filter, so any change on the target fires.
			SetTrigger(() => this.Trigger.RegisterTypeTriggerOnAllProperties<T>(x => true));
		}
		#endregion Public Methods 

		#endregion Methods 
	}
}
