using System;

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
    public struct TendGridLength
    {
        private readonly double _value;
        private readonly TendGridLengthUnitType _unitType;

        public TendGridLength(double value, TendGridLengthUnitType type)
        {
            // NaN, infinite and negative values are rejected for every unit type, even those whose
            // value is then dropped.
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0)
                throw new ArgumentOutOfRangeException("value");
            // Only Pixel keeps the number; every other type stores 1. For example, (40,
            // SizeToCells).Value is 1.
            _value = type == TendGridLengthUnitType.Pixel ? value : 1d;
            _unitType = type;
        }

        public static TendGridLength Auto { get { return new TendGridLength(1d, TendGridLengthUnitType.Auto); } }

        public bool IsAbsolute { get { return _unitType == TendGridLengthUnitType.Pixel; } }
        public bool IsAuto { get { return _unitType == TendGridLengthUnitType.Auto; } }
        public bool IsSizeToCells { get { return _unitType == TendGridLengthUnitType.SizeToCells; } }
        public bool IsSizeToHeader { get { return _unitType == TendGridLengthUnitType.SizeToHeader; } }
        /// <summary>
        /// default(TendGridLength) has unit Auto (enum 0) and _value 0, so Auto is reported as 1
        /// here to match Auto.
        /// </summary>
        public double Value { get { return _unitType == TendGridLengthUnitType.Auto ? 1d : _value; } }
    }
}
