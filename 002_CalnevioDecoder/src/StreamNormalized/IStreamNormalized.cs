using System;
using System.Collections.Generic;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// 一帧码流标准化（H.264/H.265 共用），每路码流一个实例
    /// </summary>
    public interface IStreamNormalized
    {
        bool IsKeyFrame(IntPtr pData, int length);

        List<byte[]> GetParamSetList(IntPtr pData, int length);

        int IsNeedDecode(ref IntPtr pData, int length);
    }
}
