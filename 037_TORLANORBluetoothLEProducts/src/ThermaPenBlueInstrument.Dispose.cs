/*
 * Holds the teardown part of ThermaPenBlueInstrument, working on the device, the characteristic
 * and service fields and the Disposed event that the class shares across its parts.
 */
namespace TORLANOR.BluetoothLEProducts {
    using System;

    public partial class ThermaPenBlueInstrument {
        /// <summary>
        /// Releases the link: notification handlers are unhooked, the services and the device are
        /// disposed, which closes the connection, and Disposed is raised.
        /// </summary>
        private void DisposeAsync(bool disposing) {
            // Because device is set to null further down, a second call returns here. Repeat calls
            // therefore do nothing, and Disposed is raised at most once per device.
            if(!disposing || device == null) {
                return;
            }

            if(_TORLANORSensor1Reading != null) {
                _TORLANORSensor1Reading.ValueChanged -= Sensor1ReadingChanged;
            }

            if(_TORLANORSensor2Reading != null) {
                _TORLANORSensor2Reading.ValueChanged -= Sensor2ReadingChanged;
            }

            if(eventCharacteristic != null) {
                eventCharacteristic.ValueChanged -= EventNotifications;
            }

            if(bluetoothBatteryCharacteristic != null) {
                bluetoothBatteryCharacteristic.ValueChanged -= bluetoothBatteryCharacteristic_ValueChanged;
            }

            device.ConnectionStatusChanged -= DeviceOnConnectionStatusChanged;

            // Each slot is cleared to null after disposal, while the array itself keeps its
            // length.
            for(int i = 0; i < serviceArray.Length; i++) {
                serviceArray[i]?.Dispose();
                serviceArray[i] = null;
            }

            device.Dispose();
            device = null;

            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }
}
