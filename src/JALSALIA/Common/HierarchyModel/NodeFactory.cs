/*
 * Abstract factory that caches nodes by Id. Load looks in Items first; if the node is not there,
 * it asks the subclass for the entity, converts it, marks it SYNCED and caches it. Create builds
 * new nodes, and whether they join Items is left to the subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALSALIA.Common.HierarchyModel
{
    /// <summary>
    /// 节点工厂：创建节点，按 Id 从缓存或数据库加载节点
    /// </summary>
    public abstract class NodeFactory<T> where T : Node
    {
        private readonly List<T> _Items = new List<T>();

        protected NodeFactory() { }

        /// <summary>
        /// 已创建或已加载的节点
        /// </summary>
        public List<T> Items
        {
            get { return _Items; }
        }

        public abstract T Create();

        protected abstract object GetEntity(Guid Id);

        protected abstract T LoadByEntity(object Entity);

        protected T FindByCache(Guid Id)
        {
            // A linear search over Items.
            return _Items.FirstOrDefault(p => p.Id == Id);
        }

        /// <summary>
        /// 按 Id 加载节点，先查缓存；数据库中没有时返回 null
        /// </summary>
        public T Load(Guid Id)
        {
            T item = this.FindByCache(Id);
            if (item == null)
            {
                object entity = this.GetEntity(Id);
                // When there is no entity, nothing is cached, so the next Load for this Id queries
                // again.
                if (entity == null) return null;
                item = this.LoadByEntity(entity);
                // A null from LoadByEntity is returned as it is and not cached.
                if (item != null)
                {
                    item.SerializStatus = SerializStatusType.SYNCED;
                    _Items.Add(item);
                }
            }
            return item;
        }

        public T Load(string Id)
        {
            // The string must be in a Guid format. Otherwise new Guid throws FormatException, and
            // a null string throws ArgumentNullException.
            return this.Load(new Guid(Id));
        }
    }
}
