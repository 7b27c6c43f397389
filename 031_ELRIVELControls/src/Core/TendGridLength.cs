using System;
using System.Globalization;

namespace ELRIVEL.Controls
{
    public enum TendGridLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader
    }

    /// <summary>
    /// A column width: a fixed number of pixels, or sized to its cells, its header or both
    /// (Auto). The default value is Auto.
    /// </summary>
    public struct TendGridLength : IEquatable<TendGridLength>
    {
        private readonly double _value;
        private readonly TendGridLengthUnitType _unitType;

        public TendGridLength(double value)
            : this(value, TendGridLengthUnitType.Pixel)
        {
        }

        public TendGridLength(double value, TendGridLengthUnitType type)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0)
                throw new ArgumentOutOfRangeException("value");
            _value = type == TendGridLengthUnitType.Pixel ? value : 1d;
            _unitType = type;
        }

        public static TendGridLength Auto { get { return new TendGridLength(1d, TendGridLengthUnitType.Auto); } }
        public static TendGridLength SizeToCells { get { return new TendGridLength(1d, TendGridLengthUnitType.SizeToCells); } }
        public static TendGridLength SizeToHeader { get { return new TendGridLength(1d, TendGridLengthUnitType.SizeToHeader); } }

        public bool IsAbsolute { get { return _unitType == TendGridLengthUnitType.Pixel; } }
        public bool IsAuto { get { return _unitType == TendGridLengthUnitType.Auto; } }
        public bool IsSizeToCells { get { return _unitType == TendGridLengthUnitType.SizeToCells; } }
        public bool IsSizeToHeader { get { return _unitType == TendGridLengthUnitType.SizeToHeader; } }
        public TendGridLengthUnitType UnitType { get { return _unitType; } }
        public double Value { get { return _unitType == TendGridLengthUnitType.Auto ? 1d : _value; } }

        public static implicit operator TendGridLength(double value)
        {
            return new TendGridLength(value);
        }

        public bool Equals(TendGridLength other)
        {
            return _unitType == other._unitType && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is TendGridLength && Equals((TendGridLength)obj);
        }

        public override int GetHashCode()
        {
            return (int)_unitType ^ Value.GetHashCode();
        }

        public static bool operator ==(TendGridLength a, TendGridLength b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(TendGridLength a, TendGridLength b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return IsAbsolute ? _value.ToString(CultureInfo.InvariantCulture) : _unitType.ToString();
        }
    }
}
