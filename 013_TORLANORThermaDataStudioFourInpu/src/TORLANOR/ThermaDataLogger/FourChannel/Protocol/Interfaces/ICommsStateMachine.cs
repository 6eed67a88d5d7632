/*
 * Contract for a disposable HID communication routine whose DoWork matches a BackgroundWorker
 * handler, exposing its device, dialog hints and result type.
 */
using System;
using System.ComponentModel;
using HidLibrary;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces
{
    internal interface ICommsStateMachine<T> : IDisposable where T : class
    {
        IHidDevice Device { get; set; }
        bool ShowCancelButton { get; }
        string OverrideTitleAs { get; }
        void DoWork(object sender, DoWorkEventArgs e);
        Type returnType { get; }
    }
}
