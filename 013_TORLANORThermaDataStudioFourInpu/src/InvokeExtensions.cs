/*
 * Extension methods that run a delegate on the thread that owns a Windows Forms control and wait
 * for it to finish; the generic form returns the delegate's result.
 */
using System;
using System.Windows.Forms;


namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    public static class InvokeExtensions
    {
        public static TRet InvokeSync<TRet>(this Control c, Func<TRet> func)
        {
            if (c == null) throw new ArgumentNullException("c");
            if (func == null) throw new ArgumentNullException("func");
            // Control.Invoke blocks until the delegate has run on the control's thread and returns
            // its result as object, which is cast back to TRet; when no marshalling is needed the
            // delegate runs inline.
            if (c.InvokeRequired) return (TRet)c.Invoke(func);
            return func();
        }

        public static void InvokeSync(this Control c, Action func)
        {
            if (c == null) throw new ArgumentNullException("c");
            if (func == null) throw new ArgumentNullException("func");
            if (c.InvokeRequired) c.Invoke(func);
            else func();
        }

    }



}
