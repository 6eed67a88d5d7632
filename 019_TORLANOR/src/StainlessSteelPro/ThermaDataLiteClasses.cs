// The classes this add-in uses from the ThermaData Lite add-in (021): Options___Defaults, LoggerSettingsRegistryWrapper,
// RegistryObservableCollection, ObservableCollectionWithNewEntry, LoggerSettingsNewEntry, ImageUtil, the extension
// CopySettingsFrom and USBOperationProgress. 021 is referenced under the alias ThermaDataLite.
extern alias ThermaDataLite;

global using ThermaDataLite::TORLANOR.ThermaDataLite;
global using USBOperationProgress = ThermaDataLite::TORLANOR.ThermaDataLite.Comms_State_Machines.USBOperationProgress;
