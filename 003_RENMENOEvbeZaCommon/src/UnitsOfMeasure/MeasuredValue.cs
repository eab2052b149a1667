using System;
using System.Linq;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// A measured value is a double value with an assigned UOM, much like Console.log('2kg')
    /// where one wants to carry a value around with a unit assigned to it.
    /// The coupling of the unit and the value must not change, this is seemed to be a fact of the application and, 
    /// therefore, the class is immutable. This property rules ensures more robust code.
    /// 
    /// Several useful operations are  provided, i.e. equality comparison and various conversion methods, 
    /// these belong to MeasuredValue.
    /// 
    /// </summary>
    public abstract class MeasuredValue
    {
        /// <summary>
        /// Returns the absolute value of receiving measured value
        /// </summary>
        /// <returns></returns>
        public MeasuredValue ToAbsoluteValue()
        {
            // The unit is kept unchanged, so only the sign of the number changes; -3 kW becomes 3
            // kW.
            return GetNew(Math.Abs(Value), UnitOfMeasure);
        }

        /// <summary>
        /// Stores the value that now constitues this object. If one wants other value,
        /// other object have to be created explicitly.
        /// This ensures a more robust handling in code.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// The unit of measure assigned to the value of this object.
        /// </summary>
        public IUnitOfMeasure UnitOfMeasure { get; private set; }

        /// <summary>
        /// We need means to create a new object ourselves, therefore this constructor.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unitOfMeasure"></param>
        protected MeasuredValue(double value, IUnitOfMeasure unitOfMeasure)
        {
            // Checked before any field is set because CalcHashCode and every conversion
            // dereference the unit.
            if (unitOfMeasure == null)
                throw new ArgumentNullException("unitOfMeasure");

            Value = value;
            this.UnitOfMeasure = unitOfMeasure;
            // The hash is computed once here, which is only sound because Value and UnitOfMeasure
            // have private setters and never change after construction.
            CalcHashCode();
        }

        /// <summary>
        /// Is used to create new measured values by subclasses only.
        /// </summary>
        protected abstract MeasuredValue GetNew(double value, IUnitOfMeasure unitOfMeasure);

        /// <summary>
        /// Transform a to other unit of meausre but still same system. Convert to other
        /// system when necessary.
        /// </summary>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public virtual MeasuredValue TransformMeasuredValue(IUnitOfMeasure toUnit)
        {
            // Only the dimension must match; unit system and group may differ and are bridged
            // below.
            if (toUnit.Dimension != this.UnitOfMeasure.Dimension)
            {
                throw new UnitOfMeasureException(string.Format("Dimensions do not match: {0} to {1}", this.UnitOfMeasure, toUnit));
            }

            // Conversion always passes through the base unit of the source system, so each unit
            // needs only its own to/from-base rule.
            double baseUnitValue = this.UnitOfMeasure.ToBaseUnit(this.Value);
            // The cross-system step runs only when systems differ; within one system the base unit
            // value is already shared.
            if (toUnit.System != this.UnitOfMeasure.System)
                baseUnitValue = UnitsOfMeasure.UnitOfMeasure.TransformBaseUnit(toUnit, baseUnitValue);

            double transformedValue = toUnit.FromBaseUnit(baseUnitValue);

            // GetNew lets the subclass return its own type, which is what the casts in the typed
            // Transform methods rely on.
            MeasuredValue result = GetNew(transformedValue, toUnit);
            return result;
        }

        /// <summary>
        /// Convert a value to match a certain range of mantissa. For example, if one wants to make sure
        /// that the value is between 10 and 100, convert it accordingly.
        /// </summary>
        /// <param name="minMantissa">the lower bound of the target mantissa</param>
        /// <param name="maxMantissa">the excluded upper bound of the target mantissa</param>
        /// <returns></returns>
        public MeasuredValue ConvertValueToMatchMantissa(double minMantissa, double maxMantissa)
        {
            // The loop works on the magnitude so negative values are scaled the same way as
            // positive ones.
            double absolute = Math.Abs(this.Value);
            // The early return compares the signed value, so a negative value is never returned
            // unchanged here, and zero is returned as is because scaling it by ten would never
            // end.
            if (this.Value == 0 || (this.Value >= minMantissa && this.Value < maxMantissa))
                return this;

            //else
            double targetPotency = this.UnitOfMeasure.PotencyToBaseUnit.Value;
            // Each step shifts the magnitude by one decade and moves the target exponent the
            // opposite way, keeping value times ten to the exponent constant; with bounds 10 and
            // 100, 0.5 at exponent 3 becomes 50 at exponent 1.
            while (absolute < minMantissa || absolute >= maxMantissa)
            {
                if (absolute < minMantissa)
                {
                    absolute *= 10;
                    targetPotency--;
                    if (absolute >= maxMantissa)
                        break;
                }

                // Both checks run in one pass; when scaling up steps over a range narrower than
                // one decade, the loop stops above it instead of scaling back down.
                if (absolute >= maxMantissa)
                {
                    absolute /= 10;
                    targetPotency++;
                }
            }

            // Candidates are limited to the same dimension, system and group so the conversion
            // below never crosses into another group, and are sorted by ascending exponent.
            var suitableCandidates = UnitsOfMeasure.UnitOfMeasure.AllUnits
                .Where(x => x.Dimension == this.UnitOfMeasure.Dimension)
                .Where(x => x.System == this.UnitOfMeasure.System)
                .Where(x => x.UnitGroup == this.UnitOfMeasure.UnitGroup)
                .OrderBy(x => x.PotencyToBaseUnit);

            IUnitOfMeasure suitableUnit = null;

            //For large exponents we have to go backwards
            if (targetPotency > this.UnitOfMeasure.PotencyToBaseUnit)
            {
                // When scaling up, the smallest unit at or above the target is chosen, so the
                // resulting mantissa may fall below the range rather than above it.
                suitableUnit = suitableCandidates
                    .FirstOrDefault(x => x.PotencyToBaseUnit >= targetPotency);
            }
            else
            {
                // When scaling down or staying, the largest unit at or below the target is chosen.
                suitableUnit = suitableCandidates
                    .LastOrDefault(x => x.PotencyToBaseUnit <= targetPotency);
            }

            //No unit found, so check if it is a typical small number (with negative exponent) and if so, take smaller unit
            if (suitableUnit == null && targetPotency < 0)
            {
                // Falls back to the smallest known unit when the target lies below every
                // candidate.
                suitableUnit = suitableCandidates.First();
            }

            //No unit found, so check if it is a large number (with exact positive exponent) and if so, take larger unit
            if (suitableUnit == null && targetPotency > 0)
            {
                // Falls back to the largest known unit when the target lies above every candidate;
                // with a target exponent of exactly zero and no match, the unit stays null.
                suitableUnit = suitableCandidates.Last();
            }

            //Now check what we found and if not exact, convert at least to closest unit
            return this.TransformMeasuredValue(suitableUnit);
        }

        /// <summary>
        /// Convert to base unit of its system and group, i.e. meters for length group, but for the value's dimension.
        /// That is, kilometer is multiplied by a factor of 1000 to meters.
        /// </summary>
        /// <returns></returns>
        public virtual MeasuredValue ToBaseUnit()
        {
            // The new unit is the base unit of the current unit, so the system does not change.
            return GetNew(UnitOfMeasure.ToBaseUnit(this.Value), UnitOfMeasure.BaseUnit);
        }


        public virtual string ToString(IFormatProvider formatProvider)
        {
            // The numeric part follows the given culture; the unit text comes from the unit's own
            // ToString.
            string str = this.Value.ToString(formatProvider);
            return string.Format("{0} {1}", str, UnitOfMeasure);
        }

        public virtual string ToString(string format)
        {
            // The format string applies to the number only; the unit is appended after a space.
            string str = this.Value.ToString(format);
            return string.Format("{0} {1}", str, UnitOfMeasure);
        }

        public override string ToString()
        {
            // Uses the current culture for the number, so output differs between machines with
            // different cultures.
            return string.Format("{0} {1}", Value, UnitOfMeasure);
        }

        public override bool Equals(Object obj)
        {
            // Requires the exact same runtime type, so a PowerValue and a PeakPowerValue never
            // compare equal even with equal numbers.
            if (obj == null || GetType() != obj.GetType())
                return false;

            MeasuredValue second = (MeasuredValue)obj;
            // Equality is by unit and exact double, so 1 km and 1000 m are not equal; convert
            // first if that matters.
            return this.Value.Equals(second.Value) && this.UnitOfMeasure.Equals(second.UnitOfMeasure);
        }

        private int hashcode;
        private void CalcHashCode()
        {
            int result = 47;
            // Combines the same two parts Equals compares, so equal values give equal hashes.
            result += 37 * UnitOfMeasure.GetHashCode();
            result += 37 * Value.GetHashCode();
            this.hashcode = result;
        }

        public override int GetHashCode()
        {
            return this.hashcode;
        }
    }
}
