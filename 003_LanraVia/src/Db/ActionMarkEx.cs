using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Diagnose;
using LanraVia.Maps;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace LanraVia.Db
{
    /// <summary>
    /// A record whose handlers run on its events (before it is saved...).
    /// </summary>
    public class ActionMarkEx : IMarkEx
    {
        public ActionMarkEx(IMark a_mark, ViewModel a_viewmodel)
        {
            Mark = a_mark;
            Viewmodel = a_viewmodel;
        }

        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public eDatatypes Datatype => DbHelper.Datatype(Mark);
        public bool Hidden { get; set; }
        public MouseHit MouseHit { get; set; }
        public string Name2 { get; set; }

        /// <summary>
        /// The handlers of the events, run one after the other.
        /// </summary>
        public event Func<ActionMarkEx, EventType, ReportProgressDelegate, Task> Event;

        public async Task RaiseEvent(EventType a_event, ReportProgressDelegate a_progress)
        {
            foreach (var handler in Event?.GetInvocationList().Cast<Func<ActionMarkEx, EventType, ReportProgressDelegate, Task>>() ?? Enumerable.Empty<Func<ActionMarkEx, EventType, ReportProgressDelegate, Task>>())
                await handler(this, a_event, a_progress);
        }

        public Task Save(bool a_full)
        {
            Viewmodel?.SaveMark(Mark);
            return Task.CompletedTask;
        }
    }
}
