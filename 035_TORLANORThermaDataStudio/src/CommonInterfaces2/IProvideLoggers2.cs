/*
 * Extends IProvideLoggers with a read-only list of connected loggers typed as ILoggerConnection2,
 * exposing their capability flags.
 */
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public interface IProvideLoggers2 : TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.IProvideLoggers
    {
        #region Properties

        IList<ILoggerConnection2> ConnectedLoggers2
        {
            get;
        }

        #endregion
    }
}
