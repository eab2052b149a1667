/*
 * Wraps a measured value of type T with a display unit and keeps three views of it in step: the
 * typed MeasuredValue, the plain Value number in the display unit, and UnitOfMeasure. Every
 * change, whether through Value, MeasuredValue, SetValueFromBaseUnit or a unit switch, funnels
 * into SetMeasuredValue, which skips unchanged input and passes new values through ApplyTransform
 * to ApplyMeasuredValue for storage and notification. The container listens to its own
 * PropertyChanged event and rebuilds ValueString, UnitString and FullString according to which
 * property changed. Subclasses adjust behaviour through ApplyTransform and the
 * OnMeasuredValueChanged, OnUnitOfMeasureChanged and OnSuffixChanged hooks.
 */
using System;
using System.ComponentModel;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    /// <summary>
    /// Basisklasse zur Prýsentation und Verwendung gemessener Werte
    /// </summary>
    public abstract class MeasuredValueContainer<T> : AbstractChangeNotifying, IMeasuredValueContainer
                                                      where T : MeasuredValue
    {
        /// <summary>
        /// Init replaces this with a single space, and a subclass can change it after the base
        /// constructor returns. SetFullString is the only reader, and only when FormatString is not
        /// empty.
        /// </summary>
        protected String seperatorBetweenValueAndUnit = String.Empty;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="dimension">Physikalische Dimension der Messgröße.</param>
        public MeasuredValueContainer(UnitOfMeasureDimension dimension)
        {
            Init(dimension, false);
        }

        public MeasuredValueContainer(UnitOfMeasureDimension dimension, Boolean isReadonly)
        {
            Init(dimension, isReadonly);
        }

        /// <summary>
        /// The self-subscription must come before SetUnitOfMeasure so the UnitOfMeasure
        /// notification already builds UnitString, and Dimension must be set first because
        /// SetUnitOfMeasure rejects units of another dimension. Format string and suffix go
        /// straight into their fields, so Accuracy stays -1. Because this runs inside the base
        /// constructor, OnUnitOfMeasureChanged overrides execute before a subclass constructor
        /// body.
        /// </summary>
        private void Init(UnitOfMeasureDimension dimension, Boolean isReadOnly)
        {
            seperatorBetweenValueAndUnit = " ";
            _isReadOnly = isReadOnly;
            PropertyChanged += OnPropertyChanged;
            Dimension = dimension;
            _accuracy = -1;
            _formatString = String.Empty;
            _unitOfMeasureSuffix = String.Empty;
            SetUnitOfMeasure(RENMENO.EvbeZa.Common.UnitsOfMeasure.UnitOfMeasure.GetBaseUnit(dimension));
        }

        #region Properties

        /// <summary>
        /// Liefert die Dimension der Messgröße.
        /// </summary>
        public UnitOfMeasureDimension Dimension { get; private set; }

        /// <summary>
        /// Genauigkeit.
        /// Setzt sich aus dem Format-String hinter dem Komma zusammen.
        /// </summary>
        public Int32 Accuracy
        {
            // Number of characters after the first '.' in FormatString: "0.00" gives 2 and "0"
            // gives 0. It stays -1 until a format string has been assigned.
            get
            {
                return _accuracy;
            }
            private set
            {
                _accuracy = value;
                OnPropertyChanged(() => Accuracy);
            }
        }

        /// <summary>
        /// Format für die Darstellung des Wertes (Anzahl Stellen)
        /// </summary>
        public String FormatString
        {
            get
            {
                return _formatString;
            }
            // Requires a non-null string. The notification raised afterwards makes the container's
            // own handler rebuild ValueString and FullString with the new format.
            set
            {
                SetFormatString(value);
                OnPropertyChanged(() => FormatString);
            }
        }

        /// <summary>
        /// Gemessener Wert.
        /// </summary>
        public T MeasuredValue
        {
            get
            {
                return _measuredValue;
            }
            // Goes through SetMeasuredValue, so assigning a value equal to the current one raises
            // nothing.
            set
            {
                SetMeasuredValue(value);
            }
        }

        /// <summary>
        /// Wert an den die Anzeigeeinheit anzupassen ist.
        /// </summary>
        public Nullable<Double> Value
        {
            get
            {
                return _value;
            }
            // The number is taken to be in the current display unit and a new T is built with that
            // unit; null clears the measured value but keeps the unit.
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Anzeigeeinheit.
        /// </summary>
        public IUnitOfMeasure UnitOfMeasure
        {
            get
            {
                return _unitOfMeasure;
            }
            // Throws for null or for a unit of another dimension; an existing measured value is
            // converted into the new unit rather than reinterpreted.
            set
            {
                SetUnitOfMeasure(value);
            }
        }

        public String ValueString
        {
            get
            {
                return _valueString;
            }
            private set
            {
                _valueString = value;
                OnPropertyChanged(() => ValueString);
            }
        }

        public String UnitString
        {
            get
            {
                return _unitString;
            }
            private set
            {
                _unitString = value;
                OnPropertyChanged(() => UnitString);
            }
        }

        public String FullString
        {
            get
            {
                return _fullString;
            }
            private set
            {
                _fullString = value;
                OnPropertyChanged(() => FullString);
            }
        }

        /// <summary>
        /// This suffix is appended to the unit name for display purposes. It is not part of UnitOfMeasureName.
        /// </summary>
        public String UnitOfMeasureSuffix
        {
            get
            {
                return _unitOfMeasureSuffix;
            }
            // OnSuffixChanged rebuilds UnitString and FullString, and the notification that
            // follows makes the handler rebuild both once more.
            set
            {
                _unitOfMeasureSuffix = value;
                OnSuffixChanged();
                OnPropertyChanged(() => UnitOfMeasureSuffix);
            }
        }

        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            // Only stored and notified; none of this class's setters check it.
            set
            {
                _isReadOnly = value;
                OnPropertyChanged(() => IsReadOnly);
            }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gibt den Wert in der Basisinheit zurück.
        /// Beispiel: Wenn Anzeigeeinheit in kW, dann wird der Wert in W zurückgegeben,
        /// denn W ist die Basiseinheit dieser Dimension.
        /// </summary>
        public Nullable<Double> GetBaseValue()
        {
            // Converts from the unit held by MeasuredValue itself, not from the _unitOfMeasure
            // field, and returns null when no value is set.
            if (MeasuredValue != null)
            {
                return MeasuredValue.UnitOfMeasure.ToBaseUnit(MeasuredValue.Value);
            }
            return null;
        }

        #endregion // Public Methods

        #region Protected Methods

        /// <summary>
        /// Clientseitige Reaktion auf Änderungen.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Eventargs.</param>
        protected virtual void OnPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Matches property names as strings, so renaming one of these properties requires
            // changing its literal here. A UnitOfMeasure change refreshes only UnitString, because
            // FullString reads its symbol from MeasuredValue and is rebuilt by the MeasuredValue
            // branch; Value changes trigger no string work.
            if (e.PropertyName == "FormatString")
            {
                SetValueString();
                SetFullString();
            }

            if (e.PropertyName == "MeasuredValue")
            {
                SetValueString();
                SetUnitString();
                SetFullString();
            }

            if (e.PropertyName == "UnitOfMeasure")
            {
                SetUnitString();
            }

            if (e.PropertyName == "UnitOfMeasureSuffix")
            {
                SetUnitString();
                SetFullString();
            }
        }

        /// <summary>
        /// Wechsel zur Zielgruppe der Messgröße.
        /// </summary>
        /// <param name="targetGroup">Zielgruppe.</param>
        public void SwitchGroup(UnitOfMeasureGroup targetGroup)
        {
            // Looks for the unit with the same dimension and the same power relative to the base
            // unit, but in the target group. Single throws when no such unit exists or more than
            // one does, and assigning through the property converts any held value.
            var result =
                RENMENO.EvbeZa.Common.UnitsOfMeasure.UnitOfMeasure.AllUnits.Single(
                    x =>
                    x.Dimension == UnitOfMeasure.Dimension &&
                    x.PotencyToBaseUnit.Equals(UnitOfMeasure.PotencyToBaseUnit) &&
                    x.UnitGroup == targetGroup);
            UnitOfMeasure = result;
        }

        #endregion // Protected Methods

        #region Private Methods

        /// <summary>
        /// Setzt den Format-String
        /// </summary>
        /// <param name="value">Neuer Format-String.</param>
        private void SetFormatString(String value)
        {
            // Only the part between the first and second '.' counts: "0.0.00" yields Accuracy 1.
            _formatString = value;
            if (_formatString.Contains('.'))
            {
                var parts = value.Split('.');
                var accuracy = parts[1];
                Accuracy = accuracy.Length;
            }
            else
            {
                Accuracy = 0;
            }
        }

        /// <summary>
        /// Setzt den Wert
        /// </summary>
        /// <param name="value">Neuer Wert.</param>
        private void SetValue(Nullable<Double> value)
        {
            if (value != null)
            {
                SetMeasuredValue(CreateNew(value.Value, UnitOfMeasure));
            }
            else
            {
                SetMeasuredValue(null);
            }
        }

        public void SetValueFromBaseUnit(Nullable<Double> value)
        {
            if (value != null)
            {
                // T needs a public constructor taking just a Double. The result is transformed
                // into the current display unit, so the stored number is expressed in that unit.
                var measuredValue = CreateNew(value.Value);
                SetMeasuredValue((T)measuredValue.TransformMeasuredValue(UnitOfMeasure));
            }
            else
            {
                SetMeasuredValue(null);
            }
        }

        /// <summary>
        /// Setzt die Zielmessgröße
        /// </summary>
        /// <param name="newUnitOfMeasure">Zieleinheit.</param>
        private void SetUnitOfMeasure(IUnitOfMeasure newUnitOfMeasure)
        {
            if (newUnitOfMeasure == null)
            {
                throw new ArgumentNullException("UnitOfMeasure may never be null!");
            }
            else if (newUnitOfMeasure.Dimension != Dimension)
            {
                throw new UnitOfMeasureException(String.Format("Dimensions do not match: {0} to {1}", Dimension, newUnitOfMeasure.Dimension));
            }

            // With a held value the unit is not written here: it follows from the converted value
            // inside ApplyMeasuredValue, and only if SetMeasuredValue finds that value unequal to
            // the old one. Without a value, the unit is stored and notified directly.
            if (MeasuredValue != null)
            {
                if (!newUnitOfMeasure.Equals(MeasuredValue.UnitOfMeasure))
                {
                    SetMeasuredValue((T)MeasuredValue.TransformMeasuredValue(newUnitOfMeasure));
                }
                else
                {
                    SetMeasuredValue(CreateNew(MeasuredValue.Value, newUnitOfMeasure));
                }
            }
            else
            {
                _unitOfMeasure = newUnitOfMeasure;
                OnPropertyChanged(() => UnitOfMeasure);
                OnUnitOfMeasureChanged();
            }
        }

        /// <summary>
        /// Setzt den gemessenen Wert
        /// </summary>
        /// <param name="newMeasuredValue">Neuer gemessener Wert.</param>
        private void SetMeasuredValue(T newMeasuredValue)
        {
            // Null replacing null is ignored, while a non-null current value is replaced whenever
            // T's Equals reports a difference, including being cleared with null. The check
            // compares the input before ApplyTransform.
            if (MeasuredValue == null)
            {
                if (newMeasuredValue != null)
                {
                    ApplyMeasuredValue(ApplyTransform(newMeasuredValue));
                }
            }
            else
            {
                if (!MeasuredValue.Equals(newMeasuredValue))
                {
                    ApplyMeasuredValue(ApplyTransform(newMeasuredValue));
                }
            }
        }

        protected virtual void OnUnitOfMeasureChanged() { }

        protected virtual void OnMeasuredValueChanged() { }

        protected virtual void OnSuffixChanged()
        {
            SetUnitString();
            SetFullString();
        }

        /// <summary>
        /// Returns the input unchanged by default; whatever an override returns is what gets stored
        /// and displayed.
        /// </summary>
        protected virtual T ApplyTransform(T measuredValue)
        {
            return measuredValue;
        }

        /// <summary>
        /// A null value keeps the current unit. MeasuredValue is notified first, and its handler
        /// builds UnitString from the still old unit; the UnitOfMeasure notification then rebuilds
        /// it with the new one. ValueChanged and the Value notification come last, with the
        /// previous number captured before it is overwritten.
        /// </summary>
        private void ApplyMeasuredValue(T newMeasuredValue)
        {
            Nullable<Double> value = null;
            IUnitOfMeasure unit = null;
            if (newMeasuredValue != null)
            {
                value = newMeasuredValue.Value;
                unit = newMeasuredValue.UnitOfMeasure;
            }
            else
            {
                value = null;
                unit = _unitOfMeasure;
            }

            _measuredValue = newMeasuredValue;
            OnMeasuredValueChanged();
            OnPropertyChanged(() => MeasuredValue);

            _unitOfMeasure = unit;
            OnUnitOfMeasureChanged();
            OnPropertyChanged(() => UnitOfMeasure);

            var oldValue = _value;
            _value = value;
            if (ValueChanged != null)
            {
                ValueChanged(this, _value, oldValue);
            }
            OnPropertyChanged(() => Value);
        }

        /// <summary>
        /// Erstellt eine neue Instanz des Messwerts vom Typ T anhand des angegebenen
        /// Values <paramref name="val"/> und der Messgröße der Einheit <paramref name="unitOfMeasure"/>.
        /// </summary>
        /// <param name="val">Der Wert, anhand dessen eine neue Instanz erstellt wird.</param>
        /// <param name="unitOfMeasure">Die Einheit.</param>
        private T CreateNew(Double val, IUnitOfMeasure unitOfMeasure)
        {
            // Activator.CreateInstance throws MissingMethodException when T has no public
            // constructor taking (Double, IUnitOfMeasure).
            return (T)Activator.CreateInstance(typeof(T), val, unitOfMeasure);
        }

        private T CreateNew(Double val)
        {
            return (T)Activator.CreateInstance(typeof(T), val);
        }

        /// <summary>
        /// Marked Obsolete, so callers get a build warning; it rebuilds all three strings
        /// regardless of what changed.
        /// </summary>
        [Obsolete]
        public void UpdateStrings()
        {
            SetValueString();
            SetUnitString();
            SetFullString();
        }

        /// <summary>
        /// Liefert als String die aktuell formatierte Darstellung des Wertes.
        /// </summary>
        private void SetValueString()
        {
            // Null or NaN shows "---". Otherwise the number is formatted with FormatString in the
            // current culture, for example 12.34 with "0.0" gives "12.3". An empty format falls
            // back to default Double formatting.
            if (MeasuredValue != null && !Double.IsNaN(MeasuredValue.Value))
            {
                ValueString = MeasuredValue.Value.ToString(FormatString);
            }
            else
            {
                ValueString = "---";
            }
        }

        /// <summary>
        /// Combines UnitOfMeasure.ToString() with the suffix. The fallback writes the field
        /// directly, so it raises no notification.
        /// </summary>
        private void SetUnitString()
        {
            if (UnitOfMeasure != null)
            {
                UnitString = String.Format("{0}{1}", UnitOfMeasure.ToString(), UnitOfMeasureSuffix);
            }
            else
            {
                _unitString = "---";
            }
        }

        /// <summary>
        /// With a format string the result is value, separator, the held unit's Symbol and the
        /// suffix: 12.34, "0.0", symbol "kW" and no suffix give "12.3 kW". Without one, T's own
        /// ToString decides and neither separator nor suffix is added.
        /// </summary>
        private void SetFullString()
        {
            if (MeasuredValue == null || Double.IsNaN(MeasuredValue.Value))
            {
                FullString = "---";
                return;
            }

            if (!String.IsNullOrEmpty(FormatString))
            {
                FullString = String.Format
                    (
                    "{0}{1}{2}{3}",
                    MeasuredValue.Value.ToString(FormatString),
                    seperatorBetweenValueAndUnit,
                    MeasuredValue.UnitOfMeasure.Symbol,
                    UnitOfMeasureSuffix
                    );
            }
            else
            {
                FullString = MeasuredValue.ToString(FormatString);
            }
        }

        /// <summary>
        /// Die String Representation des MeasuredValues (nur lesbar).
        /// </summary>
        /// <returns>Melde-String.</returns>
        public override String ToString()
        {
            // FullString stays null until a format string, measured value or suffix change has
            // built it.
            return FullString;
        }
        #endregion // Private Methods

        #region Operators

        /// <summary>
        /// The container must not be null, since the operator reads FullString from it.
        /// </summary>
        public static implicit operator String(MeasuredValueContainer<T> value)
        {
            return value.FullString;
        }

        #endregion // Operators

        #region Fields

        /// <summary>
        /// -1 means no format string has been assigned yet.
        /// </summary>
        private Int32 _accuracy;

        private String _formatString;
        private T _measuredValue;
        private Nullable<Double> _value;
        private IUnitOfMeasure _unitOfMeasure;
        private String _valueString;
        private String _unitString;
        private String _fullString;
        private String _unitOfMeasureSuffix;
        private Boolean _isReadOnly;
        #endregion // Fields

        #region Events

        /// <summary>
        /// Receives the container, the new Value and the previous Value. ApplyMeasuredValue raises
        /// it before the Value property notification, also when a value is cleared.
        /// </summary>
        public event Action<MeasuredValueContainer<T>, Nullable<Double>, Nullable<Double>> ValueChanged;

        #endregion // Events
    }
}
