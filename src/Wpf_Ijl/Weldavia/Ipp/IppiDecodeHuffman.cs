/*
 * Declares two structs with no fields, so their instances carry no data.
 */
namespace Wpf_Ijl.Weldavia.Ipp
{
    public struct IppiDecodeHuffmanSpec
    {
    }

    public struct IppiDecodeHuffmanState
    {
    }
}
