/*
 * Caches login contexts under an id in a lock-guarded dictionary shared through SingletonInstance,
 * and finds a context by its login token by scanning all stored contexts.
 */
using System.Collections.Generic;

namespace UFIDA.U8.MERP.MerpContext
{
    /// <summary>
    /// 一次登录的上下文：登录对象与它的登录令牌
    /// </summary>
    public class ContextObj
    {
        public SelsaRo.U8.Framework.Login.UI.clsLogin Login;
        public string UserToken;
    }

    /// <summary>
    /// 登录上下文缓存：按令牌的SignedToken id存放，按登录令牌查找
    /// </summary>
    public class ContextManager
    {
        public static readonly ContextManager SingletonInstance = new ContextManager();

        private readonly Dictionary<string, ContextObj> contexts = new Dictionary<string, ContextObj>();

        /// <summary>
        /// 该登录令牌存放的上下文，没有时为null
        /// </summary>
        public ContextObj GetContextByLoginToken(string token)
        {
            lock (contexts)
            {
                // A linear scan: when several ids hold the same token, which context is returned
                // depends on dictionary order.
                foreach (ContextObj context in contexts.Values)
                {
                    if (context.UserToken == token)
                        return context;
                }
            }
            return null;
        }

        public void Add(string id, ContextObj context)
        {
            // An existing id is overwritten.
            lock (contexts)
                contexts[id] = context;
        }
    }
}
