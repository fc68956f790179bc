/*
 * Splits an H.264 Annex B buffer into NAL units at 4-byte 00 00 00 01 start codes, using a
 * BoyerMoore search over a managed copy of the unmanaged data. IsKeyFrame and GetParamSetList only
 * read the buffer. IsNeedDecode keeps state between calls: it caches SPS, PPS and SEI units that
 * arrive in small buffers, then prepends them to the next IDR frame. To do that it replaces the
 * caller's buffer, so the call order matters: parameter-set buffers must come before their IDR,
 * with no other NAL type in between.
 */
using Calnevio.Decoder.Algorithm;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// h.264码流->一帧码流标准化
    /// </summary>
    public class H264Normalized : IStreamNormalized
    {
        /// <summary>
        /// SPS, PPS and SEI units cached by IsNeedDecode, each stored with its start code. All
        /// three are cleared once they are prepended to an IDR frame, or when any other NAL type
        /// arrives.
        /// </summary>
        private byte[] _sps;
        private byte[] _pps;
        private byte[] _sei;
        /// <summary>
        /// Only the 4-byte start code is searched for, so a NAL unit that begins with a 3-byte 00
        /// 00 01 start code is not split out.
        /// </summary>
        private byte[] _pattern = { 0x00, 0x00, 0x00, 0x01 };

        /// <summary>
        /// 是否是关键帧
        /// </summary>
        public bool IsKeyFrame(IntPtr pData, int length)
        {
            //验证是否为I帧
            byte[] data = new byte[length];
            // The unmanaged data is copied once into a managed array so BoyerMoore can search it.
            Marshal.Copy(pData, data, 0, length);

            BoyerMoore bm = new BoyerMoore(_pattern);
            List<int> indexList = bm.SearchAll(data, 0);
            if (indexList.Count >= 0)
            {
                foreach (var item in indexList)
                {
                    //当前data数据的nalu_type
                    int naluType = data[item + 4] & 0x1f;

                    // The low five bits of the byte after the start code are nal_unit_type, and 5
                    // marks an IDR slice. For example, header 0x65 gives 0x65 & 0x1F = 5, so the
                    // first such unit found makes the buffer a key frame.
                    if (naluType == 0x05)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// 获取参考参数集
        /// </summary>
        public List<byte[]> GetParamSetList(IntPtr pData, int length)
        {
            List<byte[]> psList=null;
            byte[] payload = new byte[length];
            Marshal.Copy(pData, payload, 0, length);
            byte[] bytes_sps = null;
            byte[] bytes_pps = null;
            BoyerMoore bm = new BoyerMoore(_pattern);
            var naluIndexList = bm.SearchAll(payload, 0);
            // At least three start codes are required, so a buffer that holds only an SPS and a
            // PPS returns null.
            if (naluIndexList != null && naluIndexList.Count >= 3)
            {
                for (int i = 0; i < naluIndexList.Count; i++)
                {
                    int naluLength = 0;
                    if (i == naluIndexList.Count - 1)
                    {
                        // Each NAL unit runs from its start code to the next start code or to the
                        // buffer end. Start codes at 0, 20 and 30 in a 50-byte buffer give lengths
                        // 20, 10 and 20.
                        naluLength = payload.Length - naluIndexList[i];
                    }
                    else
                    {
                        naluLength = naluIndexList[i + 1] - naluIndexList[i];
                    }
                    int index = naluIndexList[i] + 4;
                    int naluType = payload[index] & 0x1F;
                    // A later SPS or PPS overwrites an earlier one, so the last of each is kept,
                    // start code included.
                    if (naluType == 0x07)
                    {
                        bytes_sps = new byte[naluLength];
                        Array.Copy(payload, naluIndexList[i], bytes_sps, 0, bytes_sps.Length);
                    }
                    else if (naluType == 0x08)
                    {
                        bytes_pps = new byte[naluLength];
                        Array.Copy(payload, naluIndexList[i], bytes_pps, 0, bytes_pps.Length);
                    }
                }
            }
            // The result is either null or the list [SPS, PPS]. It is never a partial list.
            if (bytes_sps != null && bytes_pps != null)
            {
                psList = new List<byte[]>() { bytes_sps, bytes_pps };
            }
            return psList;
        }

        /// <summary>
        /// Returns -1 when the buffer should not be decoded and only feeds the cache. Otherwise it
        /// returns the number of bytes at pData, which may be a newly allocated buffer.
        /// </summary>
        public int IsNeedDecode(ref IntPtr pData, int length)
        {
            var decodeLength = length;
            byte[] bytes = new byte[length];
            Marshal.Copy(pData, bytes, 0, length);

            BoyerMoore bm = new BoyerMoore(_pattern);
            var naluIndexList = bm.SearchAll(bytes, 0);
            // Buffers with three or more start codes are returned unchanged with their original
            // length and do not touch the cache.
            if (naluIndexList.Count < 3)
            {
                List<byte[]> rawPacketList = new List<byte[]>();
                int naluLength = 0;
                for (int i = 0; i < naluIndexList.Count; i++)
                {
                    if (i == naluIndexList.Count - 1)
                    {
                        naluLength = bytes.Length - naluIndexList[i];
                    }
                    else
                    {
                        naluLength = naluIndexList[i + 1] - naluIndexList[i];
                    }
                    byte[] naluPacket = new byte[naluLength];
                    Array.Copy(bytes, naluIndexList[i], naluPacket, 0, naluPacket.Length);
                    rawPacketList.Add(naluPacket);
                }

                for (int i = 0; i < rawPacketList.Count; i++)
                {
                    byte[] packet = rawPacketList[i];
                    // A unit needs at least one byte after its 4-byte start code to carry a type,
                    // so shorter units are skipped.
                    if (packet.Length > 4)
                    {
                        int naluType = packet[4] & 0x1F;
                        switch (naluType)
                        {
                            case 0x07:
                                _sps = new byte[packet.Length];
                                Array.Copy(packet, 0, _sps, 0, packet.Length);
                                // decodeLength is reassigned for each unit in order, so the last
                                // typed unit in the buffer decides the result.
                                decodeLength = -1;
                                break;
                            case 0x08:
                                _pps = new byte[packet.Length];
                                Array.Copy(packet, 0, _pps, 0, packet.Length);
                                decodeLength = -1;
                                break;
                            case 0x06:
                                _sei = new byte[packet.Length];
                                Array.Copy(packet, 0, _sei, 0, packet.Length);
                                decodeLength = -1;
                                break;
                            case 0x05:
                                // 帧本身要解码，同一缓冲区里在前的参数集或 SEI 不再让它返回 -1
                                decodeLength = length;
                                // The IDR is rebuilt only when both SPS and PPS are cached, with
                                // SEI optional. The order is SPS, PPS, SEI, then the frame.
                                if (_sps != null && _pps != null)
                                {
                                    byte[] dstArr;
                                    if (_sei != null)
                                    {
                                        dstArr = new byte[_sps.Length + _pps.Length + _sei.Length + packet.Length];
                                        //拼接调用Array.Copy
                                        Array.Copy(_sps, 0, dstArr, 0, _sps.Length);
                                        Array.Copy(_pps, 0, dstArr, _sps.Length, _pps.Length);
                                        Array.Copy(_sei, 0, dstArr, _sps.Length + _pps.Length, _sei.Length);
                                        Array.Copy(packet, 0, dstArr, _sps.Length + _pps.Length + _sei.Length, packet.Length);
                                    }
                                    else
                                    {
                                        dstArr = new byte[_sps.Length + _pps.Length + packet.Length];
                                        //拼接调用Array.Copy
                                        Array.Copy(_sps, 0, dstArr, 0, _sps.Length);
                                        Array.Copy(_pps, 0, dstArr, _sps.Length, _pps.Length);
                                        Array.Copy(packet, 0, dstArr, _sps.Length + _pps.Length, packet.Length);
                                    }
                                    _sps = null;
                                    _pps = null;
                                    _sei = null;
                                    // pData must have come from AllocHGlobal, because it is freed
                                    // here and replaced with a new HGlobal block. The caller takes
                                    // ownership of the new pointer through the ref parameter.
                                    Marshal.FreeHGlobal(pData);
                                    pData = Marshal.AllocHGlobal(dstArr.Length);
                                    Marshal.Copy(dstArr, 0, pData, dstArr.Length);
                                    decodeLength = dstArr.Length;
                                }
                                break;
                            // Any other unit type, for example a non-IDR slice, drops the cached
                            // sets. They must be resent before the next IDR can be prefixed.
                            default:
                                decodeLength = length;
                                _sps = null;
                                _pps = null;
                                _sei = null;
                                break;
                        }
                    }
                }
            }
            return decodeLength;
        }
    }
}
