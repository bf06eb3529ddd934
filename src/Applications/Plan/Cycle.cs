/*
 * Represents a planning cycle as a hierarchy node with a start, an end and a link to the cycle
 * before it, and persists it in the App_Plan_Cycle table. Property setters mark the node dirty
 * only when the value actually changes. The Node hooks OnAddNew, OnModify and OnRemove insert,
 * update or delete the matching row through Context.DbContext. CycleFactory is the shared cache:
 * Create makes a new unsaved cycle dated today, and loading turns a row back into a Cycle,
 * following previous_cycle to load earlier cycles as well.
 */
namespace Applications.Plan
{
    using System;
    using System.Linq;
    using JALSALIA.Common.HierarchyModel;

    /// <summary>
    /// 周期（如一周），周期任务按周期安排
    /// </summary>
    public class Cycle : Node
    {
        private Cycle _PreviousCycle;
        private DateTime _StartDatetime;
        private DateTime _EndDatetime;

        internal Cycle() : base(Guid.NewGuid()) { }
        internal Cycle(Guid Id) : base(Id) { }

        /// <summary>
        /// 上一周期
        /// </summary>
        public Cycle PreviousCycle
        {
            get { return _PreviousCycle; }
            set
            {
                if (_PreviousCycle != value)
                {
                    _PreviousCycle = value;
                    SetDirty();
                }
            }
        }

        public DateTime StartDatetime
        {
            get { return _StartDatetime; }
            set
            {
                if (_StartDatetime != value)
                {
                    _StartDatetime = value;
                    SetDirty();
                }
            }
        }

        public DateTime EndDatetime
        {
            get { return _EndDatetime; }
            set
            {
                if (_EndDatetime != value)
                {
                    _EndDatetime = value;
                    SetDirty();
                }
            }
        }

        protected override void OnAddNew()
        {
            App_PlanDataClassesDataContext DbContext = Context.DbContext;
            // A missing PreviousCycle is stored as Guid.Empty, and LoadByEntity turns Guid.Empty
            // back into null.
            DbContext.App_Plan_Cycle.InsertOnSubmit(new App_Plan_Cycle()
            {
                id = this.Id,
                previous_cycle = PreviousCycle != null ? PreviousCycle.Id : Guid.Empty,
                start_datetime = this.StartDatetime,
                end_datetime = this.EndDatetime
            });
            DbContext.SubmitChanges();
        }

        protected override void OnModify()
        {
            App_PlanDataClassesDataContext DbContext = Context.DbContext;
            App_Plan_Cycle cycle = DbContext.App_Plan_Cycle.Where(p => p.id == Id).FirstOrDefault();
            // If the row no longer exists, nothing is written and no error is raised.
            if (cycle != null)
            {
                cycle.previous_cycle = PreviousCycle != null ? PreviousCycle.Id : Guid.Empty;
                cycle.start_datetime = this.StartDatetime;
                cycle.end_datetime = this.EndDatetime;
                DbContext.SubmitChanges();
            }
        }

        protected override void OnRemove()
        {
            // The cycle is taken out of the factory's cache before its row is deleted, so the
            // cache stops handing it out.
            CycleFactory.Instance().Items.Remove(this);
            App_PlanDataClassesDataContext DbContext = Context.DbContext;
            DbContext.App_Plan_Cycle.DeleteAllOnSubmit(DbContext.App_Plan_Cycle.Where(p => p.id == Id));
            DbContext.SubmitChanges();
        }
    }

    public class CycleFactory : NodeFactory<Cycle>
    {
        private static readonly CycleFactory _Factory = new CycleFactory();
        private CycleFactory() { }

        public static CycleFactory Instance()
        {
            return _Factory;
        }

        public override Cycle Create()
        {
            Cycle cycle = new Cycle();
            // A new cycle both starts and ends at today's midnight, which is a zero-length range
            // until the bounds are set.
            cycle.StartDatetime = DateTime.Today;
            cycle.EndDatetime = DateTime.Today;
            // Added has the same value as NEW and Default in SerializStatusType.
            cycle.SerializStatus = SerializStatusType.Added;
            this.Items.Add(cycle);
            return cycle;
        }

        protected override object GetEntity(Guid Id)
        {
            return Context.DbContext.App_Plan_Cycle.FirstOrDefault(p => p.id == Id);
        }

        protected override Cycle LoadByEntity(object Entity)
        {
            App_Plan_Cycle entity = Entity as App_Plan_Cycle;
            // Loading a cycle loads its whole chain of earlier cycles through Load, one level per
            // previous_cycle link. For example, with C3 pointing to C2, C2 pointing to C1, and C1
            // holding Guid.Empty, loading C3 loads three cycles and stops at C1.
            return new Cycle(entity.id)
            {
                PreviousCycle = entity.previous_cycle != Guid.Empty ? this.Load(entity.previous_cycle) : null,
                StartDatetime = entity.start_datetime,
                EndDatetime = entity.end_datetime
            };
        }
    }
}
