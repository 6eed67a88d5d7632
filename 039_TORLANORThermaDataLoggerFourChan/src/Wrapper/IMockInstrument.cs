/*
 * Declares how mock instruments supply indexed strings, generate fortnight logs, and save or
 * restore state.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Wrapper
{
    public interface IMockInstrument
    {
        void ReadMockIndexedString(int index, out byte[] src);

        void GenerateFortnightLog();

        void SetState(string source);

        string GetState();
    }
}
