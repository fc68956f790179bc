/*
 * Handles H.265 Annex B buffers the way the H.264 version does, with the HEVC two-byte NAL header
 * and its VPS. Units are found at 4-byte 00 00 00 01 start codes, and the type is read from bits
 * 1–6 of the first header byte. IsNeedDecode caches VPS, SPS, PPS and SEI units from buffers with
 * fewer than four start codes. It prepends them to the next IDR frame and replaces the caller's
 * unmanaged buffer with the result. IsKeyFrame and GetParamSetList only read the data.
 */
using Calnevio.Decoder.Algorithm;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// h.265码流->一帧码流标准化
    /// </summary>
    public class H265Normalized : IStreamNormalized
    {
        /// <summary>
        /// State carried between IsNeedDecode calls. Each array holds one whole unit including its
        /// start code, and all are reset together.
        /// </summary>
        byte[] _vps;
        byte[] _sps;
        byte[] _pps;
        byte[] _sei;
        /// <summary>
        /// 分隔符
        /// </summary>
        byte[] _pattern = { 0x00, 0x00, 0x00, 0x01 };


        /// <summary>
        /// Returns -1 for buffers that only carry cached units. Otherwise it returns the length of
        /// the data at pData, which becomes a new HGlobal block when cached sets are prepended.
        /// </summary>
        public int IsNeedDecode(ref IntPtr pData, int length)
        {
            var decodeLength = length;

            byte[] bytes = new byte[length];
            Marshal.Copy(pData, bytes, 0, length);

            BoyerMoore bm = new BoyerMoore(_pattern);
            var naluIndexList = bm.SearchAll(bytes, 0);
            // Up to three units are inspected. A buffer with four or more start codes, such as
            // VPS+SPS+PPS+IDR, passes through unchanged.
            if (naluIndexList.Count < 4)
            {
                List<byte[]> rawPacketList = new List<byte[]>();

                int naluLength = 0;
                for (int i = 0; i < naluIndexList.Count; i++)
                {
                    if (i == naluIndexList.Count - 1)
                    {
                        // The last unit runs to the buffer end. The others run to the next start
                        // code.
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
                    // The two header bytes after the start code must exist, so units of five bytes
                    // or fewer are skipped.
                    if (packet.Length > 5)
                    {
                        // On a little-endian machine the low byte of this value is packet[4]. The
                        // mask therefore reads bits 1–6 of the first header byte: 0x40 gives 0x20
                        // (VPS), 0x42 gives 0x21 (SPS), 0x44 gives 0x22 (PPS) and 0x26 gives 0x13.
                        ushort nalHeader = BitConverter.ToUInt16(packet, 4);
                        int naluType = (nalHeader & 0X7E) >> 1;

                        switch (naluType)
                        {
                            //VPS
                            case 0x20:
                                _vps = new byte[packet.Length];
                                Array.Copy(packet, 0, _vps, 0, packet.Length);
                                // Setting -1 here can still be overwritten by a later unit in the
                                // same buffer, because the last typed unit decides the result.
                                decodeLength = -1;
                                break;
                            //SPS
                            case 0x21:
                                _sps = new byte[packet.Length];
                                Array.Copy(packet, 0, _sps, 0, packet.Length);
                                decodeLength = -1;
                                break;
                            //PPS
                            case 0x22:
                                _pps = new byte[packet.Length];
                                Array.Copy(packet, 0, _pps, 0, packet.Length);
                                decodeLength = -1;
                                break;
                            // Type 0x27 is cached as SEI and is placed between PPS and the frame
                            // when the IDR is rebuilt.
                            case 0x27:
                                _sei = new byte[packet.Length];
                                Array.Copy(packet, 0, _sei, 0, packet.Length);
                                decodeLength = -1;
                                break;
                            //IDR帧
                            case 0x13:
                            // Types 0x13 and 0x14 are the two IDR slice types and are treated
                            // alike.
                            case 0x14:
                                // 帧本身要解码，同一缓冲区里在前的参数集或 SEI 不再让它返回 -1
                                decodeLength = length;
                                // All three parameter sets must be cached. Without them the frame
                                // is decoded as it stands.
                                if (_vps != null && _sps != null && _pps != null)
                                {
                                    byte[] dstArr;
                                    if (_sei != null)
                                    {
                                        dstArr = new byte[_vps.Length + _sps.Length + _pps.Length + _sei.Length + packet.Length];
                                        //拼接调用Array.Copy
                                        Array.Copy(_vps, 0, dstArr, 0, _vps.Length);
                                        Array.Copy(_sps, 0, dstArr, _vps.Length, _sps.Length);
                                        Array.Copy(_pps, 0, dstArr, _vps.Length + _sps.Length, _pps.Length);
                                        Array.Copy(_sei, 0, dstArr, _vps.Length + _sps.Length + _pps.Length, _sei.Length);
                                        Array.Copy(packet, 0, dstArr, _vps.Length + _sps.Length + _pps.Length + _sei.Length, packet.Length);
                                    }
                                    else
                                    {
                                        dstArr = new byte[_vps.Length + _sps.Length + _pps.Length + packet.Length];
                                        //拼接调用Array.Copy
                                        Array.Copy(_vps, 0, dstArr, 0, _vps.Length);
                                        Array.Copy(_sps, 0, dstArr, _vps.Length, _sps.Length);
                                        Array.Copy(_pps, 0, dstArr, _vps.Length + _sps.Length, _pps.Length);
                                        Array.Copy(packet, 0, dstArr, _vps.Length + _sps.Length + _pps.Length, packet.Length);
                                    }

                                    _vps = null;
                                    _sps = null;
                                    _pps = null;
                                    _sei = null;
                                    // pData must be an HGlobal allocation, since it is freed
                                    // before the combined data is written to a fresh block
                                    // returned through ref.
                                    Marshal.FreeHGlobal(pData);
                                    pData = Marshal.AllocHGlobal(dstArr.Length);
                                    Marshal.Copy(dstArr, 0, pData, dstArr.Length);
                                    decodeLength = dstArr.Length;
                                }
                                break;
                            // Any other type clears the whole cache.
                            default:
                                decodeLength = length;
                                _vps = null;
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

        /// <summary>
        /// Returns true as soon as any unit has type 0x13 or 0x14.
        /// </summary>
        public bool IsKeyFrame(IntPtr pData, int length)
        {
            //验证是否为I帧
            byte[] data = new byte[length];
            Marshal.Copy(pData, data, 0, length);

            BoyerMoore bm = new BoyerMoore(_pattern);
            List<int> indexList = bm.SearchAll(data, 0);
            if (indexList.Count >= 0)
            {
                foreach (var item in indexList)
                {
                    //当前data数据的nalu_type
                    int naluType = (data[item + 4] & 0X7E) >> 1;
                    if (naluType == 0x13 || naluType == 0x14)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns [VPS, SPS, PPS] with start codes when all three appear, and null otherwise.
        /// </summary>
        public List<byte[]> GetParamSetList(IntPtr pData, int length)
        {
            List<byte[]> psList = null;
            byte[] payload = new byte[length];
            Marshal.Copy(pData, payload, 0, length);
            byte[] bytes_vps = null;
            byte[] bytes_sps = null;
            byte[] bytes_pps = null;
            BoyerMoore bm = new BoyerMoore(_pattern);
            var naluIndexList = bm.SearchAll(payload, 0);

            //循环nalu
            if (naluIndexList != null && naluIndexList.Count >= 3)
            {
                for (int i = 0; i < naluIndexList.Count; i++)
                {
                    int naluLength = 0;
                    if (i == naluIndexList.Count - 1)
                    {
                        naluLength = payload.Length - naluIndexList[i];
                    }
                    else
                    {
                        naluLength = naluIndexList[i + 1] - naluIndexList[i];
                    }
                    int index = naluIndexList[i] + 4;
                    int naluType = (payload[index] & 0X7E) >> 1;
                    if (naluType == 0x20)
                    {
                        bytes_vps = new byte[naluLength];
                        Array.Copy(payload, naluIndexList[i], bytes_vps, 0, bytes_vps.Length);
                    }
                    else if (naluType == 0x21)
                    {
                        bytes_sps = new byte[naluLength];
                        Array.Copy(payload, naluIndexList[i], bytes_sps, 0, bytes_sps.Length);
                    }
                    else if (naluType == 0x22)
                    {
                        bytes_pps = new byte[naluLength];
                        Array.Copy(payload, naluIndexList[i], bytes_pps, 0, bytes_pps.Length);
                    }
                }
            }
            if (bytes_vps != null && bytes_sps != null && bytes_pps != null)
            {
                psList = new List<byte[]>() { bytes_vps, bytes_sps, bytes_pps };
            }
            return psList;
        }
    }
}
