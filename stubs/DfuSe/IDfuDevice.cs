// Stand-in for the chip vendor's DfuSe transport: the DFU class requests to a device in firmware-update mode, with
// the DfuSe commands carried in download block 0 (0x21 set address pointer, 0x41 erase, 0x41 alone mass erase),
// data in blocks 2 and up (written from the address pointer on, TransferSize bytes a block) and a download of no
// bytes to leave firmware-update mode.
namespace DfuSe
{
    public interface IDfuDevice
    {
        int VendorId { get; }

        int ProductId { get; }

        /// <summary>
        /// wTransferSize of the device's DFU functional descriptor: the most bytes one download block holds.
        /// </summary>
        int TransferSize { get; }

        /// <summary>
        /// DFU_DNLOAD: the block is taken; the device acts on it when its status is next asked for.
        /// </summary>
        void Download(ushort blockNumber, byte[] data);

        /// <summary>
        /// DFU_GETSTATUS.
        /// </summary>
        DfuStatus GetStatus();

        /// <summary>
        /// DFU_CLRSTATUS: leaves the error state for dfuIDLE.
        /// </summary>
        void ClearStatus();
    }
}
