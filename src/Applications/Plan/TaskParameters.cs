/*
 * Holds the two values that tie a task or period to its parent: where on the parent's span it
 * fires, and a delay. Each setter stores the value and calls Owner.SetDirty only when the value
 * differs. The setters read Owner, so it must be set before either property is assigned after
 * construction.
 */
using JALSALIA.Common.HierarchyModel;

namespace Applications.Plan
{
    /// <summary>
    /// 存储节点关系的关联参数
    /// </summary>
    public class TaskRelationshipParameter : RelationshipParameter
    {
        public TaskRelationshipParameter()
            : this(0, 0) { }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters, so construction
        /// needs no Owner and marks nothing dirty. The parameterless constructor passes 0 and 0,
        /// which means firing at the parent's start with no delay.
        /// </summary>
        public TaskRelationshipParameter(double FireScale, int Delay)
        {
            _FireScale = FireScale;
            _Delay = Delay;
        }

        private double _FireScale;
        /// <summary>
        /// 指触发点位置，如果为0，则为父周期（或任务）开始时刻，如果为1，则为父周期（或任务）的结束时刻
        /// </summary>
        public double FireScale
        {
            get { return _FireScale; }
            set
            {
                if (_FireScale != value)
                {
                    _FireScale = value;
                    this.Owner.SetDirty();
                }
            }
        }

        private int _Delay;
        /// <summary>
        /// 任务或周期的延时时间，和触发点位置相关
        /// </summary>
        public int Delay
        {
            get { return _Delay; }
            set
            {
                if (_Delay != value)
                {
                    _Delay = value;
                    this.Owner.SetDirty();
                }
            }
        }
    }
}
