/*
 * A generic id and name pair whose equality and hash code use both values through the default
 * comparers.
 */
using System;
using System.Collections.Generic;

namespace Applications.MemberSystem
{
    /// <summary>
    /// 标识与名称对，标识与名称都相同的两个对相等
    /// </summary>
    public class IdNamePair<TId, TName>
    {
        public IdNamePair(TId id, TName name)
        {
            this.ID = id;
            this.Name = name;
        }

        public TId ID { get; private set; }
        public TName Name { get; private set; }

        public override bool Equals(object obj)
        {
            IdNamePair<TId, TName> other = obj as IdNamePair<TId, TName>;
            // Null or an object of another type gives false.
            return other != null && EqualityComparer<TId>.Default.Equals(ID, other.ID) && EqualityComparer<TName>.Default.Equals(Name, other.Name);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes, so equal pairs hash equally. A null member hashes as 0.
            return EqualityComparer<TId>.Default.GetHashCode(ID) ^ EqualityComparer<TName>.Default.GetHashCode(Name);
        }
    }
}
