/*
 * Defines the namespace's shared error type, the logging and resource-lookup interfaces, a
 * reflection-based invoker and the login-related enums. CustomError keeps its own message, a
 * resource id and an argument string, and builds that string as an XML fragment when it is given
 * an array. DotnetMethodBindInvoker finds methods, constructors and properties by name at run
 * time. When a member is missing, it throws a plain Exception whose text holds the name.
 */
using System;
using System.Collections.Generic;

namespace selsaro.ElveTor.securityAndCreditIdentity
{
    /// <summary>
    /// Message is overridden so callers see the text passed in, or an empty string, and not the
    /// base exception's message.
    /// </summary>
    public class CustomError : SystemException
    {
        private string _internalMessage;
        private string _internalResID;
        private string _internalResArg;
        public CustomError()
        {
            _internalMessage = string.Empty;
            _internalResID = string.Empty;
            _internalResArg = string.Empty;
        }

        public CustomError(string message)
        {
            _internalMessage = message;
            _internalResID = string.Empty;
            _internalResArg = string.Empty;
        }

        public CustomError(string message, string resid)
        {
            _internalMessage = message;
            _internalResID = resid;
            _internalResArg = string.Empty;
        }

        /// <summary>
        /// Each array element becomes a resarg element whose key attribute holds it. For example,
        /// {"a","b"} gives &lt;resarg key="a" /&gt;&lt;resarg key="b" /&gt;, and a null array gives
        /// an empty string. Every element is cast to string, so a non-string element throws
        /// InvalidCastException.
        /// </summary>
        public CustomError(string message, string resid, Array resarg)
        {
            _internalMessage = message;
            _internalResID = resid;
            System.IO.StringWriter s = new System.IO.StringWriter();
            // Fragment conformance lets sibling elements be written with no single root element.
            // Omitting the declaration leaves only the elements in the stored text.
            System.Xml.XmlWriter xr = System.Xml.XmlWriter.Create(s, new System.Xml.XmlWriterSettings { ConformanceLevel = System.Xml.ConformanceLevel.Fragment, OmitXmlDeclaration = true });
            if (resarg != null)
            {
                System.Collections.IEnumerator e = resarg.GetEnumerator();
                while (e.MoveNext())
                {
                    xr.WriteStartElement("resarg");
                    xr.WriteAttributeString("key", (string)e.Current);
                    xr.WriteEndElement();
                }
            }
            // The writer must be closed before the StringWriter is read, so that buffered output
            // is flushed into it.
            xr.Close();
            _internalResArg = s.ToString();
            xr.Close();
            s.Close();
        }

        public CustomError(string message, string resid, string resarg)
        {
            _internalMessage = message;
            _internalResID = resid;
            _internalResArg = resarg;
        }

        public override string Message
        {
            get
            {
                return _internalMessage;
            }
        }

        public string ResourceID
        {
            get
            {
                return _internalResID;
            }
        }

        public string ResourceArg
        {
            get
            {
                return _internalResArg;
            }
        }
    }

    public interface ICustomLog
    {
        bool IsWriteLog { set; }

        void Debug(object message);

        void Error(object message);

        void Info(object message);

        void Warn(object message);
    }

    public interface _U8ResService
    {
        string GetResString(string ResId);

        string GetResFormatString(string ResId, object[] args);
    }

    #region 安全绑定
    public interface IMethodBindInvoker
    {
        object Invoke(object obj, string methodName, ref object[] args, System.Reflection.ParameterModifier modifier);

        object NewInstance(string typeInfo);
    }

    public class DotnetMethodBindInvoker : IMethodBindInvoker
    {
        /// <summary>
        /// The overload is chosen from the runtime type of each argument, so every element of args
        /// must be non-null. When args is null, the method is looked up by name alone.
        /// </summary>
        public object Invoke(object obj, string methodName, ref object[] args, System.Reflection.ParameterModifier modifier)
        {
            Type[] typeArr = null;
            if (args != null)
            {
                typeArr = new Type[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    typeArr[i] = args[i].GetType();
                }

                System.Reflection.MethodInfo methInfo = obj.GetType().GetMethod(methodName, typeArr);

                if (methInfo == null)
                {
                    throw new Exception(string.Format("methodname:'{0}' is invalid!", methodName));
                }
                
                // MethodInfo.Invoke copies ref and out parameter values back into args, so the
                // caller sees them after the call.
                object objReturn = methInfo.Invoke(obj, System.Reflection.BindingFlags.InvokeMethod, null, args, null);
                return objReturn;                
            }
            else
            {
                // A name-only lookup throws AmbiguousMatchException when the type has more than
                // one public method with this name.
                System.Reflection.MethodInfo methInfo = obj.GetType().GetMethod(methodName);

                if (methInfo == null)
                {
                    throw new Exception(string.Format("methodname:'{0}' is invalid!", methodName));
                }
                
                object objReturn = methInfo.Invoke(obj, System.Reflection.BindingFlags.InvokeMethod, null, args, null);
                return objReturn;
            }
        }

        public object NewInstance(string typeInfo)
        {
            // The false and true arguments make a missing type return null rather than throw, and
            // match the name without regard to case. That null is then turned into an Exception
            // that names the type.
            Type t = Type.GetType(typeInfo, false, true);
            if (t == null)
            {
                throw new Exception(string.Format("Class:'{0}' is invalid!", typeInfo));
            }
            // Only a public parameterless constructor is found here.
            System.Reflection.ConstructorInfo cstInfo = t.GetConstructor(Type.EmptyTypes);
            if (cstInfo == null)
            {
                throw new Exception(string.Format("default Constructor not found in class'{0}'!", typeInfo));
            }
            object result = cstInfo.Invoke(null);
            return result;
        }

        public object NewInstance(string typeInfo, Type[] types, object[] args)
        {
            Type t = Type.GetType(typeInfo, false, true);
            if (t == null)
            {
                throw new Exception(string.Format("Class:'{0}' is invalid!", typeInfo));
            }
            // The types array picks the constructor, and args supplies its values in the same
            // order.
            System.Reflection.ConstructorInfo cstInfo = t.GetConstructor(types);
            if (cstInfo == null)
            {
                throw new Exception(string.Format(" Constructor not found in class'{0}'!", typeInfo));
            }
            object result = cstInfo.Invoke(args);
            return result;
        }

        public object GetMemberInfo(object obj, string name)
        {
            // The property is looked up among public properties by exact name, and its value is
            // read from obj.
            System.Reflection.PropertyInfo pinfo = obj.GetType().GetProperty(name);
            if (pinfo == null)
            {
                throw new Exception(string.Format("Propertyname:'{0}' is invalid!", name));
            }
            object val = pinfo.GetValue(obj, null);
            return val;
        }
    }

    #endregion

    #region 登录信息

    #region UserType and ModeVal

    public enum AuthenticationMode
    {
        STATICPASSWORD = 0, DYNAMICPASSWORD = 1, CACERT = 2, ADDomain = 3, ZaldeRen = 4
    }

    /// <summary>
    /// Flags lets UTU and ALLINONE combine; for example, 3 means both, and None is 0.
    /// </summary>
    [Flags]
    public enum UserMode
    {
        None = 0, UTU = 1, ALLINONE = 2
    }
    public enum SymmetricProvider
    {
        DES = 1, TripleDES = 2, RC2 = 4, Rijndael = 8
    }
    /// <summary>
    /// HTTP is 0, so a new FileServerInfoHead has HTTP as its connection type until one is set.
    /// </summary>
    public enum FileServerConnectType
    {
        HTTP, FTP
    }

    #endregion


    #endregion
}
