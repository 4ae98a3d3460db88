namespace LanraVia.Db
{
    public class QvxUILight
    {
        public class Calc
        {
            /// <summary>
            /// A button of the light calculation panels.
            /// </summary>
            public class Button : Eto.Forms.Button
            {
            }
        }
    }
}
