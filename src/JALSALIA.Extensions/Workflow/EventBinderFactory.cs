/*
 * Caches one EventBinder per Guid key in a lazily created shared instance, finding the binder
 * class by its name the first time a key is requested. On a cache miss every loaded assembly is
 * scanned for a direct subclass of EventBinder whose full name is
 * JALSALIA.Extensions.Workflow.EventBinder_ followed by the key, with dashes turned into
 * underscores and compared case-insensitively. The match is instantiated through its parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALSALIA.Workflow;

namespace JALSALIA.Extensions.Workflow
{
    public class EventBinderFactory
    {
        private static EventBinderFactory _factory = null;

        private Dictionary<Guid, EventBinder> EventBinders;

        private EventBinderFactory()
        {
            EventBinders = new Dictionary<Guid, EventBinder>();
        }

        public static EventBinderFactory Instance()
        {
            if (_factory == null) //为空时重新实例化对象
            {
                _factory = new EventBinderFactory();
            }
            return _factory;
        }
        /// <summary>
        /// 是否包含已经读取过的绑定实例
        /// </summary>
        /// <param name="key">事件绑定器的标识符</param>
        /// <returns>读取结果</returns>
        public bool Find(Guid key)
        {
            return (EventBinders.Count(p => p.Key == key) != 0);
        }
        /// <summary>
        /// 从事件绑定器中读取指定标识的绑定器
        /// </summary>
        /// <param name="key">绑定器标识</param>
        /// <returns>绑定器实例</returns>
        public EventBinder GetEventBinder(Guid key)
        {
            if (Find(key))
            {
                return EventBinders.FirstOrDefault(p => p.Key == key).Value;
            }
            else
            {
                EventBinder theEventBinder = null;
                Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblys)
                {
                    Type[] types = assembly.GetTypes();
                    // For example, key 12345678-90ab-cdef-1234-567890abcdef matches a class named
                    // EventBinder_12345678_90ab_cdef_1234_567890abcdef. A class that derives from
                    // EventBinder through an intermediate class does not match.
                    Type theType = types.FirstOrDefault(p => p.BaseType != null && (p.BaseType.ToString() == "JALSALIA.Extensions.Workflow.EventBinder" && p.FullName.ToLower() == ("JALSALIA.Extensions.Workflow.EventBinder_" + key.ToString().Replace("-", "_")).ToLower()));
                    if (theType != null)
                    {
                        theEventBinder = (EventBinder)assembly.CreateInstance(theType.ToString());
                        break;
                    }
                }
                // A key with no matching class is cached as null, so later calls return null
                // without scanning again.
                EventBinders.Add(key, theEventBinder);
                return theEventBinder;
            }
        }
    }
}
