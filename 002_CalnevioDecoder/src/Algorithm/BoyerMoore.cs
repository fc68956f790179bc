using System;
using System.Collections.Generic;

namespace Calnevio.Decoder.Algorithm
{
    /// <summary>
    /// Boyer-Moore 字节串查找（坏字符规则），用于找出码流中的起始码
    /// </summary>
    public class BoyerMoore
    {
        private readonly byte[] _pattern;
        /// <summary>
        /// 每个字节值在模式中最后出现的位置，未出现为 -1
        /// </summary>
        private readonly int[] _last = new int[256];

        public BoyerMoore(byte[] pattern)
        {
            _pattern = pattern;
            for (int c = 0; c < _last.Length; c++)
            {
                _last[c] = -1;
            }
            for (int i = 0; i < pattern.Length; i++)
            {
                _last[pattern[i]] = i;
            }
        }

        /// <summary>
        /// 从 start 起查找全部匹配，返回每个匹配的起始偏移；没有匹配时返回空列表，不返回 null
        /// </summary>
        public List<int> SearchAll(byte[] data, int start)
        {
            var offsets = new List<int>();
            int m = _pattern.Length;
            int s = start;
            while (s <= data.Length - m)
            {
                int j = m - 1;
                while (j >= 0 && _pattern[j] == data[s + j])
                {
                    j--;
                }
                if (j < 0)
                {
                    offsets.Add(s);
                    s++;
                }
                else
                {
                    s += Math.Max(1, j - _last[data[s + j]]);
                }
            }
            return offsets;
        }
    }
}
