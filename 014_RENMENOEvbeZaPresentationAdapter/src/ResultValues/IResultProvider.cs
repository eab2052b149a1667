namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
	using System.Collections.Generic;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

	/// <summary>
	/// Repository to create ProjectResultField identifier,
	/// ResultValues from identifier lists or ResultField and
	/// identifier from ProjectPresentationAdapter with ResultValues
	/// </summary>
	public interface IResultProvider
	{
		/// <summary>
		/// Gets the field list from identifier list.
		/// </summary>
		/// <param name="identifierList">The identifier list.</param>
		/// <returns></returns>
		IList<ResultFields> GetFieldList(IList<ResultIdentifier> identifierList);

		/// <summary>
		/// Gets the identifier for ResultFields.
		/// </summary>
		/// <param name="field">The result field.</param>
		/// <returns></returns>
		ResultIdentifier GetIdentifier(ResultFields field);

		/// <summary>
		/// Gets the identifier list for ResultFields.
		/// </summary>
		/// <param name="resultFieldList">The result fieldList.</param>
		/// <returns></returns>
		IList<ResultIdentifier> GetIdentifierList(IList<ResultFields> resultFieldList);

		/// <summary>
		/// Gets the all identifiers.
		/// </summary>
		/// <returns></returns>
		IList<ResultIdentifier> GetAllIdentifiers();

		/// <summary>
		/// Gets the value for ResultFields if exists.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="field">The field.</param>
		/// <returns></returns>
		ResultValue GetValue(ProjectPresentationAdapter project, ResultFields field);

		/// <summary>
		/// Gets the ResultValue list for ResultFields.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="resultFieldList">The result field list.</param>
		/// <returns></returns>
		IList<ResultValue> GetValueList(ProjectPresentationAdapter project, IList<ResultFields> resultFieldList);
	}
}
