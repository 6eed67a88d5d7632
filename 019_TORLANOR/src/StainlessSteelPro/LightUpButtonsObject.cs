/*
 * Turns one caller-supplied condition into the ILightUp flags, and wraps raw window handles as
 * IWin32Window objects.
 */
using System;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.StainlessSteelPro
{
    public class LightUpButtonsObject : ILightUp
    {
        /// <summary>
        /// Invoked on every property read, so each flag reflects the condition at that moment
        /// rather than at construction.
        /// </summary>
        private readonly Func<bool> _isEnabled;


        /// <summary>
        /// A null delegate is stored as given and fails only when a flag is first read.
        /// </summary>
        public LightUpButtonsObject(Func<bool> isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public bool CurrentTemperature => _isEnabled.Invoke();
        public bool Start => _isEnabled.Invoke();
        public bool Stop => _isEnabled.Invoke();
        public bool LoggerSettings => _isEnabled.Invoke();
        public bool ReadingTrim => _isEnabled.Invoke();
        public bool FactoryReset => _isEnabled.Invoke();
        public bool InitialiseExisting => _isEnabled.Invoke();
        public bool InitialiseDefaults => _isEnabled.Invoke();
        /// <summary>
        /// Always false, whatever the condition returns.
        /// </summary>
        public bool InitialiseAndStart => false;
        public bool DownloadLogger => _isEnabled.Invoke();
        public bool Status => _isEnabled.Invoke();
    }

    /// <summary>
    /// Both wrappers only carry the handle they are given; neither checks it against IntPtr.Zero.
    /// </summary>
    internal class Win32WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public Win32WindowWrapper(IntPtr getHandle)
        {
            Handle = getHandle;
        }

        public IntPtr Handle { get; }
    }

    internal class Win32Window : System.Windows.Forms.IWin32Window
    {
        private IntPtr handle;
        public Win32Window(IntPtr intPtr)
        {
            handle = intPtr;
        }
        public IntPtr Handle => handle;
    }
}
