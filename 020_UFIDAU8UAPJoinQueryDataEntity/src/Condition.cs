/*
 * Holds one join-query condition: a formula string plus two operands, each with a name and a
 * ConditionFieldType that decides how its value is read or written. A Constant operand's value is
 * its own name. A None operand rejects both reads and writes. Any other type returns whatever was
 * last assigned through the setter, which is null until set. Conditions are grouped in
 * ConditionCollections, a plain list.
 */
using System;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    public class Condition
    {
        string _conditionStr;
        /// <summary>
        /// 条件公式
        /// </summary>
        public string ConditionStr
        {
            get { return _conditionStr; }
        }

        string _sourceField1;
        /// <summary>
        /// 条件1
        /// </summary>
        public string SourceField1
        {
            get { return _sourceField1; }
        }

        string _sourceField2;
        /// <summary>
        /// 条件2
        /// </summary>
        public string SourceField2
        {
            get { return _sourceField2; }
        }

        ConditionFieldType _sourceField1Type;
        /// <summary>
        /// 条件1的类型
        /// </summary>
        public ConditionFieldType SourceField1Type
        {
            get { return _sourceField1Type; }
        }

        ConditionFieldType _sourceField2Type;
        /// <summary>
        /// 条件2的类型
        /// </summary>
        public ConditionFieldType SourceField2Type
        {
            get { return _sourceField2Type; }
        }

        /// <summary>
        /// 条件1的值
        /// </summary>
        object _sourceField1Value;

        public object SourceField1Value {
            get 
            {
                // For a Constant operand the getter overwrites the stored value with the name, so
                // a value set earlier is discarded: an operand named "100" reads back as the
                // string "100" even after assigning 5.
                if (_sourceField1Type == ConditionFieldType.Constant)
                {
                    _sourceField1Value = _sourceField1;
                }
                else if
                    (_sourceField1Type == ConditionFieldType.None)
                {
                    // A None operand has no value source, so reading it throws instead of
                    // returning null.
                    throw new Exception("当前字段：" + _sourceField1 + " 的值没有设置不能访问");
                }
                return _sourceField1Value; 
            }
            set
            {
                // Only None is refused; a Constant operand accepts the write, but the next read
                // replaces it with the name.
                if (_sourceField1Type == ConditionFieldType.None)
                {
                    throw new Exception("当前字段：" + _sourceField1 + " 的类型无法接受传入值");
                }
                _sourceField1Value = value; 
            }
        }

        /// <summary>
        /// 条件2的值
        /// </summary>
        object _sourceField2Value;

        /// <summary>
        /// Same rules as SourceField1Value, applied to the second operand and its type.
        /// </summary>
        public object SourceField2Value
        {
            get 
            {
                if (_sourceField2Type == ConditionFieldType.Constant)
                {
                    _sourceField2Value = _sourceField2;
                }
                else if (_sourceField2Type == ConditionFieldType.None)
                {
                    throw new Exception("当前字段：" + _sourceField2 + " 的值没有设置不能访问");
                }
                return _sourceField2Value; 
            }
            set
            {
                if (_sourceField2Type == ConditionFieldType.None)
                {
                    throw new Exception("当前字段：" + _sourceField2 + " 的类型无法接受传入值");
                }

                _sourceField2Value = value; 
            }
        }

        /// <summary>
        /// Only the formula is checked, and null or empty throws; the operand names and types are
        /// stored as given, so a None operand surfaces only when its value is used.
        /// </summary>
        public Condition(string conditionStr,
                         string sourceField1, ConditionFieldType sourceField1Type,
                         string sourceField2, ConditionFieldType sourceField2Type)
        {
            if (string.IsNullOrEmpty(conditionStr))
                throw new ArgumentNullException("conditionStr");

            _conditionStr = conditionStr;
            _sourceField1 = sourceField1;
            _sourceField2 = sourceField2;
            _sourceField1Type = sourceField1Type;
            _sourceField2Type = sourceField2Type;
        }

        public override string ToString()
        {
            // The constructor rejects an empty formula and nothing reassigns the field, so the
            // fallback to the type name is only reached if that field is empty.
            if (!string.IsNullOrEmpty(_conditionStr))
                return _conditionStr;
            return base.ToString();
        }
    }

    public class ConditionCollections : System.Collections.Generic.List<Condition> { }
}
