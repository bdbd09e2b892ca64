/*
 * Event data that carries a single text payload in Data.
 */
using System;

namespace Mivatix.Slingshot.Configurator
{
    class LogEventArgs : EventArgs
    {
#region Properties
        public string Data { get; set; }
#endregion
    }
}
