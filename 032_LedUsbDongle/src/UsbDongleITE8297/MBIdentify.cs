/*
 * Lists board identities: UnknownMB and the I_ entries take 0 to 7, and the A_ entries take 101 to
 * 105.
 */
namespace LedUsbDongle.UsbDongleITE8297
{
    public enum MBIdentify : int
    {
        UnknownMB,
        I_200Ser,
        I_X299,
        I_B360,
        I_Z370,
        I_H370,
        I_Z390,
        I_H310,

        A_AM4 = 101,
        A_AX370,
        A_X399,
        A_AX470,
        A_B450
    }
}
