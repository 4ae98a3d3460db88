using System;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The open window of the type, brought to the front; without one a new one is made and
        /// (when it is a form) shown. Runs on the UI thread.
        /// </summary>
        public static Task<T> GetOpenInstanceAsync<T>(this Application application) where T : new()
        {
            return application.InvokeAsync(() =>
            {
                var open = application.Windows.OfType<T>().FirstOrDefault();
                if (open is Window window)
                {
                    window.BringToFront();
                    return open;
                }
                open = new T();
                (open as Form)?.Show();
                return open;
            });
        }

        /// <summary>
        /// Passes the notification to the open windows that take notifications.
        /// </summary>
        public static void UpdateListenersOfType(this Application application, UpdateNotificationType type)
        {
            foreach (var listener in application.Windows.OfType<IObserver<UpdateNotificationType>>().ToList())
                listener.OnNext(type);
        }
    }
}
