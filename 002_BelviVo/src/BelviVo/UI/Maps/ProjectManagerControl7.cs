/*
 * Interface members with no behavior here; only Title and Order hold values, with Order starting
 * at 1.
 */
using LanraVia.Db;
using System.Threading.Tasks;

namespace BelviVo.UI.Maps
{
    public partial class ProjectManagerControl
    {
        public string Title { get; set; }

        public int Order { get; set; } = 1;

        public UID Content { get; }

        public void Close() { }

        public void ActiveChanged(bool active) { }

        public Task Init(UID content) => Task.CompletedTask;

        public void SetFocus() { }

        public Task UpdateAfterUnitsChange() => Task.CompletedTask;
    }
}
