extern alias ThermaDataLite;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines
{
    /// <summary>
    /// One exchange with a Stainless Steel Pro, run by USBOperationProgress: it is 021's exchange
    /// (DoWork on a BackgroundWorker with the outcome in e.Result, OverrideTitleAs), so 021's
    /// USBOperationProgress runs it.
    /// </summary>
    internal interface ICommsStateMachine : ThermaDataLite::TORLANOR.ThermaDataLite.Comms_State_Machines.ICommsStateMachine
    {
    }
}
