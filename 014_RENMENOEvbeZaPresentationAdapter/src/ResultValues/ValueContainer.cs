/*
 * Holds a display value and an optional unit as strings, turns numeric input into text on
 * construction, and raises change notifications when either string is set.
 */
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
    public class ValueContainer : AbstractChangeNotifying, IValueContainer
    {
        /// <summary>
        /// Numeric constructors use ToString with the current culture, so 1.5 may become "1,5"; a
        /// null int? or double? yields an empty string, which ValueString shows as "---".
        /// </summary>
        public ValueContainer(int value)
            : this(value.ToString())
        { }

        public ValueContainer(int? value)
            : this(value.ToString())
        { }

        public ValueContainer(double value)
            : this(value.ToString())
        { }

        public ValueContainer(double? value)
            : this(value.ToString())
        { }

        public ValueContainer(string valueString)
            : this(valueString, string.Empty)
        { }

        /// <summary>
        /// Both setters are private, so the strings are fixed once construction ends.
        /// </summary>
        public ValueContainer(string valueString, string unitString)
        {
            ValueString = valueString;
            UnitString = unitString;
        }

        private string valueString;
        public string ValueString
        {
            get
            {
                if (string.IsNullOrEmpty(valueString))
                    return "---";

                return valueString;
            }
            private set
            { valueString = value; OnPropertyChanged(() => ValueString); }
        }

        private string unitString;
        public string UnitString { get { return unitString; } private set { unitString = value; OnPropertyChanged(() => UnitString); } }

        public string FullString
        {
            get
            {
                // Without a unit there is no trailing space: value "12" with unit "kW" gives "12
                // kW", while an empty unit gives "12".
                if (string.IsNullOrEmpty(UnitString))
                    return ValueString;

                return string.Format("{0} {1}", ValueString, UnitString);
            }
        }

        public override string ToString()
        {
            return FullString;
        }

        /// <summary>
        /// Lets a container be used wherever a string is expected, yielding FullString.
        /// </summary>
        public static implicit operator string(ValueContainer value)
        {
            return value.FullString;
        }
    }
}
