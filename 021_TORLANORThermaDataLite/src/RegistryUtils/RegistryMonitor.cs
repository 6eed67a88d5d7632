using System;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace RegistryUtils
{
    /// <summary>
    /// Watches a registry key and everything below it, and raises RegChanged (on a pool thread)
    /// when a subkey or value is added, removed or changed. The key is compared with the state it
    /// had at the last check, twice a second, while the monitor is started.
    /// </summary>
    internal class RegistryMonitor : IDisposable
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromMilliseconds(500);

        private readonly RegistryKey _key;
        private readonly object _lock = new object();
        private Timer _timer;
        private string _lastState;

        public RegistryMonitor(RegistryKey key)
        {
            _key = key;
        }

        public event EventHandler RegChanged;

        public bool IsMonitoring => _timer != null;

        public void Start()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    return;
                }
                _lastState = Snapshot();
                _timer = new Timer(Check, null, CheckInterval, CheckInterval);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Check(object state)
        {
            string now;
            lock (_lock)
            {
                if (_timer == null)
                {
                    return;
                }
                try
                {
                    now = Snapshot();
                }
                catch (Exception)
                {
                    // The key was closed or deleted: nothing more to watch.
                    _timer.Dispose();
                    _timer = null;
                    return;
                }
                if (now == _lastState)
                {
                    return;
                }
                _lastState = now;
            }
            RegChanged?.Invoke(this, EventArgs.Empty);
        }

        private string Snapshot()
        {
            var sb = new StringBuilder();
            Append(sb, _key);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, RegistryKey key)
        {
            foreach (var name in key.GetValueNames())
            {
                var value = key.GetValue(name);
                sb.Append(name).Append('=').Append(value is string[] lines ? string.Join("\n", lines) : Convert.ToString(value)).Append('\0');
            }
            foreach (var name in key.GetSubKeyNames())
            {
                sb.Append('[').Append(name).Append('\0');
                using (var sub = key.OpenSubKey(name))
                {
                    if (sub != null)
                    {
                        Append(sb, sub);
                    }
                }
                sb.Append(']');
            }
        }
    }
}
