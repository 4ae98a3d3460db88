/*
 * Windows entry point: applies the Eto styles, then creates the application on the Eto WPF
 * platform with the command-line arguments and runs it.
 */
using System;
using Eto.Wpf;
using BelviVo.UI;
// ReSharper disable StringLiteralTypo
// ReSharper disable IdentifierTypo

namespace BelviVo.Windows
{
    public class Program
    {
        /// <summary>
        /// WPF requires its UI thread to be single-threaded apartment.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
         System.Runtime.CompilerServices.MethodImplOptions.NoInlining), STAThread]
        public static void Main(string[] args)
        {
            EtoStuff.SetupStyles();
            new QvxApp(new Eto.Wpf.Platform(), args).Run();
        }
    }
}
