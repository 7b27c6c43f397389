/*
 * Keeps the functions of one business object in a List<Function> and maintains each function's
 * back-reference to that object. Insert checks that the function is non-null and unowned and that
 * its name is not already present, comparing names trimmed and case-insensitively. It then stamps
 * a project number when that number differs from the owner's and links the function. Removing a
 * function unlinks it.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
     [KnownType(typeof(Function))]
     [KnownType(typeof(QueryFunction))]
     [KnownType(typeof(PersistFunction))]
     public class FunctionCollection : List<Function>
     {
          private BusinessObject _owner;

          /// <summary>
          /// Both indexers are get-only; lookup by name ignores case and surrounding spaces and
          /// returns null when nothing matches.
          /// </summary>
          public Function this[int index]
          {
               get
               {
                    return base[index];
               }
          }

          public Function this[string name]
          {
               get
               {
                    return GetFunctionByName(name);
               }
          }

          internal FunctionCollection()
               : base()
          {
               _owner = null;
          }

          internal FunctionCollection(BusinessObject owner)
               : base()
          {
               _owner = owner;
          }

          public void Add(Function function)
          {
               // Uses the function's own effective project number; a function that can be inserted
               // has no business object yet, so this is its stored number or "".
               Add(function, ((IXmlFormatter)function).SecDevProjectNo);
          }

          public void AddRange(Function[] functions)
          {
               // Unlike Add, passes "" as the project number for every function.
               AddRange(functions, "");
          }

          public virtual void Insert(int index, Function function)
          {
               Insert(index, function, ((IXmlFormatter)function).SecDevProjectNo);
          }

          public void Add(Function function, string curProjectNo)
          {
               Insert(this.Count, function, curProjectNo);
          }

          public void AddRange(Function[] functions, string curProjectNo)
          {
               if (functions == null)
                    return;
               foreach (Function item in functions)
                    this.Add(item, curProjectNo);
          }

          public virtual void Insert(int index, Function function, string curProjectNo)
          {
               // All checks run before the list changes, so a rejected function leaves the
               // collection untouched; e.g. adding "Query " when "query" already exists throws.
               if (function == null)
                    throw new NullReferenceException("Function is null!");

               if (function.BusinessObject != null)
                    throw new Exception("BusinessObject of Function is not null!");

               if (this[function.Name] != null)
                    throw new Exception(string.Format("The Function of name is '{0}' is exist!", function.Name));

               if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
               {
                    ((IXmlFormatter)function).SecDevProjectNo = curProjectNo;
               }
               base.Insert(index, function);
               // Linking happens after base.Insert, so an out-of-range index throws before the
               // function is attached.
               function._businessObject = _owner;
          }

          public virtual void Remove(Function function)
          {
               base.Remove(function);
               // Cleared even when the function was not in the list.
               function._businessObject = null;
          }

          public void RemoveAt(int index)
          {
               Function function = this[index];
               Remove(function);
          }

          public void Clear()
          {
               // Removes from the end one at a time so that every function is unlinked. These
               // members hide List<Function>'s rather than override them, so calls made through a
               // List<Function> reference skip the unlinking.
               while (this.Count > 0)
                    this.RemoveAt(this.Count - 1);
          }

          public bool Contains(Function function)
          {
               return base.Contains(function);
          }

          private Function GetFunctionByName(string name)
          {
               if (name == null || name.Trim() == "")
                    return null;
               name = name.Trim().ToLower();
               foreach (Function function in this)
               {
                    if (function.Name.Trim().ToLower() == name)
                    {
                         return function;
                    }
               }
               return null;
          }

     }//end funconcollection class
}
