namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
	using System;
	using System.ComponentModel;

	using RENMENO.EvbeZa.Common.UnitsOfMeasure;
	using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

	/// <summary>
	/// Container for a value which can be present in different units of measure.
	/// </summary>
	public interface IMeasuredValueContainer : IValueContainer
	{
		/// <summary>
		/// Gets the accuracy used to display the value.
		/// </summary>
		/// <value>The accuracy.</value>
		int Accuracy { get; }

		/// <summary>
		/// Gets the dimension of the unit of measure.
		/// </summary>
		/// <value>The dimension.</value>
		UnitOfMeasureDimension Dimension { get; }

		/// <summary>
		/// Gets or sets the unit of measure.
		/// </summary>
		/// <value>The unit of measure.</value>
		IUnitOfMeasure UnitOfMeasure { get; set; }

		/// <summary>
		/// Gets or sets the format string.
		/// </summary>
		/// <value>The format string.</value>
		string FormatString { get; set; }

		/// <summary>
		/// Gets or sets the value (in the UnitOfMeasure provided).
		/// </summary>
		/// <value>The value.</value>
		double? Value { get; set; }

		/// <summary>
		/// Gets or sets the unit of measure suffix to be displayed (leave null for UnitOfMeasure.Suffix)
		/// </summary>
		/// <value>The unit of measure suffix.</value>
		string UnitOfMeasureSuffix { get; set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		/// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
		bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets the value in the base unit of measure.
		/// </summary>
		/// <returns>Returns the value in the base unit of measure.</returns>
		double? GetBaseValue();

		/// <summary>
		/// Sets the value from a value in the base unit of measure.
		/// </summary>
		/// <param name="value">The value in the base unit of measure.</param>
		void SetValueFromBaseUnit(double? value);

		/// <summary>
		/// Obsolete UpdateStrings is not used anymore.
		/// </summary>
		/// <remarks>There is no functionallity. (Should be avoided.)</remarks>
		[Obsolete]
		void UpdateStrings();

	}
}
